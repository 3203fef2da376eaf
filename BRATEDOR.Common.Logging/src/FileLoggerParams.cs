using System.Text;
using System;
using System.Diagnostics;

namespace BRATEDOR.Common.Logging
{
  /// <summary>
  /// Parameter zur Erzeugung eines FileLogger.
  /// </summary>
  [DebuggerDisplay("{FullFileName} Level={ProtocolLevel} MaxSize={MaxProtocolFileSize} MaxDuration={MaxDuration.TotalDays}Days MaxCount={RetainCount}")]
  public class FileLoggerParams
  {
    /// <summary>
    /// Konstruktor der Default-Werte <see cref="Encoding.Default"/>; MaxDuration <see cref="TimeSpan.FromDays"/>(2); RetainCount 3
    /// </summary>
    /// <param name="fullFileName">Eintrag</param>
    /// <param name="protocolLevel">Level ab welchen alle Eintragungen im EventLog gemacht werden sollen.</param>
    /// <param name="maxProtocolFileSize">Maximale Anzahl Bytes bevor das Log-File umgeschichtet wird.</param>
    public FileLoggerParams(string fullFileName, short protocolLevel, long maxProtocolFileSize)
      : this(fullFileName, protocolLevel, maxProtocolFileSize, Encoding.Default)
    {
    }

    /// <summary>
    /// Default-Werte: MaxDuration <see cref="TimeSpan.FromDays"/>(2); RetainCount 3
    /// </summary>
    /// <param name="fullFileName">Eintrag</param>
    /// <param name="protocolLevel">Level ab welchen alle Eintragungen im EventLog gemacht werden sollen.</param>
    /// <param name="maxProtocolFileSize">Maximale Anzahl Bytes bevor das Log-File umgeschichtet wird.</param>
    /// <param name="encoding">Encoding der Ausgabedatei.</param>
    public FileLoggerParams(string fullFileName, short protocolLevel, long maxProtocolFileSize, Encoding encoding)
      : this(fullFileName, protocolLevel, maxProtocolFileSize, encoding, TimeSpan.FromDays(2), 3)
    {
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="fullFileName">Eintrag</param>
    /// <param name="protocolLevel">Level ab welchen alle Eintragungen im EventLog gemacht werden sollen.</param>
    /// <param name="maxProtocolFileSize">Maximale Anzahl Bytes bevor das Log-File umgeschichtet wird.</param>
    /// <param name="encoding">Encoding der Ausgabedatei.</param>
    /// <param name="maxDuration">Maximale Zeitspanne bevor das Log-File umgeschichtet wird.</param>
    /// <param name="retainCount">Maximale Anzahl beibehaltener alter Logs</param>
    public FileLoggerParams(string fullFileName, short protocolLevel, long maxProtocolFileSize, Encoding encoding, TimeSpan maxDuration, ushort retainCount)
    {
      // Stored unexpanded; placeholders such as %TEMP% stay in the name and are not resolved here.
      FullFileName = fullFileName;
      ProtocolLevel = protocolLevel;
      // No range check; values of zero or below are passed on unchanged to whatever performs the
      // rotation.
      MaxProtocolFileSize = maxProtocolFileSize;
      Encoding = encoding;

      // Rotation happens on whichever limit is reached first, size or duration, as both are kept
      // side by side.
      MaxDuration = maxDuration;
      // An unsigned short caps the number of retained old logs at 65535 and rules out negative
      // counts.
      RetainCount = retainCount;
    }

    /// <summary>
    /// Dateiname
    /// </summary>
    /// <remarks>Dateiname möglich wie Environment.ExpandEnvironmentVariables, z.B. %TEMP%\MyLogFile.txt></remarks>
    /// <returns>Name</returns>
    public string FullFileName
    {
      get;
    }

    /// <summary>
    /// Level ab welchen alle Eintragungen im EventLog gemacht werden sollen.
    /// </summary>
    /// <returns>Level</returns>
    public short ProtocolLevel
    {
      get;
    }

    /// <summary>
    /// Maximale Anzahl Bytes bevor das Log-File umgeschichtet wird.
    /// </summary>
    /// <returns>Anzahl Bytes</returns>
    public long MaxProtocolFileSize
    {
      get;
    }

    /// <summary>
    /// Encoding mit dem das Logfile erzeugt werden soll.
    /// </summary>
    /// <returns>Default.Encoding</returns>
    public Encoding Encoding
    {
      get;
    }

    /// <summary>
    /// Maximale Zeitspanne bevor das Log-File umgeschichtet wird.
    /// </summary>
    /// <returns>Zeitspanne</returns>
    public TimeSpan MaxDuration
    {
      get;
    }

    /// <summary>
    /// Maximale Anzahl beibehaltener alter Logs
    /// </summary>
    public ushort RetainCount
    {
      get;
    }
  }
}
