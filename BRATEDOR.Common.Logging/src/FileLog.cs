/*
 * Writes text log entries to files named after a base path plus a second-resolution timestamp,
 * buffering through a StreamWriter and starting a new file when a size or age limit is passed.
 * Open picks or creates the current file and prunes old ones. Each Write that passes the level
 * filter first checks that the protocol directory still exists. While it is missing, Write
 * switches to a same-named file in the temp directory; once it is back, those temp files are moved
 * over with a "Local_" prefix. Write then rotates if needed and writes the line, all under one
 * lock, while IsOriginalFileLocation selects which of the two stream pairs is live.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;


namespace BRATEDOR.Common.Logging
{
    /// <summary>
    /// Logfile schreiben. 
    /// </summary>
    public class FileLog : IDisposable
    {
        #region Felder & Properties
        /// <summary>
        /// Guards stream switching, rotation, writing, flushing and closing; it is protected so
        /// subclasses can join the same lock, and because Monitor locks are reentrant, Write
        /// calling itself from inside the lock does not deadlock.
        /// </summary>
        protected object SyncObject { get; } = new object();
        private const string ConstBackupExtension = "0";
        /// <summary>
        /// Buffer size in bytes passed to every FileStream this class opens.
        /// </summary>
        private const int ConstStreamBufferSize = 1024;

        /// <summary>
        /// Original and temp-directory stream pairs; CloseAllStreams nulls both before any switch
        /// or reopen, so at most the pair chosen by IsOriginalFileLocation is live afterwards.
        /// </summary>
        private FileStream _origFileStream;
        private FileStream _localFileStream;
        private StreamWriter _origStreamWriter;
        private StreamWriter _localStreamWriter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _origProtocolFullFileName;
        private Encoding Encoding = Encoding.Default;
        /// <summary>
        /// Timestamp of the file currently written, set by GetCurrentFullFileName; Write compares
        /// it with MaxDuration to decide age-based rotation.
        /// </summary>
        private DateTime CurrentFileTime = DateTime.Now;

        /// <summary>
        /// Beim Schreiben (Write) auch Datum und Uhrzeit mit dem Protokoll speichern.
        /// </summary>
        public bool WriteDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Schwelle an die ein Protokoll geschrieben wird.
        /// </summary>
        public short ProtocolLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Maximale Grösse bis zur Protokolldatei neu angelegt wird.
        /// </summary>
        public long MaxProtocolFileSize
        {
            get;
            set;
        }

        /// <summary>
        /// Dauer nach der die Protokolldatei neu angelegt wird.
        /// </summary>
        public TimeSpan MaxDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Anzahl der zusätzlichen Protokoll-Backup-Files.
        /// </summary>
        public ushort RetainCount
        {
            get;
            set;
        }

        /// <summary>
        /// Der vollqualifizierten Dateinamen des Protokolls.
        /// </summary>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string ProtocolFullFileName
        {
            get
            {
                return _origProtocolFullFileName;
            }
            private set
            {
                _origProtocolFullFileName = value;
                // Setting the base name also derives the directory checked on each write and the
                // fallback name, which keeps the file name but moves it into the temp directory.
                ProtocolDirectory = Path.GetDirectoryName(ProtocolFullFileName);
                LocalProtocolFullFileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(ProtocolFullFileName));
            }
        }

        protected string ProtocolDirectory
        {
            get;
            private set;
        }

        protected string LocalProtocolFullFileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Status, ob die Protokolldatei geöffnet ist.
        /// </summary>
        public bool IsOpen
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays false until Open succeeds; selects which stream pair FileStream and StreamWriter
        /// return.
        /// </summary>
        protected bool IsOriginalFileLocation
        {
            get;
            private set;
        }

        protected FileStream FileStream
        {
            get
            {
                return IsOriginalFileLocation ? _origFileStream : _localFileStream;
            }
        }

        protected StreamWriter StreamWriter
        {
            get
            {
                return IsOriginalFileLocation ? _origStreamWriter : _localStreamWriter;
            }
        }

        /// <summary>
        /// Called under the lock before every write: moves output between the protocol directory
        /// and the temp fallback depending on whether the directory exists, and reopens the current
        /// location if its stream is missing or not writable.
        /// </summary>
        private void HandleOriginalLocalFiles()
        {
            if (Directory.Exists(ProtocolDirectory))
            {
                if (!IsOriginalFileLocation)
                {
                    // Buffered entries go to the old file before both pairs are closed for the
                    // switch.
                    FlushProtocol(true);
                    CloseAllStreams();


                    // Starts as the base name so the error message names a file even if building
                    // the timestamped name throws.
                    string filePath = ProtocolFullFileName;
                    try
                    {
                        filePath = GetCurrentFullFileName(ProtocolFullFileName);

                        _origFileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write,
                            FileShare.Read, ConstStreamBufferSize);
                        _origStreamWriter = new StreamWriter(_origFileStream, Encoding);
                    }
                    catch (Exception ex)
                    {
                        CloseOrigStreams();
                        throw new IOException("Protocol file " + filePath + " can't be opened.", ex);
                    }

                    // Set only after the open succeeded; if it threw, both pairs are closed and
                    // the flag stays false, so the next Write retries the switch.
                    IsOriginalFileLocation = true;

                    // Picks up every timestamped temp file of any date; the "Local_" prefix keeps
                    // the moved files out of the name pattern that retention counts and deletes.
                    foreach (string existingFileName in GetExistingFiles(LocalProtocolFullFileName))
                    {
                        try
                        {
                            string newOrigFilename = Path.Combine(ProtocolDirectory, "Local_" + Path.GetFileName(existingFileName));
                            File.Move(existingFileName, newOrigFilename);
                            // Re-enters Write inside the lock; with the flag now true that call
                            // only takes the writable check, and the entry appears only if
                            // ProtocolLevel is 10 or less.
                            Write("Move local file: " + existingFileName + " -> " + newOrigFilename, 10);
                        }
                        catch
                        {
                            // ignorieren wenn nicht möglich, dafür gibt es ja die lokalen Dateien als Backup
                        }
                    }
                }
                else
                {
                    // A null stream, left by a failed reopen or earlier close, counts as not
                    // writable; the reopen starts a fresh timestamped file and resets
                    // CurrentFileTime.
                    if (!(FileStream?.CanWrite ?? false))
                    {
                        CloseAllStreams();
                        OpenStreams(FileMode.Append);
                    }
                }
            }
            else
            {
                // Protocol directory is missing: divert output to the temp-directory file until it
                // reappears.
                if (IsOriginalFileLocation)
                {
                    FlushProtocol(true);
                    CloseAllStreams();

                    string filePath = LocalProtocolFullFileName;
                    try
                    {
                        filePath = GetCurrentFullFileName(LocalProtocolFullFileName);

                        // bis zur Fertigstellung des gesamten Protokolls nicht freigeben
                        _localFileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write,
                            FileShare.Read, ConstStreamBufferSize);
                        _localStreamWriter = new StreamWriter(_localFileStream, Encoding);
                    }
                    catch (Exception ex)
                    {
                        CloseLocalStreams();
                        throw new IOException("Protocol file " + filePath + " can't be opened.", ex);
                    }

                    IsOriginalFileLocation = false;
                }
                else
                {
                    if (!(FileStream?.CanWrite ?? false))
                    {
                        CloseAllStreams();
                        OpenStreams(FileMode.Append);
                    }
                }
            }
        }
        #endregion

        #region Open

        /// <summary>
        /// Öffnet die Protokolldatei.
        /// </summary>
        /// <param name="fullFileName">Vollqualifizierte Protokolldatei.</param>
        /// <param name="protocolLevel">Schwellwert für die Dateneinträge.</param>
        /// <param name="maxProtocolFileSize">Maximale Grösse, bis auf eine neue Protokolldatei erstellt wird.</param>
        public void Open(string fullFileName, short protocolLevel, long maxProtocolFileSize)
        {
            // Uses Encoding.Default and, via the next overload, a two-day age limit and three
            // backups.
            Open(fullFileName, protocolLevel, maxProtocolFileSize, Encoding.Default);
        }

        /// <summary>
        /// Öffnet die Protokolldatei.
        /// </summary>
        /// <param name="fullFileName">Vollqualifizierte Protokolldatei.</param>
        /// <param name="protocolLevel">Schwellwert für die Dateneinträge.</param>
        /// <param name="maxProtocolFileSize">Maximale Grösse, bis auf eine neue Protokolldatei erstellt wird.</param>
        /// <param name="encoding">Zeichendarstellung (Default: Default)</param>
        public void Open(string fullFileName, short protocolLevel, long maxProtocolFileSize,
            Encoding encoding)
        {
            Open(fullFileName, protocolLevel, maxProtocolFileSize, encoding, TimeSpan.FromDays(2), 3);
        }

        /// <summary>
        /// Öffnet die Protokolldatei.
        /// </summary>
        /// <param name="fullFileName">Vollqualifizierte Protokolldatei.</param>
        /// <param name="protocolLevel">Schwellwert für die Dateneinträge.</param>
        /// <param name="maxProtocolFileSize">Maximale Grösse, bis auf eine neue Protokolldatei erstellt wird.</param>
        /// <param name="encoding">Zeichendarstellung (Default: Default)</param>
        /// <param name="maxDuration">Zeitdauer, nach der eine neue Datei angelegt wird.</param>
        /// <param name="retainCount">Anzahl der Backup-Files, die aufbewahrt werden.</param>
        public void Open(string fullFileName, short protocolLevel, long maxProtocolFileSize,
            Encoding encoding, TimeSpan maxDuration, ushort retainCount)
        {
            // Settings are stored before Close, which only touches the streams and not these
            // values.
            ProtocolFullFileName = fullFileName;
            ProtocolLevel = protocolLevel;
            MaxProtocolFileSize = maxProtocolFileSize;
            MaxDuration = maxDuration;
            RetainCount = retainCount;
            Encoding = encoding;

            // Releases a file left open by an earlier Open on the same instance before a new one
            // is opened.
            Close();

            try
            {
                // With searchExisting true, today's newest file is continued if it is not larger
                // than MaxProtocolFileSize; otherwise a new name with the current second is built.
                fullFileName = GetCurrentFullFileName(ProtocolFullFileName, true);
                _origFileStream = new FileStream(fullFileName, FileMode.Append, FileAccess.Write,
                    FileShare.Read, ConstStreamBufferSize);
                _origStreamWriter = new StreamWriter(_origFileStream, encoding);
            }
            catch (Exception ex)
            {
                CloseOrigStreams();
                throw new IOException("Protocol file " + fullFileName + " can't be opened.", ex);
            }

            IsOriginalFileLocation = true;
            // The file just opened already exists and is counted, so one more than RetainCount is
            // kept; with RetainCount 3 and six matching files, the two oldest are deleted.
            HandleRetention(RetainCount + 1);

            if (_origStreamWriter != null)
            {
                // Entries stay in the writer's buffer until FlushProtocol, rotation or Close
                // writes them out.
                _origStreamWriter.AutoFlush = false;
            }

            // Set last, so a failed Open leaves the instance closed and later Write calls throw.
            IsOpen = true;
        }

        #endregion

        #region Write

        /// <summary>
        /// Protokolldaten schreiben.
        /// </summary>
        /// <param name="protocolText">Text, der in das Protokoll geschrieben wird.</param>
        /// <param name="writeLevel">Schwelle ab der geschrieben wird.</param>
        public void Write(string protocolText, short writeLevel)
        {
            Write(protocolText, writeLevel, WriteDateTime);
        }

        /// <summary>
        /// Protokolldaten schreiben.
        /// </summary>
        /// <param name="protocolText">Text, der in das Protokoll geschrieben wird.</param>
        /// <param name="writeDateTime">Beim Schreiben auch Datum und Uhrzeit mit dem Protokoll speichern.</param>
        /// <param name="writeLevel">Schwelle ab der geschrieben wird.</param>
        protected void Write(string protocolText, short writeLevel, bool writeDateTime)
        {
            // Checked before the level filter, so even entries that would be filtered out throw
            // when the log is not open.
            if (!IsOpen)
            {
                throw new IOException("Protocol is not opened in Write.");
            }

            // Entries below the threshold are dropped; with ProtocolLevel 5, level 10 is written
            // and level 3 is not.
            if (writeLevel < ProtocolLevel)
            {
                return;
            }

            lock (SyncObject)
            {
                try
                {
                    // May switch locations or reopen streams, so FileStream and StreamWriter must
                    // be read only after this call.
                    HandleOriginalLocalFiles();

                    // Size applies at both locations, age only at the original; with
                    // MaxProtocolFileSize 1000, a 1001-byte file triggers rotation before this
                    // entry is written.
                    if (FileStream.Length > MaxProtocolFileSize ||
                        (IsOriginalFileLocation && DateTime.Now - CurrentFileTime > MaxDuration))
                    {
                        // create new file if max size exceeded or, on the original location, max duration exceeded
                        CopyBackupFile();
                    }

                    // write all
                    StreamWriter.WriteLine(writeDateTime
                        ? DateTime.Now.ToString("yy-MM-dd HH:mm:ss.ffff", CultureInfo.InvariantCulture) + " " + protocolText
                        : protocolText);
                }
                catch (Exception)
                {
                    // can't use this method no more
                }
            }
        }

        /// <summary>
        /// Nothing is copied: the current file keeps its timestamped name, old files are pruned,
        /// and a new file named after the current second is opened.
        /// </summary>
        private void CopyBackupFile()
        {
            // close current stream
            CloseAllStreams();

            // check for existing backups
            HandleRetention(RetainCount);

            OpenStreams(FileMode.Append);
        }

        /// <summary>
        /// Always builds a fresh timestamped name for the active location and resets
        /// CurrentFileTime; on failure that pair is closed and an IOException wraps the cause.
        /// </summary>
        private void OpenStreams(FileMode fileMode)
        {
            if (IsOriginalFileLocation)
            {
                string filePath = ProtocolFullFileName;
                try
                {
                    filePath = GetCurrentFullFileName(ProtocolFullFileName);

                    _origFileStream = new FileStream(filePath, fileMode, FileAccess.Write, FileShare.Read,
                        ConstStreamBufferSize);
                    _origStreamWriter = new StreamWriter(_origFileStream, Encoding);
                }
                catch (Exception ex)
                {
                    CloseOrigStreams();
                    throw new IOException("Protocol file " + filePath + " can't be opened.", ex);
                }
            }
            else
            {
                string filePath = LocalProtocolFullFileName;
                try
                {
                    filePath = GetCurrentFullFileName(LocalProtocolFullFileName);

                    // bis zur Fertigstellung des gesamten Protokolls nicht freigeben
                    _localFileStream = new FileStream(filePath, fileMode, FileAccess.Write, FileShare.Read, ConstStreamBufferSize);
                    _localStreamWriter = new StreamWriter(_localFileStream, Encoding);
                }
                catch (Exception ex)
                {
                    CloseLocalStreams();
                    throw new IOException("Protocol file " + filePath + " can't be opened.", ex);
                }
            }

            // The writer is null only if the open threw, which leaves this method before reaching
            // here.
            if (StreamWriter != null)
            {
                StreamWriter.AutoFlush = false;
            }
        }
        #endregion

        #region GetFullFileName

        /// <summary>
        /// Builds "name@yy-MM-dd_HH-mm-ss.ext" in the directory of the given path, e.g. "app.log"
        /// becomes "app@" plus the current date and time plus ".log"; the chosen timestamp becomes
        /// CurrentFileTime.
        /// </summary>
        private string GetCurrentFullFileName(string fullFileName, bool searchExisting = false)
        {
            string actFilePath = null;
            DateTime currentTime = DateTime.Now;
            // milliseconds have to be ignored for comparing with existing file timestamps
            DateTime timestamp = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day,
                currentTime.Hour, currentTime.Minute, currentTime.Second);

            if (searchExisting)
            {
                // search for the newest existing file of the current day
                try
                {
                    // All candidates share the same date prefix, so the descending name order puts
                    // the latest time of day first.
                    string existingFile = GetExistingFiles(fullFileName, timestamp).OrderByDescending(f => f).FirstOrDefault();
                    if (!string.IsNullOrEmpty(existingFile))
                    {
                        string existingFilename = Path.GetFileNameWithoutExtension(existingFile);
                        // Parses the part after '@' back to a time; a file over the size limit or
                        // with an unparsable name is skipped and a new file is started.
                        if (DateTime.TryParseExact(existingFilename.Substring(existingFilename.IndexOf('@') + 1), "yy-MM-dd_HH-mm-ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime time) 
                            && new FileInfo(existingFile).Length <= MaxProtocolFileSize)
                        {
                            // an existing file was found, continue it with its own timestamp
                            actFilePath = existingFile;
                            // Continuing an existing file keeps its own start time, so the age
                            // limit counts from when that file was begun, not from this Open.
                            timestamp = time;
                        }
                    }
                }
                catch
                {
                    // have another try with a real new file
                }
            }

            if (string.IsNullOrEmpty(actFilePath))
            {
                string origName = Path.GetFileNameWithoutExtension(fullFileName);
                string extension = Path.GetExtension(fullFileName);

                actFilePath = string.Format("{0}@{1:yy-MM-dd_HH-mm-ss}{2}", origName, timestamp, extension);
            }

            CurrentFileTime = timestamp;

            // the file lies in the directory of the given protocol file
            return Path.Combine(Path.GetDirectoryName(fullFileName), actFilePath);
        }

        /// <summary>
        /// Only files whose timestamp has the given day match, so Open never continues a file from
        /// an earlier day.
        /// </summary>
        private string[] GetExistingFiles(string fullFileName, DateTime currentTime)
        {
            string originalFilename = Path.GetFileNameWithoutExtension(fullFileName);
            string extension = Path.GetExtension(fullFileName);
            string[] existingFiles = Directory.GetFiles(Path.GetDirectoryName(fullFileName), string.Format("{0}@{1:yy-MM-dd_}??-??-??{2}",
                originalFilename, currentTime, extension));

            return existingFiles;
        }

        /// <summary>
        /// Lists timestamped protocol files of any date in the protocol directory, unsorted;
        /// retention sorts them itself.
        /// </summary>
        public string[] GetExistingFiles()
        {
            return GetExistingFiles(ProtocolFullFileName);
        }

        private string[] GetExistingFiles(string fullFileName)
        {
            string originalFilename = Path.GetFileNameWithoutExtension(fullFileName);
            string extension = Path.GetExtension(fullFileName);
            // Each '?' matches one character, so only names with exactly the timestamp layout
            // after '@' are found.
            string[] existingFiles = Directory.GetFiles(Path.GetDirectoryName(fullFileName), originalFilename + "@??-??-??_??-??-??" + extension);

            return existingFiles;
        }
        #endregion

        #region Retention
        /// <summary>
        /// Deletes the oldest timestamped files in the protocol directory until at most retainCount
        /// remain.
        /// </summary>
        private void HandleRetention(int retainCount)
        {
            // Temp-directory files are never pruned here.
            if (!IsOriginalFileLocation) { return; }

            var existingFiles = GetExistingFiles().OrderBy(f => f).ToList();
            // Zero means keep everything.
            if (retainCount == 0) { return; }

            try
            {
                // Timestamps are zero-padded and year-first, so ascending name order is oldest
                // first; a failed delete stops the loop and leaves the remaining excess files.
                while (existingFiles.Count > retainCount)
                {
                    string delFile = existingFiles.First();
                    File.Delete(delFile);
                    existingFiles.Remove(delFile);
                }
            }
            catch
            {
                // continue, can't help for a while
            }
        }
        #endregion

        #region Close

        /// <summary>
        /// Protokollfile schliessen.
        /// </summary>
        public void Close()
        {
            // Flushes and closes under the lock; streams are closed even if the log was not open,
            // so a partly failed Open is cleaned up too.
            lock (SyncObject)
            {
                if (IsOpen)
                {
                    // Must run before IsOpen is cleared, because FlushProtocol returns at once
                    // when the log is closed.
                    FlushProtocol(true);

                    IsOpen = false;
                }

                CloseAllStreams();
            }
        }

        private void CloseAllStreams()
        {
            CloseOrigStreams();
            CloseLocalStreams();
        }

        /// <summary>
        /// The writer is closed first so its buffer reaches the file stream; the finally block
        /// nulls both fields, which the writable check in HandleOriginalLocalFiles treats as a
        /// stream to reopen.
        /// </summary>
        private void CloseOrigStreams()
        {
            try
            {
                try
                {
                    _origStreamWriter?.Close();
                }
                catch
                {
                    // might come from unaware close before
                }

                try
                {
                    _origFileStream?.Close();
                }
                catch
                {
                    // might come from unaware close before or closing this one
                }
            }
            finally
            {
                _origStreamWriter = null;
                _origFileStream = null;
            }
        }

        private void CloseLocalStreams()
        {
            try
            {
                try
                {
                    _localStreamWriter?.Close();
                }
                catch
                {
                    // might come from unaware close before
                }

                try
                {
                    _localFileStream?.Close();
                }
                catch
                {
                    // might come from unaware close before or closing this one
                }
            }
            finally
            {
                _localStreamWriter = null;
                _localFileStream = null;
            }
        }

        #endregion

        #region Flush

        /// <summary>
        /// Protokolldaten sichern.
        /// </summary>
        public void FlushProtocol(bool silent)
        {
            try
            {
                if (!IsOpen)
                {
                    return;
                }

                if (!silent)
                {
                    // Goes through Write at level 10, so the marker is filtered out when
                    // ProtocolLevel is above 10, and the log must be open.
                    Write("LOGS FLUSHED", 10, true);
                }

                lock (SyncObject)
                {
                    // Flushes only the writer of the active location; any exception, including one
                    // from a missing writer, is swallowed.
                    StreamWriter.Flush();
                }
            }
            catch (Exception)
            {
                // nicht mehr möglich hier etwas zu loggen
            }
        }
        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases the files, through Close.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }
        #endregion
    }

}
