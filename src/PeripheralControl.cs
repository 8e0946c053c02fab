/*
 * A base WinForms user control that turns raw numeric codes from dictation hardware into actions
 * on an assigned SoundRecorder and into static public events for the rest of the application. The
 * hardware is a speech mike's buttons and a three-pedal foot switch. monitorMikeEvents is
 * protected, so the codes reach it through derived classes, which also implement open, activate,
 * deactivate, close and updateMikeStatus. The button handlers read the recorder's flags (playing,
 * recording, playable, standby) and call play, record, stop or seek on it. With confirmRecord on,
 * recording works in a two-step armed/standby mode tracked by ledRecordState. The recorder's
 * Updated and OnStop events feed back into ledRecordState, and each assignment to it calls
 * updateMikeStatus. Pedal assignments and all events are static, so every instance shares them.
 */
using System;
using System.Windows.Forms;
using Velneto.RISr2.DictationControl;
using Velneto.RISr2.Logging;

namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Identifies the physical pedal. pedalPressed and pedalReleased map each value to its static
    /// function setting.
    /// </summary>
    public enum PEDAL
    {
        LEFT = 1,
        TOP = 2,
        RIGHT = 3
    }

    /// <summary>
    /// Action a pedal performs. NONE has no case in either pedal switch, so such a pedal does
    /// nothing on press or release.
    /// </summary>
    public enum PEDAL_FUNCTION
    {
        NONE = 0,
        PLAY = 1,
        RECORD = 2,
        FRWD = 3,
        FFWD = 4,
        STOP = 5
    }

    /// <summary>
    /// Values stored in _LedRecordState. This class itself only assigns STOP, the two RECORD states
    /// and the two RECSTBY states. onUpdatedAction leaves the CMD states as they are.
    /// </summary>
    public enum LED_STATE
    {
        STATE_STOP = 1,
        STATE_RECORD_INSERT = 6,
        STATE_RECORD_OVERWRITE = 7,
        STATE_RECSTBY_INSERT = 8,
        STATE_RECSTBY_OVERWRITE = 9,
        STATE_CMD = 10,
        STATE_CMD_STBY = 11
    }

    /// <summary>
    /// Raw codes matched in monitorMikeEvents. SMC codes come as select/unselect pairs, SMPC and
    /// SMPP codes mostly as press/release pairs. Any code without a case there is ignored.
    /// </summary>
    public enum MIKE_EVENTS
    {
        /// <summary>
        /// No case in monitorMikeEvents handles this code, so it is dropped like any unknown value.
        /// </summary>
        MCICTRL_CMD_ERROR = 1,

        MCICTRL_CMD_SMC_STOP_SELECTED = 0x10018,
        MCICTRL_CMD_SMC_STOP_UNSELECTED = 0x10019,
        MCICTRL_CMD_SMC_PLAY_SELECTED = 0x1001A,
        MCICTRL_CMD_SMC_PLAY_UNSELECTED = 0x1001B,
        MCICTRL_CMD_SMC_RECORD_SELECTED = 0x1001C,
        MCICTRL_CMD_SMC_RECORD_UNSELECTED = 0x1001D,

        MCICTRL_CMD_SMPC_STOP_SELECTED = 0x10002,
        MCICTRL_CMD_SMPC_STOP_UNSELECTED = 0x10003,
        MCICTRL_CMD_SMPP_PLAY_PRESSED = 0x10014,
        MCICTRL_CMD_SMPP_PLAY_RELEASED = 0x10015,

        MCICTRL_CMD_SMPC_PLAY_SELECTED = 0x10004,
        MCICTRL_CMD_SMPC_PLAY_UNSELECTED = 0x10005,
        MCICTRL_CMD_SMPC_RECORD_PRESSED = 0x10006,
        MCICTRL_CMD_SMPC_RECORD_RELEASED = 0x10007,
        MCICTRL_CMD_SMPC_INSERT_PRESSED = 0x10008,
        MCICTRL_CMD_SMPC_INSERT_RELEASED = 0x10009,
        MCICTRL_CMD_SMPC_LETTEREND_PRESSED = 0x1000A,
        MCICTRL_CMD_SMPC_LETTEREND_RELEASED = 0x1000B,
        MCICTRL_CMD_SMPC_FRWD_PRESSED = 0x1000C,
        MCICTRL_CMD_SMPC_FRWD_RELEASED = 0x1000D,
        MCICTRL_CMD_SMPC_FFWD_PRESSED = 0x1000E,
        MCICTRL_CMD_SMPC_FFWD_RELEASED = 0x1000F,
        /// <summary>
        /// The priority and CC button codes have no case in monitorMikeEvents, so these presses and
        /// releases are ignored.
        /// </summary>
        MCICTRL_CMD_SMPC_PRIORITY_PRESSED = 0x10,
        MCICTRL_CMD_SMPC_PRIORITY_RELEASED = 0x11,
        MCICTRL_CMD_SMPC_CCBUTTON_PRESSED = 0x12,
        MCICTRL_CMD_SMPC_CCBUTTON_RELEASED = 0x13,
        MCICTRL_CMD_SMPC_PSTOGGLE_PRESSED = 0x10012,
        MCICTRL_CMD_SMPC_PSTOGGLE_RELEASED = 0x10013,
        MCICTRL_CMD_SMPC_RES1_PRESSED = 0x1002c,
        MCICTRL_CMD_SMPC_RES1_RELEASED = 0x1002d,
        MCICTRL_CMD_SMPC_RES2_PRESSED = 0x1002e,
        MCICTRL_CMD_SMPC_RES2_RELEASED = 0x1002f,
        MCICTRL_CMD_SMPC_RES3_PRESSED = 0x10030,
        MCICTRL_CMD_SMPC_RES3_RELEASED = 0x10031,
        MCICTRL_CMD_SMPC_RES4_PRESSED = 0x10032,
        MCICTRL_CMD_SMPC_RES4_RELEASED = 0x10033
    }

    /// <summary>
    /// Foot pedal codes. The two UNKNOWN values have no case in monitorMikeEvents and are ignored.
    /// Each pedal's press and release go to pedalPressed and pedalReleased.
    /// </summary>
    public enum PEDAL_EVENTS
    {
        MCICTRL_CMD_UNKNOWN1 = 0x20002,
        MCICTRL_CMD_UNKNOWN2 = 0x20003,
        MCICTRL_CMD_RIGHT_PRESSED = 0x20004,
        MCICTRL_CMD_RIGHT_RELEASED = 0x20005,
        MCICTRL_CMD_LEFT_PRESSED = 0x2000C,
        MCICTRL_CMD_LEFT_RELEASED = 0x2000D,
        MCICTRL_CMD_TOP_PRESSED = 0x2000E,
        MCICTRL_CMD_TOP_RELEASED = 0x2000F
    }
}
namespace Velneto.RISr2.Peripherals
{
    public abstract partial class PeripheralControl : UserControl
    {
        protected delegate void activateCallback();
        protected delegate void mikeStatusCallback();

