using System.Diagnostics;

namespace Atlas.Infrastructure.Common
{
    /// <summary>
    /// Writes log messages through System.Diagnostics.Trace, so the trace listeners of the process
    /// that runs the library receive them.
    /// </summary>
    public static class LoggerHelper
    {
        public static void WriteDebugMessage(string message)
        {
            Trace.WriteLine(message);
        }

        public static void WriteMessage(string message, EventSeverity severity)
        {
            Trace.WriteLine(message, severity.ToString());
        }
    }
}
