/*
 * Shows a six-digit connection PIN and closes its hosting window after 120 seconds. SetPIN splits
 * the number into digits. It shows them plainly when no remote client is online and masks them
 * with stars otherwise, then passes the six-digit string to the shared SKvmControl. Loading the
 * page hides the full UI form. Closing by button or by timer closes the host window and resets the
 * connect PIN. The timer is static and shared by every instance; Page_Unload detaches this page's
 * Tick handler and clears the FormHandler reference to the page.
 */
using VelbeBex;
using VelbeBex.Common;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

public partial class NetworkKvmShowPinPage : Page
{
	private SKvmControl _skvmControl;

	private int waitSecond = 120;

	private string PIN1 = string.Empty;

	private string PIN2 = string.Empty;

	private string PIN3 = string.Empty;

	private string PIN4 = string.Empty;

	private string PIN5 = string.Empty;

	private string PIN6 = string.Empty;

	private bool RemoteOnline = false;

	/// <summary>
	/// Shared by all instances: each constructor resets the interval, restarts the timer and adds
	/// another Tick handler.
	/// </summary>
	private static DispatcherTimer timerPinPage = new DispatcherTimer();

	public NetworkKvmShowPinPage()
	{
		InitializeComponent();
		base.Loaded += NetworkKvmShowPinPage_Loaded;
		_skvmControl = SKvmControl.GetInstance();
		timerPinPage.Interval = TimeSpan.FromSeconds(waitSecond);
		timerPinPage.Tick += timer_Tick;
		timerPinPage.Start();
	}

	private void NetworkKvmShowPinPage_Loaded(object sender, RoutedEventArgs e)
	{
		// SystemIdle priority delays the hide until the dispatcher has finished higher-priority
		// work such as rendering this page.
		System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (Action)delegate
		{
			FormHandler.GetInstance().FullUIForm.Hide();
		});
	}

	private void Page_Unload(object sender, RoutedEventArgs e)
	{
		FormHandler.GetInstance().NetworkKvmShowPinPage = null;
		// Without this, the shared static timer would keep this page referenced and call its Close
		// on a later tick.
		timerPinPage.Tick -= timer_Tick;
	}

	private void ShowPinCodeAsk()
	{
		// Reset on each call so the result reflects only the current client list.
		RemoteOnline = false;
		SKvmStatusForUi status = _skvmControl.GetStatus();
		foreach (SKvmStatusForUi.Client client in status.Clients)
		{
			if (!client.IsLocal && client.IsOnline)
			{
				RemoteOnline = true;
				break;
			}
		}
		// Digits are shown directly only when no remote client is online; otherwise they stay
		// masked until the Show button is pressed.
		if (!RemoteOnline)
		{
			DirectShowPINCode();
		}
		else
		{
			ShowStarPINCode();
		}
	}

	public void SetPIN(int pinCode)
	{
		// Keeps the low six digits and peels them off from the least significant end. Example:
		// 1234567 becomes 234567, so PIN1 to PIN6 are "2" to "7". Leading zeros are kept: 42
		// becomes "000042".
		int num = pinCode % 1000000;
		int num2 = num % 10;
		num = (num - num2) / 10;
		int num3 = num % 10;
		num = (num - num3) / 10;
		int num4 = num % 10;
		num = (num - num4) / 10;
		int num5 = num % 10;
		num = (num - num5) / 10;
		int num6 = num % 10;
		num = (num - num6) / 10;
		int num7 = num % 10;
		PIN1 = num7.ToString();
		PIN2 = num6.ToString();
		PIN3 = num5.ToString();
		PIN4 = num4.ToString();
		PIN5 = num3.ToString();
		PIN6 = num2.ToString();
		// The display is updated before the PIN string is handed to the control.
		ShowPinCodeAsk();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(num7.ToString());
		stringBuilder.Append(num6.ToString());
		stringBuilder.Append(num5.ToString());
		stringBuilder.Append(num4.ToString());
		stringBuilder.Append(num3.ToString());
		stringBuilder.Append(num2.ToString());
		// For non-negative input the string is always six digits, zero padded, in the same order
		// as PIN1 to PIN6.
		_skvmControl.SetConnectPinCode(stringBuilder.ToString());
	}

	private void DirectShowPINCode()
	{
		Pin1TextBlock.Text = PIN1;
		Pin2TextBlock.Text = PIN2;
		Pin3TextBlock.Text = PIN3;
		Pin4TextBlock.Text = PIN4;
		Pin5TextBlock.Text = PIN5;
		Pin6TextBlock.Text = PIN6;
		ShowPINAsk.Visibility = Visibility.Collapsed;
		ShowPINCodeText.Visibility = Visibility.Visible;
		ShowPINShowButton.Visibility = Visibility.Collapsed;
		ShowPINCloseButton.Visibility = Visibility.Visible;
	}

	private void ShowStarPINCode()
	{
		Pin1TextBlock.Text = "*";
		Pin2TextBlock.Text = "*";
		Pin3TextBlock.Text = "*";
		Pin4TextBlock.Text = "*";
		Pin5TextBlock.Text = "*";
		Pin6TextBlock.Text = "*";
		ShowPINAsk.Visibility = Visibility.Visible;
		ShowPINCodeText.Visibility = Visibility.Collapsed;
		ShowPINShowButton.Visibility = Visibility.Visible;
		ShowPINCloseButton.Visibility = Visibility.Collapsed;
	}

	private void CloseButton_Click(object sender, RoutedEventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Reveals the digits after masking and swaps the Show button for Close.
	/// </summary>
	private void ShowButton_Click(object sender, RoutedEventArgs e)
	{
		Pin1TextBlock.Text = PIN1;
		Pin2TextBlock.Text = PIN2;
		Pin3TextBlock.Text = PIN3;
		Pin4TextBlock.Text = PIN4;
		Pin5TextBlock.Text = PIN5;
		Pin6TextBlock.Text = PIN6;
		ShowPINShowButton.Visibility = Visibility.Collapsed;
		ShowPINCloseButton.Visibility = Visibility.Visible;
		ShowPINAsk.Visibility = Visibility.Collapsed;
		ShowPINCodeText.Visibility = Visibility.Visible;
	}

	private void Close()
	{
		// The page must be hosted in a Window, because GetWindow is used to close the whole host.
		Window window = System.Windows.Window.GetWindow(this);
		window.Close();
		// The connect PIN is cleared after the window closes, whether the close came from the
		// button or the timer.
		_skvmControl.ResetConnectPinCode();
	}

	private void timer_Tick(object sender, EventArgs e)
	{
		Close();
		// Stopped after the first tick, so each start closes the page at most once.
		timerPinPage.Stop();
	}
}
