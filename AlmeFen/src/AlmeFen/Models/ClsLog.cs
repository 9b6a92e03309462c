/*
 * Writes messages to the log4net logger named AlmeFen. A numeric threshold, read once from the
 * LogLevel app setting, filters them, and levels 1 to 5 map onto Debug through Fatal.
 */
using log4net;
using System;
using System.Globalization;

namespace AlmeFen.Models
{
    /// <summary>
    /// Level-filtered wrapper over the "AlmeFen" log4net logger.
    /// </summary>
    public static class ClsLog
    {
        public const int LEVEL_DEBUG = 1;
        public const int LEVEL_INFO = 2;
        public const int LEVEL_WARN = 3;
        public const int LEVEL_ERROR = 4;
        public const int LEVEL_FATAL = 5;

        private static readonly ILog logger = LogManager.GetLogger("AlmeFen");
        private static int logLevel = -1;
        /// <summary>
        /// This overload always writes at Info, with no threshold check.
        /// </summary>
        public static void log(String message, String place)
        {
            logger.Info(message);
        }
        public static void log(int level, String message, String place)
        {
            string logMsg;
            // The threshold is read on the first filtered call and cached in logLevel. An absent
            // or empty setting falls back to 2 (Info), and a non-numeric one makes int.Parse throw
            // before the cache is set.
            if (logLevel == -1)
            {
                string strLogLevel = System.Web.Configuration.WebConfigurationManager.AppSettings["LogLevel"];
                if (String.IsNullOrEmpty(strLogLevel))
                {
                    strLogLevel = LEVEL_INFO.ToString();
                }
                logLevel = int.Parse(strLogLevel, CultureInfo.CurrentCulture);
            }
            logMsg = message;
            // With LogLevel 3, a level-2 message is dropped while levels 3, 4 and 5 are written.
            if (level >= logLevel)
            {
                switch (level)
                {
                    case LEVEL_DEBUG:
                        logger.Debug(logMsg);
                        break;
                    case LEVEL_INFO:
                        logger.Info(logMsg);
                        break;
                    case LEVEL_WARN:
                        logger.Warn(logMsg);
                        break;
                    case LEVEL_ERROR:
                        logger.Error(logMsg);
                        break;
                    case LEVEL_FATAL:
                        logger.Fatal(logMsg);
                        break;
                    // Levels above 5 pass the threshold but match no case, so nothing is written.
                    default:
                        break;
                }
            }
        }

    }
}
