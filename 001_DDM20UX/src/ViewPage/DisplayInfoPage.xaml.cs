/*
 * Shows read-only details of the currently selected monitor: resolution, refresh rate, input
 * capability, model, service tag, active input source and firmware version. The first five are
 * read synchronously from the handler's monitor info at load. Input source and firmware are
 * requested asynchronously and arrive later through BasicRecieveEvent or broker VCP data.
 * Page_Loaded and Page_Unloaded add and remove matching hooks, including key and mouse previews on
 * the parent window. A touch release, a mouse release anywhere in the window, Escape or a monitor
 * change closes the host window. Each field is written through the dispatcher and falls back to
 * "Unknow" when reading it throws.
 */
using DorreTia;
using static DorreTia.NativeStructures;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage
{
	/// <summary>
	/// Interaction logic for DisplayInfoPage.xaml
	/// </summary>
	public partial class DisplayInfoPage : UserControl
    {
		public DisplayInfoPage()
		{
			InitializeComponent();
		}

        #region wpf event
        /// <summary>
        /// Releasing a touch anywhere on the grid closes the window.
        /// </summary>
        private void Grid_TouchUp(object sender, TouchEventArgs e)
        {
            Close();
		}

        /// <summary>
        /// Unlike the dispatcher-based Close in DisplayAdvancedPage, this closes the window
        /// synchronously on the calling thread.
        /// </summary>
        private void Close()
        {
			Window parentWindow = Window.GetWindow(this);
			parentWindow.Close();
		}

		/// <summary>
		/// The previews are hooked on the parent window rather than this control, so a key or mouse
		/// release anywhere in the window is seen. Page_Unloaded removes them.
		/// </summary>
		private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent += onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

            Window parentWindow = Window.GetWindow(this);
            parentWindow.PreviewKeyUp += Window_PreviewKeyUp;
            parentWindow.PreviewMouseUp += MouseButtonEventHandler;

            init();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent -= onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;

            Window parentWindow = Window.GetWindow(this);
            parentWindow.PreviewKeyUp -= Window_PreviewKeyUp;
            parentWindow.PreviewMouseUp -= MouseButtonEventHandler;
        }

        /// <summary>
        /// Only InputSource is handled, and only its low byte is used: 0x010F becomes 0x0F = 15.
        /// Exceptions are logged rather than passed back to the caller.
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            try
            {
                switch (target)
                {
                    case VcpTypes.InputSource:
                        {
                            int input = (data & 0xFF);
                            updateInputSource(input);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("{0} VCPEngine_GetDataEvent exception, e = {1}", GetType().Name, ex.ToString());
                Logger.LogLine(LogLevel.Error, msg);
            }
        }

        /// <summary>
        /// Indexing "Job" throws when the key is absent, and the exception is caught and logged
        /// below. WriteBasicData carries a reply that MessageObject.parseMessage unpacks into
        /// either a firmware string or a ReadBasicData value.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
			try
			{
                TargetJob job = (TargetJob)args.Value["Job"];
                switch (job)
                {
                    case TargetJob.WriteAndUpdateMainUIPage:
                        VcpTypes target = (VcpTypes)Convert.ToByte(args.Value["UpdateUI"]);
                        int data = Convert.ToInt32(args.Value["NOW"]);
                        int max = Convert.ToInt32(args.Value["MAX"]);
                        VCPEngine_GetDataEvent(target, data, max);
                        break;
                    case TargetJob.WriteBasicData:
                        if (MessageObject.parseMessage(args, out MessageObject msgObj))
                        {
                            switch (msgObj.job)
                            {
                                case TargetJob.GetFirmwareVer:
                                    string firmware = (string)msgObj.obj;
                                    updateSoftware(firmware);
                                    break;
                                case TargetJob.ReadBasicData:
                                    {
                                        bool main = (msgObj.param1 == 0) ? true : false;
                                        VcpTypes target_ = (VcpTypes)(byte)msgObj.param2;
                                        // obj is unboxed as long, so a boxed value of any other
                                        // type throws InvalidCastException, which is caught below.
                                        // Only the low byte is kept: 0x1A11 becomes 0x11 = 17.
                                        int data_ = (int)((long)msgObj.obj & 0xFF);

                                        updateInputSource(data_);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, string.Format("{0} BasicRecieveEvent exception, e = {1}", GetType().Name, ex.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// The shown values describe the monitor selected at load, so a monitor change closes the
        /// window instead of leaving them stale.
        /// </summary>
        private void onMonitorChange()
        {
            Close();
        }

        private void init()
        {
            initUIComponent();
        }

        private void initUIComponent()
        {
            updateUIComponent();
        }
        /// <summary>
        /// The five static fields come from the monitor info at iCurrMonitorIndex.
        /// </summary>
        private void updateUIComponent()
        {
            DDMHandler ddm_inst = DDMHandler.GetInstance();
            int idx = ddm_inst.iCurrMonitorIndex;
            var info = ddm_inst.monitorInfos[idx];

            // resolution
            updateResolution(info);
            // frequency
            updateRefreshRate(info);
            // input caps
            updateInputCapability(info);
            // model
            updateModel(info);
            // service tag
            updateServiceTag(info);

            // The requests are fire-and-forget. Nothing here waits for the replies; the input
            // source and firmware text are filled in by whichever replies later reach
            // BasicRecieveEvent.
            Task.Run(() =>
            {
                ClassMessage.sendMessage2Winform(TargetJob.ReadBasicData, 0, (byte)VcpTypes.InputSource, null);
                ClassMessage.sendMessage2Winform(TargetJob.GetFirmwareVer, idx, 0x00, null);
            });
        }

        /// <summary>
        /// An ID missing from InputSelectNameDefault leaves "Unknow". Callers arrive from event
        /// handlers, so the text is set through the dispatcher.
        /// </summary>
        private void updateInputSource(int inputID)
        {
            string value = "Unknow";
            try
            {
                if (InputSelectStructure.InputSelectNameDefault.ContainsKey(inputID))
                {
                    value = InputSelectStructure.InputSelectNameDefault[inputID];
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbInputSource.Text = "：" + value;
            }));
        }

        /// <summary>
        /// Copies the DEVMODE pixel width and height into a Resolution for formatting. Any
        /// exception, such as a null info, leaves "Unknow".
        /// </summary>
        private void updateResolution(MonitorInfo info)
        {
            string value = "Unknow";
            try
            {
                DEVMODE devmode = info.devmode;
                Resolution resolution = new Resolution();
                resolution.width = devmode.dmPelsWidth;
                resolution.height = devmode.dmPelsHeight;
                value = resolution.ToResolutionString();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbResolution.Text = "：" + value;
            }));
        }

        /// <summary>
        /// Only frequency is set on the Resolution, because only ToFrequencyString is used.
        /// </summary>
        private void updateRefreshRate(MonitorInfo info)
        {
            string value = "Unknow";
            try
            {
                DEVMODE devmode = info.devmode;
                Resolution resolution = new Resolution();
                resolution.frequency = devmode.dmDisplayFrequency;
                value = resolution.ToFrequencyString();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbRefreshRate.Text = "：" + value;
            }));
        }

        /// <summary>
        /// The input capability text is parsed from the monitor's EDID string.
        /// </summary>
        private void updateInputCapability(MonitorInfo info)
        {
            string value = "Unknow";
            try
            {
                value = new EDIDParser().GetInputCapability(info.edid);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbInputCapability.Text = "：" + value;
            }));
        }

        private void updateModel(MonitorInfo info)
        {
            string value = "Unknow";
            try
            {
                value = info.name;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbModel.Text = "：" + value;
            }));
        }

        /// <summary>
        /// The firmware string is shown as given, with no fallback. A null string shows just the
        /// prefix.
        /// </summary>
        private void updateSoftware(string firmware)
        {

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbSoftware.Text = "：" + firmware;
            }));
        }

        /// <summary>
        /// The service tag is parsed from the EDID string, and any parse failure leaves "Unknow".
        /// </summary>
        private void updateServiceTag(MonitorInfo info)
        {
            string value = "Unknow";
            try
            {
                string edid = info.edid;
                value = new EDIDParser().GetServiceTag(edid);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, e.ToString());
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tbServiceTag.Text = "：" + value;
            }));
        }

        /// <summary>
        /// Escape closes the window that raised the preview directly.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (sender is Window window)
            {
                if (e.Key == Key.Escape)
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// Hooked on the window's preview, so releasing any mouse button anywhere in the window
        /// closes it.
        /// </summary>
        private void MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
		{
            Close();
        }
    }
}
