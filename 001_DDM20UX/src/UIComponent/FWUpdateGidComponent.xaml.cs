using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using DDM2._0_UX.ViewPage;
using DorreTia.Data;
using DorreTia.Utility;
using DDMextension.BackGroundWorker;
using System.Threading;
using DorreTia.Communication;
using System.Windows;
using WinRT;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// FWUpdateGrid.xaml 的互動邏輯
    /// </summary>
    public partial class FWUpdateGrid : UserControl, IDisposable
    {
        /// <summary>
        /// Last input passed to setFWInput or setSWInput; updateLanguage rebuilds the text from it,
        /// so it must be set before a language change event arrives.
        /// </summary>
        UpdateInfo info;
        
        UpdateType updateType;
        /// <summary>
        /// Subscribes to the shared handler's event for the control's lifetime; Dispose must be
        /// called to unsubscribe, or the handler keeps this control alive and keeps calling it.
        /// </summary>
        public FWUpdateGrid()
        {
            InitializeComponent();
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += new DDMExtension.DDMHandler.DDMHandler.DDMRecvDataHandler(RecieveEvent);
        }

        #region IDisposable member
        public void Dispose()
        {
            // Removal works because delegates to the same instance method compare equal, even
            // though a new delegate object is created here.
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= new DDMExtension.DDMHandler.DDMHandler.DDMRecvDataHandler(RecieveEvent);
        }
        #endregion
        #region MyEvent

        /// <summary>
        /// Raised by the shared handler, possibly off the UI thread; updateLanguage marshals to the
        /// dispatcher itself. Any payload that is not a dictionary with a "Job" key is swallowed by
        /// the catch.
        /// </summary>
        private void RecieveEvent(CommunityDataStruct args)
        {
            try
            {
                var Tmpvalue = (Dictionary<string, object>)args.Value;
                TargetJob Job = (TargetJob)Tmpvalue["Job"];

                switch (Job)
                {
                    case TargetJob.UpdateLangauge:
                        updateLanguage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
               
            }
        }
        #endregion

        /// <summary>
        /// Fills the row for a monitor firmware entry. needupdate reports whether an update exists,
        /// and it is computed before bBlockUserUpdate hides the button, so a blocked row still
        /// reports true.
        /// </summary>
        internal void setFWInput(UpdateInfo info, bool bBlockUserUpdate, ref bool needupdate, UpdateType updateType = UpdateType.FW)
        {
            this.info = info;
            this.updateType = updateType;
            if (updateType == UpdateType.FW)
            {
                String strShotPrefix = MonitorCategoryTable.Getprefix(info.ModelName);

                // Models in HideFWModel hide the version and button, but the branches below can
                // set the button Visible again when ToVersion has more than one character.
                if (FWVersionTable.HideFWModel.Contains(info.ModelName))
                {
                    ModelFWVer.Visibility = Visibility.Hidden;
                    btnUpdate.Visibility = Visibility.Hidden;
                }
                ModelTitle.Text = strShotPrefix;
                ModelTitle.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, DDM2._0_UX.DorreTia.Utility.MISC.GetNarratorModelName(strShotPrefix));
                // A ToVersion of zero or one character counts as "no update"; a longer one is
                // offered.
                if (info.ToVersion.Length > 1)
                {
                    ModelFWVer.Text = info.ToVersion + " " + LanguageLibrary.FindResourceString("updateAvailable");
                    // Tag packs model, from, to and key joined with "_", so the consumer splitting
                    // it depends on none of these containing "_".
                    btnUpdate.Tag = info.ModelName + "_" + info.FromVersion + "_" + info.ToVersion + "_"  + info.Modelkey;
                    btnUpdate.Visibility = Visibility.Visible;
                }
                else
                {
                    String text = LanguageLibrary.FindResourceString("LatestFWInstalled");
                    if (info.FromVersion.Length > 0)
                        text = text + " - " + info.FromVersion;

                    ModelFWVer.Text = text;

                    btnUpdate.Visibility = Visibility.Hidden;
                }
            }
            // Must run before the block check so that needupdate reflects availability, not what
            // the user can click.
            if (btnUpdate.Visibility == Visibility.Visible)
                needupdate = true;
            else
                needupdate = false;
            if (bBlockUserUpdate == true)
            {
                btnUpdate.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Fills the row for the tool's own software version. FromVersion and ToVersion must parse
        /// as System.Version, or the constructor throws.
        /// </summary>
        internal void setSWInput(UpdateInfo info, String ModelName, bool bBlockUserUpdate, ref bool needupdate, UpdateType updateType = UpdateType.SW)
        {
            this.info = info;
            this.updateType = updateType;
            if (updateType == UpdateType.SW)
            {
                Version fromversion = new Version(info.FromVersion);
                Version toversion = new Version(info.ToVersion);
                int compareResult = fromversion.CompareTo(toversion);

                if (compareResult == 0 || info.ToVersion == "2.0.0.0") //we don't support down grade
                {
                    ModelFWVer.Text = LanguageLibrary.FindResourceString("LatestSWInstalled") + " - " + fromversion?.ToString();
                    btnUpdate.Visibility = Visibility.Hidden;
                }
                else
                {
                    ModelFWVer.Text = string.Format(LanguageLibrary.FindResourceString("SWUpdateMessage"), toversion.ToString());
                    // Unlike the firmware tag this one is comma separated and carries the download
                    // url, so the url must not contain commas where the consumer splits on them.
                    btnUpdate.Tag = ModelName + "," + info.FromVersion + "," + info.ToVersion + "," + info.url;
                    btnUpdate.Visibility = Visibility.Visible;
                }
            }

            if (btnUpdate.Visibility == Visibility.Visible)
                needupdate = true;
            else
                needupdate = false;
            if (bBlockUserUpdate == true)
            {
                btnUpdate.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Re-renders only the text for the current language; button visibility and Tag are left as
        /// setFWInput/setSWInput set them, except for hidden firmware models.
        /// </summary>
        void updateLanguage()
        {
            // Posted at Send priority so it runs before other queued UI work; calling before info
            // is set throws inside the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,(Delegate)new Action(() =>
            {
                if (updateType == UpdateType.SW)
                {
                    Version fromversion = new Version(info.FromVersion);
                    Version toversion = new Version(info.ToVersion);
                    int compareResult = fromversion.CompareTo(toversion);

                    if (compareResult == 0 || info.ToVersion == "2.0.0.0") //we don't support down grade
                    {
                        ModelFWVer.Text = LanguageLibrary.FindResourceString("LatestSWInstalled") + " - " + fromversion?.ToString();
                    }
                    else
                    {
                        ModelFWVer.Text = string.Format(LanguageLibrary.FindResourceString("SWUpdateMessage"), toversion.ToString());
                    }

                }
                else if (updateType == UpdateType.FW)
                {
                    String strShotPrefix = MonitorCategoryTable.Getprefix(info.ModelName);
                    if (FWVersionTable.HideFWModel.Contains(info.ModelName))
                    {
                        ModelFWVer.Visibility = Visibility.Hidden;
                        btnUpdate.Visibility = Visibility.Hidden;
                    }
                    if (info.ToVersion.Length > 1)
                    {
                        ModelFWVer.Text = info.ToVersion + " " + LanguageLibrary.FindResourceString("updateAvailable");
                    }
                    else
                    {
                        String text = LanguageLibrary.FindResourceString("LatestFWInstalled");
                        if (info.FromVersion.Length > 0)
                            text = text + " - " + info.FromVersion;

                        ModelFWVer.Text = text;
                    }
                }
            }));
        }

        /// <summary>
        /// Only debounces the button: it is disabled for 2 seconds on a background thread and
        /// re-enabled through the dispatcher, since the control may be touched only on the UI
        /// thread.
        /// </summary>
        void btnCheckUpdate_Click(Object sender, RoutedEventArgs e) //RE00278540 與SWUpdate的動作不同,他們用begininvoke來做async其實不太好
        {
            btnUpdate.IsEnabled = false;
            Thread thread = new Thread(new ThreadStart(()=>
            {
                Thread.Sleep(2000);
                Dispatcher.Invoke(new Action(() =>
                {
                    btnUpdate.IsEnabled=true;
                }));
            }));
            thread.Start();
        }
    }
}
