using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    /// <summary>
    /// Summary description for SmAudioProvider
    /// </summary>
    public class SmAudioProvider
    {
        #region mInstance
        
        /// <summary>
        /// Created eagerly by the static initializer, so the instance exists without any locking.
        /// </summary>
        private static readonly SmAudioProvider mInstance = new SmAudioProvider();

        /// <summary>
        /// Implements Singleton pattern.  Returns the Singleton instance.
        /// </summary>
        public static SmAudioProvider Instance
        {
            get { return mInstance; }
        }

        #endregion

        /// <summary>
        /// Provides access to ISmAudio object. Initialiozes object is null
        /// </summary>
        public ISmAudio SmAudio
        {
            get
            {
                // The lazy check has no lock, so the first access should come from a single thread
                // or two SmAudio objects may be created.
                if ( mSmAudio == null)
                {
                    InitializeSmAudio();
                }
                return mSmAudio;
            }
        }

        private SmAudioClass mSmAudio = null;

        /// <summary>
        /// Initializes the ISmAudio Object as well as disabling the defaukt
        /// handling of all audio control events. (To emulate to original 
        /// behavior of the Philips LIB3)
        /// </summary>
        private void InitializeSmAudio()
        {
            mSmAudio = new SmAudioClass();

            // Initialize has to run before LEDState or any handling flags are set on the object.
            mSmAudio.Initialize();

            mSmAudio.LEDState = SmXAudioLEDState.smaled_Constant;

            // Starts at 1 and runs through the last user button release, turning off built-in
            // handling for every event so that only this application reacts to buttons.
            for (int i = 1; i <= (int)SmXAudioControlDeviceEvent.smacde_add_Button_User_Released_1; ++i)
            {
                // Turned off for both microphone and foot pedal, because either kind of device can
                // be selected.
                mSmAudio.set_DefaultControlDeviceHandling(
                    (SmXAudioControlDeviceEvent)i,
                    SmXAudioControlDevice.smacd_Microphone,
                    false);

                mSmAudio.set_DefaultControlDeviceHandling(
                    (SmXAudioControlDeviceEvent)i,
                    SmXAudioControlDevice.smacd_FootPedal,
                    false);

            }
        }
    }
}
