namespace Velneto.RISr2.Common
{
    /// <summary>
    /// The current user's preferences, set by the calling program.
    /// </summary>
    public class UserPreferenceContainer
    {
        private static readonly UserPreferenceContainer mInstance = new UserPreferenceContainer();

        public static UserPreferenceContainer getInstance()
        {
            return mInstance;
        }

        /// <summary>The name of an AudioDevice value, or null when the user has no speech mike.</summary>
        public string SpeechMikeModel { get; set; }

        /// <summary>The name of an AudioDevice value, or null when the user has no foot pedal.</summary>
        public string FootPedalModel { get; set; }

        /// <summary>Whether the speech mike's LEDs are driven.</summary>
        public bool ConnectToSpeechMikeOnLoad { get; set; }
    }
}