        /// <summary>
        /// Recorder that all transport actions act on. While it is null, only recorder-independent
        /// events are raised: insert, letter end, toggle, function buttons and SMC play select.
        /// </summary>
        private SoundRecorder _DictInterface;

        private int _DeviceID;
        /// <summary>
        /// Held as int and cast back by the ledRecordState property. It starts at STATE_STOP, so
        /// the first Updated event takes the stop branch of onUpdatedAction.
        /// </summary>
        private int _LedRecordState = (int)LED_STATE.STATE_STOP;
        /// <summary>
        /// When set, releasing play or a PLAY pedal stops the recorder. The exception is a
        /// confirm-mode recording, whose release is governed by _StopOnRecReleased instead.
        /// </summary>
        private bool _StopOnPlayReleased = false;
        /// <summary>
        /// When set, releasing record stops a recording outside confirm mode, and releasing play
        /// stops and re-arms a confirm-mode recording. It also changes a RECORD pedal press: while
        /// set, a press that cannot start recording does nothing instead of stopping.
        /// </summary>
        private bool _StopOnRecReleased = false;
        /// <summary>
        /// Enables the double-press shortcut in frwdPressed and ffwdPressed, which jumps to
        /// position 0 or to streamLength instead of starting a seek.
        /// </summary>
        private bool _DoubleClickSeeks = false;
        /// <summary>
        /// Switches record to a two-step mode. A record press only arms or disarms standby, and a
        /// later play press starts recording from a standby LED state.
        /// </summary>
        private bool _ConfirmRecord = false;
        /// <summary>
        /// Double-press window in milliseconds. The setter clamps values to 150..1000. This initial
        /// 200 is inside that range.
        /// </summary>
        private int _DoubleClickSpeed = 200;
        /// <summary>
        /// Default DateTime is far in the past, so the first rewind press is never within the
        /// double-press window.
        /// </summary>
        private DateTime _LastRwdClick = new DateTime();
        /// <summary>
        /// Same start value as _LastRwdClick, for the fast-forward double press.
        /// </summary>
        private DateTime _LastFwdClick = new DateTime();
        /// <summary>
        /// Write-only gate read by recordPressed. When false, a record press does nothing at all,
        /// not even raise OnRecord_Pressed.
        /// </summary>
        private bool _AllowRecording = true;
        
        /// <summary>
        /// Static, so setting a pedal's function through any instance changes it for every
        /// PeripheralControl.
        /// </summary>
        static private PEDAL_FUNCTION _LeftPedalFunction = PEDAL_FUNCTION.NONE;
        static private PEDAL_FUNCTION _TopPedalFunction = PEDAL_FUNCTION.NONE;
        static private PEDAL_FUNCTION _RightPedalFunction = PEDAL_FUNCTION.NONE;

        /// <summary>
        /// Every event is static. A handler added once receives presses from all instances, with
        /// the raising control as sender.
        /// </summary>
        static public event EventHandler OnPlay_Pressed;
        static public event EventHandler OnPlay_Released;

        static public event EventHandler OnInsert_Pressed;
        static public event EventHandler OnInsert_Released;

        static public event EventHandler OnEol_Pressed;
        static public event EventHandler OnEol_Released;

        static public event EventHandler OnFFwd_Pressed;
        static public event EventHandler OnFFwd_Released;

