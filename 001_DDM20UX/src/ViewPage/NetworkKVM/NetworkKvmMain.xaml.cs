using System;
using System.Windows;
using System.Windows.Controls;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DorreTia.Utility;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

/// <summary>
/// The network KVM's main page: the PCs of the cluster (NetworkKvmClientListView, its "add PC"
/// opening the add-PC page) over the monitor's layout, the PbP windows of a single display
/// (NetworkKvmSingleDisplayLayout) or the displays of PCs each with its own monitor
/// (NetworkKvmMultipleDisplaysLayout), both drawn from SKvmControl's status; and the links to the
/// setup wizard, the USB KVM, the KVM settings and, with multiple displays, the screens'
/// arrangement (RepositionScreen).
/// </summary>
public partial class NetworkKvmMain : UserControl
{
	public event EventHandler? SetupWizardLinkClicked;

	public event EventHandler? UsbKvmModeSelected;

	public event EventHandler? KVMSettingLinkClicked;

	private readonly SKvmControl _skvmControl = SKvmControl.GetInstance();

	/// <summary>The setup the page shows while the cluster has none.</summary>
	private SKvmSetup _setup = SKvmSetup.Undetermined;

	public NetworkKvmMain()
	{
		InitializeComponent();
		ClientList.AddPCClick += (s, e) => ShowAddPC();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		_skvmControl.StatusUpdated += SKvm_StatusUpdated;
		_skvmControl.UpdateUI();
	}

	private void UserControl_Unloaded(object sender, RoutedEventArgs e)
	{
		_skvmControl.StatusUpdated -= SKvm_StatusUpdated;
	}

	/// <summary>The cluster's setup, or the one the page was switched to while the cluster has none.</summary>
	public SKvmSetup GetSetup()
	{
		SKvmSetup setup = _skvmControl.GetSetup();
		return setup == SKvmSetup.Undetermined ? _setup : setup;
	}

	public void SwitchToSingleDisplay() => Switch(SKvmSetup.SingleDisplay);

	public void SwitchToMultipleDisplays() => Switch(SKvmSetup.MultipleDisplays);

	/// <summary>Shows the setup's layout and keeps it as the last setup (NetworkKvmSetting).</summary>
	private void Switch(SKvmSetup setup)
	{
		_setup = setup;
		DDMNetworkKVMSettings.setSetupType(setup == SKvmSetup.MultipleDisplays ? 2 : 1);
		Dispatcher.Invoke(() => ShowSetup(setup));
		_skvmControl.UpdateUI();
	}

	private void ShowSetup(SKvmSetup setup)
	{
		bool multiple = setup == SKvmSetup.MultipleDisplays;
		SingleDisplayLayout.Visibility = multiple ? Visibility.Collapsed : Visibility.Visible;
		MultipleDisplaysLayout.Visibility = multiple ? Visibility.Visible : Visibility.Collapsed;
		RepositionScreenButton.Visibility = MultipleDisplaysLayout.Visibility;
		ClientList.SetDragEnabled(!multiple);
	}

	private void SKvm_StatusUpdated(object? sender, SKvmStatusForUi status)
	{
		Dispatcher.BeginInvoke(() =>
		{
			SKvmSetup setup = status.Setup == SKvmSetup.Undetermined ? _setup : status.Setup;
			ShowSetup(setup);
			if (setup == SKvmSetup.MultipleDisplays)
			{
				ClientList.SetClients_Multiple(status.Clients);
				MultipleDisplaysLayout.SetClients(status.Clients);
				return;
			}
			int mode = Math.Max(status.PxPMode, 0);
			ClientList.SetClients_Single(status.Clients, mode);
			SingleDisplayLayout.SetPxPLayout((InputSelectStructure.PxPModeNames)mode, status.MonitorRotation);
			if (mode == 0)
				SingleDisplayLayout.SetFullClients(status.Clients);
			else
				SingleDisplayLayout.SetClients(status.Clients);
		});
	}

	/// <summary>An add-PC page that has started looking for PCs.</summary>
	public NetworkKvmAddPCPage GetAddpcPageWithScan()
	{
		NetworkKvmAddPCPage page = new NetworkKvmAddPCPage();
		page.StartScan();
		return page;
	}

	public void ShowAddPC() => ShowAddPC(GetAddpcPageWithScan(), false);

	/// <summary>
	/// Shows the add-PC page in its window over the main menu; in the wizard its Next runs next
	/// (with the window left open: the wizard follows its closing).
	/// </summary>
	public void ShowAddPC(NetworkKvmAddPCPage page, bool wizard, Action? next = null)
	{
		Dispatcher.Invoke(() =>
		{
			page.SetWizard(wizard, next);
			CustomWindow window = (CustomWindow)MISC.InitCustomWindowForShowDialog("NetworkKvmAddPCPage");
			window.PageContent = page;
			window.Closed += (s, e) => _skvmControl.UpdateUI();
			window.Show();
		});
	}

	private void SetupWizardLink_Click(object sender, RoutedEventArgs e) => SetupWizardLinkClicked?.Invoke(this, e);

	private void UsbKvmMode_Click(object sender, RoutedEventArgs e) => UsbKvmModeSelected?.Invoke(this, e);

	private void KVMSettingLink_Click(object sender, RoutedEventArgs e) => KVMSettingLinkClicked?.Invoke(this, e);

	/// <summary>The screens' arrangement, in its window over the main menu (MISC.CustomWindowRepositionScreenForShowDialog).</summary>
	private void RepositionScreen_Click(object sender, RoutedEventArgs e)
	{
		MISC.CustomWindowRepositionScreenForShowDialog("NetworkKvmRepositionScreenPage").ShowDialog();
	}
}
