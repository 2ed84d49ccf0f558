/*
 * Appends diagnostic text to Log.txt in the application's startup folder. Each call opens the
 * file, writes and closes it inside one shared lock, so writes from concurrent callers do not
 * interleave within a single call. Any exception is swallowed, so a logging failure never reaches
 * the caller.
 */
using System.Windows.Forms; //for Application
using System.IO;

namespace Generate_ICC_Profile
{
    static class Logger
    {
        /// <summary>
        /// Built once, when the type initializes, from the folder the executable started in.
        /// </summary>
        public static readonly string logfile = Application.StartupPath + "\\Log.txt";

        /// <summary>
        /// Shared by all four methods, so a delete cannot run in the middle of an append.
        /// </summary>
        private static object lockLogger = new object();

        public static void LogLine(string content)
        {
            // Any I/O failure, such as the file being held by another process, is silently dropped
            // and the text is lost.
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.WriteLine(content);
                        sw.Close();
                    }
                }
            }
            catch { }
        }

        public static void Log(string content)
        {
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.Write(content);
                        sw.Close();
                    }
                }
            }
            catch { }
        }

        public static void LogArray(string title, byte[] content, int start, int count)
        {
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.Write(title + ":");
                        // Each byte becomes two uppercase hex digits and a space, so bytes {0x0A,
                        // 0xFF} log as "title:0A FF ".
                        for (int i = 0; i < count; i++) sw.Write(content[start + i].ToString("X2") + " ");
                        sw.WriteLine("");
                        sw.Close();
                    }
                }
            }
            catch { }
        }
        public static void LogArray(string title, byte[] content) { LogArray(title, content, 0, content.Length); }

        public static void Delete()
        {
            try
            {
                lock (lockLogger)
                {
                    FileInfo fi = new FileInfo(logfile);
                    // A missing file is not an error, and the next append creates it again.
                    if (fi.Exists) fi.Delete();
                }
            }
            catch { }       
        }

    }
}
