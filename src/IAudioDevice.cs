/*
 * Declares a numbered list of supported audio device models and a split between speech mike and
 * foot pedal control types. It also declares an interface through which each device reports its
 * identity and both kinds of control type.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    public enum AudioDevice
    {
        PHILIPS_LFH5274 = 0,
        PHILIPS_LFH5276 = 1,
        PHILIPS_LFH5282 = 2,
        PHILIPS_LFH3200 = 3,
        PHILIPS_LFH2330 = 4,
        PHILIPS_LFH6220 = 5,
        PHILIPS_LFH3300 = 6,
        PHILIPS_LFH3500 = 7,
        Nuance_PowerMic = 8,
        PHILIPS_LFH3000 = 9
    }

    public enum AudioControlDeviceType
    {
        SpeechMike = 0,
        FootPedal = 1
    }

    public interface IAudioDevice
    {
        AudioDevice AudioDeviceID { get; }
        SmXAudioControlDevice SMAudioControlDeviceType { get; }
        AudioControlDeviceType AudioControlDeviceType { get; }
        /// <summary>
        /// Takes a control-device event of the library's type and returns one of the same type.
        /// Each implementation decides the mapping.
        /// </summary>
        SmXAudioControlDeviceEvent GetAudioDeviceEvent(SmXAudioControlDeviceEvent audioEvent);       
    }
}
