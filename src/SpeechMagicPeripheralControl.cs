/*
 * Connects dictation hardware to the shared PeripheralControl event and LED logic through the
 * SpeechMagic audio object. open subscribes to the object's control-device event and builds the
 * user's mike and pedal device objects from preference strings. activate and deactivate switch
 * device input on and off and reset the LED state to stop, and close removes the subscription.
 * Each device event is first passed through the configured device object for its source, then
 * translated into a MIKE_EVENTS code for monitorMikeEvents. updateMikeStatus turns the current
 * ledRecordState into LED commands on the UI thread.
 */
using System.Windows.Forms;

using SpeechMagic.Interop.SmXAudioLib;

using Velneto.RISr2.Common;
using Velneto.RISr2.r2Common.Utils;

namespace Velneto.RISr2.Peripherals
{
    // Summary:
    //      Class derived from PeripheralControl, built on SpeechMagic API
    public class SpeechMagicPeripheralControl : PeripheralControl
    {
        /// <summary>
        /// Prefers the speech mike and falls back to the foot pedal. It is null when neither model
        /// was set in the preferences, or when open has not run yet.
        /// </summary>
        public IAudioDevice AudioDeviceObject
        {
            get
            {
                return mUserSpeechMike != null ? mUserSpeechMike : mUserFootPedal;
            }
        }

        /// <summary>
        /// Set by Initialize from the shared provider. activate, deactivate, close and
        /// updateMikeStatus dereference it without a null check, so open must run before any of
        /// them or they throw.
        /// </summary>
        private SmAudioClass mSmAudio = null;
        /// <summary>
        /// Null when the speech mike preference is empty. The event handler then passes speech-mike
        /// events to the translation switch without device-specific remapping.
        /// </summary>
        private IAudioDevice mUserSpeechMike = null;
        private IAudioDevice mUserFootPedal = null;

        public override void open()
        {
            Velneto.RISr2.Logging.Logger.Log(101962m);
            Initialize();
		}

        /// <summary>
        /// Takes the SpeechMagic object, answers its device events, and builds the user's speech
        /// mike and foot pedal from their models; a model that is not set gives null.
        /// </summary>
        private void Initialize()
        {
            mSmAudio = (SmAudioClass)SmAudioProvider.Instance.SmAudio;
            // Each open adds another subscription and each close removes only one. If the provider
            // hands back the same object, calling open twice without close makes every device
            // event reach the handler twice.
            mSmAudio.ControlDevice += mSmAudio_ControlDevice;
            // Preferences are read once here, so a model changed later affects the device objects
            // only on the next open.
            mUserSpeechMike = GetUserAudioDevice(UserPreferenceContainer.getInstance().SpeechMikeModel);
            mUserFootPedal = GetUserAudioDevice(UserPreferenceContainer.getInstance().FootPedalModel);
        }

        private static IAudioDevice GetUserAudioDevice(string model)
        {
            // A null and an empty model both mean no device is configured.
            if (string.IsNullOrEmpty(model))
                return null;
            // Enum.Parse is case-sensitive and matches the string against AudioDevice member names
            // or a numeric value. Any other text throws ArgumentException out of open.
            return AudioDeviceFactory.GetAudioDevice((AudioDevice)System.Enum.Parse(typeof(AudioDevice), model));
        }

        public override void activate()
        {
            Velneto.RISr2.Logging.Logger.Log(101963m);
            // Called from a non-UI thread, it queues itself on the control's thread with
            // BeginInvoke and returns at once. Activation therefore happens later, and the log
            // entry above is written twice, once for each pass.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new activateCallback(activate));
            }
            else
            {
                mSmAudio.ActivateControlDevice();

                // After each activation ledRecordState starts at STATE_STOP, whatever it held
                // before. The LEDs themselves change only when updateMikeStatus runs.
                ledRecordState = LED_STATE.STATE_STOP;
            }
        }

        public override void deactivate()
        {
            // Unlike activate, this runs on the calling thread without being marshalled to the UI
            // thread.
            Velneto.RISr2.Logging.Logger.Log(101964m);
            mSmAudio.DeactivateControlDevice();
            ledRecordState = LED_STATE.STATE_STOP;
        }

        /// <summary>
        /// Stops responding to mike and switch events.
        /// </summary>
        public override void close()
        {
            Velneto.RISr2.Logging.Logger.Log(101965m);
            // Removes the same handler that Initialize added. mSmAudio and the device objects are
            // kept, and a later open replaces them.
            mSmAudio.ControlDevice -= mSmAudio_ControlDevice;
        }

