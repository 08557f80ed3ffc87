/*
 * Appends timestamped messages in GB2312 to a fixed log file path, but only when that file already
 * exists. Any exception raised while writing is swallowed, so a failed write is lost silently.
 */
using System;
using System.IO;
using System.Text;

namespace com.ralvatec
{
    /// <summary>
    /// Summary description for ErrLog.
    /// </summary>
    public abstract class ErrLog
    {
        private static string logFilePath = "G:\\支付接口开发项目\\com.ralvatec\\ErrLog.txt";
        protected ErrLog() { }

        public static void Write(string strLog)
        {
            // The file is checked first, so a missing log file is never created and the message is
            // dropped.
            if (File.Exists(logFilePath))
            {
                try
                {
                    StreamWriter sw = new StreamWriter(logFilePath, true, Encoding.GetEncoding("gb2312"));

			// Each entry takes two lines: the current local time in the culture's default format,
			// then the message.
			sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine(strLog);
                    sw.Flush();
                    sw.Close();
		}
                catch { }

            }

        }


    }
}
