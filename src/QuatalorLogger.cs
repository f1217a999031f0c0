using System;
using System.IO;

namespace Quatalor.Common
{
    /// <summary>
    /// Appends each message, with its time, as one line of UpdateManagerUI.log in the temp folder.
    /// </summary>
    public static class QuatalorLogger
    {
        private static readonly string _logFile = Path.Combine(Path.GetTempPath(), "UpdateManagerUI.log");

        public static void LogMessage(string message)
        {
            File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