		private void mSmAudio_ControlDevice(SmXAudioControlDeviceEvent ControlDeviceEvent, SmXAudioControlDevice ControlSource)
		{
			// Starts as the error code, so any event not matched by the translation switch below
			// still reaches monitorMikeEvents as MCICTRL_CMD_ERROR.
			MIKE_EVENTS speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_ERROR;
			// For foot-pedal and speech-mike sources, the parameter is overwritten with the
			// configured device object's remapped event. Events from other sources, or from a
			// source with no configured device, reach the second switch unchanged.
			switch (ControlSource)
			{
                case SmXAudioControlDevice.control_device_PhilipsMCI_internalFootPedal:
                    if (mUserFootPedal != null)
                    {
                        ControlDeviceEvent = mUserFootPedal.GetAudioDeviceEvent(ControlDeviceEvent);
                    }
                    break;

				case SmXAudioControlDevice.control_device_PhilipsMCI_internalSpeechMike:
                    if (mUserSpeechMike != null)
                               ControlDeviceEvent = mUserSpeechMike.GetAudioDeviceEvent(ControlDeviceEvent);
					break;
			}
			// Pressed or clicked events and released events map to separate codes. For example,
			// event_MCI_FastFwdPressed gives MCICTRL_CMD_SMPC_FFWD_PRESSED and
			// event_MCI_FastFwdReleased gives MCICTRL_CMD_SMPC_FFWD_RELEASED.
			switch (ControlDeviceEvent)
            {
                case SmXAudioControlDeviceEvent.event_MCI_PlayButtonClicked:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_PLAY_SELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_PlayButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_PLAY_UNSELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_RecordButtonClicked:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_SELECTED;
               break;
                case SmXAudioControlDeviceEvent.event_MCI_RecordButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_UNSELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_StopButtonClicked:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_STOP_SELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_StopButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMC_STOP_UNSELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary1Indent_LeftPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_LETTEREND_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary1IndentReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_LETTEREND_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_FastFwdPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_FFWD_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_FastFwdReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_FFWD_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_FastRewindPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_FRWD_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_FastRewindReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_FRWD_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary1FastFwdPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES1_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary1FastFwdReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES1_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary2FastFwdPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES2_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary2FastFwdReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES2_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary3FastFwdPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES3_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary3FastFwdReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES3_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary4FastFwdPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES4_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_Auxiliary4FastFwdReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RES4_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_InsertModeClicked:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_InsertModeReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_RecordModePressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_RecordModeReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_RELEASED;
                    break;
                // The foot play button and the foot auxiliary-3 fast-forward both yield the same
                // SMPP play codes, so monitorMikeEvents cannot tell those two pedals apart.
                case SmXAudioControlDeviceEvent.event_MCI_foot_playButtonPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_playButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_auxiliary3_fastForwardPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_auxiliary3_fastForwardReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_RELEASED;
                    break;
                // Foot record produces the same SMPC record codes as the record-mode button, and
                // foot stop uses the SMPC stop codes rather than the SMC ones.
                case SmXAudioControlDeviceEvent.event_MCI_foot_recordButtonPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_PRESSED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_recordButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_RELEASED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_stopButtonPressed:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_STOP_SELECTED;
                    break;
                case SmXAudioControlDeviceEvent.event_MCI_foot_stopButtonReleased:
					speechMikeEvent = MIKE_EVENTS.MCICTRL_CMD_SMPC_STOP_UNSELECTED;
                    break;
				
			}
            
			// Called once for every event, with the int value of the chosen MIKE_EVENTS code.
			monitorMikeEvents((int)speechMikeEvent);
		}

		protected override void updateMikeStatus()
		{
            // This check runs before the thread check. When it returns false nothing is marshalled
            // and the LEDs stay as they were.
            if (!ReportingModeHelper.ReportingConnectToSpeechMikeOnLoad())
                return;

            if (this.InvokeRequired)
			{
                // Re-enters on the UI thread, where the reporting-mode check runs a second time.
                this.BeginInvoke(new mikeStatusCallback(updateMikeStatus));
			}
			else
			{
				// For the model string compared below, each state sets a single LEDState value.
				// For any other model the red, green and GREENB LEDs are set one by one. Each
				// comparison reads the current preference, not the value Initialize used.
				switch (ledRecordState)
				{
					case LED_STATE.STATE_STOP:
                        if (UserPreferenceContainer.getInstance().SpeechMikeModel == "Nuance_PowerMic")
                            mSmAudio.LEDState = SmXAudioLEDState.led_state_idle;
                        else
                        {
                            // In the stop state all three LEDs are switched off.
                            mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_RED_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
                            mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREEN_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
                            mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREENB_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
                        }
						break;

					case LED_STATE.STATE_RECORD_INSERT:
                        if (UserPreferenceContainer.getInstance().SpeechMikeModel == "Nuance_PowerMic")
                            mSmAudio.LEDState = SmXAudioLEDState.led_state_record_insert;
                        else
                        {
                            mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_RED_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
						    // set Green LED to blink once a second
						    mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREEN_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_repeat);
						    mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREENB_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_repeat);
                        }
						break;

					case LED_STATE.STATE_RECORD_OVERWRITE:
                        if (UserPreferenceContainer.getInstance().SpeechMikeModel == "Nuance_PowerMic")
                            mSmAudio.LEDState = SmXAudioLEDState.led_state_record_overwrite;
                        else
                        {
                            // GREENB_LED is not set in this state, so it keeps whatever setting
                            // the previous state gave it.
                            mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_RED_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
						    // set Red LED to Blinking
						    mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREEN_LED, SmXLEDColor.led_color_red, SmXLEDBlinkFrequency.blink_repeat);
                        }
						break;

					// The record-standby states have no model check and always use SetLED, even
					// for the model that takes the LEDState path above.
					case LED_STATE.STATE_RECSTBY_INSERT:
						mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_RED_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
						// set Green LED to blink twice a second
						mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREEN_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_twicehertz);
						mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREENB_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_twicehertz);
						break;

					case LED_STATE.STATE_RECSTBY_OVERWRITE:
						mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_RED_LED, SmXLEDColor.led_color_off, SmXLEDBlinkFrequency.blink_100);
						// set Red LED to blink twice a second
						mSmAudio.SetLED((int)SMC_LEDS.MCIICTRL_SMC_GREEN_LED, SmXLEDColor.led_color_red, SmXLEDBlinkFrequency.blink_twicehertz);
						break;

					// Any other ledRecordState leaves the LEDs unchanged.
					default:
						break;
				}
			}
		}
	}
}
