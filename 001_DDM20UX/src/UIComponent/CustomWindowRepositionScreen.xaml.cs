/*
 * Hosts a Page or a UserControl in a borderless, transparent window, with the content slots and
 * their visibility exposed as dependency properties. The constructor subscribes the window to the
 * static onDelegate events of five pages, and Closed removes those subscriptions. onChhildTask
 * closes on any Close task without checking where it came from, so a Close raised by any of those
 * pages shuts every open window of this type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ModernWpf.Controls;
using DDM2._0_UX.ViewPage;
using DorreTia.Utility;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// CustomWindowRepositionScreen.xaml 的互動邏輯
    /// </summary>
    public partial class CustomWindowRepositionScreen : WindowBase
    {
        /// <summary>
        /// Empty metadata, so the content slots are null until assigned.
        /// </summary>
        public static readonly DependencyProperty PageContentProperty =
            DependencyProperty.Register(nameof(PageContent), typeof(Page), typeof(CustomWindowRepositionScreen), new PropertyMetadata());

        public static readonly DependencyProperty PageContentVisibilityProperty =
            DependencyProperty.Register(nameof(PageContentVisibility), typeof(Visibility), typeof(CustomWindowRepositionScreen), new PropertyMetadata());

        public static readonly DependencyProperty UserControlContentProperty =
            DependencyProperty.Register(nameof(UserControlContent), typeof(UserControl), typeof(CustomWindowRepositionScreen), new PropertyMetadata());

        public static readonly DependencyProperty UserControlContentVisibilityProperty =
            DependencyProperty.Register(nameof(UserControlContentVisibility), typeof(Visibility), typeof(CustomWindowRepositionScreen), new PropertyMetadata());

        /// <summary>
        /// Defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty NarratorContentProperty =
            DependencyProperty.Register(nameof(NarratorContent), typeof(String), typeof(CustomWindowRepositionScreen), new UIPropertyMetadata(""));



        public CustomWindowRepositionScreen()
        {
            InitializeComponent();

            // The events are static, so this window stays subscribed, and stays reachable, until
            // the Closed handler below runs.
            ApplicationList.onDelegate += new DDM2._0_UX.ViewPage.ApplicationList.onDelegateHandler(onChhildTask);
            HelpPage.onDelegate += new DDM2._0_UX.ViewPage.HelpPage.onDelegateHandler(onChhildTask);
            SettingPage.onDelegate += new DDM2._0_UX.ViewPage.SettingPage.onDelegateHandler(onChhildTask);
            AnalyticsPage.onDelegate += new DDM2._0_UX.ViewPage.AnalyticsPage.onDelegateHandler(onChhildTask);
            ScheduleSettingsPage.onDelegate += new DDM2._0_UX.ViewPage.ScheduleSettingsPage.onDelegateHandler(onChhildTask);
            this.Closed += (s, e) => UnsubscribePageEvents();

            // The title comes from the logger's assembly title.
            this.Title = global::DorreTia.Logger.Assemblytitle;
            // A transparent window requires WindowStyle None, and both settings must be in place
            // before the window is shown, so they are set here in the constructor.
            this.AllowsTransparency = true;
            this.WindowStyle = System.Windows.WindowStyle.None;
            // Starts in page mode, with page content visible and user-control content collapsed.
            this.PageContentVisibility = System.Windows.Visibility.Visible;
            this.UserControlContentVisibility = System.Windows.Visibility.Collapsed;
        }

        private void UnsubscribePageEvents()
        {
            // Removal works with fresh delegate instances because delegates are equal when their
            // target and method match.
            ApplicationList.onDelegate -= new DDM2._0_UX.ViewPage.ApplicationList.onDelegateHandler(onChhildTask);
            HelpPage.onDelegate -= new DDM2._0_UX.ViewPage.HelpPage.onDelegateHandler(onChhildTask);
            SettingPage.onDelegate -= new DDM2._0_UX.ViewPage.SettingPage.onDelegateHandler(onChhildTask);
            AnalyticsPage.onDelegate -= new DDM2._0_UX.ViewPage.AnalyticsPage.onDelegateHandler(onChhildTask);
            ScheduleSettingsPage.onDelegate -= new DDM2._0_UX.ViewPage.ScheduleSettingsPage.onDelegateHandler(onChhildTask);
        }

        /// <summary>
        /// Clears Topmost on deactivation so the window stops staying above other windows.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Only Close is handled, and it closes this window whichever page raised it.
        /// </summary>
        public void onChhildTask(string sTask)
        {
            switch (sTask)
            {
                case "Close":
                    this.Close();
                    break;

            }
        }

        /// <summary>
        /// Plain wrappers; bindings reach the registered properties directly without calling these.
        /// </summary>
        public Page PageContent
        {
            get { return (Page)GetValue(PageContentProperty); }
            set { SetValue(PageContentProperty, value); }
        }

        public Visibility PageContentVisibility
        {
            get { return (Visibility)GetValue(PageContentVisibilityProperty); }
            set { SetValue(PageContentVisibilityProperty, value); }
        }

        public UserControl UserControlContent
        {
            get { return (UserControl)GetValue(UserControlContentProperty); }
            set { SetValue(UserControlContentProperty, value); }
        }

        public Visibility UserControlContentVisibility
        {
            get { return (Visibility)GetValue(UserControlContentVisibilityProperty); }
            set { SetValue(UserControlContentVisibilityProperty, value); }
        }

       

        public string NarratorContent
        {
            get { return (String)GetValue(NarratorContentProperty); }
            set { this.SetValue(NarratorContentProperty, value); }
        }


    }
}
