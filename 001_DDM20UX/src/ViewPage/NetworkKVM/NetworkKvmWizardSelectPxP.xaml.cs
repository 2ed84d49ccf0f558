using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorreTia;
using DorreTia.Utility;
using DDMextension.VelbeBex;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

/// <summary>
/// The network KVM wizard's step that picks the monitor's PbP layout for the PCs sharing it:
/// full screen and the PbP layouts the monitor supports. Next sets the layout picked when it
/// differs from the monitor's and tells the host whether it changed.
/// </summary>
public partial class NetworkKvmWizardSelectPxP : UserControl
{
	public event EventHandler? BackClicked;

	public event EventHandler? CancelClicked;

	public event EventHandler<bool>? NextClicked;

	private readonly NetworkKvmWizardBase _wizardBase;

	public NetworkKvmWizardSelectPxP(NetworkKvmWizardBase.onDelegateHandler dh)
	{
		_wizardBase = new NetworkKvmWizardBase(dh);
		InitializeComponent();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		var modes = new[] { 0 }.Concat(KvmAPI.GetPIPPBPSupportMode().Where(mode => mode >= 0x23))
			.Where(InputSelectStructure.PIPPBPMode.ContainsKey).Select(mode => InputSelectStructure.PIPPBPMode[mode]).ToList();
		PxPListView.ItemsSource = modes;
		PxPListView.SelectedItem = modes.FirstOrDefault(m => m.mode == DDMSKvmSystemManager.GetInstance().PbpLayout);
		_wizardBase.OnBaseLoaded(sender, e);
	}

	private void UserControl_Unloaded(object sender, RoutedEventArgs e)
	{
		_wizardBase.OnBaseUnloaded(sender, e);
	}

	private void BackButton_Click(object sender, RoutedEventArgs e)
	{
		BackClicked?.Invoke(this, e);
	}

	private void CancelButton_Click(object sender, RoutedEventArgs e)
	{
		CancelClicked?.Invoke(this, e);
	}

	private void NextButton_Click(object sender, RoutedEventArgs e)
	{
		bool changed = false;
		if (PxPListView.SelectedItem is PIPPBPStructure picked && picked.mode != DDMSKvmSystemManager.GetInstance().PbpLayout)
		{
			Logger.LogLine(LogLevel.Info, $"[NetworkKvmWizardSelectPxP] PbP layout 0x{picked.mode:X2}");
			DDMSKvmSystemManager.GetInstance().SetPipPbpMode(picked.mode);
			changed = true;
		}
		NextClicked?.Invoke(this, changed);
	}
}
