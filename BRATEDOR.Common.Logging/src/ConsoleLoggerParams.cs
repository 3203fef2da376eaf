using System;
using System.Diagnostics;

namespace BRATEDOR.Common.Logging
{
  /// <summary>
  /// Parameter einen ConsoleLogger.
  /// </summary>
  [DebuggerDisplay("{(IsActive?\"IsActive\":\"Deactivated\")} Level={LoggerLevel}")]
  public class ConsoleLoggerParams
  {
    /// <summary>
    /// Private so that only the five static instances exist; callers pick one of them instead of
    /// building their own combination.
    /// </summary>
    private ConsoleLoggerParams(bool isActive, LoggerLevel loggerLevel)
    {
      // Activation also needs an interactive session, so a service or scheduled task never gets
      // console output even from DebugInfo, Info, Warning or Error.
      IsActive = isActive && Environment.UserInteractive;
      LoggerLevel = loggerLevel;
    }

    /// <summary>
    /// Parameter deaktiviert.
    /// </summary>
    public static readonly ConsoleLoggerParams Deactivated = new ConsoleLoggerParams(false, LoggerLevel.Error);
    /// <summary>
    /// Debug info Parameter aktiv.
    /// </summary>
    public static readonly ConsoleLoggerParams DebugInfo = new ConsoleLoggerParams(true, LoggerLevel.DebugInfo);
    /// <summary>
    /// Info Parameter aktiv.
    /// </summary>
    public static readonly ConsoleLoggerParams Info = new ConsoleLoggerParams(true, LoggerLevel.Info);
    /// <summary>
    /// Warning Parameter aktiv.
    /// </summary>
    public static readonly ConsoleLoggerParams Warning = new ConsoleLoggerParams(true, LoggerLevel.Warning);
    /// <summary>
    /// Error Parameter aktiv.
    /// </summary>
    public static readonly ConsoleLoggerParams Error = new ConsoleLoggerParams(true, LoggerLevel.Error);

    /// <summary>
    /// Ausgabe aktiv.
    /// </summary>
    public bool IsActive
    {
      get;
    }
    /// <summary>
    /// Level das alle Ausgaben unterdrueckt werden soll.
    /// </summary>
    /// <returns>Level</returns>
    public LoggerLevel LoggerLevel
    {
      get;
    }
  }
}
