/*
 * Shows and changes the current monitor's USB-C prioritization setting, which is read and written
 * through the KVM VCP code. On load the page subscribes to broker VCP data and to the handler's
 * receive event, fills the combo box on a worker thread, and queues hiding of the full UI form at
 * idle priority. On unload it removes both subscriptions. Incoming reports, whether raw VCP data
 * or WriteAndUpdateMainUIPage jobs, go through VCPEngine_GetDataEvent and move the combo's
 * selection, and a user's selection change writes the chosen value back. Each programmatic
 * selection change first detaches cb_SelectionChanged, so a value read from the monitor is not
 * written straight back to it.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// Interaction logic for DisplayAdvancedPage.xaml
    /// </summary>
    public partial class DisplayAdvancedPage : Page
    {
        public DisplayAdvancedPage()
        {
            InitializeComponent();
        }

        #region wpf event

        /// <summary>
        /// Subscribes before init, so reports that arrive while the combo is being filled are still
        /// handled. Hiding the full UI form is queued at SystemIdle, so it runs only once nothing
        /// of higher priority is waiting on the dispatcher.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            Logger.LogLine(LogLevel.Debug, string.Format("{0} {1} IN, info.name = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, info?.name));

            ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

            init();

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            Logger.LogLine(LogLevel.Debug, string.Format("{0} {1} IN, info.name = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, info?.name));

            // Removes the same delegates that Page_Loaded added. Without this, the singleton
            // handler and the broker would keep calling into the page after it unloads.
            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }


        /// <summary>
        /// Acts only on payloads that carry a "Job" key. A monitor-list reload rebuilds the combo,
        /// and WriteAndUpdateMainUIPage is unpacked from "UpdateUI", "NOW" and "MAX" into the same
        /// path that broker VCP data takes.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            var data = args.Value;
            if (data == null)
                return;

            if (data.TryGetValue("Job", out object monitor))
            {
                TargetJob job = (TargetJob)monitor;
                switch (job)
                {
                    case TargetJob.ReloadMonitorListSuccess:
                    case TargetJob.ForceReloadMonitorListSuccess:
                        init();
                        break;
                    case TargetJob.WriteAndUpdateMainUIPage:
                        // A missing key or a value that cannot be converted throws here, and the
                        // report is dropped without notice.
                        try
                        {
                            VcpTypes target = (VcpTypes)Convert.ToByte(args.Value["UpdateUI"]);
                            int data_val = Convert.ToInt32(args.Value["NOW"]);
                            int max = Convert.ToInt32(args.Value["MAX"]);
                            VCPEngine_GetDataEvent(target, data_val, max);
                        }
                        catch
                        {

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Only KVM reports have any effect. Nothing happens when there is no current monitor info.
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (info == null)
                return;

            switch (target)
            {
                case VcpTypes.KVM:
                    UpdateUSBCPrioritization(data);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// When the monitor is missing or lacks USB-C prioritization support, the host window is
        /// closed asynchronously. initUSBCPrioritization still runs but returns at its own check,
        /// so no VCP traffic happens.
        /// </summary>
        private void init()
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (info == null || !info.IsMonitorSupportUsbCPrioritization)
            {
                Close();
            }

            initUSBCPrioritization(info);
        }
        private void initUSBCPrioritization(MonitorInfo info)
        {
            // The VCP round trip runs on a thread-pool thread so monitor I/O does not block the UI
            // thread. The combo is touched only through the dispatcher.
            Task.Run(() =>
            {
                if (info == null || !info.IsMonitorSupportUsbCPrioritization)
                    return;

                // Writes the fixed value 0xF8FF to the KVM code first. The value read back is used
                // only if both this write and the read that follows succeed.
                if (CLI.SetVCP(info, VcpTypes.KVM, 0xF8FF))
                {
                    int now = 0;
                    int max = 0;
                    if (CLI.GetVCP(info, VcpTypes.KVM, ref now, ref max))
                    {
                        // The combo is filled only when the value read back is a known key, so
                        // SelectedValue always matches an item. Otherwise the combo is left as it
                        // is.
                        if (USBCPrioritizationDataStructure.USBCPrioritization.ContainsKey(now))
                        {
                            // Keys stay as raw VCP values and only the text is localized, so the
                            // selected key is exactly what cb_SelectionChanged writes.
                            Dictionary<int, string> ls = new Dictionary<int, string>();
                            foreach (var kvp in USBCPrioritizationDataStructure.USBCPrioritization)
                            {
                                ls[kvp.Key] = LanguageLibrary.FindResourceString(kvp.Value);
                            }

                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Detached so that setting ItemsSource and SelectedValue does not
                                // fire cb_SelectionChanged and write the value just read back to
                                // the monitor.
                                cbUSBCPrioritization.SelectionChanged -= cb_SelectionChanged;

                                cbUSBCPrioritization.ItemsSource = ls;
                                cbUSBCPrioritization.DisplayMemberPath = "Value";
                                cbUSBCPrioritization.SelectedValuePath = "Key";
                                cbUSBCPrioritization.SelectedValue = now;
                                cbUSBCPrioritization.IsEnabled = true;

                                cbUSBCPrioritization.SelectionChanged += cb_SelectionChanged;
                            }));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// An unknown reported value triggers the same 0xF8FF write-then-read to fetch the current
        /// one. For example, if 5 is reported and unknown but the read returns a known 2, the
        /// selection becomes 2. If the value is still unknown after that, nothing changes.
        /// </summary>
        private void UpdateUSBCPrioritization(int data)
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (info == null || !info.IsMonitorSupportUsbCPrioritization)
                return;

            if (!USBCPrioritizationDataStructure.USBCPrioritization.ContainsKey(data))
            {
                if (CLI.SetVCP(info, VcpTypes.KVM, 0xF8FF))
                {
                    int now = 0;
                    int max = 0;
                    if (CLI.GetVCP(info, VcpTypes.KVM, ref now, ref max))
                    {
                        data = now;
                    }
                }
            }

            if (!USBCPrioritizationDataStructure.USBCPrioritization.ContainsKey(data))
                return;

            // Same detach and reattach as in initUSBCPrioritization, so this programmatic
            // selection does not echo a write.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                cbUSBCPrioritization.SelectionChanged -= cb_SelectionChanged;

                cbUSBCPrioritization.SelectedValue = data;

                cbUSBCPrioritization.SelectionChanged += cb_SelectionChanged;
            }));
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Button btn = sender as Button;
            switch (btn?.Name)
            {
                case "btnClose":
                    Close();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Writes the newly selected key to the KVM code, but only when SelectedValue is an int
        /// found in the table. A null or non-int value writes nothing.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (info == null)
                return;

            ComboBox cb = sender as ComboBox;
            switch (cb?.Name)
            {
                case "cbUSBCPrioritization":
                    {
                        object value = cb.SelectedValue;
                        if (value is int)
                        {
                            int data = (int)value;
                            if (USBCPrioritizationDataStructure.USBCPrioritization.ContainsKey(data))
                            {
                                CLI.SetVCP(info, VcpTypes.KVM, data);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enter toggles the drop-down so keyboard users can open and close it, and focus is
        /// returned to the combo.
        /// </summary>
        private void cb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is ComboBox cb)
            {
                cb.IsDropDownOpen = !cb.IsDropDownOpen;
                cb.Focus();
            }
        }

        /// <summary>
        /// Closes the host window through the dispatcher, so it can be called from a worker thread.
        /// Nothing happens if the page has no window.
        /// </summary>
        private void Close()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                Window parentWindow = Window.GetWindow(this);
                parentWindow?.Close();
            }));
        }
    }
}
