/*
 * Routes every static logging call to one shared DebugLogger, so LogPath and MaxLogFileSize set
 * through this class apply to all later calls from anywhere in the process. Each severity has a
 * plain overload and an Exception overload. The Exception overload formats the text with
 * EXCEPTION_STRING and then calls the plain overload of the same severity.
 */
using System;

namespace GaldaRex.Valridor.Logging
{
    public static class DebugLog
    {
        private static readonly DebugLogger _logger = new DebugLogger();
        /// <summary>
        /// Placeholder {0} receives the caller's text and {1} the exception, which string.Format
        /// turns into exc.ToString(). For example, data "Save" gives "Save - exception occurred: "
        /// followed by the exception type, message and stack trace.
        /// </summary>
        private const string EXCEPTION_STRING = "{0} - exception occurred: {1}";

        public static string LogPath
        {
            get { return _logger.LogPath; }
            set { _logger.LogPath = value; }
        }

        public static long MaxLogFileSize
        {
            get { return _logger.MaxLogFileSize; }
            set { _logger.MaxLogFileSize = value; }
        }

        public static void LogInfo(string data)
        {
            _logger.Log(DebugLogger.SeverityEnum.Info, data);
        }

        public static void LogInfo(Exception exc, string data)
        {
            LogInfo(string.Format(EXCEPTION_STRING, data, exc));
        }

        public static void LogWarning(string data)
        {
            _logger.Log(DebugLogger.SeverityEnum.Warning, data);
        }

        public static void LogWarning(Exception exc, string data)
        {
            LogWarning(string.Format(EXCEPTION_STRING, data, exc));
        }

        public static void LogError(string data)
        {
            _logger.Log(DebugLogger.SeverityEnum.Error, data);
        }

        public static void LogError(Exception exc, string data)
        {
            LogError(string.Format(EXCEPTION_STRING, data, exc));
        }

        public static void LogFatal(string data)
        {
            _logger.Log(DebugLogger.SeverityEnum.Fatal, data);
        }

        public static void LogFatal(Exception exc, string data)
        {
            LogFatal(String.Format(EXCEPTION_STRING, data, exc));
        }

        /// <summary>
        /// Goes to LogRaw rather than Log, so no severity value is passed with the text.
        /// </summary>
        public static void LogWithoutExtraData(string data)
        {
            _logger.LogRaw(data);
        }

        public static void LogWithoutExtraData(Exception exc, string data)
        {
            LogWithoutExtraData(String.Format(EXCEPTION_STRING, data, exc));
        }

        public static void LogDebug(string data)
        {
            _logger.Log(DebugLogger.SeverityEnum.Debug, data);
        }

        public static void LogDebug(Exception exc, string data)
        {
            LogDebug(String.Format(EXCEPTION_STRING, data, exc));
        }
    }
}
