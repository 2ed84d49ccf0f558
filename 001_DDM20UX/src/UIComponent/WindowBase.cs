/*
 * Base WPF window that subscribes each instance to shared event sources (MainMenu,
 * ClassMessageBroker, DDMHandler) on construction and removes those subscriptions when it closes.
 * Once loaded, the window stores its handle in DDMConfig.curWnd. Only the window whose handle
 * matches that value resizes on screen-setting or taskbar-move events. Resizing shrinks the main
 * UI size to fit the current monitor, or, with no FullUIForm, sizes against the primary screen and
 * places the window through the taskbar check. Closing shows the owner again and records which
 * monitor it is on.
 */
using DorreTia;
using DDM2._0_UX.DorreTia.Utility;
using DDMExtension.DDMHandler;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using DorreTia.Communication;
using DorreTia.Utility;
using static DorreTia.NativeStructures;
using System.ComponentModel;
using ModernWpf.Controls;
using Window = System.Windows.Window;

namespace DDM2._0_UX.UIComponent
{
    public class WindowBase : System.Windows.Window
    {
        private static bool changeSize = false;
        /// <summary>
        /// The three external sources are static or singletons that outlive this window, so each
        /// subscription must be removed in Window_Closed or the closed window stays referenced and
        /// keeps handling events.
        /// </summary>
        public WindowBase()
        {
            #region Event Handler

            MainMenu.onDelegate += onChhildTask;
            ClassMessageBroker.UIEvent += UIEvent;
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            Closing += WindowBase_Closing;
            Loaded += Window_Loaded;
            Closed += Window_Closed;

            #endregion
        }

        /// <summary>
        /// A window tagged ScheduleSettingsPage skips this; otherwise the owner's top-left corner
        /// is passed to CalMouseLocation with DDMConfig.ownerAtMonitorIndex by ref.
        /// </summary>
        private void WindowBase_Closing(object? sender, CancelEventArgs e)
        {
            if (Tag != null)
            {
                if (Tag.ToString().Equals("ScheduleSettingsPage")) return;
            }
            if (Owner != null)
            {
                Owner.Show();
                NativeMethods.GetWindowRect((new WindowInteropHelper(Owner)).EnsureHandle(), out var lpRect);
                System.Windows.Point ownerLocationPoint = new System.Windows.Point(lpRect.Left, lpRect.Top);
                CalMouseLocation.CurrentWindowWorkingArea(ownerLocationPoint , ref DDMConfig.ownerAtMonitorIndex);
            }
            else
            {
                Logger.LogLine(LogLevel.INFO, "[WindowBase] Owner is null");
            }
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            // Dispatcher.Invoke runs the handler synchronously on the window's UI thread, which
            // the size changes below require.
            Dispatcher.Invoke(() =>
            {
                // args.Value must be a dictionary holding a "Job" entry; any other shape throws a
                // cast or key exception here.
                TargetJob job = (TargetJob)(((Dictionary<String, Object>)args.Value)["Job"]);
                switch (job)
                {
                    case TargetJob.CHANGE_SCREEN_SETTING:
                    case TargetJob.TASK_BAR_MOVING:
                        // The presence of either key is enough; their values are not read.
                        if (((Dictionary<String, Object>)args.Value).ContainsKey("OnlyChangeUISize") || ((Dictionary<String, Object>)args.Value).ContainsKey("ChangeUISize"))
                        {
                            WindowInteropHelper wih = new WindowInteropHelper(this);
                            // Only the window whose handle Window_Loaded last stored in
                            // DDMConfig.curWnd resizes, so other open WindowBase instances ignore
                            // the event.
                            if (wih.EnsureHandle().Equals(DDMConfig.curWnd))
                            {
                                Resize();
                            }
                        }
                        break;
                }
            });
        }

        private void UIEvent(TargetJob job)
        {
            Dispatcher.Invoke(() =>
            {
                switch (job)
                {
                    // CLOSE_ALL closes every WindowBase that is still subscribed to the broker.
                    case TargetJob.CLOSE_ALL:
                        Close();
                        break;
                }
            });
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Pressing the left button anywhere not handled by a child control drags the whole
            // window.
            this.DragMove();
        }

        public void onChhildTask(string sTask)
        {
            switch(sTask) 
            { 
                case "SizeChanged":
                    break;
                case "TopScreen":
                    this.Dispatcher.Invoke(() =>
                    {
                        // Turning Topmost on and straight off raises the window above others
                        // without leaving it pinned on top.
                        Topmost = true;
                        Topmost = false;
                    });
                   break;
            }
        }

