using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent.NetworkKVM;
using DDM2._0_UX.UIComponent;
using DDMExtension.DDMHandler;
using DDMextension.VelbeBex;
using DorreTia;
using DorreTia.UISetting;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

/// <summary>
/// The PCs running the network KVM that a scan of the network finds (on the network chosen with
/// ChangeNetworkAdapterDialog), to add to this PC's cluster: the ones picked, or all of them, or
/// one by its IP address (IpInputDialog). A PC that asks for its PIN gets the PIN page over this
/// page's window. In the wizard Next hands on to the wizard.
/// </summary>
public partial class NetworkKvmAddPCPage : Page
{
	private readonly ObservableCollection<NetworkKvmAddPCItemModel> _items = new();
	private readonly SKvmConnectHelper _connectHelper = new();
	private CancellationTokenSource? _scan;
	private Action? _next;

	public NetworkKvmAddPCPage()
	{
		InitializeComponent();
		PCListView.ItemsSource = _items;
		Search.SearchTextChanged += (s, text) => PCListView.Items.Filter = item => text.Length == 0
			|| item is NetworkKvmAddPCItemModel pc && (pc.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || pc.IpAddress?.ToString().Contains(text) == true);
	}

	/// <summary>In the wizard Next runs next; out of it the page only adds PCs.</summary>
	public void SetWizard(bool wizard, Action? next)
	{
		_next = next;
		NextButton.Visibility = wizard ? Visibility.Visible : Visibility.Collapsed;
	}

	/// <summary>Forgets the PCs found and looks for them again.</summary>
	public void StartScan()
	{
		_scan?.Cancel();
		_scan = new CancellationTokenSource();
		_items.Clear();
		var ct = _scan.Token;
		string interfaceId = ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(DDMExtension.Utility.MISCEX.GetMonitorInfo())?.ScanInterfaceId;
		Task.Run(async () =>
		{
			try
			{
				var report = await SKvmControl.GetInstance().Scan(string.IsNullOrEmpty(interfaceId) ? null : interfaceId, found => Found(found, ct), ct);
				if (report != null)
					Found(report, ct);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				Logger.LogLine(LogLevel.ERROR, "[NetworkKvmAddPCPage] scan failed: " + ex.Message);
			}
		});
	}

	/// <summary>Lists each PC of the report not listed yet.</summary>
	private void Found(DiscoveryReport report, CancellationToken ct)
	{
		Dispatcher.BeginInvoke(() =>
		{
			if (ct.IsCancellationRequested)
				return;
			foreach (var pc in report.Items.Where(pc => _items.All(item => item.ClinetId != pc.ClientId)))
			{
				_items.Add(new NetworkKvmAddPCItemModel
				{
					Name = pc.ClientName ?? string.Empty,
					ClusterName = pc.ClusterName ?? string.Empty,
					IsSameMoniter = pc.IsSameMoniter,
					IsOnline = pc.IsOnline,
					ClinetId = pc.ClientId,
					InCluster = !string.IsNullOrEmpty(pc.ClusterId),
					IpAddress = pc.IpAddress,
				});
			}
		});
	}

	/// <summary>True when PCs were found and every one shares this PC's monitor (a single display's PbP).</summary>
	public bool isAllSameMoniter()
	{
		return Dispatcher.Invoke(() => _items.Count > 0 && _items.All(item => item.IsSameMoniter));
	}

	/// <summary>Adds every PC found.</summary>
	public void connectAll()
	{
		Connect(Dispatcher.Invoke(() => _items.ToList()));
	}

	/// <summary>
	/// Connects to each PC in turn, off the UI thread: a PC sharing this monitor joins as a single
	/// display, the others in the cluster's setup. A PC that asks for its PIN gets the PIN page.
	/// </summary>
	private void Connect(List<NetworkKvmAddPCItemModel> pcs)
	{
		Task.Run(() =>
		{
			foreach (var pc in pcs.Where(pc => pc.Status != NetworkKvmAddPCItemModel.StatusType.Added && pc.IpAddress != null))
			{
				var result = _connectHelper.ConnectIP(pc.IpAddress, pc.IsSameMoniter ? SKvmSetup.SingleDisplay : SKvmSetup.KeepCurrentHostMode);
				if (result == SKvmConnectHelper.ConnectResult.NeedEnterPin)
					Dispatcher.Invoke(() => EnterPin(pc));
				else
					pc.Status = result == SKvmConnectHelper.ConnectResult.Success || result == SKvmConnectHelper.ConnectResult.AlreadyConnected
						? NetworkKvmAddPCItemModel.StatusType.Added : NetworkKvmAddPCItemModel.StatusType.AddFailed;
			}
		});
	}

	/// <summary>The PIN page hides this page's window while it is open.</summary>
	private void EnterPin(NetworkKvmAddPCItemModel pc)
	{
		Window owner = Window.GetWindow(this);
		CustomWindow window = (CustomWindow)MISC.InitCustomWindowForShowDialog("NetworkKvmEnterPinPage2");
		window.Closed += (s, e) => owner?.Show();
		NetworkKvmEnterPinPage page = new NetworkKvmEnterPinPage(window) { IpToConnect = pc.IpAddress };
		page.Connected += (s, e) => pc.Status = NetworkKvmAddPCItemModel.StatusType.Added;
		window.PageContent = page;
		window.Show();
	}

	private void Add_Click(object sender, RoutedEventArgs e)
	{
		Connect(PCListView.SelectedItems.Cast<NetworkKvmAddPCItemModel>().ToList());
	}

	private void Next_Click(object sender, RoutedEventArgs e)
	{
		_next?.Invoke();
	}

	private void Rescan_Click(object sender, RoutedEventArgs e)
	{
		StartScan();
	}

	/// <summary>The network to look on; a new choice looks again.</summary>
	private void ChangeAdapter_Click(object sender, RoutedEventArgs e)
	{
		var dialog = new ChangeNetworkAdapterDialog { Owner = Window.GetWindow(this) };
		if (dialog.ShowDialog() == true)
			StartScan();
	}

	/// <summary>
	/// Owned by the main menu, as this page's window is: the PIN page it may open hides the
	/// dialog's owner while it is open.
	/// </summary>
	private void AddByIp_Click(object sender, RoutedEventArgs e)
	{
		Window window = Window.GetWindow(this);
		new IpInputDialog { Owner = window?.Owner ?? window }.ShowDialog();
	}

	private void Close_Click(object sender, RoutedEventArgs e)
	{
		Window.GetWindow(this)?.Close();
	}

	private void Page_Unloaded(object sender, RoutedEventArgs e)
	{
		_scan?.Cancel();
	}
}
