using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI;
using DDM2._0_UX.UIComponent;
using DDMExtension.DDMHandler;
using DDMextension.Utility.Cli;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace DDM2._0_UX
{
    /// <summary>
    /// The main menu (the full UI): the monitor list, the pages of the program on the left and
    /// the page chosen (FormHandler.curPageType, its tab curSubPage) on the right, the settings
    /// and help. A page is the class named after it with "Page" in DDM2._0_UX.ViewPage
    /// (BrightnessContrastPage, DisplayPage, KVMPage, ...), hosted once that class is in the
    /// program. Closing it hides it; the tray and the menu launcher show it again.
    /// </summary>
    public partial class MainMenu : Window
    {
        /// <summary>Tells the program's dialog windows what the main menu did ("TopScreen", "SizeChanged").</summary>
        public delegate void onDelegateHandler(string sTask);
        public static event onDelegateHandler onDelegate;

        /// <summary>Raised before the monitor chosen in the main menu changes, so pages can leave the old one.</summary>
        public delegate void OnMonitorChangeHandler();
        public event OnMonitorChangeHandler PreviewOnMonitorChangeEvent;

        /// <summary>The scale of the monitor the main menu was last shown on; -1 until it is shown.</summary>
        public float curDPI = -1;

        /// <summary>The main menu's pages, by their names in FormHandler.curPageType, with the text key of each.</summary>
        private static readonly (string page, string text)[] Pages =
        {
            ("BrightnessContrast", "lbBrightnessAndContrast"), ("Color", "Color"), ("Display", "Display"), ("EasyArrange", "EasyArrange"),
            ("Gaming", "Gaming"), ("KVM", "KVM"), ("Audio", "Audio"), ("Personalize", "Personalize"),
        };

        private string loadedPage;
        private IntPtr _hwnd;

        public MainMenu()
        {
            InitializeComponent();
            Title = Logger.Assemblytitle;
            Opacity = 0;
            MenuColumn.Width = new GridLength(UISetting.MainListViewWidth);
            foreach ((string page, string text) in Pages)
            {
                ListBoxItem item = new ListBoxItem { Tag = page };
                item.SetResourceReference(ContentControl.ContentProperty, text);
                lbPages.Items.Add(item);
            }
            _hwnd = new WindowInteropHelper(this).EnsureHandle();
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            ClassMessageBroker.UIEvent += UIEvent;
            ClassMessageBroker.OnMonitorChangeEvent += onMonitorChange;
            ClassMessageBroker.OnEAProfileUpdate += SaveEAProfile;
        }

        /// <summary>
        /// Shows the main menu: on the monitor under the mouse (else beside the taskbar), sized to
        /// fit it, with the monitor whose model or service tag is target chosen (when given),
        /// brought in front of other windows (bringToFront) and with the page of
        /// FormHandler.curPageType loaded again (loadPage; a page not loaded yet always is).
        /// </summary>
        public void FullUIShow(bool onMousePosition = true, string target = "", bool bringToFront = false, bool loadPage = false)
        {
            Dispatcher.Invoke(() =>
            {
                FormHandler form = FormHandler.GetInstance();
                form.BasicUIForm?.BasicUIHide();
                ReloadMonitors();
                if (!string.IsNullOrEmpty(target))
                    SelectMonitor(target);
                Place(onMousePosition);
                if (loadPage || loadedPage != form.curPageType)
                    LoadPage();
                form.curPage = "Full";
                form.APPVisable = true;
                form.FullShow = true;
                Opacity = 1;
                Show();
                Activate();
                if (bringToFront)
                {
                    Topmost = true;
                    Topmost = false;
                }
                DDMExtension.ApplicationStartUp.bDDMforegroundApp = true;
                ClassMessageBroker.Publish_UIShow(TargetJob.OpenUI);
            });
        }

        /// <summary>Hides the main menu (fully transparent, so the menu launcher takes the tray's clicks).</summary>
        public void HideUI()
        {
            Dispatcher.Invoke(() =>
            {
                Opacity = 0;
                Hide();
                FormHandler.GetInstance().FullShow = false;
            });
        }

        /// <summary>Shows the main menu where it was, on page (its tab subPage) when one is named.</summary>
        public void ShowUI(string page, int subPage)
        {
            Dispatcher.Invoke(() =>
            {
                FormHandler form = FormHandler.GetInstance();
                if (!string.IsNullOrEmpty(page))
                {
                    form.curPageType = page;
                    form.curSubPage = subPage;
                    LoadPage();
                }
                form.curPage = "Full";
                form.APPVisable = true;
                Opacity = 1;
                Show();
                Activate();
            });
        }

        /// <summary>Brings the main menu and the dialogs over it in front of other windows.</summary>
        public void DDMTopScreen()
        {
            Dispatcher.Invoke(() =>
            {
                Topmost = true;
                Topmost = false;
                Activate();
            });
            onDelegate?.Invoke("TopScreen");
        }

        /// <summary>Moves the main menu to the virtual desktop the user is on, when that changed since it was shown.</summary>
        public void CheckVirtualDesktop()
        {
            int index = ClassEASetting.getVirtualDesktopIndex_();
            if (FormHandler.VirtualDesktopIndex != index)
            {
                Dispatcher.Invoke(() => ClassEASetting.MoveActiveWindow(_hwnd));
                FormHandler.VirtualDesktopIndex = index;
            }
        }

        /// <summary>Takes the keyboard focus from the page's hotkey boxes (after a dialog over them closed).</summary>
        public void forceHKUnfocus()
        {
            Dispatcher.Invoke(() => Keyboard.ClearFocus());
        }

        public void openHelpPage()
        {
            ShowDialogPage("HelpPage", -1);
        }

        /// <summary>The settings' update tab.</summary>
        public void openSettingUpdatePage()
        {
            ShowDialogPage("SettingPage", 1);
        }

        /// <summary>Shows the page (its first tab): a page's way to another (the KVM pages' to the input source page).</summary>
        public void SwitchPageEx(string page)
        {
            ShowUI(page, 0);
        }

        /// <summary>
        /// The network KVM's settings window (NetworkKvmSettingPage) over the KVM page, which the
        /// main menu shows next; the window opens once the main menu is shown.
        /// </summary>
        public void openNetworkKVMSettingPage()
        {
            FormHandler.GetInstance().curPageType = "KVM";
            Dispatcher.BeginInvoke(() =>
            {
                CustomWindow window = (CustomWindow)MISC.InitCustomWindowForShowDialog("NetworkKvmSettingPage");
                window.UserControlContent = new ViewPage.NetworkKVM.NetworkKvmSettingPage(0);
                window.ShowDialog();
            });
        }

        /// <summary>A dialog page (MISC.InitCustomWindowForShowDialog) over the main menu, which is shown first.</summary>
        private void ShowDialogPage(string page, int tab)
        {
            Dispatcher.Invoke(() =>
            {
                if (!IsVisible)
                    FullUIShow(false);
                MISC.InitCustomWindowForShowDialog(page, tab).ShowDialog();
            });
        }

        /// <summary>
        /// Hosts the page of FormHandler.curPageType: the class of that name and "Page", made with
        /// its simplest constructor (a Grid parameter gets the page's frame, an int or an enum the
        /// tab curSubPage). The frame stays empty while no such class is in the program. The first
        /// commit holds, of the colour page, its app list (auto mode), and of Easy Arrange's, the
        /// pages that make a profile ("AddProfile", sub page 1): these open over the main menu.
        /// </summary>
        private void LoadPage()
        {
            FormHandler form = FormHandler.GetInstance();
            loadedPage = form.curPageType;
            MainFrame.Children.Clear();
            lbPages.SelectionChanged -= lbPages_SelectionChanged;
            lbPages.SelectedItem = lbPages.Items.OfType<ListBoxItem>().FirstOrDefault(i => Equals(i.Tag, form.curPageType));
            lbPages.SelectionChanged += lbPages_SelectionChanged;
            if (form.curPageType == "Color" || (form.curPageType == "EasyArrange" && form.curSubPage == 1))
            {
                Action show = form.curPageType == "Color" ? ShowApplicationList : ShowEAProfilePages;
                form.curSubPage = 0;
                Dispatcher.BeginInvoke(show);
                return;
            }
            Type type = typeof(MainMenu).Assembly.GetType("DDM2._0_UX.ViewPage." + form.curPageType + "Page");
            ConstructorInfo constructor = type?.GetConstructors()
                .Where(c => c.GetParameters().All(p => p.ParameterType == typeof(Grid) || p.ParameterType == typeof(int) || p.ParameterType.IsEnum))
                .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null || !typeof(UIElement).IsAssignableFrom(type))
            {
                Logger.LogLine(LogLevel.Info, "[MainMenu] no page " + form.curPageType + " in this program");
                return;
            }
            object[] args = constructor.GetParameters().Select(p => p.ParameterType == typeof(Grid) ? MainFrame
                : p.ParameterType == typeof(int) ? (object)form.curSubPage : Enum.ToObject(p.ParameterType, form.curSubPage)).ToArray();
            try
            {
                MainFrame.Children.Add((UIElement)constructor.Invoke(args));
            }
            catch (TargetInvocationException ex)
            {
                Logger.LogLine(LogLevel.Error, "[MainMenu] page " + form.curPageType + ": " + ex.InnerException);
            }
        }

        /// <summary>
        /// The colour page's app list (the applications whose presets auto mode sets) of the
        /// monitor shown, in the dialog host; the list is kept by the monitor's model and service tag.
        /// </summary>
        private void ShowApplicationList()
        {
            MonitorInfo info = ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo();
            if (info == null)
                return;
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(info);
            CustomWindow window = (CustomWindow)MISC.InitCustomWindowForShowDialog("ApplicationList");
            window.PageContent = new ViewPage.ApplicationList(monitor.model, monitor.serviceTag);
            window.ShowDialog();
        }

        /// <summary>A new Easy Memory profile of the monitor shown: EAProfile1, 2 and 3 in a navigation window over the main menu.</summary>
        private void ShowEAProfilePages()
        {
            if (ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo() == null)
                return;
            NavigationWindowTmp window = new NavigationWindowTmp { Owner = this, Left = Left, Top = Top, Width = Width, Height = Height };
            window.Navigate(new ViewPage.EAProfile1(new ClassEAProfileInfo()));
            window.ShowDialog();
        }

        /// <summary>
        /// A profile the profile pages finished (EAProfile3) is kept with the monitor shown; the
        /// engine's Easy Memory schedules it again (CHANGE_EASYARRANGE_PROFILE) and the pages that
        /// list profiles hear of it.
        /// </summary>
        private void SaveEAProfile(ClassEAProfileInfo profile)
        {
            if (!ClassEAProfileInfo.SaveProfile(ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx, profile))
            {
                Logger.LogLine(LogLevel.Error, "[MainMenu] profile " + profile?.profileName + " not kept");
                return;
            }
            CommunityDataStruct request = new CommunityDataStruct();
            request.AddVal(DataNameVal.TargetJob, (byte)TargetJob.CHANGE_EASYARRANGE_PROFILE);
            UI2WinformCommunication.GetInstance().Send(request);
            ClassMessageBroker.Publish_EAProfileListUpdate();
        }

        /// <summary>Fits the main menu's design size into the monitor's work area and places it.</summary>
        private void Place(bool onMousePosition)
        {
            int index = 0;
            float scale = 1f;
            Point origin = new Point();
            Point area = onMousePosition ? CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref index, ref scale, ref origin)
                : CalMouseLocation.PrimaryScreenWorkingArea(ref index, ref scale);
            int width = UISetting.MainUIWidth, height = UISetting.MainUIHeight;
            float rate = 1f;
            if (area.X != 0 && area.Y != 0 && (area.X / scale < width || area.Y / scale < height))
                rate = (float)Math.Min(area.X / scale / width, area.Y / scale / height);
            curDPI = scale;
            Width = width * rate;
            Height = height * rate;
            Point position = onMousePosition ? CalMouseLocation.CurrentMonitorInfo1((int)Width, (int)Height) : CalMouseLocation.checkTaskBarPosition((int)Width, (int)Height);
            Left = position.X;
            Top = position.Y;
            onDelegate?.Invoke("SizeChanged");
        }

        private void ReloadMonitors()
        {
            MonitorInfo[] infos = ClassMonitorInfo.GetInstance().monitorInfos;
            cbMonitor.SelectionChanged -= cbMonitor_SelectionChanged;
            cbMonitor.Items.Clear();
            foreach (MonitorInfo info in infos ?? Array.Empty<MonitorInfo>())
            {
                string name = MonitorCategoryTable.Getprefix(info.name);
                cbMonitor.Items.Add(new ComboxItem(name, MISC.GetNarratorModelName(name)));
            }
            cbMonitor.SelectedIndex = infos == null ? -1 : ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
            cbMonitor.SelectionChanged += cbMonitor_SelectionChanged;
        }

        /// <summary>Chooses the monitor whose model or service tag is target (the command line's DisplayModel).</summary>
        private void SelectMonitor(string target)
        {
            MonitorInfo[] infos = ClassMonitorInfo.GetInstance().monitorInfos ?? Array.Empty<MonitorInfo>();
            int index = Array.FindIndex(infos, info => target.IsEquals(info.name) || target.IsEquals(info.ServiceTag));
            if (index >= 0 && index != cbMonitor.SelectedIndex)
                cbMonitor.SelectedIndex = index;
        }

        private void cbMonitor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbMonitor.SelectedIndex < 0 || ClassMonitorInfo.GetInstance().monitorInfos == null)
                return;
            PreviewOnMonitorChangeEvent?.Invoke();
            ClassMessageBroker.Publish_SetMonitorIndex2Winform(cbMonitor.SelectedIndex);
            LoadPage();
        }

        /// <summary>The monitor was chosen elsewhere (the menu launcher): the list and the page follow.</summary>
        private void onMonitorChange()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ReloadMonitors();
                if (IsVisible)
                    LoadPage();
            }));
        }

        private void lbPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbPages.SelectedItem is ListBoxItem item)
            {
                FormHandler.GetInstance().curPageType = (string)item.Tag;
                // Easy Arrange's entry makes a new profile (its pages are the ones the first commit holds).
                FormHandler.GetInstance().curSubPage = Equals(item.Tag, "EasyArrange") ? 1 : 0;
                LoadPage();
            }
        }

        /// <summary>The tray's click while the main menu shows brings it up; a close of the UI hides it.</summary>
        private void UIEvent(TargetJob job)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Opacity == 0)
                    return;
                if (job == TargetJob.OpenUI)
                    DDMTopScreen();
                else if (job == TargetJob.CloseUI)
                    HideUI();
            }));
        }

        /// <summary>
        /// The monitors changed (the list follows), and the UI's restart: the user's refusal of
        /// network data access (ReStartProgram) and a toast's restart button (JOB_SET_APP).
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob job = (TargetJob)args.Value["Job"];
                if (job == TargetJob.ReloadUI || job == TargetJob.RefreshUI)
                    Dispatcher.BeginInvoke(new Action(ReloadMonitors));
                else if (MessageObject.parseMessage(args, out MessageObject message)
                    && (message.job == TargetJob.ReStartProgram || (message.job == TargetJob.JOB_SET_APP && message.param1 == (int)ToastMsg.ToastMsg_RESTART)))
                    Restart();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[MainMenu] " + ex.Message);
            }
        }

        /// <summary>Starts the program again, as a restart after new settings does (DDM_RESTART=1: no start-up launch rules).</summary>
        private static void Restart()
        {
            Logger.LogLine(LogLevel.Error, "[MainMenu] restart");
            NotifyIconHandler.GetInstance()?.dispose();
            Environment.SetEnvironmentVariable("DDM_RESTART", "1");
            CliCmdHandler.ForceRestart();
        }

        private void AppTitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogPage("SettingPage", 0);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            HideUI();
            FormHandler.GetInstance().APPVisable = false;
        }

        /// <summary>The main menu is not closed but hidden; the program goes on in the tray.</summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            HideUI();
            FormHandler.GetInstance().APPVisable = false;
        }
    }
}
