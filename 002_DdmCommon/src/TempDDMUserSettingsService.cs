/*
 * Keeps a list of supported-monitor entries, one line each, in SupportedMonitors.txt under
 * ProgramDataHandler.UserProfilePth. Reading gives an empty list when the file is absent or any
 * exception occurs. Both reading and writing catch errors and only print them to the console, so
 * callers never see I/O failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorreTia.Utility;

namespace DdmCommon
{
    public class TempDDMUserSettingsService : IDDMUserSettingsService
    {

        /// <summary>
        /// The path is built once per instance, by joining the profile path and the file name with
        /// a single backslash.
        /// </summary>
        private readonly string monitorListFilePath = $"{ProgramDataHandler.UserProfilePth}" + @"\SupportedMonitors.txt";

        public List<string> GetSupportedMonitorList()
        {
            try
            {
                if(!File.Exists(monitorListFilePath))
                {
                    return new List<string>();
                }
                var lines = File.ReadAllLines(monitorListFilePath);
                return lines.ToList();
            }
            catch(Exception ex)
            {
                Console.WriteLine($"An error occurred while reading the monitor list: {ex.Message}");
                return new List<string>();
            }
        }

        public void SetSupportedMonitorList(List<string> list)
        {
            try
            {              
                // Replaces the file, so it holds exactly the list given.
                File.WriteAllLines(monitorListFilePath, list);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"An error occurred while writing the monitor list: {ex.Message}");
            }
        }
    }
}
