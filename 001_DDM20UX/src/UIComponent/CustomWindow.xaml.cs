/*
 * Hosts either a Page or a UserControl in a borderless, transparent window; the two content slots
 * and their visibility are dependency properties for the XAML to bind. The constructor subscribes
 * the window to the static onDelegate events of five pages, and the Closed handler removes those
 * subscriptions. A Close task that reaches onChhildTask closes the window unless it owns a visible
 * CustomWindow.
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
    /// CustomWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CustomWindow : WindowBase
    {
        /// <summary>
        /// Registered with empty metadata, so the content slots stay null until a caller assigns
        /// them.
        /// </summary>
        public static readonly DependencyProperty PageContentProperty =
            DependencyProperty.Register(nameof(PageContent), typeof(Page), typeof(CustomWindow), new PropertyMetadata());

        public static readonly DependencyProperty PageContentVisibilityProperty =
            DependencyProperty.Register(nameof(PageContentVisibility), typeof(Visibility), typeof(CustomWindow), new PropertyMetadata());

        public static readonly DependencyProperty UserControlContentProperty =
            DependencyProperty.Register(nameof(UserControlContent), typeof(UserControl), typeof(CustomWindow), new PropertyMetadata());

        public static readonly DependencyProperty UserControlContentVisibilityProperty =
            DependencyProperty.Register(nameof(UserControlContentVisibility), typeof(Visibility), typeof(CustomWindow), new PropertyMetadata());

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty NarratorContentProperty =
            DependencyProperty.Register(nameof(NarratorContent), typeof(String), typeof(CustomWindow), new UIPropertyMetadata(""));



        public CustomWindow()
        {
            InitializeComponent();

            // These are static events, so a "Close" raised by any of these pages reaches every
            // open window; only the one on top (onChhildTask) closes.
            ApplicationList.onDelegate += new DDM2._0_UX.ViewPage.ApplicationList.onDelegateHandler(onChhildTask);
            HelpPage.onDelegate += new DDM2._0_UX.ViewPage.HelpPage.onDelegateHandler(onChhildTask);
            SettingPage.onDelegate += new DDM2._0_UX.ViewPage.SettingPage.onDelegateHandler(onChhildTask);
            AnalyticsPage.onDelegate += new DDM2._0_UX.ViewPage.AnalyticsPage.onDelegateHandler(onChhildTask);
            ScheduleSettingsPage.onDelegate += new DDM2._0_UX.ViewPage.ScheduleSettingsPage.onDelegateHandler(onChhildTask);
            // Static events hold a reference to each subscribed window. Removing the subscriptions
            // on Closed stops a closed window from staying reachable and from receiving later
            // Close tasks.
            this.Closed += (s, e) => UnsubscribePageEvents();

            this.Title = global::DorreTia.Logger.Assemblytitle;
            // WPF allows a transparent window only when WindowStyle is None, and both must be set
            // before the window is shown.
            this.AllowsTransparency = true;
            this.WindowStyle = System.Windows.WindowStyle.None;
            // Page content starts visible and user-control content starts collapsed; a caller that
            // fills UserControlContent has to swap these.
            this.PageContentVisibility = System.Windows.Visibility.Visible;
            this.UserControlContentVisibility = System.Windows.Visibility.Collapsed;
        }

        private void UnsubscribePageEvents()
        {
            // A new delegate instance removes the earlier one because delegates compare equal by
            // target and method.
            ApplicationList.onDelegate -= new DDM2._0_UX.ViewPage.ApplicationList.onDelegateHandler(onChhildTask);
            HelpPage.onDelegate -= new DDM2._0_UX.ViewPage.HelpPage.onDelegateHandler(onChhildTask);
            SettingPage.onDelegate -= new DDM2._0_UX.ViewPage.SettingPage.onDelegateHandler(onChhildTask);
            AnalyticsPage.onDelegate -= new DDM2._0_UX.ViewPage.AnalyticsPage.onDelegateHandler(onChhildTask);
            ScheduleSettingsPage.onDelegate -= new DDM2._0_UX.ViewPage.ScheduleSettingsPage.onDelegateHandler(onChhildTask);
        }

        /// <summary>
        /// Drops Topmost whenever the window loses activation, so it no longer stays above other
        /// windows.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Tasks other than Close are ignored.
        /// </summary>
        public void onChhildTask(string sTask)
        {
            switch (sTask)
            {
                case "Close":
                    // The page that raised it is in the window on top: one that owns no open dialog.
                    if (!OwnedWindows.OfType<CustomWindow>().Any(w => w.IsVisible))
                        this.Close();
                    break;

            }
        }

        /// <summary>
        /// CLR wrappers over the dependency properties. Bindings and styles reach the registered
        /// properties directly, so any logic placed here would be bypassed by them.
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
