/*
 * Converts each LoggerLevel to a short on a wider numeric scale and to an event log entry type.
 */
using System.Diagnostics;

namespace BRATEDOR.Common.Logging
{
    public static class LoggerLevelExtension
    {
        /// <summary>
        /// Returns 0, 1, 5 or 10 for DebugInfo, Info, Warning and Error; a value outside the enum,
        /// such as (LoggerLevel)7, also gets 0.
        /// </summary>
        public static short GetOldLevelValue( this LoggerLevel loggerLevel )
        {
            switch (loggerLevel)
            {
                case LoggerLevel.DebugInfo:
                    return 0;
                case LoggerLevel.Info:
                    return 1;
                case LoggerLevel.Warning:
                    return 5;
                case LoggerLevel.Error:
                    return 10;
                default:
                    return 0;
            }
            
        }

        /// <summary>
        /// DebugInfo has no case of its own, so it becomes Information through the default branch,
        /// as does any value outside the enum.
        /// </summary>
        public static EventLogEntryType GetEventLogEntryType( this LoggerLevel loggerLevel )
        {
            switch (loggerLevel)
            {
                case LoggerLevel.Info:
                    return EventLogEntryType.Information;
                case LoggerLevel.Warning:
                    return EventLogEntryType.Warning;
                case LoggerLevel.Error:
                    return EventLogEntryType.Error;
                default:
                    return EventLogEntryType.Information;
            }
        }
    }

   
}
