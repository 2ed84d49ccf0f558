/*
 * Asks whether to run a downloaded firmware or software update and, on Yes, sends the job that
 * starts it. ShowDialog subscribes to DDMHandler scale events, queues the title and version text
 * on the dispatcher, stores updateInfo and shows the dialog without waiting. Both Yes and No close
 * through CloseDialog, which unsubscribes and detaches the dialog. Yes then sends ExecuteUpdateFW
 * with the stored info for firmware, or Agree_DDM_InstallFunction otherwise.
 */
using DDM2._0_UX.DorreTia.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using DDM2._0_UX.UI;
using Microsoft.Win32;
using ModernWpf.Controls;
using System;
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
    /// UpdateFinishDialog.xaml 的互動邏輯
    /// </summary>
    public partial class UpdateFinishDialog : ContentDialog
    {
        /// <summary>
        /// Bound as DataContext; its UpdatedType decides which job btnYes_Click sends.
        /// </summary>
        UpdateFinishDialogProperty dialogProperty = new UpdateFinishDialogProperty();
        /// <summary>
        /// Replaced by ShowDialog and sent under "FWUpdateInfo" for firmware.
        /// </summary>
        DDMextension.BackGroundWorker.UpdateInfo updateInfo = new DDMextension.BackGroundWorker.UpdateInfo();
        public UpdateFinishDialog()
        {
            InitializeComponent();
            Opacity = 1;
            DataContext = dialogProperty;
            ContentGrid.SizeChanged += ContentGrid_SizeChanged;
            // Subscribed in the constructor and again in every ShowDialog, and removed in every
            // CloseDialog, so a reused instance keeps receiving scale events while shown.
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // A missing Job key or cast failure is logged at INFO and the message is ignored.
                TargetJob job = (TargetJob)args.Value["Job"];                
                switch (job)
                {
                    case TargetJob.UpdatePageScaleChange: // 處理UpdateFinishDialog Resize ContentGrid & UpdateTipPanel Width的Event
                        {
                            // Scale messages are applied only while the grid is visible.
                            if( ContentGrid.IsVisible)
                            {
                                if (args.Value.TryGetValue("scaleValue", out object scaleValue))
                                {
                                    float scale = (float)scaleValue;
                                    ContentGrid.Width = ContentGrid.ActualWidth * scale;
                                    UpdateTip.Width = UpdateTip.ActualWidth * scale;
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.INFO, $"{this.GetType().Name} BasicRecieveEvent exception, e = {ex.ToString()}");
            }
        }

        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same loop guard as the progress dialog: with Width unset (NaN), ActualWidth 300 and
            // scale 1.5, Width becomes 450. The next SizeChanged finds a diff of 0 once
            // ActualWidth matches, and returns.
            var diff = Math.Abs(ContentGrid.Width - ContentGrid.ActualWidth);
            if (0 <= diff && diff < 1) return;
            ContentGrid.Width = ContentGrid.ActualWidth * UISetting.ResizedScale;
            UpdateTip.Width = UpdateTip.ActualWidth * UISetting.ResizedScale;
        }

        /// <summary>
        /// 開啟FirmwareUpdateFinishDialog
        /// </summary>
        /// <param name="updateInfo"></param>
        /// <param name="w"></param> : 要show在哪個screen上
        public void ShowDialog(DDMextension.BackGroundWorker.UpdateInfo updateInfo, UpdateType updatetype_= UpdateType.FW, Window w = null)
        {
            try
            {
                Logger.LogLine(LogLevel.DEBUG, "UpdateFinishDialog ShowDialog");
                DorreTia.Utility.MISC.ClosePreviousPopup(w);
                // Removing before adding keeps exactly one subscription, even though the
                // constructor already subscribed.
                DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

                if (w != null)
                {
                    Owner = w;
                }
                dialogProperty.UpdatedType = updatetype_;
                if (dialogProperty.UpdatedType == UpdateType.FW)
                {
                    string prefix = MonitorCategoryTable.Getprefix(updateInfo.ModelName);
                    // Queued with BeginInvoke, so when called on the UI thread the text is set
                    // after ShowDialog has returned.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        UpdateTitle.Text = LanguageLibrary.FindResourceString("FWUpdate") + " " + prefix;
                        UpdateVersion.Text = LanguageLibrary.FindResourceString("Version") + " " + updateInfo.ToVersion;
                    }));
                }
                else if (dialogProperty.UpdatedType == UpdateType.SW)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                       
                            UpdateTitle.Text = updateInfo.ModelName;
                            // Rewrites ToVersion on the captured updateInfo, so "DDMv2.3.1.zip"
                            // becomes "2.3.1". A null ToVersion stays null and the line reads
                            // "Version " alone.
                            updateInfo.ToVersion = updateInfo.ToVersion?.Replace("DDMv", "").Replace(".zip", "");
                        
                            UpdateVersion.Text = LanguageLibrary.FindResourceString("Version") + " " + updateInfo.ToVersion;
                    }));
                }
                this.updateInfo = updateInfo;
                Logger.LogLine(LogLevel.DEBUG, "[UpdateFinishDialog.ShowDialog] ShowAsync");
                // Not awaited; ShowDialog returns while the dialog is open.
                ShowAsync();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, "[UpdateFinishDialog.ShowDialog]" + ex.ToString());
            }

        }

        /// <summary>
        /// 關閉UpdateFinishDialog
        /// </summary>
        public void CloseDialog()
        {
            Logger.LogLine(LogLevel.DEBUG, $"[UpdateFinishDialog] CloseDialog.");
            // Synchronous, and a second call finds the dialog hidden and does nothing.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (IsVisible)
                {
                    DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                    Hide();
                    DDMHandler.setContentDialogShow(false);
                    var win = this.Parent;
                    win?.SetValue(ContentPresenter.ContentProperty, null);
                }
            }));
            
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.DEBUG, $"[UpdateFinishDialog] Click Yes.");
            // Closes before sending, so the dialog is gone even if Send fails.
            CloseDialog();
            // Send UpdateFW / UpdateDDM
            CommunityDataStruct args = new CommunityDataStruct();
            if (dialogProperty.UpdatedType == UpdateType.FW)
            {
                args.AddVal("Job", (byte)TargetJob.ExecuteUpdateFW);
                args.AddVal("FWUpdateInfo", updateInfo);
            }
            else
            {
                // Every non-firmware type lands here and asks for the software install.
                args.AddVal("Job", (byte)TargetJob.Agree_DDM_InstallFunction);
            }
            UI2WinformCommunication.GetInstance().Send(args);
        }

        private void btnNO_Click(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.DEBUG, $"[UpdateFinishDialog] Click No.");
            // No only closes; nothing is sent.
            CloseDialog();
        }
    }
}
