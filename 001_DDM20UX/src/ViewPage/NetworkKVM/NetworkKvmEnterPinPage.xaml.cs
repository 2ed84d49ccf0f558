/*
 * Drives a six-box PIN entry page for a network KVM connection. Each digit typed moves focus
 * forward and Backspace in an empty box moves it back. Once every box holds a digit, the PIN is
 * sent to the shared SKvmControl instance on a background task. The resulting ConnectResult either
 * closes the hosting window after raising Connected, shows a localized error under the boxes, or,
 * for a wrong cluster, asks the user whether to connect again without a PIN. IpToConnect, and
 * IsResume when needed, must be set before the last digit is entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DorreTia;
using System.Net;
using VelbeBex;
using VelbeBex.Common;
using static DDMextension.VelbeBex.SKvmConnectHelper;
using DDMextension.VelbeBex;
using System.Net.Http;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    /// <summary>
    /// NetworKvmEnterPinPage.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkKvmEnterPinPage : Page
    {
        /// <summary>
        /// Static, so one reference is shared by every page instance; showWarning replaces it on
        /// each call.
        /// </summary>
        private static ShowMsgDialog dialog;
        /// <summary>
        /// Holds the boxes in display order; this order decides both the focus movement and the
        /// order of digits in the PIN.
        /// </summary>
        private List<TextBox> _pinTextBoxSequences;
        private SKvmControl? _skvmControl;
        private Window _parentWindow;

        public IPAddress? IpToConnect { get; set; }
        private bool _isResume = false;
        private string _ClientId = "";
        private string _ClientName = "";

        public event EventHandler? Connected;
        public NetworkKvmEnterPinPage(Window parentWindow)
        {

            InitializeComponent();
            _pinTextBoxSequences = new List<TextBox>
            {
                Pin1TextBox, Pin2TextBox, Pin3TextBox, Pin4TextBox, Pin5TextBox, Pin6TextBox
            };
            // The page keeps the instance returned by SKvmControl.GetInstance for all of its
            // connect and cluster calls.
            _skvmControl = SKvmControl.GetInstance();
            _parentWindow = parentWindow;
        }

        /// <summary>
        /// Switches ConnectIp to the resume form of NewConnect, which passes _ClientId; call this
        /// before the PIN is completed.
        /// </summary>
        public void IsResume(string ClientId, string ClientName)
        {
            _ClientId = ClientId;
            _ClientName = ClientName;
            _isResume = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Pin1TextBox.Focus();

            // Queued at SystemIdle priority, so the owner of the parent window is hidden only
            // after the work of loading this page has been processed.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
            {
                _parentWindow.Owner.Hide();
            }));
        }



        private void PinTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox? textBox = sender as TextBox;
            if (textBox is not null)
            {
                // Acts only when the box holds exactly one digit. A box cleared by Backspace ("")
                // or holding any other text does not move focus.
                if (textBox.Text is "1" || textBox.Text is "2" || textBox.Text is "3"
                    || textBox.Text is "4" || textBox.Text is "5" || textBox.Text is "6"
                    || textBox.Text is "7" || textBox.Text is "8" || textBox.Text is "9"
                    || textBox.Text is "0")
                {
                    // The last empty box to get a digit triggers the connect attempt, whatever its
                    // position; any earlier digit just moves focus to the following box.
                    if (IsAllPinEntered())
                        FinishInput();
                    else
                        GoToNextPinTextBox(textBox);
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Checks only that each box is non-empty. Digit-only content is enforced by
        /// PreviewTextInput and PreviewKeyDown.
        /// </summary>
        private bool IsAllPinEntered()
        {
            foreach (TextBox textBox in _pinTextBoxSequences)
            {
                if (textBox.Text.Length == 0)
                    return false;
            }
            return true;
        }

        private async void FinishInput()
        {
            // Joins the digits in box order, so boxes reading 1,2,3,4,5,6 give the password
            // "123456".
            StringBuilder sb = new StringBuilder();
            foreach (TextBox textbox in _pinTextBoxSequences)
            {
                sb.Append(textbox.Text);
            }

            string password = sb.ToString();
            ErrorPanel.Visibility = Visibility.Hidden;

            if (IpToConnect is null)
                throw new ArgumentNullException("IP not set");

            // The boxes stay disabled while the background connect runs, so the PIN cannot change
            // mid-attempt.
            SetPinTextBoxEnabled(false);
            var result = await ConnectIp(IpToConnect, password, _isResume);
            SetPinTextBoxEnabled(true);
            if (result is ConnectResult.Success)
            {
                Connected?.Invoke(this, null);
                Close();
            }
            //remove PC dose not exist in the cluster
            else if (result is ConnectResult.RemoveClusterMember)
            {
                _skvmControl.RemoveCurrentCluster();
                string? temp;
                // ERROR_MESSAGE maps the result to a resource key, and FindResource turns that key
                // into the displayed text.
                ERROR_MESSAGE.TryGetValue(result, out temp);
                temp = this.FindResource(temp) as string;
                PinErrorMessage.Text = temp;
                ErrorPanel.Visibility = Visibility.Visible;
            }
            else if (result is ConnectResult.NeedAuthenticate || result is ConnectResult.OtherPcConnecting || result is ConnectResult.NotConnectToLAN || result is ConnectResult.AccessFail
                || result is ConnectResult.NeedEnterPin)
            {
                string? temp;
                ERROR_MESSAGE.TryGetValue(result, out temp);
                temp = this.FindResource(temp) as string;
                PinErrorMessage.Text = temp;
                ErrorPanel.Visibility = Visibility.Visible;
            }
            else if (result is ConnectResult.AlreadyConnected)
            {
                string? temp;
                ERROR_MESSAGE.TryGetValue(result, out temp);
                temp = this.FindResource(temp) as string;
                temp = temp?.Replace("xxx", "<" + IpToConnect?.ToString() + ">");
                PinErrorMessage.Text = temp;
                ErrorPanel.Visibility = Visibility.Visible;
            }
            else if (result is ConnectResult.PCNotExists)
            {
                string? temp;
                ERROR_MESSAGE.TryGetValue(result, out temp);
                temp = this.FindResource(temp) as string;
                // Here the placeholder is the word "PC" rather than "xxx".
                temp = temp?.Replace("PC", "<" + IpToConnect?.ToString() + ">");
                PinErrorMessage.Text = temp;
                ErrorPanel.Visibility = Visibility.Visible;
            }
            else if (result is ConnectResult.ReachMaxClusterMember)
            {
                string? temp;
                ERROR_MESSAGE.TryGetValue(result, out temp);
                temp = this.FindResource(temp) as string;
                // This message uses "YYY" for the address; any "xxx" is removed.
                temp = temp?.Replace("YYY", "<" + IpToConnect?.ToString() + ">");
                temp = temp?.Replace("xxx", "");
                PinErrorMessage.Text = temp;
                ErrorPanel.Visibility = Visibility.Visible;
            }
            else if (result is ConnectResult.WrongCluster)
            {
                // The prompt is queued on the dispatcher, and the window is closed right after at
                // the end of this branch, so the question appears once the current handler
                // returns.
                this.Dispatcher.BeginInvoke((Action)(async () =>
                {

                    ShowMsgDialog dislog2 = new ShowMsgDialog();
                    string content = this.FindResource("NetworkKvmAddPCAlreadyInCluster") as string;
                    dislog2.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                    dislog2.SetButton("Yes", "No");

                    MyResult res = await dislog2.ShowDialog("", content, false, "Yes", "No");
                    if (res != MyResult.Yes)
                    {
                        dislog2.CloseDialog();
                        Close();
                        return;
                    }
                    // On Yes the page reconnects in non-resume mode with a null password.
                    var result2 = await ConnectIp(IpToConnect, null,false);
                    if (result2 is ConnectResult.Success)
                    {
                        Connected?.Invoke(this, null);
                    }
                    else if (result2 is ConnectResult.AlreadyConnected)
                    {
                        // If the retry reports AlreadyConnected, a fresh PIN page is opened for
                        // the same address with no Connected handler attached.
                        ConnectWithPinCode(IpToConnect, null);
                    }
                    Close();
                }), new object[] { });
                Close();
            }
            ErrorPanel.Visibility = Visibility.Visible;
            // Focus returns to the last box, where Backspace then walks back through the digits.
            Pin6TextBox.Focus();
        }

        private void SetPinTextBoxEnabled(bool enabled)
        {
            foreach (TextBox textBox in _pinTextBoxSequences)
                textBox.IsEnabled = enabled;
        }

        /// <summary>
        /// Runs the blocking NewConnect on the thread pool and maps its outcome to a ConnectResult.
        /// NewConnect returns its failure as an exception object instead of throwing, so the object
        /// is rethrown here and the catch blocks below do the mapping.
        /// </summary>
        private Task<ConnectResult> ConnectIp(IPAddress address, string? password, bool isReume)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (isReume)
                    {
                        // Resume form: passes _ClientId and its own set of flags.
                        var ex = _skvmControl.NewConnect(address, SKvmSetup.SKvmSetup_Kvm_Physical_Switch, password, true, false, true, false, _ClientId);
                        if (ex is not null)
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        // New-connection form: passes an empty client id and different flags from
                        // the resume call.
                        var ex = _skvmControl.NewConnect(address, SKvmSetup.SKvmSetup_Kvm_Physical_Switch, password, true, true, false, false, "");
                        if (ex is not null)
                        {
                            throw ex;
                        }
                    }

                    return ConnectResult.Success;
                }
                catch (SKvmException.AlreadyConnectedException ex)
                {
                    Logger.LogLine("[NetworkKVM] Reconnect exception=" + ex.Message);
                    // An already-established connection counts as success, so the caller closes
                    // the page as it would after a normal connect.
                    return ConnectResult.Success;
                }
                catch (SKvmException.WrongClusterException)
                {
                    return ConnectResult.WrongCluster;
                }
                catch (Exception ex)
                {
                    // Any other exception is turned into a result code by GetErrorResult and
                    // logged; the message from GetErrorMessage is not used further here.
                    ConnectResult result = GetErrorResult(ex);
                    string errorMessage = GetErrorMessage(ex);
                    Logger.LogLine("[NetworkKVM] Failed to connect exception=" + ex.Message);
                    return result;
                }
            });
        }

        private void Close()
        {
            // Closes the window that hosts this page, not just the page itself.
            Window window = Window.GetWindow(this);
            window.Close();
        }


        private void GoToNextPinTextBox(TextBox textBox)
        {
            int index = _pinTextBoxSequences.IndexOf(textBox);
            // Stops at the last box, and also when the box is not in the sequence.
            if (index == -1 || index == _pinTextBoxSequences.Count - 1)
                return;
            _pinTextBoxSequences[index + 1].Focus();
        }

        private void PinTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any non-digit text, so marking such input Handled blocks it ("a"
            // is blocked, "7" passes).
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        private void PinTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox? textBox = sender as TextBox;
            if (textBox is not null)
            {
                // Space is blocked at the key level, separately from the text-input filter.
                e.Handled = e.Key == Key.Space;

                // Backspace in a box that is already empty moves focus back one box (Pin3 to Pin2)
                // and is consumed there, so the earlier box's digit is not erased by the same key
                // press.
                if (e.Key == Key.Back && textBox.Text.Length == 0)
                {
                    GoToPreviousPinTextBox(textBox);
                    e.Handled = true;
                }
            }
        }

        private void GoToPreviousPinTextBox(TextBox textBox)
        {
            int index = _pinTextBoxSequences.IndexOf(textBox);
            // There is nothing before the first box, so focus stays put.
            if (index == -1 || index == 0)
                return;
            _pinTextBoxSequences[index - 1].Focus();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PinTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// CanExecute is left at its default false and the event is marked handled, so any command
        /// routed to this handler stays disabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }

        private async void ReGeneratePIN_Click(object sender, RoutedEventArgs e)
        {
            // Reconnects with an empty password in the current resume mode; the result is not
            // shown on the page.
            var result = await ConnectIp(IpToConnect, string.Empty, _isResume);
        }
        private async void showWarning(string error)
        {
            dialog = new ShowMsgDialog();

            string content = this.FindResource(error) as string;
            // A missing resource becomes an empty string, and "xxx" is then replaced with the
            // current cluster name.
            content = content == null ? "" : content;
            content = content?.Replace("xxx", _skvmControl.GetCurrentClusterName());

            dialog.SetButton("OK", "");
            MyResult res = await dialog.ShowDialog("", content, false, "", "OK");

        }

        /// <summary>
        /// Opens a new PIN page for the same parent window in a separate popup shown without a
        /// modal wait. A null address opens nothing.
        /// </summary>
        public void ConnectWithPinCode(IPAddress? address, EventHandler? connectedHandler)
        {
            if (address is null)
                return;
            NetworkKvmEnterPinPage networkKvmEnterPinPage = new NetworkKvmEnterPinPage(_parentWindow);
            networkKvmEnterPinPage.IpToConnect = address;
            if (connectedHandler is not null)
                networkKvmEnterPinPage.Connected += connectedHandler;

            PopupStyleWindow? popupStyleWindow = (PopupStyleWindow?)MISC.InitPopupStyleWindowForShowDialog();
            popupStyleWindow.Content = networkKvmEnterPinPage;
            popupStyleWindow.Show();
        }
    }
}
