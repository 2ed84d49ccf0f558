using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using DorreTia;
using static DorreTia.NativeStructures;
using DorreTia.Communication;
using DDM2._0_UX.ViewPage;
using DDM2._0_UX.UI;
using DorreTia.Utility;
using System.Windows.Interop;
using System.Windows.Navigation;
using WinRT;

namespace DDM2._0_UX.UIComponent
{
    public class NavigationWindowBase : NavigationWindow
    {
        public bool overlap;
        /// <summary>
        /// Hooks three app-wide events in the constructor; they are released in Window_Closed,
        /// which must therefore be wired to Closed, or the window stays referenced after closing.
        /// </summary>
        public NavigationWindowBase(bool overlap_ = true)
        {
            ShowInTaskbar = false;
            overlap = overlap_;   //call ShowDialog
            MainMenu.onDelegate += new MainMenu.onDelegateHandler(onChhildTask);
            ClassMessageBroker.UIEvent += new ClassMessageBroker.UIHandler(UIEvent); 

            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += new DDMExtension.DDMHandler.DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);
            this.Closing += new CancelEventHandler(NavigationWindowBase_Closing);
            Loaded += Window_Loaded;
            Closed += Window_Closed;
        }

        /// <summary>
        /// Brings the owner back and records which monitor it sits on, using its native window
        /// rectangle; Owner must be set, or this throws.
        /// </summary>
        private void NavigationWindowBase_Closing(object? sender, CancelEventArgs e)
        {
            Owner.Show();
            RECT rt;
            WindowInteropHelper mainWindowPtr = new WindowInteropHelper(Owner);
            // EnsureHandle creates the HWND if the owner was never shown, so GetWindowRect always
            // has a valid handle.
            mainWindowPtr.EnsureHandle();
            IntPtr h = mainWindowPtr.Handle;
            NativeMethods.GetWindowRect(h, out rt);
            Point newLocation = new Point(rt.Left, rt.Top);
            CalMouseLocation.CurrentWindowWorkingArea(newLocation, ref DDMConfig.ownerAtMonitorIndex);
        }

        /// <summary>
        /// The event is shared by every open window, so only the window whose handle equals
        /// DDMConfig.curWnd resizes.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var Tmpvalue = (Dictionary<string, object>)args.Value;
                TargetJob Job = (TargetJob)Tmpvalue["Job"];

