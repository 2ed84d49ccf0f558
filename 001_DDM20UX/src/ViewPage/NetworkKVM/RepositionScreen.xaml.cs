/*
 * Shows up to four client tiles, each placed by the client's multiple-display position, and
 * highlights the client whose monitor source matches the primary source. While the page is loaded
 * it subscribes to the shared SKvmControl status event and asks the controller to refresh. Each
 * status update is queued to the UI dispatcher and passed to SetFullWindowLayout. That method
 * reads the primary source on a background task, then on the dispatcher hides all tiles and
 * re-shows, sizes and colors those with a valid position. The close button closes the host window,
 * and the identify button forwards an identify request.
 */
using DorreTia;
using ModernWpf.Controls;
using ModernWpf.Controls.Primitives;
using VelbeBex;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using static DDM2._0_UX.FormHandler;
using VelbeBex.Common;
using VelbeBex.Utils;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    public partial class RepositionScreen : System.Windows.Controls.Page
    {
        BrushConverter bc = new BrushConverter();
        private RepositionScreenItem[] _Repositionitems;
        private SKvmControl _skvmControl;
        public RepositionScreen()
        {
            InitializeComponent();
            // Array order is the position index used by client.MultipleDisplaysPosition, so
            // position 0 maps to Item1 and position 3 to Item4.
            _Repositionitems = new [] { Item1, Item2, Item3, Item4 };
            _skvmControl = SKvmControl.GetInstance();
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing before UpdateUI means any status the call raises reaches this page.
            _skvmControl.StatusUpdated += SKvm_StatusUpdated;
            _skvmControl.UpdateUI();
            // SystemIdle priority holds back hiding the full UI form until the dispatcher has no
            // other pending work, so it runs after this page's load processing.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                                                         new Action(() => 
                                           { FormHandler.GetInstance().FullUIForm.Hide(); }));

        }
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Without this unsubscribe, the singleton's event keeps a reference to this page and
            // keeps updating its tiles after unload.
            _skvmControl.StatusUpdated -= SKvm_StatusUpdated;
        }
        private void SKvm_StatusUpdated(object? sender, SKvmStatusForUi status)
        {
            // BeginInvoke queues the layout work on the UI thread without blocking the thread that
            // raised the event.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                SetFullWindowLayout(status.Clients);
            }));
        }

        public void SetFullWindowLayout(List<SKvmStatusForUi.Client> clients)
        {
            // Only the primary-source lookup runs on the thread-pool task. The tile changes are
            // queued back to the dispatcher, because WPF elements may be touched only from their
            // owning thread.
            Task t1 = new Task(new Action(() => {
                
                int MainSource = DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance().PrimarySource;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Hiding every tile first clears tiles whose client left or moved, so only
                    // clients in this list reappear.
                    foreach (RepositionScreenItem RepositionItem in _Repositionitems)
                    {
                        RepositionItem.Visibility = Visibility.Hidden;
                      

                    }
                    foreach (var client in clients)
                    {
                        try
                        {
                            int pos = client.MultipleDisplaysPosition;
                            // A client whose position fails the check gets no tile, because the
                            // index below must fall inside the four-element array.
                            if (!CommonUtils.IsValidPosition(pos))
                            {
                                continue;
                            }
                            var RepositionItem = _Repositionitems[pos];
                            RepositionItem.SetClientNameID(client);
                            // The primary-source client gets a large 384x216 blue tile with white
                            // text. Every other client gets a white 192x108 tile, half the size in
                            // each dimension.
                            if(MainSource == client.MonitorSource)
                            {
                                _Repositionitems[pos].Width = 384;
                                _Repositionitems[pos].Height = 216;
                                _Repositionitems[pos].Background = (Brush)bc.ConvertFrom("#078FFF");
                                _Repositionitems[pos].ItemID.Foreground = Brushes.White;
                                _Repositionitems[pos].TitleTextBlock.Foreground = Brushes.White;
                                global::DorreTia.Logger.LogLine(LogLevel.ERROR, "[Reposition Client] MainSource = " + MainSource.ToString());


                            }
                            else
                            {
                                _Repositionitems[pos].Width = 192;
                                _Repositionitems[pos].Height = 108;
                                _Repositionitems[pos].Background = Brushes.White;
                                _Repositionitems[pos].ItemID.Foreground = Brushes.Black;
                                _Repositionitems[pos].TitleTextBlock.Foreground = (Brush)bc.ConvertFrom("#666666");
                                global::DorreTia.Logger.LogLine(LogLevel.ERROR, "[Reposition Client] Not MainSource");


                            }
                            // The tile is shown only after naming, sizing and coloring, so an
                            // exception in those steps leaves it hidden.
                            RepositionItem.Visibility = Visibility.Visible;
                            // The settings gear appears only on the local client's tile.
                            if(client.IsLocal == true)
                            {
                                _Repositionitems[pos].imgSettingGearBottom.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                _Repositionitems[pos].imgSettingGearBottom.Visibility = Visibility.Hidden;
                            }
                          
                        }
                        catch (Exception ex)
                        {
                            // The catch sits inside the loop, so one failing client does not stop
                            // the layout of the rest.
                            global::DorreTia.Logger.LogLine("[NetworkKVM] Failed to SetFullWindowLayout exception=" + ex.Message, LogLevel.ERROR);
                        }


                    }
                }));
                
            }));
            t1.Start();

        }

        private void btn_RepositionScreen_Close_Click(object sender, RoutedEventArgs e)
        {
            // This closes the window hosting the page rather than navigating away from it.
            Window win = Window.GetWindow(this);
            win.Close();

        }

        private void btn_RepositionScreen_Identify_Click(object sender, RoutedEventArgs e)
        {
            _skvmControl.SendIdentify();
        }
    }
}
