/*
 * Lets the user choose how many PCs, from 2 to 4, share the monitor over USB KVM. On load it asks
 * the host for the current KVMSetting through OnBaseDelegate with KVM_GET_SETTING and takes the PC
 * list size as the starting count. It then configures the ntPCCount spinner and the PC picture on
 * the UI dispatcher. Typing is limited to the digits 2 to 4 and clipboard commands are blocked,
 * and each text change re-clamps pcCount and rebuilds the UI. Back and Next report
 * KVM_MODE_CHANGED with param1 1, and getPCCount exposes the chosen count.
 */
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Windows.Media.Core;
using Windows.Networking;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVMPageUSB1.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPageUSB1 : KVMPageBase
    {
        /// <summary>
        /// Kept within 2 to 4. Any out-of-range value falls back to 2, not to the nearest bound.
        /// Two until the page loads: KVMPage skips it on a monitor with two upstream ports.
        /// </summary>
        int pcCount = 2;
        public KVMPageUSB1(onDelegateHandler dh)
        {
            OnDelegate += dh;
            this.InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
        }

        private void init(){
            MessageObject m = new MessageObject();
            m.job = TargetJob.KVM_GET_SETTING;
            m.param1 = 0;
            m.obj = this;

            // The host must return a KVMSetting for this job. For example, a list of 3 PCs keeps
            // 3, while 1 or 5 PCs both become 2.
            var setting = (KVMSetting)OnBaseDelegate(m);
            pcCount = setting.PCList.Count;
            pcCount = pcCount >= 2 && pcCount <= 4 ? pcCount : 2;

            initUIComponent();
        }

        /// <summary>
        /// The spinner maximum is the smaller of the upstream port count and 4, and its value is
        /// pcCount capped at that maximum. For example, 3 ports and pcCount 4 give a maximum of 3
        /// and a value of 3, but the picture is still chosen from pcCount (4). The spinner is
        /// disabled when MinValue equals MaxValue.
        /// </summary>
        private void initUIComponent()
        {
            DDM2._0_UX.DorreTia.Utility.MISC nMISC = new DDM2._0_UX.DorreTia.Utility.MISC();
            List<int> inputList = nMISC.getParseSupportInputList();
            var usbList = nMISC.parseSupportUSBUpstreamPortList();
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ntPCCount.MaxValue = Math.Min(usbList.Count, 4);
                ntPCCount.Value = Math.Min(pcCount, ntPCCount.MaxValue);
                if (ntPCCount.MinValue == ntPCCount.MaxValue) ntPCCount.IsEnabled = false;
                switch (pcCount)
                {
                    case 2:
                        {
                            imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_2PC.png"));
                        }
                        break;
                    case 3:
                        {
                            imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_3PC.png"));
                        }
                        break;
                    case 4:
                        {
                            imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_4PC.png"));
                        }
                        break;
                }

                // set button visible
                btnBack.Visibility = Visibility.Visible;
            }));
        }
        /// <summary>
        /// Back sends param2 1 and Next sends param2 0, both with param1 1.
        /// </summary>
        private void Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button b = sender as Button;

                MessageObject m = new MessageObject();
                m.job = TargetJob.KVM_MODE_CHANGED;
                m.param1 = 1;
                m.obj = this;

                switch (b.Name)
                {
                    case "btnBack":
                        m.param2 = 1;
                        break;
                    case "btnNext":
                        m.param2 = 0;
                        break;
                }

                OnBaseDelegate(m);
            }
        }

        /// <summary>
        /// Blocking these commands leaves typed characters, filtered by PreviewTextInput, as the
        /// only way to change the text.
        /// </summary>
        private void ntPCCount_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy ||
                e.Command == ApplicationCommands.Paste ||
                e.Command == ApplicationCommands.Delete ||
                e.Command == ApplicationCommands.Cut)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unparsable text leaves pcCount unchanged, but the UI is rebuilt anyway. A parsed value
        /// outside 2 to 4 falls back to 2.
        /// </summary>
        private void ntPCCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox)
            {
                NumericUpDownTextBox n = sender as NumericUpDownTextBox;

                int Value = int.MinValue;
                if (int.TryParse(n.Text, out Value))
                {
                    pcCount = (Value >= 2 && Value <= 4) ? Value : 2;
                }
            }

            initUIComponent();

        }

        private void ntPCCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Matches any run of characters other than 2, 3 or 4, so input such as "5" or "2a" is
            // rejected whole.
            Regex regex = new Regex("[^2-4]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        public int getPCCount(){
            return pcCount;
        }
    }
}
