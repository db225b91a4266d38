// Stand-in for the maker's logging library (Hmg.Core.Diagnostics.Logging, formerly Valvavel.Core.Diagnostics.Logging):
// the log levels its callers pass to Logger.Log.
namespace Hmg.Core.Diagnostics.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
