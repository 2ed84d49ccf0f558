/*
 * Appends text lines and hex dumps of byte ranges to one file in the program's startup folder, and
 * can delete that file. Each call takes a shared lock, opens the file for append, writes and
 * closes it, so writes from different threads in this process don't interleave; any I/O error is
 * swallowed.
 */
using System;
using System.IO;     

namespace DisplayMonitor
{
    

    internal static class Logger
    {
        /// <summary>
        /// Fixed at type load from the startup folder plus a name suffix; after ClearLog deletes
        /// the file, the next write recreates it through AppendText.
        /// </summary>
        public static readonly String logfile = System.Windows.Forms.Application.StartupPath + Resources.Strings.DecodedString18();
        
        /// <summary>
        /// Shared by every writing method and by ClearLog, so a delete cannot run in the middle of
        /// an append.
        /// </summary>
        private static object lockLogger = new object();

        public static void WriteLine(string d)
        {
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.WriteLine(d);
                        sw.Close();
                    }
                }                
            }
            catch { }
        }
        public static void Write(string d)
        {
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.Write(d);
                        sw.Close();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Writes the label, then count bytes starting at offset as hex, each followed by a
        /// separator, then ends the line. A range past the array throws inside the try and is
        /// swallowed; bytes already written still reach the file when the writer is disposed.
        /// </summary>
        public static void WriteBytesRange(string d, byte[] data, int offset, int count)
        {
            try
            {
                lock (lockLogger)
                {
                    using (StreamWriter sw = File.AppendText(logfile))
                    {
                        sw.Write(d + Resources.Strings.DecodedString17());
                        for (int i = 0; i < count; i++)
                            sw.Write((data[offset + i].ToString(Resources.Strings.DecodedString11())) + Resources.Strings.DecodedString13());
                        sw.WriteLine(Resources.Strings.DecodedString10());
                        sw.Close();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// data must be non-null, because its Length is read here, outside the try in
        /// WriteBytesRange.
        /// </summary>
        public static void WriteBytes(string d, byte[] data)
        {
            WriteBytesRange(d, data, 0, data.Length);
        }
        public static void ClearLog()
        {
            try
            {            
                lock (lockLogger)
                {
                    FileInfo l = new FileInfo(logfile);
                    if (l.Exists) l.Delete();
                }
            }
            catch { }
        }
    }
}
