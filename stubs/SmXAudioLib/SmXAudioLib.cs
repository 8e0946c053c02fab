// STAND-IN: this file replaces the dictation-device SDK's COM interop (SmXAudioLib), which is not
// available on this machine. It reaches no device: it keeps the LED state the program sets, and a
// test or the example presses and releases buttons and pedals through SendControlDeviceEvent.
// Only the members that the library calls are here.
using System.Collections.Generic;

namespace SpeechMagic.Interop.SmXAudioLib
{
    public enum SmXAudioControlDevice
    {
        smacd_Microphone = 1,
        smacd_FootPedal = 2,
        control_device_PhilipsMCI_internalSpeechMike = 3,
        control_device_PhilipsMCI_internalFootPedal = 4
    }

    /// <summary>
    /// An event_MCI_ name that means the same button as a smacde_Button_ name has its value, so a
    /// remapped event is handled as that button.
    /// </summary>
    public enum SmXAudioControlDeviceEvent
    {
        smacde_Button_Play_Pressed = 1,
        smacde_Button_Play_Released = 2,
        smacde_Button_Record_Pressed = 3,
        smacde_Button_Record_Released = 4,
        smacde_Button_Stop_Pressed = 5,
        smacde_Button_Stop_Released = 6,
        smacde_Button_Forward_Pressed = 7,
        smacde_Button_Forward_Released = 8,
        smacde_Button_Backward_Pressed = 9,
        smacde_Button_Backward_Released = 10,
        smacde_Button_float_Pressed = 11,
        smacde_Button_Energy_Pressed = 12,
        smacde_Button_ACC_Pressed = 13,
        smacde_FootPedal_Left_Pressed = 14,
        smacde_FootPedal_Left_Released = 15,
        smacde_FootPedal_Middle_Pressed = 16,
        smacde_FootPedal_Middle_Released = 17,
        smacde_FootPedal_Right_Pressed = 18,
        smacde_FootPedal_Right_Released = 19,
        smacde_add_Button_User_Released_1 = 20,

        event_MCI_PlayButtonClicked = smacde_Button_Play_Pressed,
        event_MCI_PlayButtonReleased = smacde_Button_Play_Released,
        event_MCI_RecordButtonClicked = smacde_Button_Record_Pressed,
        event_MCI_RecordButtonReleased = smacde_Button_Record_Released,
        event_MCI_StopButtonClicked = smacde_Button_Stop_Pressed,
        event_MCI_StopButtonReleased = smacde_Button_Stop_Released,
        event_MCI_FastFwdPressed = smacde_Button_Forward_Pressed,
        event_MCI_FastFwdReleased = smacde_Button_Forward_Released,
        event_MCI_FastRewindPressed = smacde_Button_Backward_Pressed,
        event_MCI_FastRewindReleased = smacde_Button_Backward_Released,

        event_MCI_Auxiliary1Indent_LeftPressed = 101,
        event_MCI_Auxiliary1IndentReleased = 102,
        event_MCI_Auxiliary1FastFwdPressed = 103,
        event_MCI_Auxiliary1FastFwdReleased = 104,
        event_MCI_Auxiliary2FastFwdPressed = 105,
        event_MCI_Auxiliary2FastFwdReleased = 106,
        event_MCI_Auxiliary3FastFwdPressed = 107,
        event_MCI_Auxiliary3FastFwdReleased = 108,
        event_MCI_Auxiliary4FastFwdPressed = 109,
        event_MCI_Auxiliary4FastFwdReleased = 110,
        event_MCI_InsertModeClicked = 111,
        event_MCI_InsertModeReleased = 112,
        event_MCI_RecordModePressed = 113,
        event_MCI_RecordModeReleased = 114,
        event_MCI_foot_playButtonPressed = 115,
        event_MCI_foot_playButtonReleased = 116,
        event_MCI_foot_auxiliary3_fastForwardPressed = 117,
        event_MCI_foot_auxiliary3_fastForwardReleased = 118,
        event_MCI_foot_recordButtonPressed = 119,
        event_MCI_foot_recordButtonReleased = 120,
        event_MCI_foot_stopButtonPressed = 121,
        event_MCI_foot_stopButtonReleased = 122
    }

    public enum SmXAudioLEDState
    {
        smaled_Constant = 0,
        led_state_idle = 1,
        led_state_record_insert = 2,
        led_state_record_overwrite = 3
    }

    public enum SmXLEDColor
    {
        led_color_off = 0,
        led_color_red = 1
    }

    public enum SmXLEDBlinkFrequency
    {
        blink_100 = 0,
        blink_repeat = 1,
        blink_twicehertz = 2
    }

    public delegate void ControlDeviceEventHandler(SmXAudioControlDeviceEvent ControlDeviceEvent, SmXAudioControlDevice ControlSource);

    public interface ISmAudio
    {
        event ControlDeviceEventHandler ControlDevice;
        SmXAudioLEDState LEDState { get; set; }
        void Initialize();
        void ActivateControlDevice();
        void DeactivateControlDevice();
        void SetLED(int led, SmXLEDColor color, SmXLEDBlinkFrequency frequency);
        void set_DefaultControlDeviceHandling(SmXAudioControlDeviceEvent controlDeviceEvent, SmXAudioControlDevice controlDevice, bool handled);
    }

    public class SmAudioClass : ISmAudio
    {
        private readonly Dictionary<int, KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>> mLeds =
            new Dictionary<int, KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>>();

        public event ControlDeviceEventHandler ControlDevice;

        public SmXAudioLEDState LEDState { get; set; }

        /// <summary>True from ActivateControlDevice to DeactivateControlDevice.</summary>
        public bool IsControlDeviceActive { get; private set; }

        /// <summary>What SetLED last set for each LED.</summary>
        public IDictionary<int, KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>> LEDs
        {
            get { return mLeds; }
        }

        public void Initialize()
        {
        }

        public void ActivateControlDevice()
        {
            IsControlDeviceActive = true;
        }

        public void DeactivateControlDevice()
        {
            IsControlDeviceActive = false;
        }

        public void SetLED(int led, SmXLEDColor color, SmXLEDBlinkFrequency frequency)
        {
            mLeds[led] = new KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>(color, frequency);
        }

        /// <summary>
        /// The stand-in has no handling of its own to turn off: every event goes to ControlDevice.
        /// </summary>
        public void set_DefaultControlDeviceHandling(SmXAudioControlDeviceEvent controlDeviceEvent, SmXAudioControlDevice controlDevice, bool handled)
        {
        }

        /// <summary>
        /// Presses or releases a button or pedal: raises ControlDevice while the device is active.
        /// </summary>
        public void SendControlDeviceEvent(SmXAudioControlDeviceEvent controlDeviceEvent, SmXAudioControlDevice controlSource)
        {
            if (IsControlDeviceActive && ControlDevice != null)
                ControlDevice(controlDeviceEvent, controlSource);
        }
    }
}