        private void Window_Closed(object? sender, EventArgs e)
        {
            // An open window whose type is named CustomWindow counts as a modal in progress, and
            // the navigation-window flag is cleared only when none is found.
            bool IsModalOpend = false;
            try
            {
                if (System.Windows.Application.Current.Windows != null)
                {
                    foreach (var w in System.Windows.Application.Current.Windows)
                    {
                        string t = w.GetType().Name;
                        if (t.Equals("CustomWindow"))
                        {
                            IsModalOpend = true;
                        }
                    }
                }
            }
            catch { }
            if (IsModalOpend == false)
                FormHandler.GetInstance().NavigationWindowShow = false;

            IntPtr hProcess = NativeMethods.GetCurrentProcess();
            // Passing -1 for both sizes asks Windows to trim the process working set once the
            // window is gone.
            _ = NativeMethods.SetProcessWorkingSetSize(hProcess, -1, -1);

            ClassMessageBroker.UIEvent -= UIEvent;
            MainMenu.onDelegate -= onChhildTask;
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            LocationChanged -= WindowBase_LocationChanged;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().NavigationWindowShow = true;
            // The handle exists by now because the window has loaded; BasicRecieveEvent compares
            // against it.
            DDMConfig.curWnd = new WindowInteropHelper(this).Handle;
            LocationChanged += WindowBase_LocationChanged;
        }
        private void WindowBase_LocationChanged(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// The scale factor stays 1 unless the DPI-adjusted working area is smaller than the main
        /// UI size, in which case the smaller of the width and height ratios is used. Example: a
        /// 1280x1024 area at scale 1 with a 1600x900 UI gives ratios 0.8 and about 1.14, so the
        /// window becomes 1280x720.
        /// </summary>
        public void Resize()
        {
            float UIScaleRate = 1.0f;
            Dispatcher.Invoke(() =>
            {
                if(FormHandler.GetInstance().FullUIForm != null)
                {
                    int monitorIndex = 0;
                    float scaleRate = 1.0f;
                    System.Windows.Point mouse = new System.Windows.Point(0, 0);
                    System.Windows.Point monitor =  CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref monitorIndex, ref scaleRate, ref mouse);
                    int width = UI.UISetting.MainUIWidth;
                    int height = UI.UISetting.MainUIHeight;
                    float scale = scaleRate;
                    // A zero X or Y from the monitor lookup skips shrinking and keeps the full UI
                    // size.
                    if ((monitor.X != 0 && monitor.Y != 0) && ((monitor.X / scale < width) || (monitor.Y / scale < height)))
                    {
                        float mContentsWidthScale = (float)monitor.X / scale / width;
                        float mContentsHeightScale = (float)monitor.Y / scale / height;

                        UIScaleRate = Math.Min(mContentsWidthScale, mContentsHeightScale);
                    }

                    var newWidth = width * UIScaleRate;
                    newWidth = newWidth > UI.UISetting.MainUIWidth ? UI.UISetting.MainUIWidth : newWidth;
                    var newHeight = height * UIScaleRate;
                    newHeight = newHeight > UI.UISetting.MainUIHeight ? UI.UISetting.MainUIHeight : newHeight;

                    // A change that rounds to the same whole size leaves Width and Height
                    // untouched.
                    if (Convert.ToInt32(newWidth) != Convert.ToInt32(Width) ||
                        Convert.ToInt32(newHeight) != Convert.ToInt32(Height))
                    {
                        Width = newWidth;
                        Height = newHeight;
                    }
                }
                else
                {
                    // With no FullUIForm, the window is sized and placed against the primary
                    // screen instead.
                    CalculWindowSize();
                }
                UpdateLayout();
            });
        }

        private void CalculWindowSize()
        {
            int width = UI.UISetting.MainUIWidth;
            int height = UI.UISetting.MainUIHeight;
            int monitorIndex = 0;
            float scaleRate = 1.0f;
            // PrimaryScreenWorkingArea also fills scaleRate by ref.
            System.Windows.Point currentScreenWork = CalMouseLocation.PrimaryScreenWorkingArea(ref monitorIndex, ref scaleRate);

            float scale = 1.0f;
            // Example: a 1280x720 area with scaleRate 1 and a 1600x900 UI fails the fit test, the
            // ratios are 0.8 and 0.8, and scale becomes 0.8.
            if (currentScreenWork.X / scaleRate < width ||
                currentScreenWork.Y / scaleRate < height)
            {
                float mContentsWidthScale = (float)currentScreenWork.X / width;
                float mContentsHeightScale = (float)currentScreenWork.Y / height;

                scale = Math.Min(mContentsWidthScale, mContentsHeightScale);
            }
            // When no shrinking was needed, scaleRate is reset to 1 and stored in
            // UI.UISetting.Scale, so the window gets the plain UI size below.
            if (scale == 1)
            {
                scaleRate = 1.0f;
                UI.UISetting.Scale = scaleRate;
            }
            
            this.Width = width * scale / scaleRate;
            this.Height = height * scale / scaleRate;
            // The size is truncated to whole numbers before checkTaskBarPosition uses it to choose
            // the top-left corner.
            width = (int)this.Width;
            height = (int)this.Height;
            var screenWork = CalMouseLocation.checkTaskBarPosition(width, height);
            
            this.Left = screenWork.X;
            this.Top = screenWork.Y;
        }
    }
}
