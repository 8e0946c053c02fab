namespace Velneto.RISr2.DictationControl
{
    public delegate void RecordingSystemEventHandler();

    /// <summary>
    /// The recording system a SoundRecorder works through. It reaches no sound card: it announces
    /// the start and the end of recording and playing to whoever follows it.
    /// </summary>
    public class RecordingSystem
    {
        public event RecordingSystemEventHandler OnRecord;
        public event RecordingSystemEventHandler OnStop;

        public void record()
        {
            if (OnRecord != null)
                OnRecord();
        }

        public void stop()
        {
            if (OnStop != null)
                OnStop();
        }
    }
}
