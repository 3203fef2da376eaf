using System.Diagnostics;

namespace BRATEDOR.Common.Logging
{
  /// <summary>
  /// Parameter fuer einen EventLogger.
  /// </summary>
  [DebuggerDisplay("{(EventLog!=null?\"EvetLog exist\":\"No event log\")} Level={LoggerLevel}")]
  public class EventLogParams
  {
    /// <summary>
    /// Konstruktor mit Default-Level Info.
    /// </summary>
    /// <param name="eventLog">EventLog</param>
    public EventLogParams(EventLog eventLog)
      : this(eventLog, LoggerLevel.Info)
    {
    }

    /// <summary>
    /// Konstruktor mit einzelnen Werte
    /// </summary>
    /// <param name="eventLog">EventLog</param>
    /// <param name="loggerLevel">Level ab dem ein Eintrag erzeugt wird.</param>
    public EventLogParams(EventLog eventLog, LoggerLevel loggerLevel)
    {
      // Null is accepted; the debugger display then shows that no event log exists, and the level
      // is still kept.
      EventLog = eventLog;
      // With the one-argument constructor this is Info, so Debug info entries are left out unless
      // a lower level is passed.
      LoggerLevel = loggerLevel;
    }

    /// <summary>
    /// EventLog
    /// </summary>
    /// <returns>EventLog</returns>
    public EventLog EventLog
    {
      get;
    }

    /// <summary>
    /// Level ab dem ein Eintrag erzeugt werden soll.
    /// </summary>
    /// <returns>Level</returns>
    public LoggerLevel LoggerLevel
    {
      get;
    }
  }
}
