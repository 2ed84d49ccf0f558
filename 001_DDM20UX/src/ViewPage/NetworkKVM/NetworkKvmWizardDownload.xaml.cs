using DDM2._0_UX.DorreTia.Utility;
using DorreTia.Communication;
using DorreTia.Utility;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

public class NetworkKvmWizardDownload : UserControl, IComponentConnector
{
	public event EventHandler? BackClicked;

	public event EventHandler? NextClicked;

	public event EventHandler? FinishClicked;

	public event EventHandler? CancelClicked;

	private readonly NetworkKvmWizardBase _wizardBase;

	private ShowMsgDialog showMsgDialog = new ShowMsgDialog();

	[GeneratedCode("PresentationBuildTasks", "8.0.11.0")]
	[DebuggerNonUserCode]
	internal TextBlock SingleDisplayCheckItemText;

	[GeneratedCode("PresentationBuildTasks", "8.0.11.0")]
	[DebuggerNonUserCode]
	internal Button Next;

	[GeneratedCode("PresentationBuildTasks", "8.0.11.0")]
	[DebuggerNonUserCode]
	internal Button Finish;

	private bool _contentLoaded;

	public NetworkKvmWizardDownload(NetworkKvmWizardBase.onDelegateHandler dh)
	{
		_wizardBase = new NetworkKvmWizardBase(dh);
		InitializeComponent();
		if (new MISC().isMonitorSupportPBP2Split())
		{
			Next.Visibility = Visibility.Visible;
			Finish.Visibility = Visibility.Collapsed;
		}
		else
		{
			Next.Visibility = Visibility.Collapsed;
			Finish.Visibility = Visibility.Visible;
		}
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		_wizardBase.OnBaseLoaded(sender, e);
	}

	private void UserControl_Unloaded(object sender, RoutedEventArgs e)
	{
		showMsgDialog.CloseDialog();
		_wizardBase.OnBaseUnloaded(sender, e);
	}

	public void ShowSingleDisplayCheckItem(bool enabled)
	{
		SingleDisplayCheckItemText.Visibility = ((!enabled) ? Visibility.Collapsed : Visibility.Visible);
	}

	private async void DownloadWindowsButton_Click(object sender, RoutedEventArgs e)
	{
		string winDDMLink = "https://www.vendor.example/support/ddm";
		if (winDDMLink.Length > 0)
		{
			MISCLibrary.OpenPathbyExplorer(winDDMLink);
		}
		else
		{
			await showMsgDialog.ShowDialog("DownloadFail", "DownloadFailMsg", true, "", "");
		}
	}

	private async void DownloadMacButton_Click(object sender, RoutedEventArgs e)
	{
		string macDDMLink = "https://www.vendor.example/support/ddpm";
		if (macDDMLink.Length > 0)
		{
			MISCLibrary.OpenPathbyExplorer(macDDMLink);
		}
		else
		{
			await showMsgDialog.ShowDialog("DownloadFail", "DownloadFailMsg", true, "", "");
		}
	}

	private void DownloadUbuntuButton_Click(object sender, RoutedEventArgs e)
	{
		ShowNotImplementedError();
	}

	private void ShowNotImplementedError()
	{
		System.Windows.MessageBox.Show("Not Implemented");
	}

	private void BackButton_Click(object sender, RoutedEventArgs e)
	{
		this.BackClicked?.Invoke(this, e);
	}

	private void NextButton_Click(object sender, RoutedEventArgs e)
	{
		this.NextClicked?.Invoke(this, e);
	}

	private void CancelButton_Click(object sender, RoutedEventArgs e)
	{
		this.CancelClicked?.Invoke(this, e);
	}

	private void FinishButton_Click(object sender, RoutedEventArgs e)
	{
		this.FinishClicked?.Invoke(this, e);
	}

	[GeneratedCode("PresentationBuildTasks", "8.0.11.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri("/DDM;V2.3.2.23;component/viewpage/networkkvm/networkkvmwizarddownload.xaml", UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}
	}

	[GeneratedCode("PresentationBuildTasks", "8.0.11.0")]
	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			((NetworkKvmWizardDownload)target).Unloaded += UserControl_Unloaded;
			((NetworkKvmWizardDownload)target).Loaded += UserControl_Loaded;
			break;
		case 2:
			((System.Windows.Controls.Button)target).Click += DownloadWindowsButton_Click;
			break;
		case 3:
			((System.Windows.Controls.Button)target).Click += DownloadMacButton_Click;
			break;
		case 4:
			((System.Windows.Controls.Button)target).Click += DownloadUbuntuButton_Click;
			break;
		case 5:
			SingleDisplayCheckItemText = (TextBlock)target;
			break;
		case 6:
			((System.Windows.Controls.Button)target).Click += CancelButton_Click;
			break;
		case 7:
			((System.Windows.Controls.Button)target).Click += BackButton_Click;
			break;
		case 8:
			Next = (Button)target;
			Next.Click += NextButton_Click;
			break;
		case 9:
			Finish = (Button)target;
			Finish.Click += FinishButton_Click;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}
}
