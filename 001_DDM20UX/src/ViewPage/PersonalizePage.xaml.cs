/*
 * A WPF personalization panel that loads the shared personalize and hotkey settings on load,
 * highlights the current theme button and fills two hotkey text controls. It listens for
 * DDMHandler events only between load and unload, and refreshes the hotkey text when a job says
 * the shortcut keys changed. Theme buttons switch the ModernWpf theme, swap the theme resource
 * dictionary and save the choice. Another button opens a modal config window, and when that window
 * closes the basic UI form is torn down and rebuilt.
 */
#pragma warning disable CA1416
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.UIComponent;
using DDMExtension.DDMHandler;
using ModernWpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;



namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// PersonalizePage.xaml 的互動邏輯
    /// </summary>
    public partial class PersonalizePage : System.Windows.Controls.UserControl
    {
        private Window rootFrame;
        /// <summary>
        /// Filled by initSetting from ClassPersonalizeSetting; initTheme and OnTheme_Click read it,
        /// so init must run first or they dereference null.
        /// </summary>
        private PersonalizeSetting setting { get; set; }
        private DDMHotKeySetting hkDDM { get; set; }
        private bool             blockHandlers = false;
        private HotkeyWinform    hk            = new HotkeyWinform();
        private bool isEdit = false;

        public PersonalizePage()
        {
            InitializeComponent();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().FullUIForm.UnRegistry_MouseLeftButtonDown();
            // Matches the subscription in Page_Loaded, so an unloaded page stops refreshing its
            // hotkey text.
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().FullUIForm.Registry_MouseLeftButtonDown();

            // Runs before the subscription, so the hotkey text is filled before any
            // UpdateWinformShortKey event can refresh it.
            init();

            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
        }

        private void BasicRecieveEvent(global::DorreTia.Communication.CommunityDataStruct args)
        {
            try
            {
                // Expects Value to be a dictionary holding a "Job" entry castable to TargetJob; a
                // bad cast or missing key throws and is only logged below, and other jobs are
                // ignored.
                switch ((TargetJob)((Dictionary<string, object>)args.Value)["Job"])
                {
                    case TargetJob.UpdateWinformShortKey:
                        initHotkeyText();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, $"{this.GetType().Name} BasicRecieveEvent exception, e = {ex.ToString()}");
            }
        }



        public void init()
        {
            initSetting();
            initUIComponent();
        }

        private void initUIComponent()
        {
            initTheme();
            initHotkeyText();
        }

        private void initSetting()
        {
            setting   = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            hkDDM     = ClassDDMHotKeySetting.GetInstance().DDMHotKeySettings;
        }

        private void initTheme()
        {
            int currentTheme = Convert.ToInt32(setting.Theme);
            // Assumes every ThemePanel child is a Button and that one Tag parses to the current
            // theme number, e.g. Tag "1" matches theme 1; the highlight is a blue with alpha 100
            // of 255.
            ThemePanel.Children.Cast<Button>().FirstOrDefault(x => Convert.ToInt32(x?.Tag?.ToString()) == currentTheme).Background = new SolidColorBrush(Color.FromArgb(100, 6, 114, 203));
        }

        private void initHotkeyText()
        {
            hkMainMenu.InitText((HotkeyFunTable)0x00FFFFFF, false); //base menu
            hkMenuLauncher.InitText((HotkeyFunTable)0x00FFFFFF, false); //type 2 lancher
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Queues the dialog on the dispatcher, so the click handler returns before ShowDialog
            // blocks.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                CustomWindow window = (CustomWindow)DDM2._0_UX.DorreTia.Utility.MISC.InitCustomWindowForShowDialog("MenuLauncherConfigPage", -1);
                // Attached before ShowDialog so the rebuild below runs once the modal window
                // closes.
                window.Closed += Window_Closed;
                window.ShowDialog();
            }));
        }

        // Handle the Closed event.
        private void Window_Closed(object sender, EventArgs e)
        {
            // The old basic form is unloaded and closed first, then ReloadUI is called on whatever
            // BasicUIForm returns after RenewBasicUI.
            FormHandler.GetInstance().BasicUIForm.UnLoad();
            FormHandler.GetInstance().BasicUIForm.Close();
            FormHandler.GetInstance().RenewBasicUI();
            FormHandler.GetInstance().BasicUIForm.ReloadUI();
            FormHandler.GetInstance().curPage = "Full";
            FormHandler.GetInstance().APPVisable = true;
        }

        private void OnTheme_Click(object sender, RoutedEventArgs e)
        {
            // Reset all buttons to default background
            foreach (var btn in new[] { btndark, btnlight })
            {
                // Clears both theme buttons so only the clicked one stays highlighted below.
                btn.Background = new SolidColorBrush(Colors.Transparent);
            }

            // Parse selected theme from Tag
            var selectedTheme = (ColorTheme)Convert.ToInt32((sender as Button)?.Tag?.ToString());

            // A button with no Tag converts a null string to 0; the value is stored even if it
            // matches neither branch below, and is saved at the end.
            setting.Theme = selectedTheme;

            // Apply theme-specific resources
            if (selectedTheme == ColorTheme.Dark)
            {
                ThemeManager.Current.ApplicationTheme = ApplicationTheme.Dark;
                // Both branches replace MergedDictionaries[1], so the application resources need
                // at least two merged dictionaries; Dark sets the theme before the swap, Light
                // after it.
                Application.Current.Resources.MergedDictionaries[1].Source =
                    new Uri("pack://application:,,,/UI/Theme/Dark.xaml", UriKind.RelativeOrAbsolute);
            }
            else if (selectedTheme == ColorTheme.Light)
            {
                Application.Current.Resources.MergedDictionaries[1].Source =
                    new Uri("pack://application:,,,/UI/Theme/Light.xaml", UriKind.RelativeOrAbsolute);
                ThemeManager.Current.ApplicationTheme = ApplicationTheme.Light;
            }


            // Set selected button style
            (sender as Button).Background = new SolidColorBrush(Color.FromArgb(100, 6, 114, 203));

            // Persist theme preference
            setting.SaveThemePreference();
        }
    }
}
