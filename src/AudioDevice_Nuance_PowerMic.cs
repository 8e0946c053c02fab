/*
 * Describes one hand-held microphone to the speech layer. It reports the microphone control-device
 * type and the SpeechMike category, and it turns some pressed-button events into other button
 * events before they are handled. The translation is a fixed table with no state, so the same
 * input always gives the same output.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    internal class AudioDevice_Nuance_PowerMic : IAudioDevice
    {
        /// <see cref="IAudioDevice.AudioDeviceID"/>
        public AudioDevice AudioDeviceID
        {
            get { return AudioDevice.Nuance_PowerMic; }
        }

        /// <see cref="IAudioDevice.SMAudioControlDeviceType"/>
        public SmXAudioControlDevice SMAudioControlDeviceType
        {
            get { return SmXAudioControlDevice.smacd_Microphone; }
        }

        /// <see cref="IAudioDevice.AudioControlDeviceType"/>
        public AudioControlDeviceType AudioControlDeviceType
        {
            get { return AudioControlDeviceType.SpeechMike; }
        }

        /// <see cref="IAudioDevice.GetAudioDeviceEvent"/>
        public SmXAudioControlDeviceEvent
            GetAudioDeviceEvent(SmXAudioControlDeviceEvent audioEvent)
        {
            SmXAudioControlDeviceEvent deviceEvent;

            // Each listed button is shifted onto another button's event: Backward becomes Forward,
            // float becomes Backward, Energy becomes float and ACC becomes Energy. For example,
            // pressing the button reported as Energy is handled as float pressed.
            switch (audioEvent)
            {
                case  SmXAudioControlDeviceEvent.smacde_Button_Backward_Pressed:
                    deviceEvent = SmXAudioControlDeviceEvent.smacde_Button_Forward_Pressed;
                    break;
                case SmXAudioControlDeviceEvent.smacde_Button_float_Pressed:
                    deviceEvent = SmXAudioControlDeviceEvent.smacde_Button_Backward_Pressed;
                    break;
                case SmXAudioControlDeviceEvent.smacde_Button_Energy_Pressed:
                    deviceEvent = SmXAudioControlDeviceEvent.smacde_Button_float_Pressed; 
                    break;
                case SmXAudioControlDeviceEvent.smacde_Button_ACC_Pressed:
                    deviceEvent = SmXAudioControlDeviceEvent.smacde_Button_Energy_Pressed;
                    break;
                // Released events and every other event pass through unchanged, so only the
                // pressed side of these buttons is remapped.
                default:
                    deviceEvent = audioEvent;
                    break;
            }
            return deviceEvent;
        }
    }
}