                switch (Job)
                {
                    case TargetJob.ChangeSpace:
                    case TargetJob.LoadOsdResolution:
                        if (Tmpvalue.ContainsKey("OnlyChangeUISize") || Tmpvalue.ContainsKey("ChangeUISize"))
                        {
                            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
                            windowInteropHelper.EnsureHandle();

                            if (windowInteropHelper.Handle.Equals(DDMConfig.curWnd))
                            { Resize(); }
                        }
                        break;
                    default:
                        break;
                }
            }));
        }
        private void UIEvent(TargetJob job)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                switch (job)
                {
                    case TargetJob.VCPCommunicationClosed:
                        this.Close();
                        break;
                    default:
                        break;
                }
            }));
        }
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        /// <summary>
        /// Toggling Topmost true then false raises the window above others without leaving it
        /// pinned on top.
        /// </summary>
        public void onChhildTask(string sTask)
        {
            switch (sTask)
            {
                case "SizeChanged":
                    break;
                case "TopScreen":
                    Dispatcher.Invoke(new Action(() =>
                    {
                        this.Topmost = true;
                        this.Topmost = false;
                    }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Another NavigationWindowTmp still open keeps NavigationWindowShow true. Matching is by
        /// type name only, so subclasses with another name do not count.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            bool bFindNavigationWindow = false;
            try
            {
                //RE01173320 如果還有開著NavigationWindowTmp,不更改NavigationWindowShow的值維持true 
                WindowCollection test = Application.Current.Windows;
                if (test != null)
                {
                    foreach (var i in test)
                    {
                        string winCaption = i.GetType().Name;
                        if (winCaption.Equals("NavigationWindowTmp"))
                        {
                            bFindNavigationWindow = true;
                        }
                    }
                }
            }
            catch { }
            if (!bFindNavigationWindow) FormHandler.GetInstance().NavigationWindowShow = false;
            IntPtr currentProcess = NativeMethods.GetCurrentProcess();
            // Passing -1 for both sizes asks Windows to trim the process working set after the
            // window goes away.
            NativeMethods.SetProcessWorkingSetSize(currentProcess, -1, -1);
            ClassMessageBroker.UIEvent -= new ClassMessageBroker.UIHandler(UIEvent);
            MainMenu.onDelegate -= new MainMenu.onDelegateHandler(onChhildTask);
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= new DDMExtension.DDMHandler.DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);
            this.LocationChanged -= new EventHandler(Window_LocationChanged);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().NavigationWindowShow = true;
            DDMConfig.curWnd = new WindowInteropHelper(this).Handle;
            this.LocationChanged += new EventHandler(Window_LocationChanged);
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            ;
        }

        /// <summary>
        /// Shrinks the window to fit the current monitor's working area, never grows it past
        /// UISetting's main size. Example: area 1280x720 at dpi 1.5 gives 853x480; with main size
        /// 1000x800, the rate is min(0.853, 0.6) = 0.6, giving 600x480.
        /// </summary>
        public void Resize()
        {
            float UIScaleRate = 1;

            Dispatcher.Invoke(new Action(() =>
            {
                if (FormHandler.GetInstance().FullUIForm != null)
                {
                    int monitorIndex = 0;
                    float dpi = 1;
                    Point monitorPoint = new Point(0, 0);
                    Point CurrentMonitorworkingArea = CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref monitorIndex, ref dpi, ref monitorPoint);
                    int MainUIWidth = UISetting.MainUIWidth;   //當前主UI面板寬
                    int MainUIHeight = UISetting.MainUIHeight;  //當前主UI面板高

                    // A zero area axis means the monitor lookup failed, so the scale stays 1
                    // instead of collapsing the window to zero.
                    if (CurrentMonitorworkingArea.X != 0 && CurrentMonitorworkingArea.Y != 0 &&
                        ((CurrentMonitorworkingArea.X / dpi) < MainUIWidth || (CurrentMonitorworkingArea.Y / dpi) < MainUIHeight))
                    {
                        float xRate = (((float)CurrentMonitorworkingArea.X / dpi) / (MainUIWidth));
                        float yRate = (((float)CurrentMonitorworkingArea.Y / dpi) / (MainUIHeight));
                        UIScaleRate = Math.Min(xRate, yRate);
                    }
                    float newWidth = MainUIWidth * UIScaleRate;
                    newWidth = newWidth > UISetting.MainUIWidth ? UISetting.MainUIWidth : newWidth;
                    float newHeight = MainUIHeight * UIScaleRate;
                    newHeight = newHeight > UISetting.MainUIHeight ? UISetting.MainUIHeight : newHeight;
                    // Compared after rounding to whole pixels so sub-pixel changes do not trigger
                    // a relayout.
                    if ((Convert.ToInt32(newWidth) != Convert.ToInt32(Width) || Convert.ToInt32(newHeight) != Convert.ToInt32(Height)))
                    {
                        Width = newWidth;
                        Height = newHeight;
                    }
                }
                else
                {
                    CalculWindowSize();
                }
                UpdateLayout();
        }));
        }

        /// <summary>
        /// Used before the main form exists. Here the rates divide the raw working area, not the
        /// area over dpi, and the size is then divided by dpi; at rate 1 the dpi and
        /// UISetting.Scale are reset to 1.
        /// </summary>
        private void CalculWindowSize()
        {
            int appWidth = UISetting.MainUIWidth;
            int appHight = UISetting.MainUIHeight;
            int monitorIndex = 0;
            float dpi = 1;
            Point primaryScreenWorkingArea = CalMouseLocation.PrimaryScreenWorkingArea(ref monitorIndex, ref dpi);

            float UIScaleRate = 1;
            if ((primaryScreenWorkingArea.X / dpi) < appWidth || (primaryScreenWorkingArea.Y / dpi) < appHight)
            {
                float xRate = (((float)primaryScreenWorkingArea.X) / (appWidth));
                float yRate = (((float)primaryScreenWorkingArea.Y) / (appHight));
                UIScaleRate = Math.Min(xRate, yRate);
            }

            if (UIScaleRate == 1)
            {
                dpi = 1;
                UISetting.Scale = dpi;
            }
            Width = appWidth * UIScaleRate / dpi;
            Height = appHight * UIScaleRate / dpi;

            appWidth = (int)Width;
            appHight = (int)Height;
            // Position is derived from the truncated size so it lands clear of the taskbar.
            Point loadingPoint = CalMouseLocation.checkTaskBarPosition(appWidth, appHight);
            Left = loadingPoint.X;
            Top = loadingPoint.Y;
        }
    }
}
