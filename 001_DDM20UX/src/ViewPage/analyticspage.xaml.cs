/*
 * Shows a telemetry consent page and records the user's choice. On load it reads the
 * personalization settings, sets a bound flag that enables the telemetry controls only when the
 * telemetry UI is shown and the network is available, subscribes to the handler's receive event,
 * and hides the parent window's owner once the dispatcher is idle. Both consent buttons save the
 * choice, switch telemetry on or off, send a telemetry-setting-result message, and close the
 * parent window. Incoming engine messages re-read the flag on the UI thread, and unloading removes
 * the subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using DorreTia.UISetting;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using System.ComponentModel;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// Interaction logic for AnalyticsPage.xaml
    /// </summary>
    public partial class AnalyticsPage : Page
    {

        PersonalizeSetting setting { get; set; }

        /// <summary>
        /// Bound as the page's DataContext in the constructor, so XAML bindings to
        /// IsTelemetryOperateEnabled follow this instance.
        /// </summary>
        MyPageProperty myPageProperty = new MyPageProperty();
        public class MyPageProperty : INotifyPropertyChanged
        {
            private bool _IsTelemetryOperateEnabled;
            public bool IsTelemetryOperateEnabled
            {
                get
                {
                    return _IsTelemetryOperateEnabled;
                }
                set
                {
                    // PropertyChanged is raised only on an actual change, so assigning the same
                    // value does not refresh the bindings.
                    if (_IsTelemetryOperateEnabled != value)
                    {
                        _IsTelemetryOperateEnabled = value;
                        NotifyPropertyChanged("IsTelemetryOperateEnabled");
                    }
                }
            }

            public MyPageProperty()
            {
                // Starts enabled; Page1_Loaded may turn it off once the settings and network state
                // are known.
                IsTelemetryOperateEnabled = true;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propName)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }

        }


        private Window parentWindow;

        public delegate void onDelegateHandler(string sTask);
        public static event onDelegateHandler onDelegate;

        /// <summary>构造函数</summary>
        /// <param name="_parentWindow"></param>
        public AnalyticsPage(Window _parentWindow)
        {
            InitializeComponent();
            Loaded += Page1_Loaded;
            Unloaded += Page1_Unloaded;
            this.parentWindow = _parentWindow;
            this.DataContext = myPageProperty;
        }

        

        private void Page1_Loaded(object sender, RoutedEventArgs e)
        {
            // setting is assigned only here, so the button handlers that write to it depend on the
            // page having loaded first.
            setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();

            myPageProperty.IsTelemetryOperateEnabled = setting.bShowTelemetryUI 
                && NetworkAccessHandler.CheckNetworkAvailable();

            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

            // SystemIdle priority runs the hide after pending layout and rendering work. The code
            // reads parentWindow.Owner without a null check.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                parentWindow.Owner.Hide();
            }));
        }

        private void Page1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching here stops the handler singleton from calling this page after it is
            // removed.
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        

        /// <summary>后台给我发送的消息</summary>
        /// <param name="args"></param>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // Reading the job type throws if Value is not a dictionary or has no "Job" entry,
                // and the empty catch then drops the message. Exceptions inside the queued action
                // run later and are not covered by this try.
                TargetJob jobType = (TargetJob)(((Dictionary<string, object>)args.Value)["Job"]);
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    switch (jobType)
                    {
                        case TargetJob.CMD_FROMENGINE_SET_CONFIG_RESULT:
                            if (MessageObject.parseMessage(args, out MessageObject messageObject))
                            {
                                switch (messageObject.job)
                                {
                                    case TargetJob.CMD_TO_WPF_TELEMETRY_SETTING_RESULT:
                                        // Only the bShowTelemetryUI setting is checked here. The
                                        // network check made on load is not repeated.
                                        myPageProperty.IsTelemetryOperateEnabled = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting().bShowTelemetryUI;
                                        break;

                                }
                            }
                            break;
                    }
                }));

            }
            catch { }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The setting is saved before telemetry is switched, so the stored choice is already
            // written when listeners see the result message.
            setting.bAllowTelemetry = true;
            setting.SaveAllowTelemetry();

            DDMHandler.GetInstance().TelemetryHandler.TelemetryOn(false);

            // Sends the same job that BasicRecieveEvent responds to, with zero arguments and no
            // payload.
            ClassMessage.sendMessage2WPF(TargetJob.CMD_TO_WPF_TELEMETRY_SETTING_RESULT, 0, 0, null);


            // The null-conditional operator skips the close when the page has no parent window.
            parentWindow?.Close();
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            setting.bAllowTelemetry = false;
            setting.SaveAllowTelemetry();

            DDMHandler.GetInstance().TelemetryHandler.TelemetryOff(false);

            ClassMessage.sendMessage2WPF(TargetJob.CMD_TO_WPF_TELEMETRY_SETTING_RESULT, 0, 0, null);


            parentWindow?.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string url = "";

                // If the sender is not a Hyperlink the name is null, no case matches, and url
                // stays empty, so nothing is opened.
                string name = (sender as Hyperlink)?.Name.ToString();

                switch (name)
                {
                    case "TorritixTechnologies":
                        {
                            url = "https://docs.vendor.example/privacy/entities-for-privacy-statement.pdf";
                        }
                        break;
                    case "PoliciesPrivacy":
                    case "PoliciesPrivacy1":
                        {
                            url = "https://www.vendor.example/policies/country-specific-privacy-policy";
                        }
                        break;
                    case "MailTo":
                        {
                            url = "mailto:privacy@vendor.example";
                        }
                        break;
                }

                // An empty url means the link name was not recognized, and the request is ignored.
                if(url!="")
                {
                    MISCLibrary.OpenPathbyExplorer(url);
                }
            }
            catch { }

            // Set even after a failure, so WPF does not also run its default navigation for the
            // link.
            e.Handled = true;
        }

        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch scroll reaches
            // the edge of its content.
            e.Handled = true;
        }
    }
}
