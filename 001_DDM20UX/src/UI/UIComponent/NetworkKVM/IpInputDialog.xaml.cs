/*
 * Checks a typed IPv4 address, connects to it on a background thread through the shared
 * SKvmControl, and turns the outcome into dialog state. The OK handler validates the text and
 * parses it into the address field. It then shows the spinner, dims the button and awaits
 * ConnectIP, which turns exceptions from NewConnect into a ConnectResult. Each result either shows
 * a translated message and re-enables the button, or sets DialogResult to close the dialog. When
 * authentication is required, the PIN page is opened first through ConnectWithPinCode.
 */
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.ViewPage.NetworkKVM;
using DorreTia;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using ModernWpf.Controls;
using VelbeBex;
using VelbeBex.Common;
using static VelbeBex.Common.SKvmException;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// IpInputDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class IpInputDialog : Window
    {
        /// <summary>
        /// Shared instance from SKvmControl.GetInstance, used by ConnectIP on a worker thread.
        /// </summary>
        private readonly SKvmControl _skvmControl;

        /// <summary>
        /// Returns the raw text, which can differ from the parsed address field if the user edits
        /// the box after clicking OK.
        /// </summary>
        public string IpAddress { get { return IpAddressTextBox.Text; } }

        /// <summary>
        /// Public so the opener can set it before OK; it is passed to NewConnect, and when it is
        /// ALLOW_AUTH an authentication failure becomes ErrorFailedTryingPinCode instead of
        /// ErrorAuthRequired.
        /// </summary>
        public SKvmSetup _setup = SKvmSetup.FALSE;



        /// <summary>
        /// Assigned only after the text passes ValidateIPv4 and IPAddress.Parse; ConnectIP and
        /// ConnectWithPinCode read it afterwards.
        /// </summary>
        System.Net.IPAddress address;

        public IpInputDialog()
        {
            InitializeComponent();
            _skvmControl = SKvmControl.GetInstance();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IpAddressTextBox.Focus();
        }
        private bool ValidateIPv4(string ipString)
        {
            if (string.IsNullOrWhiteSpace(ipString))
            {
                return false;
            }

            string[] splitValues = ipString.Split('.');
            if (splitValues.Length != 4)
            {
                return false;
            }
            byte tempForParsing;

            // All stops at the first part that does not parse; the parsed value itself is
            // discarded.
            return splitValues.All(r => byte.TryParse(r, out tempForParsing));
        }
        private void IPAddressChangedEventHandler(Object sender, TextChangedEventArgs args)
        {
        }

        private async void OkButton_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                
                if (!ValidateIPv4(IpAddressTextBox.Text))
                {
                    InvalidIPAddress.Visibility = Visibility.Visible;
                    string description = LanguageLibrary.FindResourceString("CheckIPAddress");
                    if (description != null)
                    {
                        InvalidIPAddress.Text = description;
                    }
                    SpinnerAddingPC.Visibility = Visibility.Collapsed;
                    UnableConnect.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    InvalidIPAddress.Visibility = Visibility.Collapsed;
                }

                // Parse runs inside the try so that any exception it throws shows the same
                // CheckIPAddress message as failed validation.
                address = System.Net.IPAddress.Parse(this.IpAddressTextBox.Text);

            }
            catch (Exception)
            {
                InvalidIPAddress.Visibility = Visibility.Visible;
                string description = LanguageLibrary.FindResourceString("CheckIPAddress");
                if (description != null)
                {
                    InvalidIPAddress.Text = description;
                }
                SpinnerAddingPC.Visibility = Visibility.Collapsed;
                UnableConnect.Visibility = Visibility.Hidden;
                return;
            }


            // Show connecting text
            this.SpinnerAddingPC.Visibility = Visibility.Visible;
            this.UnableConnect.Visibility = Visibility.Hidden;

            // Visually disable OK button
            this.btn_IPOK.Style = (Style)Application.Current.Resources["DimGreyRoundedButton"];
            // The button stays disabled while the connection is awaited so a second click cannot
            // start a parallel attempt; every failure branch below re-enables it.
            this.btn_IPOK.IsEnabled = false;

            // The await resumes on the UI thread, so the control updates that follow are made from
            // the thread that owns them.
            var result = await this.ConnectIP(this.address, _setup);

            // The dialog may have been closed while the connection was pending.
            if (PresentationSource.FromVisual(this) == null)
            {
                return;
            }

            if (result == SKvmConnectHelper.ConnectResult.ErrorCaptureServerNotInstalled)
            {
                // Show error information
                this.UnableConnect.Visibility = Visibility.Visible;
                // The message text is found in two steps: the result maps to a resource key, then
                // the key to localized text; if FindResourceString returns null, the previous text
                // stays.
                SKvmConnectHelper.ERROR_MESSAGE.TryGetValue(result, out string temp);
                string description = LanguageLibrary.FindResourceString(temp);

                if (description != null)
                {
                    UnableConnect.Text = description;
                }

                this.SpinnerAddingPC.Visibility = Visibility.Collapsed;
                this.InvalidIPAddress.Visibility = Visibility.Hidden;

                // Revert OK button back
                this.btn_IPOK.Style = (Style)Application.Current.Resources["BlueRoundedButton"];
                this.btn_IPOK.IsEnabled = true;
            }
            else if (
                result == SKvmConnectHelper.ConnectResult.ErrorSocketException ||
                result == SKvmConnectHelper.ConnectResult.ErrorServerBusy ||
                result == SKvmConnectHelper.ConnectResult.ErrorApiConnection ||
                result == SKvmConnectHelper.ConnectResult.ErrorApiClosed ||
                result == SKvmConnectHelper.ConnectResult.ErrorUnknown ||
                result == SKvmConnectHelper.ConnectResult.ErrorSessionRejected ||
                result == SKvmConnectHelper.ConnectResult.ErrorFailedTryingPinCode)
            {
                // Show error information
                this.UnableConnect.Visibility = Visibility.Visible;
                SKvmConnectHelper.ERROR_MESSAGE.TryGetValue(result, out string temp);
                string description = LanguageLibrary.FindResourceString(temp);

                if (description != null)
                {
                    UnableConnect.Text = description;
                }

                this.SpinnerAddingPC.Visibility = Visibility.Collapsed;
                this.InvalidIPAddress.Visibility = Visibility.Hidden;

                // Revert OK button back
                this.btn_IPOK.Style = (Style)Application.Current.Resources["BlueRoundedButton"];
                this.btn_IPOK.IsEnabled = true;
            }
            else if (result == SKvmConnectHelper.ConnectResult.ErrorAuthRequired)
            {
                // The PIN page is opened with a null connected handler before this dialog closes,
                // so the user continues authentication there.
                ConnectWithPinCode(this.address, null);
                this.SpinnerAddingPC.Visibility = Visibility.Collapsed;

                // Close this dialog
                this.DialogResult = true;
            }
            else if (result == SKvmConnectHelper.ConnectResult.Successful || result == SKvmConnectHelper.ConnectResult.AlreadyConnectedSuccessful)
            {
                // Connection successfully, close IPDialog
                this.DialogResult = true;
                this.SpinnerAddingPC.Visibility = Visibility.Collapsed;
            }
            else
            {
                //메시지, 버튼 출력 //ErrorUndefined
                // Show error information
                this.UnableConnect.Visibility = Visibility.Visible;
                // Any result not handled above, such as one produced by GetErrorResult that is not
                // listed, shows the ErrorUndefined message.
                SKvmConnectHelper.ERROR_MESSAGE.TryGetValue(SKvmConnectHelper.ConnectResult.ErrorUndefined, out string temp);
                string description = LanguageLibrary.FindResourceString(temp);

                if (description != null)
                {
                    UnableConnect.Text = description;
                }

                this.SpinnerAddingPC.Visibility = Visibility.Collapsed;
                this.InvalidIPAddress.Visibility = Visibility.Hidden;

                // Revert OK button back
                this.btn_IPOK.Style = (Style)Application.Current.Resources["BlueRoundedButton"];
                this.btn_IPOK.IsEnabled = true;
            }
        }

        private void CancelButton_Click(Object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return false.
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs the blocking NewConnect on the thread pool so the UI stays responsive; every
        /// exception becomes a ConnectResult, so the returned task does not fault.
        /// </summary>
        private Task<SKvmConnectHelper.ConnectResult> ConnectIP(System.Net.IPAddress address, SKvmSetup setup)
        {
            return Task.Run(() =>
            {
                try
                {
                    _skvmControl.NewConnect(address, setup);

                    return SKvmConnectHelper.ConnectResult.Successful;

                }
                catch (ConnectAuthFailedException ex)
                {
                    // With ALLOW_AUTH the failure is logged and reported as a failed PIN attempt;
                    // otherwise ErrorAuthRequired makes the click handler open the PIN page.
                    if (setup == SKvmSetup.ALLOW_AUTH)
                    {
                        global::DorreTia.Logger.LogLine("[NetworkKVM] Failed to connect exception=" + ex.Message);
                        return SKvmConnectHelper.ConnectResult.ErrorFailedTryingPinCode;
                    }

                    return SKvmConnectHelper.ConnectResult.ErrorAuthRequired;
                }
                catch (Exception e)
                {
                    global::DorreTia.Logger.LogLine("[NetworkKVM] Failed to connect exception=" + e.Message);
                    // GetErrorResult maps the exception to a result; anything the click handler
                    // does not list ends in its ErrorUndefined branch.
                    return SKvmConnectHelper.GetErrorResult(e);
                }
            });
        }

        /// <summary>
        /// A null address returns without opening anything; a non-null handler is attached to the
        /// page's Connected event before the popup appears.
        /// </summary>
        public void ConnectWithPinCode(System.Net.IPAddress address, EventHandler connectedHandler)
        {
            if (address == null) return;

            // The page receives this dialog instance along with the address to connect to.
            var enterPin = new NetworkKvmEnterPinPage(this);

            enterPin.IpToConnect = address;
            if (connectedHandler != null) enterPin.Connected += connectedHandler;

            PopupStyleWindow popup = (PopupStyleWindow)MISC.InitPopupStyleWindowForShowDialog();
            popup.Content = enterPin;
            // Show is non-modal, so this method returns at once and the caller can close its own
            // dialog right away.
            popup.Show();
        }    
    }
}
