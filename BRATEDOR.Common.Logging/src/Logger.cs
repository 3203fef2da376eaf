/*
 * Sends each log message to up to three sinks, each with its own minimum level: the console, a
 * file protocol and an event log. The constructors set up the sinks, and every public Write method
 * goes through the virtual Write, which checks each sink's threshold in turn. Dispose closes the
 * file protocol only when this instance created it.
 */
namespace BRATEDOR.Common.Logging
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    public class Logger : ILogger
    {
        
        /// <summary>
        /// Prefixes for console lines. Write looks up the level here, so a level missing from this
        /// map would throw KeyNotFoundException when writing to the console.
        /// </summary>
        private static readonly Dictionary<LoggerLevel, string> _consoleMapping = new Dictionary<LoggerLevel, string>
        {
            {LoggerLevel.DebugInfo, "Debug: "},
            {LoggerLevel.Info,  "Info: "},
            {LoggerLevel.Warning, "Warning: "},
            {LoggerLevel.Error,  "Error: "}
        };

        /// <summary>
        /// True only when the public constructor created the FileLog. Dispose uses it so that a
        /// protocol passed in through the protected constructor is left to its owner.
        /// </summary>
        private readonly bool _owningProtocol;

        public Logger(FileLoggerParams fileParams)
                     : this(fileParams, null, null)
        {
        }

        public Logger(FileLoggerParams fileParams, EventLogParams eventLogParams, ConsoleLoggerParams consoleParams)
        {
            if (fileParams != null)
            {
                this._owningProtocol = true;
                this.Protocol = new FileLog();
                this.Protocol.Open(fileParams.FullFileName, fileParams.ProtocolLevel, fileParams.MaxProtocolFileSize, fileParams.Encoding, fileParams.MaxDuration, fileParams.RetainCount);
                // Write prepends its own timestamp to every protocol entry.
                this.Protocol.WriteDateTime = false;
            }
            // Null arguments are replaced with defaults, so Write never has to null-check
            // EventLogParams or ConsoleParams.
            this.EventLogParams = eventLogParams ?? new EventLogParams(null);
            this.ConsoleParams = consoleParams ?? ConsoleLoggerParams.Deactivated;
        }

        protected Logger(FileLog protocol, EventLogParams eventLogParams, ConsoleLoggerParams consoleParams)
        {
            this.Protocol = protocol;
            this._owningProtocol = false;
            this.EventLogParams = eventLogParams ?? new EventLogParams(null);
            this.ConsoleParams = consoleParams ?? ConsoleLoggerParams.Deactivated;
        }

        protected FileLog Protocol { get; }

        protected EventLogParams EventLogParams { get; }

        protected ConsoleLoggerParams ConsoleParams { get; }

        public void Flush(bool silent)
        {
            this.Protocol?.FlushProtocol(silent);
        }
        
        public void WriteDebugInfo(string message)
        {
            this.Write(message, LoggerLevel.DebugInfo);
        }

        public void WriteInfo(string message)
        {
            this.Write(message, LoggerLevel.Info);
        }

        public void WriteWarning(string message)
        {
            this.Write(message, LoggerLevel.Warning);
        }

        public void WriteError(string message)
        {
            this.Write(message, LoggerLevel.Error);
        }

        public void WriteError(string message, System.Exception e)
        {
            this.Write(e.GetProtocolText(false, message, ExceptionProtocolDetails.None), LoggerLevel.Error);
        }

        protected virtual void Write(string message, LoggerLevel level)
        {
            // 1. Console Out
            if (this.ConsoleParams.IsActive && level >= this.ConsoleParams.LoggerLevel)
            {
                // Errors go to standard error and all other levels to standard output.
                if (level == LoggerLevel.Error)
                {
                    System.Console.Error.WriteLine(_consoleMapping[level] + message);
                }
                else
                {
                    System.Console.Out.WriteLine(_consoleMapping[level] + message);
                }
            }

            // 2. Protokoll
            if ((this.Protocol?.IsOpen ?? false) && level.GetOldLevelValue() >= this.Protocol.ProtocolLevel)
            {
                // Splits on both Environment.NewLine and a bare "\n" and drops empty pieces, so
                // "a\n\nb" becomes two lines.
                var messages = message.Split(new [] {System.Environment.NewLine, "\n"}, System.StringSplitOptions.RemoveEmptyEntries);
                if (messages.Length > 1)
                {
                    var sb = new System.Text.StringBuilder();
                    sb.Append($"{System.DateTime.Now.ToString("yy-MM-dd HH:mm:ss.ffff")} {messages[0]}");
                    // Indents continuation lines under the first line's text: the "yy-MM-dd
                    // HH:mm:ss.ffff" stamp is 22 characters, plus one separating space.
                    var dateSpace = "".PadRight(23, ' ');
                    foreach (var m in messages.Skip(1)) 
                    {
                        sb.AppendLine();
                        sb.Append(dateSpace + m);
                    }
                    // The protocol is filtered and written with GetOldLevelValue, a different
                    // scale from the LoggerLevel used for the console and the event log.
                    this.Protocol.Write(sb.ToString(), level.GetOldLevelValue());
                }
                else
                {
                    // Handles single-line messages, and also messages that split into nothing,
                    // such as an empty string, which is then written after the timestamp
                    // unchanged.
                    this.Protocol.Write(string.Format(CultureInfo.InvariantCulture, "{0} {1}", System.DateTime.Now.ToString("yy-MM-dd HH:mm:ss.ffff"), message), level.GetOldLevelValue());
                }
            }

            // 3. Windows Event-Log
            if (level >= this.EventLogParams.LoggerLevel)
            {
                // The level check runs even when no EventLog is set; the null-conditional call
                // then writes nothing.
                this.EventLogParams.EventLog?.WriteEntry(message, level.GetEventLogEntryType());
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._owningProtocol)
                {
                    // Protocol is non-null here, because _owningProtocol is set only in the branch
                    // that creates it.
                    this.Protocol.Dispose();
                }
            }
        }
    }
}
