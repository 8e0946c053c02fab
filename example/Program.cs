/*
 * Joins one SoundRecorder to a SpeechMagic control and a Windows control on one form, then runs a
 * fixed script of presses and prints the recorder and LED state after each step. Preferences,
 * pedal functions and the function-button handler are set before the controls open.
 * SmAudioClass.SendControlDeviceEvent raises each press at once, but only between activate and
 * close. Window messages go in through DictCtrlWindow.Post. The sleeps let time pass, and the
 * recorder applies that time to its position and length the next time it is read.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SpeechMagic.Interop.SmXAudioLib;
using Velneto.RISr2.Common;
using Velneto.RISr2.DictationControl;
using Velneto.RISr2.Peripherals;

namespace PeripheralsExample
{
    /// <summary>
    /// A program's use of the library: both controls on one form and one recorder. The devices'
    /// part is played here: buttons are pressed on the SDK stand-in, and the DictCtrl driver's
    /// 0x700 messages are handed to the Windows control.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Subclassed only to reach the protected WndProc, so a message can be handed to the
        /// control without a driver sending it.
        /// </summary>
        private sealed class DictCtrlWindow : WindowsPeripheralControl
        {
            public void Post(MIKE_EVENTS code)
            {
                // Reading Handle creates the window handle if it does not exist yet; the event
                // code travels in LParam, cast to int first and then to IntPtr, with WParam zero.
                Message m = Message.Create(Handle, 0x700, IntPtr.Zero, (IntPtr)(int)code);
                // Called directly rather than posted to the message queue, so the control has
                // handled the message before the next Report runs.
                WndProc(ref m);
            }
        }

        /// <summary>
        /// Read only by Report, which casts the result to LED_STATE.
        /// </summary>
        [DllImport("winmm.dll")]
        private static extern int DictCtrl_GetDisplayState();

        /// <summary>
        /// Shared by Main, Press and Report; Report reads both, so it is first called only after
        /// speechMike is set.
        /// </summary>
        private static SoundRecorder recorder;
        private static SmAudioClass speechMike;

        [STAThread]
        private static void Main()
        {
            // The preferences are a process-wide singleton, so what is set here holds for both
            // controls.
            UserPreferenceContainer preferences = UserPreferenceContainer.getInstance();
            preferences.SpeechMikeModel = "PHILIPS_LFH3200";
            preferences.FootPedalModel = "PHILIPS_LFH2330";
            preferences.ConnectToSpeechMikeOnLoad = true;
            // These pedal functions are static, so they hold for every control; the left pedal's
            // PLAY is used by the pedal press further down.
            PeripheralControl.leftPedalFunction = PEDAL_FUNCTION.PLAY;
            PeripheralControl.topPedalFunction = PEDAL_FUNCTION.STOP;
            PeripheralControl.rightPedalFunction = PEDAL_FUNCTION.FRWD;
            // A static event; function button 1, pressed near the end of the script, is what
            // raises it.
            PeripheralControl.OnFunction1_Pressed += (sender, e) => Console.WriteLine("OnFunction1_Pressed raised");

            // Without a recording system, record is ignored (isRecordable is false) and play never
            // starts.
            recorder = new SoundRecorder { recordingSystem = new RecordingSystem() };
            SpeechMagicPeripheralControl speechMagic = new SpeechMagicPeripheralControl();
            DictCtrlWindow windows = new DictCtrlWindow();
            using (Form form = new Form())
            {
                form.Controls.Add(speechMagic);
                form.Controls.Add(windows);
                // Both controls drive the one recorder, so a press on either changes the single
                // state that Report prints.
                speechMagic.dictInterface = recorder;
                windows.dictInterface = recorder;
                // Each control is opened and then activated; until activate,
                // SendControlDeviceEvent raises nothing.
                speechMagic.open();
                windows.open();
                speechMagic.activate();
                windows.activate();
                // Cast to the class to reach SendControlDeviceEvent and LEDs, which ISmAudio does
                // not have.
                speechMike = (SmAudioClass)SmAudioProvider.Instance.SmAudio;
                Report("opened and activated");

                Press(SmXAudioControlDeviceEvent.event_MCI_RecordButtonClicked, "SpeechMike record");
                // Recording in INSERT mode for 500 ms leaves position and length both near 500 at
                // the next Report.
                Thread.Sleep(500);
                Report("500 ms later");
                Press(SmXAudioControlDeviceEvent.event_MCI_StopButtonClicked, "SpeechMike stop");
                Press(SmXAudioControlDeviceEvent.event_MCI_FastRewindPressed, "SpeechMike rewind pressed");
                // A 100 ms rewind at 4 stream ms per ms moves back about 400 ms, from about 500 to
                // about 100.
                Thread.Sleep(100);
                Press(SmXAudioControlDeviceEvent.event_MCI_FastRewindReleased, "100 ms later, released");
                Press(SmXAudioControlDeviceEvent.event_MCI_PlayButtonClicked, "SpeechMike play");
                Thread.Sleep(200);
                Report("200 ms later");
                // Sent directly because Press always names the SpeechMike as the source, while a
                // pedal event needs the foot pedal source.
                speechMike.SendControlDeviceEvent(SmXAudioControlDeviceEvent.smacde_FootPedal_Left_Pressed,
                    SmXAudioControlDevice.control_device_PhilipsMCI_internalFootPedal);
                Report("left pedal (PLAY) pressed");
                Press(SmXAudioControlDeviceEvent.event_MCI_Auxiliary1FastFwdPressed, "function button 1");

                // From here on the events come in through the Windows control's message path and
                // act on the same recorder.
                windows.Post(MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_PRESSED);
                Report("0x700 insert pressed");
                windows.Post(MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_PRESSED);
                Report("0x700 record pressed");
                Thread.Sleep(300);
                windows.Post(MIKE_EVENTS.MCICTRL_CMD_SMPC_STOP_SELECTED);
                Report("0x700 stop, 300 ms later");

                // Both controls are closed inside the using block, before the form and its
                // controls are disposed.
                speechMagic.close();
                windows.close();
            }
            Console.WriteLine("closed");
        }

        /// <summary>
        /// Handlers run inside SendControlDeviceEvent, so the Report that follows sees their
        /// effect.
        /// </summary>
        private static void Press(SmXAudioControlDeviceEvent deviceEvent, string what)
        {
            speechMike.SendControlDeviceEvent(deviceEvent, SmXAudioControlDevice.control_device_PhilipsMCI_internalSpeechMike);
            Report(what);
        }

        private static void Report(string what)
        {
            // Recording wins over playing; a seek shows as whichever transport is running, or as
            // stopped.
            string transport = recorder.isRecording ? "recording" : recorder.isPlaying ? "playing" : "stopped";
            // Sorted by key so the order is stable; each key is printed as its SMC_LEDS name, then
            // color/frequency, and the list is empty until something calls SetLED.
            string leds = string.Join(" ", speechMike.LEDs.OrderBy(led => led.Key)
                .Select(led => (SMC_LEDS)led.Key + "=" + led.Value.Key + "/" + led.Value.Value));
            // The position and streamLength getters each apply the time passed, so while recording
            // the two can differ by the few microseconds between the reads.
            Console.WriteLine("{0}: {1}, position {2} ms, length {3} ms, {4}", what, transport,
                recorder.position, recorder.streamLength, recorder.recordMode);
            Console.WriteLine("    SpeechMike LEDs: {0}; DictCtrl display: {1}", leds, (LED_STATE)DictCtrl_GetDisplayState());
        }
    }
}
