/*
 * Wraps a ModernWpf ContentDialog with up to four text buttons, one checkbox and a close button,
 * all hidden after each close and shown again by the Set methods. Most setters queue their work on
 * the application dispatcher at ContextIdle, so they may be called from any thread and take effect
 * in call order. ShowWaitDialog shows the dialog and returns a task that completes when it is
 * hidden; the caller then reads actionIndex for the button chosen and isCheck for the checkbox
 * state. The content grid width follows UISetting.ResizedScale when the grid is resized and when a
 * scale broadcast arrives through DDMHandler.
 */
using DorreTia;
using DorreTia.Communication;
using DDMExtension.DDMHandler;
using ModernWpf.Controls;
using ModernWpf.Media.Animation;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static DDM2._0_UX.FormHandler;
using DDM2._0_UX.DorreTia.Utility;


namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// <code>CustomDialog.xaml</code> 的互動邏輯
    /// </summary>
    public partial class CustomDialog : ModernWpf.Controls.ContentDialog
    {
        /// <summary>
        /// int.MinValue means no button was chosen, and ShowWaitDialog resets it to that value on
        /// every show. -1 means the close button, and other values are parsed from the clicked
        /// button's Tag.
        /// </summary>
        public int actionIndex { get; private set; } = int.MinValue;

        /// <summary>
        /// Only slot 0 is written, through check0's click and SetCheck; the other slots stay false.
        /// </summary>
        public bool[] isCheck { get; private set; } = new bool[4] { false, false, false, false };

        public CustomDialog()
        {
            this.InitializeComponent();
            this.ContentGrid.SizeChanged += ContentGrid_SizeChanged;
            // Each instance subscribes to the shared DDMHandler event, so it reacts to scale
            // broadcasts even while hidden, apart from the visibility check in the handler.
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
        }


        /// <summary>
        /// Handles the resize message that the UISetting.ResizedScale setter sends. scaleValue
        /// there is the ratio of new scale to old, so it is applied to the current width, not to a
        /// base width.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob job = (TargetJob)args.Value["Job"];
                TargetJob _job = job;
                switch (_job)
                {
                    case TargetJob.AppCommandUpdateContentDialogSize:
                        if (this.ContentGrid.IsVisible)
                        {
                            if (args.Value.TryGetValue("scaleValue", out object scaleValue))
                            {
                                // The unboxing cast needs a boxed float, which is what UISetting
                                // sends (float divided by float).
                                float scale = (float)scaleValue;

                                // Example: ActualWidth 400 and a scale change from 1.0 to 1.5 give
                                // 400 × 1.5 = 600. The SizeChanged that follows then finds Width
                                // and ActualWidth within 1 and leaves it alone.
                                this.ContentGrid.Width = this.ContentGrid.ActualWidth * scale;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.ToString()}");
            }
        }

        /// <summary>
        /// Scales the grid once per real size change. After Width is set, layout makes ActualWidth
        /// match it, and the next event returns early, which stops the resize from feeding back
        /// into itself. While Width is still Auto (NaN), the difference is NaN, the check fails and
        /// the width is set.
        /// </summary>
        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // avoid prolbem of floating point calculation
            double widDiff = Math.Abs(this.ContentGrid.Width - this.ContentGrid.ActualWidth);
            if (0 <= widDiff && widDiff < 1)
            {
                return;
            }

            // Example: ActualWidth 400 with ResizedScale 1.25 sets Width to 500. When ActualWidth
            // becomes 500, the difference is 0 and the method returns.
            this.ContentGrid.Width = this.ContentGrid.ActualWidth * UISetting.ResizedScale;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            // The index update is queued before Close queues its Hide at the same priority, so it
            // runs first and is in place when the ShowWaitDialog task completes. A Tag that is not
            // an integer string makes int.Parse throw inside the queued action.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(()=>
            {
                if (sender is System.Windows.Controls.Button)
                {
                    System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
                    this.actionIndex = int.Parse(btn.Tag as string);
                }
            }));
            this.Close();

        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            ContentDialog dialog = sender as ContentDialog;
            FrameworkElement contentpresenter = (FrameworkElement)System.Windows.Media.VisualTreeHelper.GetChild(dialog, 0);
            FrameworkElement dialogView = (FrameworkElement)System.Windows.Media.VisualTreeHelper.GetChild(contentpresenter, 0);

        }

        /// <summary>
        /// Index 0 to 3 picks btn0 to btn3, shows it and stores the caption under the resource key
        /// ContentBtn plus the index. Other indexes do nothing.
        /// </summary>
        public void SetButton(int index, String text)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                switch (index)
                {
                    case 0:
                        this.btn0.Visibility = Visibility.Visible;
                        this.Resources["ContentBtn0"] = text;
                        break;
                    case 1:
                        this.btn1.Visibility = Visibility.Visible;
                        this.Resources["ContentBtn1"] = text;
                        break;
                    case 2:
                        this.btn2.Visibility = Visibility.Visible;
                        this.Resources["ContentBtn2"] = text;
                        break;
                    case 3:
                        this.btn3.Visibility = Visibility.Visible;
                        this.Resources["ContentBtn3"] = text;
                        break;
                }
            }));
        }

        /// <summary>
        /// Close calls this, so buttons, the checkbox and the close button must be set up again
        /// before every show. It runs its own BeginInvoke, so when it is called from Close the
        /// collapse is queued after the Hide.
        /// </summary>
        public void ResetButtonVisibility()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                this.btn0.Visibility = Visibility.Collapsed;
                this.btn1.Visibility = Visibility.Collapsed;
                this.btn2.Visibility = Visibility.Collapsed;
                this.btn3.Visibility = Visibility.Collapsed;
                this.check0.Visibility = Visibility.Collapsed;
                this.btnClose.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Marks one of the four buttons as the Enter default and gives it the application's
        /// DefaultButtonStyle. Indexes outside 0 to 3 do nothing.
        /// </summary>
        public void SetDefault(int index)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                var bc = new BrushConverter();
                Brush mySolidColorBrush = (System.Windows.Media.Brush)bc.ConvertFromString("#0076CE");

                switch (index)
                {
                    case 0:
                        this.btn0.IsDefault = true;
                        this.btn0.Style = (Style)Application.Current.FindResource("DefaultButtonStyle");
                        break;
                    case 1:
                        this.btn1.IsDefault = true;
                        this.btn1.Style = (Style)Application.Current.FindResource("DefaultButtonStyle");
                        break;
                    case 2:
                        this.btn2.IsDefault = true;
                        this.btn2.Style = (Style)Application.Current.FindResource("DefaultButtonStyle");
                        break;
                    case 3:
                        this.btn3.IsDefault = true;
                        this.btn3.Style = (Style)Application.Current.FindResource("DefaultButtonStyle");
                        break;
                }
            }));
        }

        /// <summary>
        /// Runs synchronously, unlike the other setters, so it must be called on the UI thread. The
        /// Content resource must already exist, because Equals is called on it. A Content still
        /// holding the N/A placeholder is cleared so a title-only dialog shows no placeholder text.
        /// </summary>
        public void SetTitle(String text)
        {
            this.Resources["Title"] = text;
            if (this.Resources["Content"].Equals("N/A"))
            {
                this.Resources["Content"] = "";
            }
        }

        public void SetContent(String text)
        {
            // Same placeholder rule in reverse: an untouched N/A title is blanked when only
            // content is given.
            this.Resources["Content"] = text;
            if (this.Resources["Title"].Equals("N/A"))
            {
                this.Resources["Title"] = "";
            }
        }

        /// <summary>
        /// Together with btn_GotFocus, the default flag follows keyboard focus, so Enter activates
        /// whichever button has focus.
        /// </summary>
        private void btn_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button)
            {
                System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
                btn.IsDefault = false;
            }
        }

        /// <summary>
        /// Hides the dialog on the dispatcher, which completes the ShowAsync awaited in
        /// ShowWaitDialog, and clears all buttons and the checkbox for the next use.
        /// </summary>
        public void Close()
        {

            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                ResetButtonVisibility();
                base.Hide();
            }));
        }

        private void btn_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button)
            {
                System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
                if (btn.IsFocused)
                {
                    btn.IsDefault = true;
                }
            }
        }

        /// <summary>
        /// Only check0 is mirrored into isCheck. A null (indeterminate) IsChecked is stored as
        /// false.
        /// </summary>
        private void check_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                switch (checkBox.Name)
                {
                    case "check0":
                        this.isCheck[0] = checkBox.IsChecked == true ? true : false;
                        break;

                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Sets both the stored flag and the visible checkbox so they agree before the user clicks.
        /// Only index 0 is handled.
        /// </summary>
        internal void SetCheck(int index, bool isCheck, String text)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                switch (index)
                {
                    case 0:
                        this.isCheck[0] = isCheck;
                        this.check0.IsChecked = isCheck;
                        this.Resources["ContentCheck0"] = text;
                        this.check0.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Set synchronously, before Close queues the hide, so the caller sees -1 when the task
            // completes.
            this.actionIndex = -1;
            this.Close();
        }

        public void SetButtonCloseVisibility(Visibility v)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
            new System.Action(() =>
            {
                this.btnClose.Visibility = v;
            }));
        }

        /// <summary>
        /// Caller need RequestFocus first
        /// </summary>
        /// <param name="popupWindow"></param>
        /// <returns></returns>
        public Task<ContentDialogResult> ShowWaitDialog(Window popupWindow = null)
        {
            // The task completes only from the queued action, so its result is ready only after
            // the dialog has been shown and hidden again.
            TaskCompletionSource<ContentDialogResult> tcs =new TaskCompletionSource<ContentDialogResult>();
            this.actionIndex = int.MinValue;
            try
            {
                System.Windows.Threading.Dispatcher Dispatcher = System.Windows.Application.Current.Dispatcher;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new System.Action(async () =>
                {
                  try
                  {
                    Window CurrentShowWindow = FormHandler.GetInstance()?.GetCurrentShowWindow();

                    // Closes any popup still open on the current window before this dialog opens.
                    DDM2._0_UX.DorreTia.Utility.MISC.ClosePreviousPopup(CurrentShowWindow);

                    // An explicit popupWindow is used as owner first, then the window FormHandler
                    // reports. If neither is available, the previous Owner stays.
                    if (popupWindow != null)
                    {
                        this.Owner = popupWindow;
                    }
                    else if (CurrentShowWindow != null)
                    {
                        this.Owner = CurrentShowWindow;
                    }
                    DDMHandler.setContentDialogShow(true);
                    Logger.LogLine(LogLevel.DEBUG, "[CustomDialog.ShowWaitDialog] ShowAsync");
                    ContentDialogResult r = await base.ShowAsync();

                    // Passes on ShowAsync's own result; which custom button was pressed is read
                    // from actionIndex, not from this value.
                    tcs.SetResult(r);
                  }
                  catch (Exception ex)
                  {
                    Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} ShowWaitDialog exception, e = {ex.ToString()}");
                    // Failures inside the queued action reach the caller as a faulted task instead
                    // of being thrown here.
                    tcs.TrySetException(ex);
                  }
                }));
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}");
            }
            return tcs.Task;
        }

    }
}
