using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GaldaRex.Valridor.Logging
{
    /// <summary>
    /// When to use MfgLogger vs DebugLogger.  
    /// the DebugLogger is for internal development information
    /// the Logger is for when DUT Automation debugging is needed.
    /// </summary>
    public class DebugLogger
    {
        #region Constants
        private const string LOGFOLDER = "log";

        #endregion

        #region Private Variables
        /// <summary>
        /// 26 * 1024 * 1024 = 27,262,976 bytes.
        /// </summary>
        private long _maxLogFileSize = 26 * 1024 * 1024; // default log file maximum size is 26 MB
        private string _debugInfo = string.Empty;
        private string _logPath = string.Empty;
        private int _maxBackups = 5;
        private string _logFileName = "log.txt";
        #endregion


        #region Public Properties
        /// <summary>
        /// The maximum log file size.
        /// </summary>
        public long MaxLogFileSize
        {
            get { return _maxLogFileSize; }
            set { _maxLogFileSize = value; }
        }

        /// <summary>
        /// The maximum number of archived log files. Archived log files with an older timestamp are deleted.
        /// </summary>
        public int MaxBackups
        {
            get { return _maxBackups; }
            set { _maxBackups = value; }
        }

        /// <summary>
        /// This property allows an override of the logger's default file directory path
        /// and log file name. If this value is not set, the default pre-defined path
        /// and log file name will be used.
        /// </summary>
        public string LogPath
        {
            get
            {
                if (string.IsNullOrEmpty(_logPath))
                {
                    // The path is cached on first use. Changing LogFileName afterwards does not
                    // alter it.
                    _logPath = GetLogFilePath() + Path.DirectorySeparatorChar + LogFileName;
                }
                return _logPath;
            }
            set
            {
                try
                {
                    _logPath = value.Trim();
                    // "default" in any case, or blank, resets to log.txt in the folder beside the
                    // assembly. A null value throws before assignment, so the previous path stays.
                    if (_logPath == string.Empty || _logPath.ToUpper() == "DEFAULT")
                    {
                        _logPath = GetLogFilePath() + Path.DirectorySeparatorChar + LogFileName;
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(_logPath));
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The default log file name.
        /// </summary>
        public string LogFileName
        {
            get 
            {
                if (!String.IsNullOrEmpty(_logFileName))
                    return _logFileName;
                else
                    return "log.txt";
            }
            set { _logFileName = (String.IsNullOrEmpty(value) ? "log.txt" : value); }
        }

        #endregion

        public enum SeverityEnum
        {
            Info,
            Warning,
            Error,
            Fatal,
            Debug
        }


        #region Destructor & IDisposable pattern
        /// <summary>
        /// Protected Dispose method.
        /// It can be overwritten to add internal clean-up.
        /// Inheritors of this class do not have direct access to destructors or Dispose methods.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Public Dispose method. 
        /// This implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        ///    Destructor class
        /// </summary>
        ~DebugLogger()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        #endregion


        /// <summary>
        ///   log a message.
        /// </summary>
        public void Log(SeverityEnum severity, string data)
        {
            // Debug entries are dropped unless a debugger is attached.
            if ((severity == SeverityEnum.Debug) && (Debugger.IsAttached == false))
            {
                return;
            }
            // The thread id is padded to 11 digits and the severity to 7 characters, the length of
            // "WARNING", so the columns line up.
            String line = String.Join(" | ", new String[] { DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.ffffff"),
				                                            "Thread id: " + Thread.CurrentThread.ManagedThreadId.ToString("00000000000"),
                                                            severity.ToString().ToUpper().PadRight("WARNING".Length, ' '),
                                                            data + Environment.NewLine });
            LogRaw(line);
        }

        public void LogRaw(string data)
        {
            try
            {
                // Waits up to 10 seconds. On timeout it throws, the outer catch drops the message,
                // and no release is attempted because the inner try has not begun.
                _lock.AcquireWriterLock(10*1000);
                try
                {
                    long logFileSizeInBytes;
                    // Use the FileStream directly to sniff the length.
                    using (FileStream fs = new FileStream(LogPath, FileMode.Append))
                    {
                        // UTF-8, so characters outside the system ANSI code page are kept.
                        byte[] bytes = Encoding.UTF8.GetBytes(data);
                        fs.Write(bytes, 0, bytes.Length);
                        // After an append, the position equals the file length, including this
                        // entry.
                        logFileSizeInBytes = fs.Position;
                    }

                    // file grew too big - roll over.
                    if (logFileSizeInBytes > _maxLogFileSize)
                    {
                        Next();
                    }

                    // Only the first 2000 or so characters are kept. The last entry added can push
                    // the length past 2000.
                    if (_debugInfo.Length < 2000)
                        _debugInfo += data;
                }
                catch (Exception) { }
                finally
                {
                    _lock.ReleaseWriterLock();
                }
            }
            catch (Exception) { }
        }

        private string GetLogFilePath()
        {
            return Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                             Path.DirectorySeparatorChar + LOGFOLDER).FullName;
        }

        // Move this logger's log file to an archive file, e.g. log.txt.20220110-171258
        private void Next()
        {
            if (File.Exists(LogPath))
            {
                // The suffix has one-second resolution. If a second rollover happens in the same
                // second, the target exists, File.Move throws, and LogRaw swallows the exception.
                String archiveLogFile = LogPath + "." + DateTime.Now.ToString("yyyyMMdd-HHmmss");
                File.Move(LogPath, archiveLogFile);
                Clean();
            }
        }

        // Deletes any log file archives that exceed the configured maximum number of backups.
        private void Clean()
        {
            // This matches archives named by Next beside the log file, e.g. log.txt.20220110-171258.
            string logFileName = Path.GetFileName(LogPath);
            Regex logArchiveRegex = new Regex("^.+" + logFileName + @"\.\d{8}-\d{6}$");
            string[] archiveLogFilePaths = Directory.GetFiles(Path.GetDirectoryName(LogPath), logFileName + "*", SearchOption.TopDirectoryOnly)
                .Where(x => !LogPath.Equals(x) && logArchiveRegex.IsMatch(x))
                .OrderByDescending(x => x)
                .Skip(MaxBackups)
                .ToArray();
            foreach (string f in archiveLogFilePaths)
            {
                File.Delete(f);
            }
        }

        /// <summary>
        /// Static, so every DebugLogger instance shares one lock and all writes are serialized,
        /// even to different files.
        /// </summary>
        static ReaderWriterLock _lock = new ReaderWriterLock();

    }

}
