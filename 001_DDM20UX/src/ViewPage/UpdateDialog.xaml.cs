/*
 * Shows download progress for a firmware or software update package and, when the download ends,
 * passes the result on. ShowDialog resets the dialog's state, fills the title and version,
 * subscribes BasicRecieveEvent to DDMHandler, and on a new thread sends the job that starts the
 * download through UI2WinformCommunication. After that it shows the dialog without waiting.
 * BasicRecieveEvent applies the progress and stop messages through the UI dispatcher. CloseWindow
 * is reached at 100% or from the Close button. It hides the dialog through CloseDialog and then,
 * unless bDownloadError is set, sends a cancel, a firmware re-download confirmation or the
 * software install job. isStopUpdateFinished is shared by these steps: when it is false, closing
 * is refused and progress messages no longer move the bar.
 */
using DDM2._0_UX.DorreTia.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using DDM2._0_UX.UI;
using Microsoft.Win32;
using ModernWpf.Controls;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DDM2._0_UX.DorreTia.Utility;
using DDMExtension.DDMHandler;
using DDMextension.BackGroundWorker;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// UpdateDialog.xaml 的互動邏輯
    /// </summary>
    public partial class UpdateDialog : ContentDialog
    {
        /// <summary>
        /// Bound as DataContext; ShowDialog sets its UpdatedType for each showing.
        /// </summary>
        UpdateFinishDialogProperty dialogProperty = new UpdateFinishDialogProperty();
        UpdateType updatetype;

        /// <summary>
        /// Last percentage applied from a Downloading message.
        /// </summary>
        int curprogress = 0;
        /// <summary>
        /// Set when a firmware update has no URL or when a Stop message arrives; while true,
        /// CloseWindow only hides the dialog and sends nothing.
        /// </summary>
        bool bDownloadError = false;
        string url = "";
        /// <summary>
        /// Set to false by CloseWindow after it sends a cancel for an unfinished download. Set back
        /// to true by ShowDialog or by a UserCancel stop message.
        /// </summary>
        bool isStopUpdateFinished = true;
        /// <summary>
        /// Replaced on every ShowDialog; it is sent back with the firmware completion job in
        /// CloseWindow.
        /// </summary>
        DDMextension.BackGroundWorker.UpdateInfo updateInfo = new DDMextension.BackGroundWorker.UpdateInfo();
        public UpdateDialog()
        {
            InitializeComponent();
            Opacity = 1;
            Closing += UpdateDialog_Closing;
            Closed += UpdateDialog_Closed;
            DataContext = dialogProperty;

            ContentGrid.SizeChanged += ContentGrid_SizeChanged;
        }

        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Setting Width raises SizeChanged again, so the handler returns once Width is within
            // 1 pixel of ActualWidth. With Width unset (NaN) and ActualWidth 400 at scale 1.25,
            // the diff is NaN, the test fails and Width becomes 500. Once layout gives ActualWidth
            // 500, the diff is 0 and it stops.
            var diff = Math.Abs(ContentGrid.Width - ContentGrid.ActualWidth);
            if (0 <= diff && diff < 1) return;
            ContentGrid.Width = ContentGrid.ActualWidth * UISetting.ResizedScale;
            pb_import.Width = pb_import.ActualWidth * UISetting.ResizedScale;
        }

        private void UpdateDialog_Closed(ContentDialog sender, ContentDialogClosedEventArgs args)
        {
        }

        /// <summary>
        /// Refuses to close while a cancel request is pending, that is, after CloseWindow set
        /// isStopUpdateFinished to false.
        /// </summary>
        private void UpdateDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
        {
            if (isStopUpdateFinished == false)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// 開啟UpdateDialog
        /// </summary>
        /// <param name="updateInfo"></param> DDMextension.BackGroundWorker.UpdateInfo
        /// <param name="w"></param> : 要show在哪個screen上
        public void ShowDialog(DDMextension.BackGroundWorker.UpdateInfo updateInfo, string url_, Window w = null, UpdateType updatetype_= UpdateType.FW)
        {
            // Any exception is only logged, so a failure before ShowAsync leaves the dialog
            // unshown.
            try
            {
                Logger.LogLine(LogLevel.DEBUG, "UpdateDialog ShowDialog");
                DorreTia.Utility.MISC.ClosePreviousPopup(w);

                if (w != null)
                {
                    Owner = w;
                }
                this.updateInfo = updateInfo;
                dialogProperty.UpdatedType = updatetype_;

                // Reset so that a reused instance starts with the progress panel at 0 and the
                // Close button enabled.
                Visibility = Visibility.Visible;
                isStopUpdateFinished = true;
                btnClose.IsEnabled = true;
                curprogress = 0;
                bDownloadError = false;
                stkProgress.Visibility= Visibility.Visible;
                stkWarn.Visibility = Visibility.Collapsed;
                updatetype = updatetype_;
                pb_import.Value = 0;
                tbProgress.Text = "0 %";
                // Subscribed on every show and removed in CloseDialog. Any earlier subscription
                // is removed first, so the handler is never attached twice.
                DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
                // The firmware thread below reads this field when it runs, not the url_ argument.
                url = url_;
                tbStatus.Text = LanguageLibrary.FindResourceString("Downloading");
                if (updatetype == UpdateType.FW)
                {
                    string prefix = MonitorCategoryTable.Getprefix(updateInfo.ModelName);
                    UpdateTitle.Text = LanguageLibrary.FindResourceString("FWUpdate") + " " + prefix;
                    UpdateVersion.Text = LanguageLibrary.FindResourceString("Version") + " " + updateInfo.ToVersion;
                    // An empty URL means the firmware cannot be downloaded. The dialog shows the
                    // network warning with an OK button and marks an error, so closing sends
                    // nothing.
                    if (url.Length > 0)
                    {
                        tips.Visibility = Visibility.Visible;
                        btnClose.Content = LanguageLibrary.FindResourceString("swClose");
                        // Send runs on its own thread, so ShowDialog goes on to ShowAsync without
                        // waiting for it.
                        Thread sendCmd = new Thread(new ThreadStart(
                            delegate
                            {
                                CommunityDataStruct args1 = new CommunityDataStruct();
                                args1.AddVal("Job", (byte)TargetJob.Agree_DDM_ReDownload);
                                args1.AddVal("updateInfo", updateInfo);
                                // CloseWindow's firmware completion path sends the same job with
                                // Status 0.
                                args1.AddVal("Status", (byte)1);
                                args1.AddVal("url", url);
                                UI2WinformCommunication.GetInstance().Send(args1);
                            }
                        ));
                        sendCmd.Start();
                    }
                    else
                    {
                        bDownloadError = true;
                        stkProgress.Visibility = Visibility.Collapsed;
                        stkWarn.Visibility = Visibility.Visible;
                        tips.Visibility = Visibility.Collapsed;
                        tbWarnMsg.Text = LanguageLibrary.FindResourceString("DownloadFailBecauseNetwrok");
                        btnClose.Content = LanguageLibrary.FindResourceString("OK");
                    }
                }
                else if (updatetype == UpdateType.SW)
                {
                    tips.Visibility = Visibility.Collapsed;
                    // Strips the prefix and suffix and normalises through System.Version:
                    // "DDMv2.03.zip" gives "2.03", which becomes Version 2.3 and prints "2.3". A
                    // string that is not a valid version throws, and the catch below leaves the
                    // dialog unshown.
                    string version = updateInfo.ToVersion.Replace("DDMv", "").Replace(".zip", "");
                    string FormatVersion = new System.Version(version).ToString();

                    // The comparison uses the stripped string, not FormatVersion. This one value
                    // shows a resource title and no version line.
                    if (version == "2.3.2.99999")
                    {
                        UpdateVersion.Text = "";
                        UpdateTitle.Text = LanguageLibrary.FindResourceString("DDPMUpdateAvailableContent");
                    }
                    else
                    {
                        UpdateTitle.Text = updateInfo.ModelName;
                        UpdateVersion.Text = LanguageLibrary.FindResourceString("Version") + " " + FormatVersion;
                    }
                    // The software download request carries no URL.
                    Thread sendCmd = new Thread(new ThreadStart(
                        delegate
                        {
                            CommunityDataStruct args1 = new CommunityDataStruct();
                            args1.AddVal("Job", (byte)TargetJob.Agree_DDM_Update);
                            args1.AddVal("updateInfo", updateInfo);
                            args1.AddVal("Status", (byte)1);
                            UI2WinformCommunication.GetInstance().Send(args1);
                        }
                    ));
                    sendCmd.Start();
                }
                Logger.LogLine(LogLevel.DEBUG, "[UpdateDialog.ShowDialog] ShowAsync");
                // ShowAsync is not awaited, so ShowDialog returns while the dialog is open.
                ShowAsync();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, "[UpdateDialog.ShowDialog]" + ex.ToString());
            }

        }

        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 關閉UpdateDialog
        /// </summary>
        public void CloseDialog()
        {
            // Invoke is synchronous, so the dialog is hidden by the time CloseDialog returns, even
            // from a non-UI thread. The IsVisible check makes a second call do nothing.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (IsVisible)
                {
                    DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                    Hide();
                    DDMHandler.setContentDialogShow(false);
                    // Clears ContentPresenter.ContentProperty on the parent to detach the dialog
                    // from its host.
                    var win = this.Parent;
                    win?.SetValue(ContentPresenter.ContentProperty, null);
                }
            }));
        }
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // Missing keys or mismatched boxed types throw here, and the empty catch drops the
                // message.
                TargetJob job = (TargetJob)args.Value["Job"];
                switch (job)
                {
                    case TargetJob.UpdateDownloadStatue:
                        {
                            UpdateStatue status = (UpdateStatue)args.Value["Status"];
                            
                            if (status == UpdateStatue.Downloading)
                            {
                                // Read on the raising thread; the value is applied on the UI
                                // thread.
                                int progess = (int)args.Value["progress"];
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    // After a cancel has been requested, later progress values are
                                    // ignored, but the button text below is still set.
                                    if(isStopUpdateFinished == true)
                                    {
                                        pb_import.Value = progess;
                                        curprogress = progess;
                                        tbProgress.Text = curprogress.ToString() + "%";
                                        // Only exactly 100 finishes the dialog. CloseWindow then
                                        // sees pb_import.Value at 100 and takes the firmware or
                                        // software completion path.
                                        if (curprogress == 100)
                                        {
                                            Logger.LogLine("Current progress is 100%.", LogLevel.INFO);
                                            tbStatus.Text = LanguageLibrary.FindResourceString("Completed");
                                            CloseWindow();

                                        }
                                    }
                                    btnClose.Content = LanguageLibrary.FindResourceString("swClose");
                                }));
                            }
                            else if (status == UpdateStatue.Stop)
                            {
                                // Marks the error first, so a later CloseWindow only hides the
                                // dialog.
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    bDownloadError = true;
                                    stkProgress.Visibility = Visibility.Collapsed;
                                    stkWarn.Visibility = Visibility.Visible;
                                    string ErrMsg = args.Value["ErrMsg"].ToString();
                                    string ErrType = args.Value["ErrType"].ToString();
                                    btnClose.Content = LanguageLibrary.FindResourceString("OK");
                                    tips.Visibility = Visibility.Collapsed;
                                    // An ErrType that matches no case keeps whatever warning text
                                    // was already there.
                                    switch (ErrType)
                                    {
                                        //下載過程有發生中斷造成的Error
                                        case "NetworkCancel":
                                            Logger.LogLine(LogLevel.DEBUG, "DownloadError NetworkCancel");
                                            tbWarnMsg.Text = LanguageLibrary.FindResourceString("DownloadFailBecauseNetwrok");
                                            break;

                                        //因User取消下載，關閉Dialog
                                        case "UserCancel":
                                            Logger.LogLine(LogLevel.DEBUG, "DownloadError UserCancel"); 
                                            tbWarnMsg.Text = ErrMsg; 
                                            // The only place besides ShowDialog that allows
                                            // closing again after a cancel.
                                            isStopUpdateFinished = true;
                                            // Hides directly rather than through CloseDialog.
                                            Visibility = Visibility.Hidden;
                                            Hide();
                                            break;

                                        //其他Download過程發生的Exception
                                        case "Others":
                                            Logger.LogLine(LogLevel.DEBUG, "DownloadError Others"); 
                                            tbWarnMsg.Text = ErrMsg;
                                            break;
                                    }
                                }));
                            }
                            break;
                        }
                    case TargetJob.UpdatePageScaleChange: // 處理UpdateProgressDialog Resize ContentGrid & Progressbar Width的Event
                        {

                            // Unlike the progress messages, this resize is done on the raising
                            // thread without the dispatcher.
                            if (ContentGrid.IsVisible)
                            {
                                if (args.Value.TryGetValue("scaleValue", out object scaleValue))
                                {
                                    // scaleValue must be a boxed float; any other type throws and
                                    // is dropped by the catch.
                                    float scale = (float)scaleValue;
                                    ContentGrid.Width = ContentGrid.ActualWidth * scale;
                                    pb_import.Width = pb_import.ActualWidth * scale;
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            catch { }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
            // Stays disabled until the next ShowDialog enables it.
            btnClose.IsEnabled = false;
        }

        public void CloseWindow()
        {
            Logger.LogLine(LogLevel.DEBUG, "UpdateProgressDialog CloseWindow");
            CloseDialog();

            if (bDownloadError == true)
                return;

            CommunityDataStruct args = new CommunityDataStruct();

            // Anything below 100 is treated as a cancel. isStopUpdateFinished becomes false, which
            // blocks closing and progress updates until a UserCancel stop message or the next
            // ShowDialog.
            if (pb_import.Value != 100)
            {
                Logger.LogLine(LogLevel.DEBUG, "UpdateProgressDialog downloadCancel");
                isStopUpdateFinished = false;
                args.AddVal("Job", (byte)TargetJob.UpdateProgressDialogClose);
                UI2WinformCommunication.GetInstance().Send(args);
            }
            else if (updatetype == UpdateType.FW)
            {
                Logger.LogLine(LogLevel.DEBUG, "UpdateProgressDialog downloadFW PkgExist");
                args.AddVal("Job", (byte)TargetJob.Agree_DDM_ReDownload);
                args.AddVal("Status", (byte)0);
                args.AddVal("updateInfo", updateInfo);
                // Firmware completion is handed to DDMHandler.Clinet_RecieveEvent instead of being
                // sent through UI2WinformCommunication.
                DDMHandler.Clinet_RecieveEvent(args);
            }
            else if (updatetype == UpdateType.SW)
            {
                Logger.LogLine(LogLevel.DEBUG, "UpdateProgressDialog downloadSW Finish. Send UpdateSW.");
                // Same job that UpdateFinishDialog sends on Yes for a software update.
                args.AddVal("Job", (byte)TargetJob.Agree_DDM_InstallFunction);
                UI2WinformCommunication.GetInstance().Send(args);
            }
        }
    }
}
