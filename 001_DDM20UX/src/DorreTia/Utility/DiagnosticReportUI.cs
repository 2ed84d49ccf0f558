/*
 * Lets the user choose a save path in a WinForms dialog, then writes a diagnostic text report or a
 * monitor asset (.mif) report on a new thread. The path-taking overloads do the work; the empty
 * path left by a cancelled dialog makes them return at once. After a diagnostic report is written,
 * CheckLogFileSize reloads it and shortens it once it runs more than 50000 lines past its last
 * "Total number of monitors enumerated" line.
 */
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DorreTia;

namespace DDM2._0_UX.DorreTia.Utility
{
    public class DiagnosticReportUI
    {
        public void ExportDiagnosticReport()
        {
            try
            {
                string diagnosticPath = "";


                SaveFileDialog saveDiagnosticreport = new SaveFileDialog();
                saveDiagnosticreport.Filter = "txt files (*.txt)|*.txt";

                saveDiagnosticreport.RestoreDirectory = true;

                // On Cancel, diagnosticPath stays empty. The thread below still starts, but the
                // worker overload returns without doing anything.
                if (saveDiagnosticreport.ShowDialog() == DialogResult.OK)
                {
                    diagnosticPath = Path.GetFullPath(saveDiagnosticreport.FileName);
                }
                // The report runs on its own thread so the caller is not blocked. This catch only
                // covers dialog and thread setup, not the work done inside the thread.
                Thread t = new Thread(() =>
                {
                    ExportDiagnosticReport(diagnosticPath);
                });
                t.Start();
            }
            catch (Exception ex)
            {
               Logger.LogLine(LogLevel.ERROR, "[ExportDiagnosticReport]" + ex.ToString());
            }
        }

        /// <summary>
        /// An empty path writes nothing. Report errors are logged, but the size check still runs
        /// on the path.
        /// </summary>
        public void ExportDiagnosticReport(string diagnosticPath = "")
        {
            if (!string.IsNullOrEmpty(diagnosticPath))
            {
                try
                {
                    // If the controller instance is null, a null monitor array is passed on to the
                    // report as it is.
                    MonitorInfo[] monitorInfos = ClassMonitorControllerBase.GetInstance()?.MonitorInfos;

                    DiagnosticReport diagnosticReport = new DiagnosticReport();

                    diagnosticReport.saveDiagnosticreport(monitorInfos, diagnosticPath, "SaveDiagnosticReport");

                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[ExportDiagnosticReport]" + ex.ToString());
                }
                CheckLogFileSize(diagnosticPath);
            }
        }

        public void ExportMonitorAssetReport()
        {
            try
            {
                string monitorAssetPath = "";


                SaveFileDialog saveMonitorAssetreport = new SaveFileDialog();
                saveMonitorAssetreport.Filter = "mif files (*.mif)|*.mif";

                saveMonitorAssetreport.RestoreDirectory = true;

                if (saveMonitorAssetreport.ShowDialog() == DialogResult.OK)
                {
                    monitorAssetPath = Path.GetFullPath(saveMonitorAssetreport.FileName);
                }
                // Same pattern as the diagnostic export: an empty path makes the threaded call a
                // no-op.
                Thread t = new Thread(() => { ExportMonitorAssetReport(monitorAssetPath); });
                t.Start();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[ExportMonitorAssetReport]" + ex.ToString());
            }
        }

        public void ExportMonitorAssetReport(string monitorAssetPath = "")
        {
            if (!string.IsNullOrEmpty(monitorAssetPath))
            {
                // Writing the file is left to CLI.AssetReport. Nothing in this method catches its
                // exceptions.
                CLI cli = new CLI();
                cli.AssetReport(monitorAssetPath);
            }
        }

        public void CheckLogFileSize(string path)
        {
            string l;
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
            // num is the index of the line being read. start is the index of the last marker line,
            // or 0 if the file has no marker.
            int num = 0, start = 0;
            try
            {
                StreamReader sr = new StreamReader(path);
                l = sr.ReadLine();
                while (l != null)
                {
                    if (l.Contains("Total number of monitors enumerated"))
                    {
                        // A later marker overwrites an earlier one, so the last occurrence wins.
                        start = num;
                    }
                    lines.Add(l);
                    l = sr.ReadLine();
                    num++;

                }
                sr.Close();
            }
            catch (Exception err)
            {
                // On a read error, lines keeps whatever was read before the failure, and the
                // trimming check below still runs on it.
                Logger.LogLine(LogLevel.FILE, "ReadSDKlog Exception: " + err.Message);
            }
            finally
            {
                Logger.LogLine(LogLevel.FILE, "ReadSDKlog : Executing finally block.");
            }
            if (lines.Count > 50000 + start)
            {
                File.Delete(path);
                Thread.Sleep(100);
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        string[] arr = lines.ToArray();
                        // The header is written inclusively, so the marker line itself is kept.
                        for (int i = 0; i <= start; i++)
                        {
                            sw.WriteLine(arr[i]);
                        }
                        // The tail starts at Length-50000. The check above guarantees this index
                        // is past start, so no line is written twice.
                        for (int i = 0; i < 50000; i++)
                        {
                            sw.WriteLine(arr[arr.Length - 50000 + i]);
                        }
                        sw.Close();
                    }
                }
            }
        }
    }
}
