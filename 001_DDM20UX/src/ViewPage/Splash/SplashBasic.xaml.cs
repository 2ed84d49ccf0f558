/*
 * Shows a basic splash window sized to fit the working area, places it at the mouse's monitor or
 * beside the taskbar, and closes itself once startup finishes. Shared state lives on the
 * FormHandler singleton: the SplashBasicForm instance, the SplashVisable flag and curPage.
 * SplashBasicShow starts a one-second timer. Each tick reads NotifyIconHandler.status, and on
 * Ready or NotFound the splash hides, which stops the timer. Closing the window is turned into a
 * hide followed by a request to show the basic main window.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage.Splash
{
    /// <summary>
    /// SplashBasic.xaml 的互動邏輯
    /// </summary>
    public partial class SplashBasic : Window
    {
        /// <summary>
        /// Polls once a second. It is started only at the end of the show callback and stopped by
        /// hiding or closing.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Default text put in place of "xxx" in the splash string.
        /// </summary>
        private string buildyear = "2022";
        /// <summary>
        /// Overwritten by every SplashBasicShow call. It decides whether a Ready tick also opens
        /// the basic UI.
        /// </summary>
        public bool AutoShowUI = true;

        public SplashBasic()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += timer_Tick;
            DDMVer.Text = Logger.version;
            IniFile ini = new IniFile(System.IO.Path.Combine(ProgramDataHandler.ProgramDataRootPth, "ddm.ini"));
            string _exp8 = ini.Read("BuildYear", "Run");
            // Only a non-empty BuildYear value from the Run section replaces the default.
            if (_exp8.Length > 0)
                buildyear = _exp8;
        }

        /// <summary>
        /// If the status is Ready but BasicUIForm is still null, or the status is neither Ready nor
        /// NotFound, nothing happens and the timer keeps polling. NotFound hides the splash without
        /// opening any UI.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (NotifyIconHandler.status == MainBackgroundStatus.Ready)
            {
                if (FormHandler.GetInstance().BasicUIForm != null)
                {
                    SplashBasicHide();
                    if (AutoShowUI)
                        FormHandler.GetInstance().BasicUIForm.BasicShow(false, FormHandler.GetInstance().LastUsedMonitorInfo);
                }
            }
            else if (NotifyIconHandler.status == MainBackgroundStatus.NotFound)
            {
                SplashBasicHide();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The close is cancelled so the same window object can be shown again. It is hidden
            // and marked hidden instead.
            e.Cancel = true;
            FormHandler.GetInstance().SplashBasicForm.Hide();
            FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Hide;
            FormHandler.GetInstance().curPage = "Basic";
            ClassMessageBroker.Publish_UIShow(TargetJob.App_BasicMainWin);
            timer.Stop();
        }

        public void SplashBasicShow(bool onMousePosition = false, bool autoShowUI = true)
        {
            try
            {
                // Keeps a single splash on screen: a visible full splash is hidden before the
                // basic one is marked visible.
                if (FormHandler.GetInstance().SplashVisable == FormHandler.SplashUI.Full)
                    FormHandler.GetInstance().SplashFullForm.SplashFullHide();
                FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Basic;
                this.AutoShowUI = autoShowUI;

                // The work is queued on the form's dispatcher, so this method returns before the
                // window is laid out or shown.
                FormHandler.GetInstance().SplashBasicForm.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    LanguageHandler.checkLanguage();
                    info.Text = LanguageLibrary.FindResourceString("splash");
                    info.Text = info?.Text?.Replace("xxx", buildyear);

                    if (FormHandler.GetInstance().SplashBasicForm == null)
                        FormHandler.GetInstance().SplashBasicForm = new SplashBasic();
                    System.Windows.Point LB_pos = new System.Windows.Point(0, 0);
                    int index = 0;
                    float scaling = 1f;
                    // Only the primary-screen path fills scaling; the mouse path leaves it at 1.
                    if (onMousePosition) LB_pos = CalMouseLocation.CurrentMonitorWorkingArea(ref index);
                    else LB_pos = CalMouseLocation.PrimaryScreenWorkingArea(ref index, ref scaling);

                    int width = UI.UISetting.BasicUIWidth;
                    int height = UI.UISetting.BasicUIHeight;

                    float perferred = 1f;
                    // Shrinks the window only when the design size does not fit the working area
                    // divided by scaling.
                    if ((LB_pos.X / scaling) < width || (LB_pos.Y / scaling) < height)
                    {
                        float sx = (float)LB_pos.X / width;
                        float sy = (float)LB_pos.Y / height;
                        perferred = Math.Min(sx, sy);
                    }

                    if (perferred == 1)
                    {
                        // When no shrink is needed, the scaling is dropped, so the window keeps
                        // its design size.
                        scaling = 1;
                    }

                    UI.UISetting.Scale = scaling;

                    // Example: a 1920x1080 area at scaling 1.5 gives 1280x720, below a 1600x900
                    // design. Then sx = sy = 1.2, preferred is 1.2, and Width = 1600*1.2/1.5 =
                    // 1280.
                    FormHandler.GetInstance().SplashBasicForm.Width = (width * perferred) / scaling;
                    FormHandler.GetInstance().SplashBasicForm.Height = (height * perferred) / scaling;

                    // The sizes are truncated to int. They are used both for placement and for the
                    // final Width and Height below.
                    width = (int)FormHandler.GetInstance().SplashBasicForm.Width;
                    height = (int)FormHandler.GetInstance().SplashBasicForm.Height;

                    System.Windows.Point pos = new System.Windows.Point();
                    pos = CalMouseLocation.CurrentMonitorInfo1(width, height);

                    Logger.LogLine(LogLevel.Info, "SplashBasic UIEvent OpenUI");

                    if (FormHandler.GetInstance().FullUIForm != null)
                    {
                        FormHandler.GetInstance().FullUIForm.HideUI();
                    }

                    if (onMousePosition)
                    {
                        FormHandler.GetInstance().SplashBasicForm.Left = pos.X;
                        FormHandler.GetInstance().SplashBasicForm.Top = pos.Y;
                    }
                    else
                    {
                        // The taskbar path replaces the mouse-based position. It moves the native
                        // window before setting Left and Top.
                        pos = CalMouseLocation.checkTaskBarPosition(width, height);
                        Rectangle rect = new Rectangle((int)pos.X, (int)pos.Y, width, height);
                        MoveThisWindow(rect);
                        FormHandler.GetInstance().SplashBasicForm.Left = pos.X;
                        FormHandler.GetInstance().SplashBasicForm.Top = pos.Y;
                    }

                    FormHandler.GetInstance().SplashBasicForm.Width = width;
                    FormHandler.GetInstance().SplashBasicForm.Height = height;

                    FormHandler.GetInstance().APPVisable = true;
                    FormHandler.GetInstance().SplashBasicForm.Show();
                    FormHandler.GetInstance().SplashBasicForm.Activate();
                    FormHandler.GetInstance().curPage = "SplashBasic";
                    // Setting and then clearing Topmost brings the window to the front without
                    // leaving it pinned there.
                    Topmost = true;
                    Topmost = false;

                    // Polling starts only after the window is shown.
                    timer.Start();
                }));
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, e.ToString());
            }
        }

        public void MoveThisWindow(Rectangle rect)
        {
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
            // EnsureHandle creates the native handle even if the window has not been shown yet.
            wih.EnsureHandle();
            IntPtr hWnd = wih.Handle;
            // The first call shifts the window one pixel and narrows it by one, without
            // repainting. The second call sets the exact rectangle and repaints.
            NativeMethods.MoveWindow(hWnd, rect.Left + 1, rect.Top, rect.Width - 1, rect.Height, false);
            NativeMethods.MoveWindow(hWnd, rect.Left, rect.Top, rect.Width, rect.Height, true);
        }

        public void SplashBasicHide()
        {
            // Invoke runs synchronously on the window's thread, so callers such as the timer tick
            // wait until the state is marked hidden and the timer is stopped.
            this.Dispatcher.Invoke(new Action(() =>
            {
                FormHandler.GetInstance().SplashBasicForm.Hide();
                FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Hide;
                timer.Stop();
            }));
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
        }
    }
}
