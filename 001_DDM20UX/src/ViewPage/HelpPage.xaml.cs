/*
 * Shows a help page with the app version and the current monitor's model, service tag or serial
 * number, manufacture month and year, and, for some monitors, its firmware version. On load it
 * subscribes to DDMHandler receive events, picks the monitor with iCurrMonitorIndex, and fills
 * each field. Firmware is read on a background thread and can also be refreshed later by an
 * incoming event. Every update is posted to the WPF dispatcher so controls are only touched on the
 * UI thread. The close button and the links hand work to a static event, the system shell, or a
 * modal window.
 */
using DDM2._0_UX.DorreTia.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using DorreTia.Utility;
using DDMExtension;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Automation;
using System.Threading;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// Interaction logic for HelpPage.xaml
    /// </summary>
    public partial class HelpPage : Page
    {
        /// <summary>
        /// Set in Page_Loaded; the update methods read monitorInfos and iCurrMonitorIndex through
        /// it, so init must not run before it is assigned.
        /// </summary>
        DDMHandler hDDM;
        public delegate void onDelegateHandler(string sTask);
        /// <summary>
        /// Static, so it is shared by every HelpPage instance; btnClose_Click raises it with the
        /// task name "Close".
        /// </summary>
        public static event onDelegateHandler onDelegate;
        /// <summary>
        /// Indexed 0 to 11 by the value MonthOfWeek returns.
        /// </summary>
        private string[] months = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        public HelpPage()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            onDelegate("Close");
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed on every load and removed in Page_Unloaded; removal works because
            // delegates to the same instance method on the same target compare equal.
            DDMHandler.GetInstance().RecieveEvent += new DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);

            hDDM = DDMHandler.GetInstance();

            if (hDDM.monitorInfos != null)
            {
                string tempName = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name;
                // The firmware row is shown only when the monitor's bLimitedSW is All and its name
                // is not in FWVersionTable.HideFWModel; otherwise it is collapsed.
                if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].bLimitedSW == global::DorreTia.Monitor.LimitedSWType.All && FWVersionTable.HideFWModel.Contains(tempName) == false)
                {
                    // need to query FW version
                    Thread t;
                    // getFW runs off the UI thread so the page can render while the monitor is
                    // queried; updateSoftware then marshals the result back.
                    t = new Thread(() =>
                    {
                        String result = new DiagnosticReport().getFW(hDDM.monitorInfos[hDDM.iCurrMonitorIndex]);
                        updateSoftware(result);
                    });
                    t.Start();

                    //setup UI  
                    FWblock.Visibility = Visibility.Visible;
                }
                else
                {
                    FWblock.Visibility = Visibility.Collapsed;
                }

                // Runs only when monitor info exists, so with no monitor list the text blocks keep
                // their XAML defaults.
                init();
            }

            // SystemIdle priority defers hiding the full UI form until the dispatcher has no other
            // pending work, after this page's queued updates.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (Action)(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            DDMHandler.GetInstance().RecieveEvent -= new DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);
        }
        /// <summary>
        /// Reacts only to SOCEvent jobs whose parsed message is RefreshFWStatus, taking the message
        /// object as the new firmware string; a payload of the wrong shape throws a cast or key
        /// exception, which is logged rather than rethrown.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                if ((TargetJob)((Dictionary<string, object>)args.Value)["Job"] == TargetJob.SOCEvent)
                {
                    MessageObject msg;
                    if (MessageObject.parseMessage(args, out msg))
                    {
                        if (msg.job == TargetJob.RefreshFWStatus)
                        {
                            var fw = (string)msg.obj;
                            // FW
                            updateSoftware(fw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, String.Format("{0} BasicRecieveEvent exception, e = {1}", this.GetType().Name, ex.ToString()));
            }
        }
        /// <summary>
        /// Can be called from the worker thread or the receive event, so the text change is queued
        /// on the dispatcher instead of set directly.
        /// </summary>
        private void updateSoftware(string firmware)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                {
                    tbFW.Text = firmware;
                }
            })
            );
        }
        /// <summary>
        /// Each step catches its own errors and falls back to a placeholder, so one unreadable
        /// field does not stop the others.
        /// </summary>
        private void init()
        {
            updateSWVersion();
            updateModelName();
            updateServiceTag();
            updateManufactured();
        }

        private void updateSWVersion()
        {
            String tempVersion = "Unknow";
            try
            {
                // Uses the version of the assembly running this code.
                tempVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                tbSWver.Text = tempVersion;
            })
            );
        }

        private void updateModelName()
        {
            String tempModel = "Unknow";
            try
            {
                tempModel = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
            }

            // The model text shown is the prefix MonitorCategoryTable maps the monitor name to,
            // and the narrator name is built from that same prefix.
            var prefix = MonitorCategoryTable.Getprefix(tempModel);

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                tbModel.Text = prefix;
                tbModel.SetValue(AutomationProperties.NameProperty, DDM2._0_UX.DorreTia.Utility.MISC.GetNarratorModelName(prefix));
            })
            );
        }

        private void updateServiceTag()
        {
            String productSN = "Unknow";
            try
            {
                string edid = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].edid;
                var p = new EDIDParser();
                // The service tag is parsed from the monitor's EDID string.
                productSN = p.GetServiceTag(edid);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
            }
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                tbServiceTag.Text = productSN;

                // Adjust the UI for display Serial Number label; Help UI only
                if (productSN?.Length > 7) { tbServiceTagtitle.Text = MISCEX.getLocalizationStr("HelpSerialNumber"); }
                else { tbServiceTagtitle.Text = MISCEX.getLocalizationStr("HelpServiceTag"); }
            })
            );
        }

        /// <summary>
        /// Builds "Month Year" from the EDID manufacture week and year; if MonthOfWeek returns -1
        /// the placeholder is kept and the year is still appended.
        /// </summary>
        private void updateManufactured() // year_week
        {
            var MfgDate = "Unknow";

            try
            {
                var edid = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].edid;
                var p = new EDIDParser();
                // Index 0 holds the week and index 1 the year, as passed to MonthOfWeek below.
                var week_year = p.GetManufacturedDate(edid);
                int monthidx = MonthOfWeek(week_year[0], week_year[1]);
                if (monthidx != -1) MfgDate = months[monthidx];
                MfgDate += " " + week_year[1].ToString();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                tbManufactured.Text = MfgDate;
            })
                );
        }

        /// <summary>
        /// Approximates the month by adding whole weeks to 1 January: week 10 adds 63 days, which
        /// falls in March, so it returns 2. An invalid year makes DateTime throw and the result is
        /// -1.
        /// </summary>
        public int MonthOfWeek(int week, int year)
        {
            try
            {
                DateTime d = new DateTime(year, 1, 1);
                d = d.AddDays(7 * (week - 1));
                int month = d.Month;
                return (month - 1);
            }
            catch
            {
                return -1;
            }
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            string strPath;
            // The Tag string set on each Hyperlink chooses the action; an unmatched or non-string
            // tag does nothing.
            var temp = ((Hyperlink)sender).Tag;
            switch (temp as string)
            {
                case ("HelpMoreClick"):
                    {
                        strPath = "https://www.vendor.example/support/kbdoc/000060112";
                        // Both web links are opened through MISCLibrary.OpenPathbyExplorer rather
                        // than inside the app.
                        MISCLibrary.OpenPathbyExplorer(strPath);
                    }
                    break;
                case ("TorritixLicenses"):
                    {
                        strPath = "https://www.vendor.example/learn/us/en/uscorp1/terms-conditions/art-software-license-agreements";
                        MISCLibrary.OpenPathbyExplorer(strPath);
                    }
                    break;
                case ("ThirdPartyLicenses"):
                    {
                        OpenThirdPartyLicensesPage();
                        break;            
                    }
            }

        }

        private void OpenThirdPartyLicensesPage()
        {
            try
            {

                // The third-party licenses window is built and shown modally from a dispatcher
                // callback, so ShowDialog blocks that callback, not this click handler.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    var UIR = (DDM2._0_UX.UIComponent.CustomWindow)DDM2._0_UX.DorreTia.Utility.MISC.InitCustomWindowForShowDialog("ThirdPartyLicensesPage", -1);

                    UIR.Closed += Window_Closed;
                    UIR.ShowDialog();
                })
                    );

            }
            catch (Exception)
            {

            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

    }
}
