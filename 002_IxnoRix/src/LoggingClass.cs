using System;
using System.IO;

namespace IxnoRix
{
    /// <summary>
    /// Appends exception reports to a text file per log type in the temporary folder.
    /// </summary>
    public class LoggingClass
    {
        public enum LogTypes
        {
            WinCommPort
        }

        public LoggingClass()
        {
        }

        public void WrieCommExceptionLog(LogTypes LogType, string LogText)
        {
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "CommExceptionLog_" + LogType.ToString() + ".txt"), LogText);
            }
            catch
            {
            }
        }
    }
}
