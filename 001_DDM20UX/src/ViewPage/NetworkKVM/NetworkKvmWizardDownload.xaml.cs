/*
 * A wizard step offering companion software downloads, with Back, Next, Finish and Cancel raised
 * as events for the hosting wizard. It owns a NetworkKvmWizardBase and forwards Loaded and
 * Unloaded to it, so online notifications reach the handler passed in. PBP2 split support decides
 * whether this step offers Next or Finish.
 */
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

public partial class NetworkKvmWizardDownload : UserControl
{
	public event EventHandler? BackClicked;

	public event EventHandler? NextClicked;

	public event EventHandler? FinishClicked;

	public event EventHandler? CancelClicked;

	private readonly NetworkKvmWizardBase _wizardBase;

	private ShowMsgDialog showMsgDialog = new ShowMsgDialog();

	public NetworkKvmWizardDownload(NetworkKvmWizardBase.onDelegateHandler dh)
	{
		_wizardBase = new NetworkKvmWizardBase(dh);
		InitializeComponent();
		// When the monitor supports PBP2 split, a later wizard step follows, so Next replaces
		// Finish.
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
		// Any open message dialog is closed before the status subscription is dropped.
		showMsgDialog.CloseDialog();
		_wizardBase.OnBaseUnloaded(sender, e);
	}

	public void ShowSingleDisplayCheckItem(bool enabled)
	{
		// Passing false collapses the item; true shows it.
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
		// The Ubuntu button only shows this message box.
		System.Windows.MessageBox.Show("Not Implemented");
	}

	private void BackButton_Click(object sender, RoutedEventArgs e)
	{
		// Each button event is raised with this control as sender; with no subscriber, nothing
		// happens.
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
}
