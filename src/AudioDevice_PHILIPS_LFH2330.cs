/*
 * Describes a foot-pedal model that reports the foot-pedal control-device type and the FootPedal
 * category. It turns pedal press and release events into button events chosen by the
 * pedal-function settings held in PeripheralControl. The work is done by the shared PedalPressed
 * and PedalReleased helpers from FootPedalAudioDevice, which overwrite the event through a ref
 * argument only when the configured function is one they handle.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Summary description for AudioDevice_PHILIPS_LFH2330.
    /// </summary>
    internal class AudioDevice_PHILIPS_LFH2330 : FootPedalAudioDevice, IAudioDevice
    {
        /// <see cref="IAudioDevice.AudioDeviceID"/>
        public AudioDevice AudioDeviceID
        {
            get { return AudioDevice.PHILIPS_LFH2330; }
        }

        /// <see cref="IAudioDevice.SMAudioControlDeviceType"/>
        public SmXAudioControlDevice SMAudioControlDeviceType
        {
            get { return SmXAudioControlDevice.smacd_FootPedal; }
        }

        /// <see cref="IAudioDevice.AudioControlDeviceType"/>
        public  AudioControlDeviceType AudioControlDeviceType
        {
            get { return AudioControlDeviceType.FootPedal; }
        }

        /// <see cref="IAudioDevice.GetAudioDeviceEvent"/>
        public SmXAudioControlDeviceEvent
            GetAudioDeviceEvent(SmXAudioControlDeviceEvent audioEvent)
        {
            // Starts as the incoming event, so non-pedal events, and pedal events whose configured
            // function matches no helper case, are returned as received.
            SmXAudioControlDeviceEvent deviceEvent = audioEvent;

            // Pedals map straight across: right uses rightPedalFunction, middle uses
            // topPedalFunction and left uses leftPedalFunction. For example, if rightPedalFunction
            // is PLAY, a right-pedal press comes back as Play pressed.
            switch (audioEvent)
            {
                // Foot Pedal RELEASED Events
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Right_Released:
                    PedalReleased(PeripheralControl.rightPedalFunction, ref deviceEvent);
                    break;
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Middle_Released:
                    PedalReleased(PeripheralControl.topPedalFunction, ref deviceEvent);
                    break;
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Left_Released:
                    PedalReleased(PeripheralControl.leftPedalFunction, ref deviceEvent);
                    break;
                // Foot Pedal PRESSED Events
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Right_Pressed:
                    PedalPressed(PeripheralControl.rightPedalFunction, ref deviceEvent);
                    break;
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Middle_Pressed:
                    PedalPressed(PeripheralControl.topPedalFunction, ref deviceEvent);
                    break;
                case SmXAudioControlDeviceEvent.smacde_FootPedal_Left_Pressed:
                    PedalPressed(PeripheralControl.leftPedalFunction, ref deviceEvent);
                    break;

            }
            // Holds either the rewritten button event or the original event when no case or helper
            // changed it.
            return deviceEvent;
        }
    }
}
