/*
 * Describes a hand-held microphone model by reporting the microphone control-device type and the
 * SpeechMike category. It keeps no state and passes every control event through without change.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Summary description for AudioDevice_PHILIPS_LFH5276.
    /// </summary>
    internal class AudioDevice_PHILIPS_LFH5276 : IAudioDevice
    {
        /// <see cref="IAudioDevice.AudioDeviceID"/>
        public AudioDevice AudioDeviceID
        {
            get { return AudioDevice.PHILIPS_LFH5276; }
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
            // Returns the input as is, so the audio library's own event meaning is kept for this
            // model.
            return audioEvent;
        }
    }
}
