/*
 * Splash window shown while the background side starts up. It is sized to fit the monitor and
 * placed near the mouse or the taskbar. SplashFullShow runs on the form's dispatcher: it hides any
 * basic splash and basic UI, fills the localized text with the build year, computes size and
 * position, shows the window, and starts a one-second timer when AutoShowUI is set. On each tick
 * the timer reads NotifyIconHandler.status. Ready hides the splash, creates the main menu and
 * optionally shows the full UI, while NotFound only hides it. Closing is cancelled and turned into
 * a hide, so the FormHandler instance is reused.
 */
using ModernWpf;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using DDM2._0_UX.UI;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using SnapWpfLibrary;


namespace DDM2._0_UX.ViewPage.Splash
{
    /// <summary>
    /// SplashFull.xaml 的互動邏輯
    /// </summary>
    public partial class SplashFull : Window
    {
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Default year put into the splash text when ddm.ini gives no BuildYear.
        /// </summary>
        string buildyear = "2022";
        public bool AutoShowUI = true;
        public SplashFull()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;

            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += timer_Tick;



            DDMVer.Text = Logger.version;

            // Reads BuildYear from the Run section of ddm.ini under the program data root; an
            // empty result keeps the default.
            IniFile My = new IniFile(System.IO.Path.Combine(ProgramDataHandler.ProgramDataRootPth, "ddm.ini"));
            string BuildYear = My.Read("BuildYear", "Run");
            if (BuildYear.Length > 0)
            {
                buildyear = BuildYear;
            }
        }


        /// <summary>
        /// Any other status leaves the timer running, so the check repeats a second later.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            if (NotifyIconHandler.status == MainBackgroundStatus.Ready)
            {
                SplashFullHide();
                FormHandler.GetInstance().CreateMainMenu();
                if (AutoShowUI == true)
                {
                    FormHandler.GetInstance().FullUIForm.FullUIShow();
                    Logger.LogLine($"!!!MainMenu Splashhide FullUIShow");
                }
            }
            else if (NotifyIconHandler.status == MainBackgroundStatus.NotFound)
            {
                SplashFullHide();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object alive for the next SplashFullShow; the close is
            // instead recorded as a hide, the current page becomes "Full", and UpdateRestart is
            // published.
            e.Cancel = true;
            FormHandler.GetInstance().SplashFullForm.Hide();
            FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Hide;

            FormHandler.GetInstance().curPage = "Full";
            ClassMessageBroker.Publish_UIShow(TargetJob.UpdateRestart);
            this.timer.Stop();
        }

        //----------------------- Function:SplashHide ------------------------------
        public void SplashFullHide()
        {
            // Invoke runs the hide on the UI thread and blocks until it finishes, so callers on
            // other threads can use it.
            this.Dispatcher.Invoke(() =>
            {
                FormHandler.GetInstance().SplashFullForm.Hide();
                FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Hide;
                timer.Stop();
            }
            );
        }

        //----------------------- Function:SplashShow ------------------------------
        public void SplashFullShow( bool onMousePosition = true, bool autoShowUI = true)
        {
            
            // BeginInvoke only queues the work, so this method returns before the window is sized
            // or shown.
            FormHandler.GetInstance().SplashFullForm.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (FormHandler.GetInstance().SplashVisable == FormHandler.SplashUI.Basic)
                    FormHandler.GetInstance().SplashBasicForm.SplashBasicHide();
                FormHandler.GetInstance().SplashVisable = FormHandler.SplashUI.Full;
            
                this.AutoShowUI = autoShowUI;
                LanguageHandler.checkLanguage();



                Info.Text = LanguageLibrary.FindResourceString("splash");
                // The resource string carries the placeholder "xxx", which is replaced by the
                // build year.
                Info.Text = Info?.Text?.Replace("xxx", buildyear);

                Point point = new Point(0, 0);


                if (FormHandler.GetInstance().BasicUIForm != null)
                    FormHandler.GetInstance().BasicUIForm.BasicUIHide();

                if (FormHandler.GetInstance().SplashFullForm == null)
                    FormHandler.GetInstance().SplashFullForm = new SplashFull();


                int width = UISetting.MainUIWidth;
                int height = UISetting.MainUIHeight;
                int sys_dpi = 0;
                Point SysLocation = new Point(0, 0);
                float scale = 1;

                if (onMousePosition)
                    SysLocation = CalMouseLocation.CurrentMonitorWorkingArea(ref sys_dpi);
                else
                    SysLocation = CalMouseLocation.PrimaryScreenWorkingArea(ref sys_dpi, ref scale);

                float realScale = 1.0f;
                // Shrinks only when the working area is smaller than the main UI. Example: area
                // 1280x720, scale 1, UI 1600x900 gives x=0.8, y=0.8, so realScale is 0.8 and the
                // window is 1280x720. Otherwise, or if either coordinate is zero, realScale stays
                // 1 and scale is reset to 1 in UISetting.Scale.
                if (SysLocation.X != 0 && SysLocation.Y != 0 && (SysLocation.X / scale < width || SysLocation.Y / scale < height))
                {
                    var x = (float)SysLocation.X / width;
                    var y = (float)SysLocation.Y / height;
                    realScale = Math.Min(x, y);
                }
                else
                {
                    scale = 1.0f;
                    UISetting.Scale = scale;
                }
                FormHandler.GetInstance().SplashFullForm.Width = width * realScale / scale;
                FormHandler.GetInstance().SplashFullForm.Height = height * realScale / scale;

                // The final size is fed back so the position helpers place the window using its
                // actual dimensions.
                width = (int)FormHandler.GetInstance().SplashFullForm.Width;
                height = (int)FormHandler.GetInstance().SplashFullForm.Height;



                point = CalMouseLocation.CurrentMonitorInfo1(width, height);


                FormHandler.GetInstance().curPage = "SplashFull";
                FormHandler.GetInstance().APPVisable = true;
                FormHandler.GetInstance().SplashFullForm.Opacity = 1;
                FormHandler.GetInstance().FullShow = true;

                if (onMousePosition)
                {
                    FormHandler.GetInstance().SplashFullForm.Left = point.X;
                    FormHandler.GetInstance().SplashFullForm.Top = point.Y;
                }
                else
                {
                    point = CalMouseLocation.checkTaskBarPosition(width, height);
                    FormHandler.GetInstance().SplashFullForm.Left = point.X;
                    FormHandler.GetInstance().SplashFullForm.Top = point.Y;
                }
                FormHandler.GetInstance().APPVisable = true;
                FormHandler.GetInstance().SplashFullForm.Show();
                // Setting and clearing Topmost brings the window to the front once without keeping
                // it above other windows.
                this.Topmost = true;
                this.Topmost = false;
                // Without the timer nothing here hides the splash on startup; it stays until it is
                // hidden or closed.
                if (AutoShowUI == true)
                    timer.Start();

            }
             ));
        }
    }
}
