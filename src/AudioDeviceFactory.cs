/*
 * Maps an AudioDevice enum value to a new instance of the matching IAudioDevice implementation, so
 * callers get one object that reports the device type and translates its control events.
 * GetAudioDevice builds a fresh object on every call, and nothing is cached or shared between
 * calls.
 */
namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Summary description for AudioDeviceFactory
    /// </summary>
    internal static class AudioDeviceFactory
    {
        /// <summary>
        /// Returns null for any value not listed below, so callers must handle a null device.
        /// </summary>
        internal static IAudioDevice GetAudioDevice(AudioDevice audioDevice)
        {
            // Starts as null, so any enum value without a case below falls through the switch and
            // is returned as null.
            IAudioDevice result = null;
            switch (audioDevice)
            {
                case AudioDevice.PHILIPS_LFH2330:
                    result = new AudioDevice_PHILIPS_LFH2330();
                    break;
                case AudioDevice.PHILIPS_LFH5274:
                    result = new AudioDevice_PHILIPS_LFH5274();
                    break;
                case AudioDevice.PHILIPS_LFH5276:
                    result = new AudioDevice_PHILIPS_LFH5276();
                    break;
                case AudioDevice.PHILIPS_LFH5282:
                    result = new AudioDevice_PHILIPS_LFH5282();
                    break;
                case AudioDevice.PHILIPS_LFH6220:
                    result = new AudioDevice_PHILIPS_LFH6220();
                    break;
                case AudioDevice.PHILIPS_LFH3200:
                    result = new AudioDevice_PHILIPS_LFH3200();
                    break;
                case AudioDevice.PHILIPS_LFH3300:
                    result = new AudioDevice_PHILIPS_LFH3300();
                    break;
                case AudioDevice.PHILIPS_LFH3500:
                    result = new AudioDevice_PHILIPS_LFH3500();
                    break;
                case AudioDevice.PHILIPS_LFH3000:
                    result = new AudioDevice_PHILIPS_LFH3000();
                    break;
                // The Nuance entry is built like the Philips microphones, but its class remaps
                // several button events instead of passing them through.
                case AudioDevice.Nuance_PowerMic:
                    result = new AudioDevice_Nuance_PowerMic();
                    break;
            }
            // Each case breaks straight to this return, so the result is either one new device or
            // null.
            return result;
        }
    }
}