        static public event EventHandler OnFRwd_Pressed;
        static public event EventHandler OnFRwd_Released;

        static public event EventHandler OnRecord_Pressed;
        static public event EventHandler OnRecord_Released;


        static public event EventHandler OnToggle_Pressed;
        static public event EventHandler OnToggle_Released;

        /// <summary>
        /// The four function events come from the RES1..RES4 codes. They are raised whether or not
        /// a recorder is assigned.
        /// </summary>
        static public event EventHandler OnFunction1_Pressed;
        static public event EventHandler OnFunction1_Released;

        static public event EventHandler OnFunction2_Pressed;
        static public event EventHandler OnFunction2_Released;

        static public event EventHandler OnFunction3_Pressed;
        static public event EventHandler OnFunction3_Released;

        static public event EventHandler OnFunction4_Pressed;
        static public event EventHandler OnFunction4_Released;


        /// <summary>
        /// InitializeComponent adds the title label and attaches mikeControl_Load to Load.
        /// </summary>
        public PeripheralControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks up from the sender to its top-most ancestor. Once the sender has a parent, this
        /// handler unsubscribes from it. If the top ancestor is not a Form, the handler
        /// re-subscribes to that ancestor's ParentChanged, so the walk repeats when the chain is
        /// attached higher up. A sender with no parent stays subscribed, and reaching a Form ends
        /// the search without further action.
        /// </summary>
        private void SearchForParentFormEventHandler(object sender, EventArgs e)
        {
            // The cast throws if sender is not a Control.
            Control LastSender = (Control)sender;
            if (LastSender.Parent != null)
            {
                LastSender.ParentChanged -= new EventHandler(SearchForParentFormEventHandler);
                while (LastSender.Parent != null) { LastSender = LastSender.Parent; }
                if (LastSender is Form)
                {
                }
                else
                {
                    LastSender.ParentChanged += new EventHandler(SearchForParentFormEventHandler);
                }
            }

        }

        private void ParentForm_Leave(Object sender, EventArgs e)
        {
        }

