/*
 * Four logging severities, ordered by value from DebugInfo (0) to Error (3).
 */
namespace BRATEDOR.Common.Logging
{
    public enum LoggerLevel
    {
        DebugInfo = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
