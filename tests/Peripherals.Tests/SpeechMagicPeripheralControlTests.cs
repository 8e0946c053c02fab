/*
 * Tests a SpeechMagicPeripheralControl driving a SoundRecorder as a program joins them. xUnit
 * builds a new instance for each test, but the preferences singleton, PeripheralControl's static
 * pedal functions and events, and the SmAudioClass from SmAudioProvider.Instance live for the
 * whole process, so the constructor resets them. A test changes preferences or flags, calls Start,
 * then presses buttons with SendControlDeviceEvent. Handlers run during that call, so asserts can
 * follow at once. Timed checks sleep and allow wide upper bounds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SpeechMagic.Interop.SmXAudioLib;
using Velneto.RISr2.Common;
using Velneto.RISr2.DictationControl;
using Velneto.RISr2.Peripherals;
using Xunit;
using Ev = SpeechMagic.Interop.SmXAudioLib.SmXAudioControlDeviceEvent;

namespace Peripherals.Tests
{
    /// <summary>
    /// A SpeechMagicPeripheralControl on a form, driving a recorder with its recording system, as
    /// a program joins them; the SDK stand-in presses the buttons.
    /// </summary>
    public sealed class SpeechMagicPeripheralControlTests : IDisposable
    {
        /// <summary>
        /// Press sends from the SpeechMike unless a test names the foot pedal as the source.
        /// </summary>
        private const SmXAudioControlDevice Mike = SmXAudioControlDevice.control_device_PhilipsMCI_internalSpeechMike;
        private const SmXAudioControlDevice Pedal = SmXAudioControlDevice.control_device_PhilipsMCI_internalFootPedal;

        private readonly Form mForm = new Form();
        private readonly SpeechMagicPeripheralControl mControl = new SpeechMagicPeripheralControl();
        private readonly SoundRecorder mRecorder = new SoundRecorder();
        /// <summary>
        /// Shared by every test; the cast reaches SendControlDeviceEvent and the LEDs record.
        /// </summary>
        private readonly SmAudioClass mSmAudio = (SmAudioClass)SmAudioProvider.Instance.SmAudio;
        private readonly UserPreferenceContainer mPreferences = UserPreferenceContainer.getInstance();
        /// <summary>
        /// Lets Dispose close and deactivate only a control that was started.
        /// </summary>
        private bool mStarted = false;

        public SpeechMagicPeripheralControlTests()
        {
            // These defaults must be overridden before Start, since the tests read the chosen
            // device right after it.
            mPreferences.SpeechMikeModel = "PHILIPS_LFH3200";
            mPreferences.FootPedalModel = null;
            mPreferences.ConnectToSpeechMikeOnLoad = true;
            // Reset because a theory sets RECORD and STOP, and static fields outlive the test
            // instance.
            PeripheralControl.leftPedalFunction = PEDAL_FUNCTION.NONE;
            PeripheralControl.topPedalFunction = PEDAL_FUNCTION.NONE;
            PeripheralControl.rightPedalFunction = PEDAL_FUNCTION.NONE;
            // The LEDs dictionary keeps entries from earlier tests; one test asserts it is empty.
            mSmAudio.LEDs.Clear();
            // Set before dictInterface, so the control gets a recorder that can record.
            mRecorder.recordingSystem = new RecordingSystem();
            mForm.Controls.Add(mControl);
            mControl.dictInterface = mRecorder;
        }

        public void Dispose()
        {
            if (mStarted)
            {
                mControl.close();
                mControl.deactivate();
            }
            mForm.Dispose();
        }

        private void Start()
        {
            mControl.open();
            mControl.activate();
            mStarted = true;
        }

        private void Press(Ev deviceEvent, SmXAudioControlDevice source = Mike)
        {
            mSmAudio.SendControlDeviceEvent(deviceEvent, source);
        }

        /// <summary>
        /// Sends the press and then the release event, whereas Press sends a single event.
        /// </summary>
        private void Click(Ev pressed, Ev released)
        {
            Press(pressed);
            Press(released);
        }

        /// <summary>Records about 100 ms and stops, so that the stream can be played.</summary>
        private void Dictate()
        {
            // About 100 ms of INSERT recording leaves a stream near 100 ms with the position at
            // its end, so play and seeks have something to act on.
            Click(Ev.event_MCI_RecordButtonClicked, Ev.event_MCI_RecordButtonReleased);
            Thread.Sleep(100);
            Click(Ev.event_MCI_StopButtonClicked, Ev.event_MCI_StopButtonReleased);
        }

        private KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency> Led(SMC_LEDS led)
        {
            // The indexer throws KeyNotFoundException when SetLED never set that LED, which fails
            // the test.
            return mSmAudio.LEDs[(int)led];
        }

        [Fact]
        public void SpeechMikeButtonsDriveTheRecorder()
        {
            mPreferences.SpeechMikeModel = "PHILIPS_LFH3000";
            Start();
            Assert.Equal(AudioDevice.PHILIPS_LFH3000, mControl.AudioDeviceObject.AudioDeviceID);

            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.True(mRecorder.isRecording);
            Thread.Sleep(100);
            Press(Ev.event_MCI_StopButtonClicked);
            Assert.False(mRecorder.isRecording);
            // Sleep can run a little short or long, hence 90 to 5000; after stop, the position
            // sits at the end of the stream.
            Assert.InRange(mRecorder.streamLength, 90, 5000);
            Assert.Equal(mRecorder.streamLength, mRecorder.position);

            // 100 ms of rewind at 4 stream ms per ms covers about 400 ms, more than the roughly
            // 100 ms stream, so the position clamps to 0.
            Press(Ev.event_MCI_FastRewindPressed);
            Assert.Equal(SeekDirection.Backwards, mRecorder.seekDirection);
            Thread.Sleep(100);
            Press(Ev.event_MCI_FastRewindReleased);
            Assert.Equal(SeekDirection.None, mRecorder.seekDirection);
            Assert.Equal(0, mRecorder.position);

            Press(Ev.event_MCI_PlayButtonClicked);
            Assert.True(mRecorder.isPlaying);
            Press(Ev.event_MCI_FastFwdPressed);
            Assert.Equal(SeekDirection.Forward, mRecorder.seekDirection);
            Press(Ev.event_MCI_FastFwdReleased);
            // A second play press while playing stops playback.
            Press(Ev.event_MCI_PlayButtonClicked);
            Assert.False(mRecorder.isPlaying);

            // Insert toggles the record mode from INSERT to OVERWRITE.
            Press(Ev.event_MCI_InsertModeClicked);
            Assert.Equal(RecordMode.OVERWRITE, mRecorder.recordMode);
        }

        /// <summary>
        /// The two models wire their pedals the other way round. The same left-pedal function,
        /// RECORD, is reached by the left event on one model and by the right event on the other.
        /// The other pedal is STOP, which leaves an idle recorder idle.
        /// </summary>
        [Theory]
        [InlineData("PHILIPS_LFH2330", Ev.smacde_FootPedal_Left_Pressed, Ev.smacde_FootPedal_Right_Pressed)]
        [InlineData("PHILIPS_LFH6220", Ev.smacde_FootPedal_Right_Pressed, Ev.smacde_FootPedal_Left_Pressed)]
        public void FootPedalDoesItsPedalsFunctionByTheModelsWiring(string model, Ev recordPedal, Ev otherPedal)
        {
            mPreferences.SpeechMikeModel = null;
            mPreferences.FootPedalModel = model;
            PeripheralControl.leftPedalFunction = PEDAL_FUNCTION.RECORD;
            PeripheralControl.rightPedalFunction = PEDAL_FUNCTION.STOP;
            Start();
            // AudioDeviceID's enum name is expected to match the model string.
            Assert.Equal(model, mControl.AudioDeviceObject.AudioDeviceID.ToString());

            Press(otherPedal, Pedal);
            Assert.False(mRecorder.isRecording);
            Press(recordPedal, Pedal);
            Assert.True(mRecorder.isRecording);
        }

        [Fact]
        public void PowerMicButtonsAreRemapped()
        {
            mPreferences.SpeechMikeModel = "Nuance_PowerMic";
            Start();
            Dictate();

            // On this model Energy starts no seek, float rewinds and Backward fast-forwards.
            Press(Ev.smacde_Button_Energy_Pressed);
            Assert.Equal(SeekDirection.None, mRecorder.seekDirection);
            Press(Ev.smacde_Button_float_Pressed);
            Assert.Equal(SeekDirection.Backwards, mRecorder.seekDirection);
            Press(Ev.smacde_Button_Backward_Pressed);
            Assert.Equal(SeekDirection.Forward, mRecorder.seekDirection);
        }

        [Fact]
        public void LedsFollowRecordingModeAndStandby()
        {
            Start();
            // For this model, INSERT recording blinks GREENB; OVERWRITE recording turns GREEN red;
            // stop turns it off. Standby uses blink_twicehertz.
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.Equal(LED_STATE.STATE_RECORD_INSERT, mControl.ledRecordState);
            Assert.Equal(SmXLEDBlinkFrequency.blink_repeat, Led(SMC_LEDS.MCIICTRL_SMC_GREENB_LED).Value);
            Press(Ev.event_MCI_StopButtonClicked);

            Press(Ev.event_MCI_InsertModeClicked);
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.Equal(LED_STATE.STATE_RECORD_OVERWRITE, mControl.ledRecordState);
            Assert.Equal(new KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>(SmXLEDColor.led_color_red, SmXLEDBlinkFrequency.blink_repeat),
                Led(SMC_LEDS.MCIICTRL_SMC_GREEN_LED));
            Press(Ev.event_MCI_StopButtonClicked);
            Assert.Equal(new KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>(SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100),
                Led(SMC_LEDS.MCIICTRL_SMC_GREEN_LED));

            // With confirmRecord, a record press arms standby; the mode is still OVERWRITE from
            // the earlier insert press.
            mControl.confirmRecord = true;
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.Equal(LED_STATE.STATE_RECSTBY_OVERWRITE, mControl.ledRecordState);
            Assert.Equal(new KeyValuePair<SmXLEDColor, SmXLEDBlinkFrequency>(SmXLEDColor.led_color_red, SmXLEDBlinkFrequency.blink_twicehertz),
                Led(SMC_LEDS.MCIICTRL_SMC_GREEN_LED));
            Press(Ev.event_MCI_InsertModeClicked);
            Assert.Equal(LED_STATE.STATE_RECSTBY_INSERT, mControl.ledRecordState);
            Assert.Equal(SmXLEDBlinkFrequency.blink_twicehertz, Led(SMC_LEDS.MCIICTRL_SMC_GREENB_LED).Value);
        }

        [Fact]
        public void PowerMicLedsGoThroughLedStateAndNothingIsSentWhenNotConnectedOnLoad()
        {
            mPreferences.SpeechMikeModel = "Nuance_PowerMic";
            Start();
            Press(Ev.event_MCI_RecordButtonClicked);
            // This model is driven through LEDState, not SetLED, so LEDs stays empty.
            Assert.Equal(SmXAudioLEDState.led_state_record_insert, mSmAudio.LEDState);
            Press(Ev.event_MCI_StopButtonClicked);
            Assert.Equal(SmXAudioLEDState.led_state_idle, mSmAudio.LEDState);
            Assert.Empty(mSmAudio.LEDs);

            mPreferences.SpeechMikeModel = "PHILIPS_LFH3200";
            // Changed after Start; the control still tracks ledRecordState but writes neither
            // LEDState nor any LED.
            mPreferences.ConnectToSpeechMikeOnLoad = false;
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.Equal(LED_STATE.STATE_RECORD_INSERT, mControl.ledRecordState);
            Assert.Equal(SmXAudioLEDState.led_state_idle, mSmAudio.LEDState);
            Assert.Empty(mSmAudio.LEDs);
        }

        [Fact]
        public void PlayFunctionInsertAndLetterEndButtonsRaiseTheirEventsOnce()
        {
            var raised = new List<string>();
            // Each handler checks that the control is the sender and appends its name, so the list
            // shows both order and count.
            EventHandler handler(string name) => (sender, e) => { Assert.Same(mControl, sender); raised.Add(name); };
            var handlers = new Dictionary<string, EventHandler>();
            foreach (var name in new[] { "F1", "F2", "F3", "F4", "Ins", "InsUp", "Eol", "EolUp", "Play" })
                handlers[name] = handler(name);
            PeripheralControl.OnFunction1_Pressed += handlers["F1"];
            PeripheralControl.OnFunction2_Pressed += handlers["F2"];
            PeripheralControl.OnFunction3_Pressed += handlers["F3"];
            PeripheralControl.OnFunction4_Released += handlers["F4"];
            PeripheralControl.OnInsert_Pressed += handlers["Ins"];
            PeripheralControl.OnInsert_Released += handlers["InsUp"];
            PeripheralControl.OnEol_Pressed += handlers["Eol"];
            PeripheralControl.OnEol_Released += handlers["EolUp"];
            PeripheralControl.OnPlay_Pressed += handlers["Play"];
            try
            {
                Start();
                // Aux 1 to 3 pressed give F1 to F3, Aux 4 released gives F4, the insert pair gives
                // Ins and InsUp, the indent pair gives Eol and EolUp.
                Press(Ev.event_MCI_Auxiliary1FastFwdPressed);
                Press(Ev.event_MCI_Auxiliary2FastFwdPressed);
                Press(Ev.event_MCI_Auxiliary3FastFwdPressed);
                Press(Ev.event_MCI_Auxiliary4FastFwdReleased);
                Click(Ev.event_MCI_InsertModeClicked, Ev.event_MCI_InsertModeReleased);
                Click(Ev.event_MCI_Auxiliary1Indent_LeftPressed, Ev.event_MCI_Auxiliary1IndentReleased);
                Press(Ev.event_MCI_PlayButtonClicked);
                // An exact list fails if any event is raised twice, missed or out of order.
                Assert.Equal(new[] { "F1", "F2", "F3", "F4", "Ins", "InsUp", "Eol", "EolUp", "Play" }, raised);
            }
            finally
            {
                PeripheralControl.OnFunction1_Pressed -= handlers["F1"];
                PeripheralControl.OnFunction2_Pressed -= handlers["F2"];
                PeripheralControl.OnFunction3_Pressed -= handlers["F3"];
                PeripheralControl.OnFunction4_Released -= handlers["F4"];
                PeripheralControl.OnInsert_Pressed -= handlers["Ins"];
                PeripheralControl.OnInsert_Released -= handlers["InsUp"];
                PeripheralControl.OnEol_Pressed -= handlers["Eol"];
                PeripheralControl.OnEol_Released -= handlers["EolUp"];
                PeripheralControl.OnPlay_Pressed -= handlers["Play"];
            }
        }

        [Fact]
        public void ConfirmRecordArmsStandbyAndPlayConfirms()
        {
            // Set before Start; a record press should then only arm standby, and play confirms it.
            mControl.confirmRecord = true;
            Start();
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.False(mRecorder.isRecording);
            Assert.Equal(LED_STATE.STATE_RECSTBY_INSERT, mControl.ledRecordState);

            Press(Ev.event_MCI_PlayButtonClicked);
            Assert.True(mRecorder.isRecording);
            Assert.Equal(LED_STATE.STATE_RECORD_INSERT, mControl.ledRecordState);

            // With confirmRecord, stop returns to standby rather than to STOP.
            Press(Ev.event_MCI_StopButtonClicked);
            Assert.False(mRecorder.isRecording);
            Assert.Equal(LED_STATE.STATE_RECSTBY_INSERT, mControl.ledRecordState);

            // Play confirms recording and its release stops it, leaving standby armed; a record
            // press then disarms standby.
            mControl.stopOnRecReleased = true;
            Press(Ev.event_MCI_PlayButtonClicked);
            Press(Ev.event_MCI_PlayButtonReleased);
            Assert.False(mRecorder.isRecording);
            Assert.True(mRecorder.isRecordInStandBy);

            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.Equal(LED_STATE.STATE_STOP, mControl.ledRecordState);
            Assert.False(mRecorder.isRecordInStandBy);
        }

        [Fact]
        public void ReleaseStopsWhenAskedAndRecordingCanBeForbidden()
        {
            Start();
            mControl.stopOnRecReleased = true;
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.True(mRecorder.isRecording);
            // Gives the stream some length, since isPlayable needs streamLength above 0.
            Thread.Sleep(20);
            Press(Ev.event_MCI_RecordButtonReleased);
            Assert.False(mRecorder.isRecording);

            mControl.stopOnPlayReleased = true;
            mRecorder.seekToPos(0);
            Press(Ev.event_MCI_PlayButtonClicked);
            Assert.True(mRecorder.isPlaying);
            Press(Ev.event_MCI_PlayButtonReleased);
            Assert.False(mRecorder.isPlaying);

            // With AllowRecording false, a record press is ignored.
            mControl.AllowRecording = false;
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.False(mRecorder.isRecording);
        }

        [Fact]
        public void DoubleClickSeeksJumpToStartAndEnd()
        {
            Start();
            Dictate();
            mControl.doubleClickSeeks = true;
            // Within the 1000 ms window, a click and a second press jump to the start or the end
            // and leave no seek running.
            mControl.doubleClickSpeed = 1000;

            Click(Ev.event_MCI_FastRewindPressed, Ev.event_MCI_FastRewindReleased);
            Press(Ev.event_MCI_FastRewindPressed);
            Assert.Equal(SeekDirection.None, mRecorder.seekDirection);
            Assert.Equal(0, mRecorder.position);

            Click(Ev.event_MCI_FastFwdPressed, Ev.event_MCI_FastFwdReleased);
            Press(Ev.event_MCI_FastFwdPressed);
            Assert.Equal(SeekDirection.None, mRecorder.seekDirection);
            Assert.Equal(mRecorder.streamLength, mRecorder.position);
        }

        [Fact]
        public void OnStopFollowsTheCurrentRecorderAndRecordingSystem()
        {
            Start();
            RecordingSystem first = mRecorder.recordingSystem;
            RecordingSystem second = new RecordingSystem();
            // After the swap, stop on the first system must not change the LED state; stop on the
            // second must.
            mRecorder.recordingSystem = second;
            Press(Ev.event_MCI_RecordButtonClicked);
            first.stop();
            Assert.Equal(LED_STATE.STATE_RECORD_INSERT, mControl.ledRecordState);
            second.stop();
            Assert.Equal(LED_STATE.STATE_STOP, mControl.ledRecordState);
            Assert.False(mRecorder.isRecording);

            SoundRecorder other = new SoundRecorder { recordingSystem = new RecordingSystem() };
            // After the swap, the old recorder's system is ignored and the new one's stop is
            // followed.
            mControl.dictInterface = other;
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.True(other.isRecording);
            second.stop();
            Assert.Equal(LED_STATE.STATE_RECORD_INSERT, mControl.ledRecordState);
            other.recordingSystem.stop();
            Assert.Equal(LED_STATE.STATE_STOP, mControl.ledRecordState);
        }

        [Fact]
        public void DeactivateAndCloseStopDeviceEvents()
        {
            Start();
            // Deactivate alone stops device events, and so does close after reactivating.
            mControl.deactivate();
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.False(mRecorder.isRecording);

            mControl.activate();
            mControl.close();
            Press(Ev.event_MCI_RecordButtonClicked);
            Assert.False(mRecorder.isRecording);
        }

        [Fact]
        public void ControlHidesItselfOnceItsFormIsShown()
        {
            // Showing the form should leave the control hidden.
            mForm.Show();
            Assert.False(mControl.Visible);
        }

        [Fact]
        public void RecordingLengthensTheStreamByItsMode()
        {
            SoundRecorder recorder = new SoundRecorder { recordingSystem = new RecordingSystem() };
            // stop only calls the recording system's stop, so without this subscription its OnStop
            // would not clear the transport.
            recorder.SubscribeToRecordAndStopEvent();
            recorder.record();
            Thread.Sleep(200);
            recorder.stop();
            Assert.False(recorder.isRecording);
            Assert.InRange(recorder.streamLength, 190, 5000);

            // OVERWRITE from 0 for 50 ms moves the position to about 50; Max(length, about 50)
            // keeps the roughly 200 ms length.
            int length = recorder.streamLength;
            recorder.seekToPos(0);
            recorder.toggleRecordMode();
            recorder.record();
            Thread.Sleep(50);
            recorder.stop();
            Assert.Equal(length, recorder.streamLength);

            // INSERT adds the whole 50 ms, so both the growth and the position are about 50; 40
            // allows for timer granularity.
            recorder.toggleRecordMode();
            recorder.seekToPos(0);
            recorder.record();
            Thread.Sleep(50);
            recorder.stop();
            Assert.InRange(recorder.streamLength - length, 40, 5000);
            Assert.InRange(recorder.position, 40, 5000);

            // seekToPos clamps int.MaxValue to the stream length; playing at the end stays there,
            // because advance caps the position at the length.
            recorder.seekToPos(int.MaxValue);
            recorder.play();
            Thread.Sleep(20);
            Assert.Equal(recorder.streamLength, recorder.position);
        }
    }
}
