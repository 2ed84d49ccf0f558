using DorreTia;
using DorreTia.Utility;
using Microsoft.Win32;
using System;

namespace DDM2._0_UX.DorreTia.Utility
{
    /// <summary>
    /// Starts the program when the user signs in to Windows, or not: the user's Run entry names
    /// the program with "AutoLaunch" (App.OnStartup takes it as a start by Windows).
    /// </summary>
    public class SetAutoStart
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string Name = "Torritix Display Manager";

        public void SetMeAutoStart(bool autoStart)
        {
            try
            {
                using RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey);
                if (autoStart)
                    run.SetValue(Name, "\"" + Environment.ProcessPath + "\" AutoLaunch");
                else
                    run.DeleteValue(Name, false);
                DDMUserSettings.setAutoStart(autoStart);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[SetAutoStart] " + ex.Message);
            }
        }
    }
}