        private void ParentForm_Enter(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Swapping recorders moves every subscription. The old recorder loses its handlers and is
        /// deactivated before the new value is stored, so its events no longer reach this control.
        /// Assigning the same recorder again unsubscribes it, deactivates it and then subscribes it
        /// again.
        /// </summary>
        public SoundRecorder dictInterface
        {
            get
            {
                return _DictInterface;
            }
            set
            {
                if (_DictInterface != null)
                {
                    _DictInterface.Updated -= onUpdatedAction;
                    _DictInterface.AfterRecordingSystem_Changed -= _DictInterface_AfterRecordingSystem_Changed;
                    _DictInterface.BeforeRecordingSystemChanged -= _DictInterface_BeforeRecordingSystemChanged;
                    // OnStop belongs to the current recordingSystem, which may be null, so it is
                    // guarded separately from the recorder's own events.
                    if (_DictInterface.recordingSystem != null)
                    {
                        _DictInterface.recordingSystem.OnStop -= recordingSystem_OnStop;
                    }
                    _DictInterface.DeactivateDictation();
                }
                _DictInterface = value;
                if (_DictInterface != null)
                {
                    _DictInterface.Updated += onUpdatedAction;
                    _DictInterface.AfterRecordingSystem_Changed += _DictInterface_AfterRecordingSystem_Changed;
                    _DictInterface.BeforeRecordingSystemChanged += _DictInterface_BeforeRecordingSystemChanged;
                    if (_DictInterface.recordingSystem != null)
                    {
                        _DictInterface.recordingSystem.OnStop += recordingSystem_OnStop;
                        // SubscribeToRecordAndStopEvent is called only here, and only when a
                        // recordingSystem exists at assignment. A system set later receives just
                        // the OnStop handler through _DictInterface_AfterRecordingSystem_Changed.
                        _DictInterface.SubscribeToRecordAndStopEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Paired with the After handler: OnStop is detached from the outgoing recordingSystem
        /// before the swap and attached to the new one after it, so the handler follows the system.
        /// The sender check ignores notices from any recorder other than the current one.
        /// </summary>
        private void _DictInterface_BeforeRecordingSystemChanged(object sender, EventArgs e)
        {
            if (_DictInterface.recordingSystem != null && sender == _DictInterface)
                _DictInterface.recordingSystem.OnStop -= recordingSystem_OnStop;
        }

        /// <summary>
        /// Counterpart of the Before handler. It attaches OnStop to the newly set recordingSystem,
        /// skipping a null system or a foreign sender.
        /// </summary>
        private void _DictInterface_AfterRecordingSystem_Changed(object sender, EventArgs e)
        {
            if (_DictInterface.recordingSystem != null && sender == _DictInterface)
                _DictInterface.recordingSystem.OnStop += recordingSystem_OnStop;
        }

        /// <summary>
        /// Reacts to the recording system stopping. Without confirmRecord, any stop returns the LED
        /// to STATE_STOP. In confirm mode, a recording state drops to its matching standby, for
        /// example RECORD_OVERWRITE to RECSTBY_OVERWRITE. Other states are left alone, so standby
        /// persists after a stop.
        /// </summary>
        private void recordingSystem_OnStop()
        {
            // The recorder state is cleared before the LED changes, and each LED assignment below
            // calls updateMikeStatus.
            _DictInterface.ClearState();
            if ( !confirmRecord )
                ledRecordState = LED_STATE.STATE_STOP;
            else
            {
                if (ledRecordState == LED_STATE.STATE_RECORD_INSERT)
                    ledRecordState = LED_STATE.STATE_RECSTBY_INSERT;
                else if (ledRecordState == LED_STATE.STATE_RECORD_OVERWRITE)
                    ledRecordState = LED_STATE.STATE_RECSTBY_OVERWRITE;
            }
        }

        public int deviceID
        {
            get
            {
                return _DeviceID;
            }
            set
            {
                _DeviceID = value;
            }
        }

        /// <summary>
        /// Every set, even to the same value, calls the derived updateMikeStatus. Assigning through
        /// this property is how derived classes learn of a state change.
        /// </summary>
        public LED_STATE ledRecordState
        {
            get
            {
                return (LED_STATE)_LedRecordState;
            }
            set
            {
                _LedRecordState = (int)value;
                updateMikeStatus();
            }
        }
        
        public bool stopOnPlayReleased
        {
            get
            {
                return _StopOnPlayReleased;
            }
            set
            {
                _StopOnPlayReleased = value;
            }
        }

        public bool stopOnRecReleased
        {
            get
            {
                return _StopOnRecReleased;
            }
            set
            {
                _StopOnRecReleased = value;
            }
        }

        public bool doubleClickSeeks
        {
            get
            {
                return _DoubleClickSeeks;
            }
            set
            {
                _DoubleClickSeeks = value;
            }
        }
      
        public bool confirmRecord
        {
            get
            {
                return _ConfirmRecord;
            }
            set
            {
                _ConfirmRecord = value;
            }
        }

        /// <summary>
        /// Clamps to 150..1000. For example, 100 becomes 150, 1500 becomes 1000 and 400 is kept.
        /// </summary>
        public int doubleClickSpeed
        {
            get
            {
                return _DoubleClickSpeed;
            }
            set
            {
                value = ( value > 1000 ? 1000 : value );
                value = ( value < 150 ? 150 : value );
                _DoubleClickSpeed = value;
            }
        }

        static public PEDAL_FUNCTION leftPedalFunction
        {
            get
            {
                return _LeftPedalFunction;
            }
            set
            {
                _LeftPedalFunction = value;
            }
        }

        static public PEDAL_FUNCTION topPedalFunction
        {
            get
            {
                return _TopPedalFunction;
            }
            set
            {
                _TopPedalFunction = value;
            }
        }

        static public PEDAL_FUNCTION rightPedalFunction
        {
            get
            {
                return _RightPedalFunction;
            }
            set
            {
                _RightPedalFunction = value;
            }
        }

        /// <summary>
        /// Has no getter. Code in this class reads _AllowRecording directly.
        /// </summary>
        public bool AllowRecording
        {
            set
            {
                _AllowRecording = value;
            }
        }

        /// <summary>
        /// Dispatches a raw device event code. Unknown codes are ignored. Transport actions run
        /// only while a recorder is assigned, but the toggle, function, insert and letter-end events
        /// fire even without one.
        /// </summary>
        protected void monitorMikeEvents(int mLParam)
        {
            switch (mLParam)
            {
                // Without a recorder this path raises OnPlay_Pressed itself; with one,
                // playPressed raises it.
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_PLAY_SELECTED:
                    if (OnPlay_Pressed != null && _DictInterface == null)
                        OnPlay_Pressed(this, EventArgs.Empty);
                    if (_DictInterface != null)
                        playPressed();
                    break;
                // SMC unselect goes to playReleased, so it can stop playback. SMPC play unselect
                // goes to the empty playUnselected.
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_PLAY_UNSELECTED:
                    if (_DictInterface != null)
                        playReleased();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_SELECTED:
                    if (_DictInterface != null)
                        recordPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_UNSELECTED:
                    if (_DictInterface != null)
                        recordReleased();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_STOP_SELECTED:
                    if (_DictInterface != null)
                        stopPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMC_STOP_UNSELECTED:
                    break;

                // SpeechMike Premium --------------------------
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_PRESSED:				    //Play Pressed - 
                    if (_DictInterface != null)
                        playPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_RELEASED:				    //Play Released - 
                    if (_DictInterface != null)
                        playReleased();
                    break;
                // SMPC play select goes to playSelected, which, unlike playPressed, raises no
                // event and never stops running transport.
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PLAY_SELECTED:
                    if (_DictInterface != null)
                        playSelected();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PLAY_UNSELECTED:
                    if (_DictInterface != null)
                        playUnselected();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_STOP_SELECTED:                    //Stop Pressed - 
                    if (_DictInterface != null)
                        stopPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_PRESSED:                        //Record Pressed - 
                    if (_DictInterface != null)
                        recordPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_RELEASED:                        //Record Released - 
                    if (_DictInterface != null)
                        recordReleased();
                    break;
                // OnInsert_Pressed fires before insertPressed toggles the record mode, so handlers
                // see the mode from before the switch.
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_PRESSED:                        //Insert Pressed - 
                    if (OnInsert_Pressed != null)
                        OnInsert_Pressed(this, EventArgs.Empty);
                    if (_DictInterface != null)
                        insertPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_RELEASED:                        //Insert Released - 
                    if (OnInsert_Released != null)
                        OnInsert_Released(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_LETTEREND_PRESSED:                        // Letter End Pressed - 
                    if (OnEol_Pressed != null)
                        OnEol_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_LETTEREND_RELEASED:                        // Letter End Released - 
                    if (OnEol_Released != null)
                        OnEol_Released(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_FRWD_PRESSED:                        //Rewind Pressed
                    if (_DictInterface != null)
                        frwdPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_FRWD_RELEASED:                        //Rewind Released
                    if (_DictInterface != null)
                        frwdReleased();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_FFWD_PRESSED:                        //Fast Forward Pressed
                    if (_DictInterface != null)
                        ffwdPressed();
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_FFWD_RELEASED:                        //Fast Forward Released
                    if (_DictInterface != null)
                        ffwdReleased();
                    break;
                // Toggle and function buttons only raise their events and never touch the
                // recorder.
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PSTOGGLE_PRESSED:                        //Playback Toggle Button Pressed
                    if (OnToggle_Pressed != null)
                        OnToggle_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PSTOGGLE_RELEASED:                        //Playback Toggle Button Released
                    if (OnToggle_Released != null)
                        OnToggle_Released(this, EventArgs.Empty);
                    break;

                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES1_PRESSED:                            // Function Button 1 Pressed
                    if (OnFunction1_Pressed != null)
                        OnFunction1_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES1_RELEASED:                           // Function Button 1 Released
                    if (OnFunction1_Released != null)
                        OnFunction1_Released(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES2_PRESSED:                            // Function Button 2 Pressed
                    if (OnFunction2_Pressed != null)
                        OnFunction2_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES2_RELEASED:                           // Function Button 2 Released
                    if (OnFunction2_Released != null)
                        OnFunction2_Released(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES3_PRESSED:                            // Function Button 3 Pressed
                    if (OnFunction3_Pressed != null)
                        OnFunction3_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES3_RELEASED:                           // Function Button 3 Released
                    if (OnFunction3_Released != null)
                        OnFunction3_Released(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES4_PRESSED:                           // Function Button 4 Pressed
                    if (OnFunction4_Pressed != null)
                        OnFunction4_Pressed(this, EventArgs.Empty);
                    break;
                case (int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RES4_RELEASED:                          // Function Button 4 Released
                    if (OnFunction4_Released != null)
                        OnFunction4_Released(this, EventArgs.Empty);
                    break;

                //---------------- FOOT PEDAL ---------------------

                case (int)PEDAL_EVENTS.MCICTRL_CMD_RIGHT_PRESSED:
                    // Pedal codes need a recorder, because pedalPressed and pedalReleased use
                    // _DictInterface without a null check.
                    if (_DictInterface != null)
                        pedalPressed(PEDAL.RIGHT);
                    break;
                case (int)PEDAL_EVENTS.MCICTRL_CMD_RIGHT_RELEASED:
                    if (_DictInterface != null)
                        pedalReleased(PEDAL.RIGHT);
                    break;
                case (int)PEDAL_EVENTS.MCICTRL_CMD_LEFT_PRESSED:
                    if (_DictInterface != null)
                        pedalPressed(PEDAL.LEFT);
                    break;
                case (int)PEDAL_EVENTS.MCICTRL_CMD_LEFT_RELEASED:
                    if (_DictInterface != null)
                        pedalReleased(PEDAL.LEFT);
                    break;
                case (int)PEDAL_EVENTS.MCICTRL_CMD_TOP_PRESSED:
                    if (_DictInterface != null)
                        pedalPressed(PEDAL.TOP);
                    break;
                case (int)PEDAL_EVENTS.MCICTRL_CMD_TOP_RELEASED:
                    if (_DictInterface != null)
                        pedalReleased(PEDAL.TOP);
                    break;
            }
        }

        /// <summary>
        /// Looks up the static function for the pedal, then runs the same handler a mike button
        /// would. For example, with leftPedalFunction set to FFWD, a left press calls ffwdPressed
        /// and starts a forward seek.
        /// </summary>
        private void pedalPressed(PEDAL aPedal)
        {
            Logger.Log(101966, "Pedal: " + aPedal.ToString() );

            PEDAL_FUNCTION function = PEDAL_FUNCTION.NONE;
            switch( aPedal )
            {
                case PEDAL.LEFT:
                    {
                        function = _LeftPedalFunction;
                        break;
                    }
                case PEDAL.TOP:
                    {
                        function = _TopPedalFunction;
                        break;
                    }
                case PEDAL.RIGHT:
                    {
                        function = _RightPedalFunction;
                        break;
                    }
            }
            switch( function )
            {
                case PEDAL_FUNCTION.PLAY:
                    {
                        playPressed();
                        break;
                    }
                // A RECORD pedal toggles. It starts recording when the recorder is recordable and
                // not already recording. Otherwise the press stops, unless stopOnRecReleased is
                // set, in which case the press does nothing.
                case PEDAL_FUNCTION.RECORD:
                    {
                        if( _DictInterface.isRecordable && !_DictInterface.isRecording)
                            recordPressed();
                        else if( !_StopOnRecReleased )
                            stopPressed();
                        break;
                    }
                case PEDAL_FUNCTION.FRWD:
                    {
                        frwdPressed();
                        break;
                    }
                case PEDAL_FUNCTION.FFWD:
                    {
                        ffwdPressed();
                        break;
                    }
                case PEDAL_FUNCTION.STOP:
                    {
                        stopPressed();
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirrors pedalPressed. A STOP pedal's release does nothing. A RECORD release always calls
        /// recordReleased, whether the press started a recording or stopped one.
        /// </summary>
        private void pedalReleased(PEDAL aPedal)
        {
            Logger.Log(101967, "Pedal: " + aPedal.ToString() );

            PEDAL_FUNCTION function = PEDAL_FUNCTION.NONE;
            switch( aPedal )
            {
                case PEDAL.LEFT:
                    {
                        function = _LeftPedalFunction;
                        break;
                    }
                case PEDAL.TOP:
                    {
                        function = _TopPedalFunction;
                        break;
                    }
                case PEDAL.RIGHT:
                    {
                        function = _RightPedalFunction;
                        break;
                    }
            }
            switch( function )
            {
                case PEDAL_FUNCTION.PLAY:
                    {
                        playReleased();
                        break;
                    }
                case PEDAL_FUNCTION.RECORD:
                    {
                        recordReleased();
                        break;
                    }
                case PEDAL_FUNCTION.FRWD:
                    {
                        frwdReleased();
                        break;
                    }
                case PEDAL_FUNCTION.FFWD:
                    {
                        ffwdReleased();
                        break;
                    }
                case PEDAL_FUNCTION.STOP:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Play works as a toggle. Without confirmRecord, it stops if playing or recording,
        /// otherwise plays when playable. With confirmRecord, the first matching branch wins: a
        /// standby LED state starts recording; a standby flag alone stops; running transport or a
        /// seek stops; only then does it play.
        /// </summary>
        private void playPressed()
        {
            Logger.Log(101968);

            // Raised before any state check, so it fires even when nothing is playable.
            if (OnPlay_Pressed != null)
                OnPlay_Pressed(this, EventArgs.Empty);
            if (_ConfirmRecord)
            {
                // Both standby LED states take the same action. The insert/overwrite choice lives
                // in the recorder's recordMode, which the LED state only mirrors.
                if (ledRecordState == LED_STATE.STATE_RECSTBY_INSERT)										            // RECORD_STBY_INSERT
                {
                    _DictInterface.record();
                    // The standby flag stays set while recording, so a later STATE_STOP reading in
                    // onUpdatedAction still maps to a standby LED state.
                    _DictInterface.isRecordInStandBy = true;
                }
                else if (ledRecordState == LED_STATE.STATE_RECSTBY_OVERWRITE)										        // RECORD_STBY_OVERWRITE
                {
                    _DictInterface.record();
                    _DictInterface.isRecordInStandBy = true;
                }
                else if (_DictInterface.isRecordInStandBy)
                {
                    _DictInterface.stop();
                    // Stop keeps the flag true, so onUpdatedAction can move a STATE_STOP LED into
                    // standby and the next play press records.
                    _DictInterface.isRecordInStandBy = true;
                }
                else if (_DictInterface.isPlaying || _DictInterface.isRecording)
                {
                    _DictInterface.stop();
                }
                else if (_DictInterface.seekDirection != SeekDirection.None)
                {
                    _DictInterface.stop();
                }
                else if (_DictInterface.isPlayable)
                {
                    _DictInterface.play();
                }
            }
            else
            {
                if (_DictInterface.isPlaying || _DictInterface.isRecording)
                {
                    _DictInterface.stop();
                }
                else if (_DictInterface.isPlayable)
                {
                    _DictInterface.play();
                }
            }
        }

        /// <summary>
        /// In confirm mode while recording, the release stops only if stopOnRecReleased is set, and
        /// it leaves the recorder armed. In all other cases stopOnPlayReleased decides. For
        /// example, with confirm off and stopOnPlayReleased on, press plays and release stops.
        /// </summary>
        private void playReleased()
        {
            Logger.Log(101969);

            if (OnPlay_Released != null)
                OnPlay_Released(this, EventArgs.Empty);
            if (_ConfirmRecord && _DictInterface.isRecording)
            {
                if (_StopOnRecReleased)
                {
                    _DictInterface.stop();
                    _DictInterface.isRecordInStandBy = true;
                }
            }
            else
            {
                if (_StopOnPlayReleased)
                {
                    _DictInterface.stop();
                }
            }
        }

        /// <summary>
        /// Uses the same confirm-mode ladder as playPressed but without the stop-on-running and
        /// seek branches. Outside confirm mode it only plays when playable.
        /// </summary>
        private void playSelected()
        {
            Logger.Log(101970);
            if (_ConfirmRecord)
            {
                if (ledRecordState == LED_STATE.STATE_RECSTBY_INSERT)												// RECORD_STBY_INSERT
                {
                    _DictInterface.record();
                    _DictInterface.isRecordInStandBy = true;
                }
                else if (ledRecordState == LED_STATE.STATE_RECSTBY_OVERWRITE)										        // RECORD_STBY_OVERWRITE
                {
                    _DictInterface.record();
                    _DictInterface.isRecordInStandBy = true;
                }
                else if (_DictInterface.isRecordInStandBy)
                {
                    _DictInterface.stop();
                    _DictInterface.isRecordInStandBy = true;

                }
                else if (_DictInterface.isPlayable)
                {
                    _DictInterface.play();
                }
            }
            else
            {
                if (_DictInterface.isPlayable)
                {
                    _DictInterface.play();
                }
            }
        }

        private void playUnselected()
        {
        }

        /// <summary>
        /// Unconditional stop. The LED state and standby flag are left for recordingSystem_OnStop
        /// and onUpdatedAction to adjust.
        /// </summary>
        private void stopPressed()
        {
            Logger.Log(101971);
            _DictInterface.stop();
        }

        /// <summary>
        /// Without confirmRecord, record starts at once. With it, a press only arms or disarms.
        /// From STATE_STOP on a recordable recorder, it sets the standby flag, and the LED follows
        /// on the next Updated event. From any other LED state, it stops, resets the LED and clears
        /// the flag. If the recorder is not recordable, it stops and clears the flag.
        /// </summary>
        private void recordPressed()
        {
            Logger.Log(101972,
                string.Format(" recordPressed {0} .", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss:ffff")));

            if (_AllowRecording)
            {
                if (OnRecord_Pressed != null)
                    OnRecord_Pressed(this, EventArgs.Empty);
                if (_ConfirmRecord)
                {
                    if (_DictInterface.isRecordable)
                    {
                        if (ledRecordState == LED_STATE.STATE_STOP)
                        {
                            _DictInterface.isRecordInStandBy = true;
                        }
                        else
                        {
                            _DictInterface.stop();
                            ledRecordState = LED_STATE.STATE_STOP;
                            _DictInterface.isRecordInStandBy = false;
                        }
                    }
                    else
                    {
                        _DictInterface.stop();
                        _DictInterface.isRecordInStandBy = false;
                    }
                }
                else
                {
                    _DictInterface.record();
                }
            }
        }

        /// <summary>
        /// Unlike recordPressed, this ignores AllowRecording, so OnRecord_Released fires even when
        /// the press was blocked. In confirm mode, the release does nothing more. Otherwise
        /// stopOnRecReleased turns record into hold-to-record.
        /// </summary>
        private void recordReleased()
        {
            Logger.Log(101973,
                string.Format(" recordReleased {0} .", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss:ffff")));


            if (OnRecord_Released != null)
                OnRecord_Released(this, EventArgs.Empty);
            if (_ConfirmRecord)
            {
            }
            else
            {
                if (_StopOnRecReleased)
                    _DictInterface.stop();
            }
        }

        /// <summary>
        /// Ignored entirely while recording, event included. The event fires before the playable
        /// check. With doubleClickSeeks on, a press within doubleClickSpeed ms of the last one
        /// jumps to position 0 instead of starting a backward seek. For example, at 200, presses
        /// 120 ms apart jump to the start, while presses 300 ms apart both start seeking.
        /// </summary>
        private void frwdPressed()
        {
            Logger.Log(101974);
            if (!_DictInterface.isRecording)
            {
                if (OnFRwd_Pressed != null)
                    OnFRwd_Pressed(this, EventArgs.Empty);
                if (!_DictInterface.isPlayable)
                {
                    return;
                }
                // A non-playable press returns before the timestamp update, so it does not count
                // toward a double press. Every playable press updates it, so a third quick press
                // also jumps.
                TimeSpan timeSinceLastClick = DateTime.Now - _LastRwdClick;
                if (_DoubleClickSeeks && timeSinceLastClick.TotalMilliseconds < _DoubleClickSpeed)
                {
                    _DictInterface.seekToPos(0);
                }
                else
                {
                    _DictInterface.seekStart(SeekDirection.Backwards);
                }
                _LastRwdClick = DateTime.Now;
            }
        }

        /// <summary>
        /// Stops the backward seek even after a double-press jump or a non-playable press, because
        /// seekStop is called whenever not recording.
        /// </summary>
        private void frwdReleased()
        {
            Logger.Log(101975);

            if (!_DictInterface.isRecording)
            {
                if (OnFRwd_Released != null)
                    OnFRwd_Released(this, EventArgs.Empty);
                _DictInterface.seekStop(SeekDirection.Backwards);
            }
        }

        /// <summary>
        /// Mirror of frwdPressed using _LastFwdClick. The double-press target is streamLength
        /// instead of 0.
        /// </summary>
        private void ffwdPressed()
        {
            Logger.Log(101976);

            if (!_DictInterface.isRecording)
            {
                if (OnFFwd_Pressed != null)
                    OnFFwd_Pressed(this, EventArgs.Empty);
                if (!_DictInterface.isPlayable)
                {
                    return;
                }
                TimeSpan timeSinceLastClick = DateTime.Now - _LastFwdClick;
                if (_DoubleClickSeeks && timeSinceLastClick.TotalMilliseconds < _DoubleClickSpeed)
                {
                    _DictInterface.seekToPos(_DictInterface.streamLength);
                }
                else
                {
                    _DictInterface.seekStart(SeekDirection.Forward);
                }
                _LastFwdClick = DateTime.Now;
            }
        }

        /// <summary>
        /// Same guard as ffwdPressed: ignored while recording, otherwise it raises the event and
        /// stops the forward seek.
        /// </summary>
        private void ffwdReleased()
        {
            Logger.Log(101977);
            if (!_DictInterface.isRecording)
            {
                if (OnFFwd_Released != null)
                    OnFFwd_Released(this, EventArgs.Empty);
                _DictInterface.seekStop(SeekDirection.Forward);
            }
        }
       
        /// <summary>
        /// Insert only switches between insert and overwrite mode, and only while not recording.
        /// The release only raises OnInsert_Released.
        /// </summary>
        private void insertPressed()
        {
            Logger.Log(101978);

            if (!_DictInterface.isRecording)
            {                    
                _DictInterface.toggleRecordMode();
            }
        }

        /// <summary>
        /// Called from the ledRecordState setter on every assignment. Derived classes implement the
        /// response to each LED state.
        /// </summary>
        abstract protected void updateMikeStatus();

        /// <summary>
        /// Runs on each recorder Updated event and derives the LED state from the recorder's flags;
        /// the int argument is not read. From STATE_STOP it moves to a recording or standby state,
        /// checking recording first, with INSERT or OVERWRITE taken from recordMode. Recording
        /// states are never left here; recordingSystem_OnStop does that.
        /// </summary>
        private void onUpdatedAction(object sender, int e)
        {
            if (_DictInterface != null)
            {
                // Switches on the field, but each branch assigns through the property, so
                // updateMikeStatus runs on every change.
                switch ((LED_STATE)_LedRecordState)
                {
                    case LED_STATE.STATE_STOP:
                        {
                            if ( _DictInterface.isRecording && _DictInterface.recordMode == RecordMode.INSERT )
                                ledRecordState = LED_STATE.STATE_RECORD_INSERT;
                            else if ( _DictInterface.isRecording && _DictInterface.recordMode == RecordMode.OVERWRITE )
                                ledRecordState = LED_STATE.STATE_RECORD_OVERWRITE;
                            else if ( _DictInterface.isRecordInStandBy && _DictInterface.recordMode == RecordMode.INSERT )
                                ledRecordState = LED_STATE.STATE_RECSTBY_INSERT;
                            else if ( _DictInterface.isRecordInStandBy && _DictInterface.recordMode == RecordMode.OVERWRITE )
                                ledRecordState = LED_STATE.STATE_RECSTBY_OVERWRITE;
                            break;
                        }
                    case LED_STATE.STATE_RECORD_INSERT:
                    case LED_STATE.STATE_RECORD_OVERWRITE:
                        break;
                    case LED_STATE.STATE_RECSTBY_INSERT:
                    case LED_STATE.STATE_RECSTBY_OVERWRITE:
                        {
                            // A mode change while in standby first switches between the two
                            // standby states. Only when the standby state already matches
                            // recordMode do the recording tests move the LED on. For example,
                            // RECSTBY_INSERT with mode INSERT and recording becomes RECORD_INSERT.
                            if ( _DictInterface.recordMode == RecordMode.INSERT && ledRecordState != LED_STATE.STATE_RECSTBY_INSERT )
                                ledRecordState = LED_STATE.STATE_RECSTBY_INSERT;
                            else if ( _DictInterface.recordMode == RecordMode.OVERWRITE && ledRecordState != LED_STATE.STATE_RECSTBY_OVERWRITE)
                                ledRecordState = LED_STATE.STATE_RECSTBY_OVERWRITE;
                            else if (_DictInterface.isRecording && _DictInterface.recordMode == RecordMode.INSERT && ledRecordState != LED_STATE.STATE_RECORD_INSERT)
                                ledRecordState = LED_STATE.STATE_RECORD_INSERT;
                            else if (_DictInterface.isRecording && _DictInterface.recordMode == RecordMode.OVERWRITE  && ledRecordState != LED_STATE.STATE_RECORD_OVERWRITE)
                                ledRecordState = LED_STATE.STATE_RECORD_OVERWRITE;
                            break;
                        }
                    // Command states are left unchanged by recorder updates.
                    case LED_STATE.STATE_CMD:
                    case LED_STATE.STATE_CMD_STBY:
                        break;
                }
            }
        }

        /// <summary>
        /// Attached to Load by the designer. At run time the control is hidden, so it only shows in
        /// the designer.
        /// </summary>
        public void mikeControl_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                Visible = false;
            }
        }
 
        #region Abstracts

        /// <summary>
        /// Method to handle opening the mike control
        /// </summary>
        abstract public void open();

        /// <summary>
        /// Method to handle activing the mike control
        /// </summary>
        abstract public void activate();

        /// <summary>
        /// Method to handle deactivating the mike control
        /// </summary>
        abstract public void deactivate();

        /// <summary>
        /// Method to handle closing the mike control
        /// </summary>
        abstract public void close();

        #endregion
    }
}
