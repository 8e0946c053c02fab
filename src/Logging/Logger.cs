using System.Diagnostics;
using System.Globalization;

namespace Velneto.RISr2.Logging
{
    /// <summary>
    /// Writes one trace line a call. The ids stand for messages kept elsewhere, so only the id and
    /// the arguments are written.
    /// </summary>
    public static class Logger
    {
        public static void Log(decimal id)
        {
            Trace.WriteLine(id.ToString(CultureInfo.InvariantCulture));
        }

        public static void Log(decimal id, object arg)
        {
            Trace.WriteLine(id.ToString(CultureInfo.InvariantCulture) + " " + arg);
        }
    }
}
