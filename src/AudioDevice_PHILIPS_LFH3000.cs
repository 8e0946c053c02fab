/*
 * Describes a hand-held microphone model to the speech layer. It reports the microphone
 * control-device type and the SpeechMike category, and it hands every control event back
 * unchanged, so buttons keep the meaning the audio library gives them.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Summary description for AudioDevice_PHILIPS_LFH3000.
    /// </summary>
    internal class AudioDevice_PHILIPS_LFH3000 : IAudioDevice
    {
        /// <see cref="IAudioDevice.AudioDeviceID"/>
        public AudioDevice AudioDeviceID
        {
            get { return AudioDevice.PHILIPS_LFH3000; }
        }

        /// <see cref="IAudioDevice.SMAudioControlDeviceType"/>
        public SmXAudioControlDevice SMAudioControlDeviceType
        {
            get { return SmXAudioControlDevice.smacd_Microphone; }
        }

        /// <see cref="IAudioDevice.AudioControlDeviceType"/>
        public AudioControlDeviceType AudioControlDeviceType
        {
            // The Nuance microphone reports the same category, so AudioDeviceID, not this
            // property, tells the two apart.
            get { return AudioControlDeviceType.SpeechMike; }
        }

        /// <see cref="IAudioDevice.GetAudioDeviceEvent"/>
        public SmXAudioControlDeviceEvent
            GetAudioDeviceEvent(SmXAudioControlDeviceEvent audioEvent)
        {
            // Events pass through unmapped.
            return audioEvent;
        }
    }
}
