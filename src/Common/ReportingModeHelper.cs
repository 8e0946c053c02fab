/*
 * Reads ConnectToSpeechMikeOnLoad from the shared preferences singleton on every call, so later
 * changes show.
 */
using Velneto.RISr2.Common;

namespace Velneto.RISr2.r2Common.Utils
{
    public static class ReportingModeHelper
    {
        public static bool ReportingConnectToSpeechMikeOnLoad()
        {
            return UserPreferenceContainer.getInstance().ConnectToSpeechMikeOnLoad;
        }
    }
}
