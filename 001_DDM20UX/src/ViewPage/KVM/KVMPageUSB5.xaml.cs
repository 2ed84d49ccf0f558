/*
 * Sets up a KVM page that shows one picture for the number of PCs and one for the
 * picture-in-picture mode, and turns button clicks into KVM messages. When the page loads,
 * onLoaded calls init and then initUIComponent. initUIComponent reads GetSetting() once and passes
 * it to the two image initializers. Each initializer queues its update on the application
 * dispatcher. Btn_Click sends a MessageObject through OnBaseDelegate. It marks the page with
 * param1 5 and picks param2 from the clicked button's name. The constructor adds the caller's
 * handler to OnDelegate before the XAML is built.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DDMExtension.DDMHandler;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVMPageUSB5.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPageUSB5 : KVMPageBase
    {
        /// <summary>
        /// True only while a queued image update is running. Btn_Click returns at once, and leaves
        /// the event unhandled, while it is set.
        /// </summary>
        private bool blockHandlers = false;
        public KVMPageUSB5(onDelegateHandler dh)
        {
            OnDelegate += dh;
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is cleared on every load, so a page that is loaded again starts out taking
            // clicks.
            blockHandlers = false;
            this.init();
        }

        private void init()
        {
            initUIComponent();
        }

        private void initUIComponent()
        {
            // One settings snapshot feeds both initializers, so they work from the same data.
            KVMSetting setting = GetSetting();

            initImgPC(setting);
            initImgPIP(setting);
        }

        private void initImgPC(KVMSetting setting)
        {
            // The count is read now, on the calling thread, and captured by the lambda. The queued
            // action uses this number even if the list changes before it runs.
            int pcCount = setting.PCList.Count;
            // BeginInvoke queues the work and returns at once, so initUIComponent finishes before
            // the image actually changes.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                blockHandlers = true;
                // Only counts of 2, 3 or 4 choose an icon. Any other count, such as 1 or 5, leaves
                // imgPC's source, focusability and automation name as they were.
                switch (pcCount)
                {
                    case 2:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_2PC.png"));
                        imgPC.Focusable = true;
                        imgPC.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "KVM USB1 2PC");
                        // FindResource throws if the key myFocusVisualStyle cannot be found along
                        // the element's resource lookup path.
                        imgPC.FocusVisualStyle = (Style)this.FindResource("myFocusVisualStyle");
                        break;
                    case 3:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_3PC.png"));
                        imgPC.Focusable = true;
                        imgPC.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "KVM USB1 3PC");
                        imgPC.FocusVisualStyle = (Style)this.FindResource("myFocusVisualStyle");
                        break;
                    case 4:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_4PC.png"));
                        imgPC.Focusable = true;
                        imgPC.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "KVM USB1 4PC");
                        imgPC.FocusVisualStyle = (Style)this.FindResource("myFocusVisualStyle");
                        break;
                }
                blockHandlers = false;
            }));
        }

        private void initImgPIP(KVMSetting setting)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                blockHandlers = true;
                // Unlike initImgPC, PxPMode is read when the queued action runs, not when it is
                // queued.
                switch (setting.PxPMode)
                {
                    // Only modes 33 and 34 are mapped, and each sets its own icon and automation
                    // name. Any other value leaves imgPIP unchanged.
                    case 33:
                        imgPIP.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/PIPPBP_4.png"));
                        imgPIP.Focusable = true;
                        imgPIP.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "PIP Small Bottom Right");
                        imgPIP.FocusVisualStyle = (Style)this.FindResource("myFocusVisualStyle");
                        break;
                    case 34:
                        imgPIP.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/PIPPBP_8.png"));
                        imgPIP.Focusable = true;
                        imgPIP.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "PIP Large Bottom Right");
                        imgPIP.FocusVisualStyle = (Style)this.FindResource("myFocusVisualStyle");
                        break;
                }
                blockHandlers = false;
            }));
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (blockHandlers)
                return;

            // Marking the event handled keeps it from reaching later routed-event handlers, except
            // those registered to see handled events.
            e.Handled = true;

            if (sender is Button)
            {
                Button btn = sender as Button;
                MessageObject mo = new MessageObject();
                mo.job = TargetJob.KVM;
                mo.param1 = 5;
                mo.obj = this;
                // For example, clicking btnToggle sends param1 5 and param2 4. A sender with any
                // other name sends the message with param2 left at MessageObject's default.
                switch (btn.Name)
                {
                    case "btnBack":
                        mo.param2 = 1;
                        break;
                    case "btnNext":
                        mo.param2 = 0;
                        break;
                    case "btnToggle":
                        mo.param2 = 4;
                        break;
                }
                OnBaseDelegate(mo);
            }
        }
    }
}
