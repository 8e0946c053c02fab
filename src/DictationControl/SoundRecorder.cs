using System;

namespace Velneto.RISr2.DictationControl
{
    public enum SeekDirection
    {
        None,
        Forward,
        Backwards
    }

    public enum RecordMode
    {
        INSERT,
        OVERWRITE
    }

    /// <summary>
    /// The dictation recorder. It reaches no sound card: the dictation is a stream kept as a length
    /// and a position in milliseconds. Time spent recording lengthens it (INSERT: by all of that
    /// time; OVERWRITE: by what passes the old end) and moves the position; time spent playing
    /// moves the position up to the end; a seek moves it while it lasts. Time passed is taken into
    /// account whenever the recorder is told something or asked for its position or length.
    /// Every change of state raises Updated with the position.
    /// </summary>
    public class SoundRecorder
    {
        /// <summary>How many milliseconds of the stream a seek passes in a millisecond.</summary>
        private const int SeekSpeed = 4;

        private RecordingSystem _RecordingSystem;
        private bool _FollowsRecordingSystem = false;
        private bool _IsRecording = false;
        private bool _IsPlaying = false;
        private bool _IsRecordInStandBy = false;
        private SeekDirection _SeekDirection = SeekDirection.None;
        private RecordMode _RecordMode = RecordMode.INSERT;
        private double _StreamLength = 0;
        private double _Position = 0;
        private DateTime _LastAdvance = DateTime.UtcNow;

        public event EventHandler<int> Updated;
        public event EventHandler BeforeRecordingSystemChanged;
        public event EventHandler AfterRecordingSystem_Changed;

        public RecordingSystem recordingSystem
        {
            get
            {
                return _RecordingSystem;
            }
            set
            {
                if (BeforeRecordingSystemChanged != null)
                    BeforeRecordingSystemChanged(this, EventArgs.Empty);
                followRecordingSystem(false);
                _RecordingSystem = value;
                followRecordingSystem(_FollowsRecordingSystem);
                if (AfterRecordingSystem_Changed != null)
                    AfterRecordingSystem_Changed(this, EventArgs.Empty);
            }
        }

        public bool isRecordable
        {
            get { return _RecordingSystem != null; }
        }

        public bool isPlayable
        {
            get { return _RecordingSystem != null && streamLength > 0; }
        }

        public bool isRecording
        {
            get { return _IsRecording; }
        }

        public bool isPlaying
        {
            get { return _IsPlaying; }
        }

        public bool isRecordInStandBy
        {
            get
            {
                return _IsRecordInStandBy;
            }
            set
            {
                _IsRecordInStandBy = value;
                onUpdated();
            }
        }

        public SeekDirection seekDirection
        {
            get { return _SeekDirection; }
        }

        public RecordMode recordMode
        {
            get { return _RecordMode; }
        }

        public int streamLength
        {
            get
            {
                advance();
                return (int)_StreamLength;
            }
        }

        public int position
        {
            get
            {
                advance();
                return (int)_Position;
            }
        }

        public void record()
        {
            if (!isRecordable)
                return;
            setTransport(true, false);
            _RecordingSystem.record();
        }

        public void play()
        {
            if (isPlayable)
                setTransport(false, true);
        }

        /// <summary>
        /// Ends through the recording system, whose OnStop returns the transport to idle.
        /// </summary>
        public void stop()
        {
            if (_RecordingSystem != null)
                _RecordingSystem.stop();
            else
                ClearState();
        }

        public void ClearState()
        {
            setTransport(false, false);
        }

        public void seekStart(SeekDirection direction)
        {
            advance();
            _SeekDirection = direction;
            onUpdated();
        }

        public void seekStop(SeekDirection direction)
        {
            if (_SeekDirection != direction)
                return;
            advance();
            _SeekDirection = SeekDirection.None;
            onUpdated();
        }

        public void seekToPos(int pos)
        {
            advance();
            _Position = Math.Max(0, Math.Min(_StreamLength, pos));
            onUpdated();
        }

        public void toggleRecordMode()
        {
            advance();
            _RecordMode = (_RecordMode == RecordMode.INSERT ? RecordMode.OVERWRITE : RecordMode.INSERT);
            onUpdated();
        }

        /// <summary>
        /// Has the recorder follow its recording system's record and stop, also after the system
        /// is swapped.
        /// </summary>
        public void SubscribeToRecordAndStopEvent()
        {
            _FollowsRecordingSystem = true;
            followRecordingSystem(true);
        }

        /// <summary>
        /// Stops, and no longer follows the recording system.
        /// </summary>
        public void DeactivateDictation()
        {
            stop();
            _FollowsRecordingSystem = false;
            followRecordingSystem(false);
        }

        private void followRecordingSystem(bool follow)
        {
            if (_RecordingSystem == null)
                return;
            _RecordingSystem.OnRecord -= recordingSystem_OnRecord;
            _RecordingSystem.OnStop -= ClearState;
            if (follow)
            {
                _RecordingSystem.OnRecord += recordingSystem_OnRecord;
                _RecordingSystem.OnStop += ClearState;
            }
        }

        private void recordingSystem_OnRecord()
        {
            if (!_IsRecording)
                setTransport(true, false);
        }

        private void setTransport(bool recording, bool playing)
        {
            advance();
            _IsRecording = recording;
            _IsPlaying = playing;
            _SeekDirection = SeekDirection.None;
            onUpdated();
        }

        /// <summary>
        /// Applies the time passed since the last call to the stream.
        /// </summary>
        private void advance()
        {
            DateTime now = DateTime.UtcNow;
            double elapsed = (now - _LastAdvance).TotalMilliseconds;
            _LastAdvance = now;
            if (_SeekDirection != SeekDirection.None)
            {
                double step = SeekSpeed * elapsed * (_SeekDirection == SeekDirection.Forward ? 1 : -1);
                _Position = Math.Max(0, Math.Min(_StreamLength, _Position + step));
            }
            else if (_IsRecording)
            {
                _Position += elapsed;
                _StreamLength = (_RecordMode == RecordMode.INSERT ? _StreamLength + elapsed : Math.Max(_StreamLength, _Position));
            }
            else if (_IsPlaying)
            {
                _Position = Math.Min(_StreamLength, _Position + elapsed);
            }
        }

        private void onUpdated()
        {
            if (Updated != null)
                Updated(this, (int)_Position);
        }
    }
}
