using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DDM2._0_UX.UI.UIComponent.NetworkKVM;
using DorreTia.Utility;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

/// <summary>
/// The clusters this PC was in (SKvmControl.RecentClusterManager), the latest on top: each one's
/// name (Enter renames it, refused when blank or another cluster's), auto connect and content
/// transfer (offered when every PC of the cluster has the feature) and a delete.
/// </summary>
public partial class NetworkKvmManageClusterPage : UserControl
{
	private IDisplayRecentClusterManager? Manager => SKvmControl.GetInstance()?.RecentClusterManager;

	public NetworkKvmManageClusterPage()
	{
		InitializeComponent();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		Show();
	}

	private void Show()
	{
		ClusterPanel.Children.Clear();
		List<SkvmRecentCluster> clusters = Manager?.RecClusterGetRecentCluster() ?? new List<SkvmRecentCluster>();
		NoClusterText.Visibility = clusters.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
		foreach (SkvmRecentCluster cluster in clusters)
		{
			var model = new NetworkKvmManageClusterViewModel
			{
				ClusterId = cluster.ClusterId,
				ClusterName = cluster.ClusterName,
				EditingClusterName = cluster.ClusterName,
				IsTop = cluster == clusters[0],
				AutoConnect = cluster.AutoConnect,
				AutoConnectFeature = cluster.RecentClusterClients.All(c => c.AutoConnectFeature),
				AllowContentCluster = cluster.ContentTransfer,
				AllowContentClusterFeature = cluster.RecentClusterClients.All(c => c.ContentTransferFeature),
			};
			model.BackgroundColor = model.IsTop ? SystemColors.HighlightBrush : Brushes.Transparent;
			ClusterPanel.Children.Add(Row(model));
		}
	}

	private FrameworkElement Row(NetworkKvmManageClusterViewModel model)
	{
		var name = new ClusterNameTextBox { ClusterName = model.ClusterName };
		name.ClusterNameChanged += (s, text) =>
		{
			model.EditingClusterName = text;
			model.IsEditing = text != model.ClusterName;
			model.Error = CheckName(model);
			name.ClusterNameError = model.Error;
		};
		name.ClusterNameEntered += (s, e) =>
		{
			if (model.IsEditing && string.IsNullOrEmpty(model.Error))
			{
				Manager?.RecClusterSetClusterName(model.EditingClusterName.Trim(), model.ClusterId);
				model.ClusterName = model.EditingClusterName.Trim();
				model.IsEditing = false;
				Manager?.RecClusterUpdateUI();
			}
		};

		var autoConnect = Toggle(model.AutoConnect, model.AutoConnectFeature, on => Manager?.RecClusterSetAutoConnectEnabled(on, model.ClusterId));
		var content = Toggle(model.AllowContentCluster, model.AllowContentClusterFeature, on => Manager?.RecClusterSetContentTransferEnabled(on, model.ClusterId));
		var delete = new Button { Content = LanguageLibrary.FindResourceString("Delete"), HorizontalAlignment = HorizontalAlignment.Left };
		delete.Click += (s, e) =>
		{
			Manager?.RecClusterRemoveClusterWithId(model.ClusterId);
			Show();
		};

		var row = new StackPanel { Margin = new Thickness(0, 4, 0, 4) };
		row.Children.Add(name);
		row.Children.Add(Labelled("NetworkKvmManageClusterAutoConnect", autoConnect));
		row.Children.Add(Labelled("NetworkKvmManageClusterContentTransfer", content));
		row.Children.Add(delete);
		return new Border { Background = model.BackgroundColor, Padding = new Thickness(8), Child = row };
	}

	/// <summary>The error key of the name being edited, empty when it may be kept; the settings page's close reads the same.</summary>
	private string CheckName(NetworkKvmManageClusterViewModel model)
	{
		string name = model.EditingClusterName?.Trim() ?? string.Empty;
		NetworkKvmSettingPage.IsNullOrWhiteSpace = name.Length == 0;
		NetworkKvmSettingPage.IsDuplicateClusterName = model.IsEditing && Manager?.RecClusterGetRecentCluster()
			.Any(c => c.ClusterId != model.ClusterId && string.Equals(c.ClusterName, name, System.StringComparison.OrdinalIgnoreCase)) == true;
		return NetworkKvmSettingPage.IsNullOrWhiteSpace ? LanguageLibrary.FindResourceString("NetworkKvmManageClusterEmptyNameError")
			: NetworkKvmSettingPage.IsDuplicateClusterName ? LanguageLibrary.FindResourceString("NetworkKvmManageClusterDuplicateNameError")
			: string.Empty;
	}

	private static NetworkKvmToggleSwitch Toggle(bool on, bool feature, System.Action<bool> save)
	{
		var toggle = new NetworkKvmToggleSwitch { IsEnabled = feature };
		toggle.SetToggle(on);
		toggle.OnClick += () => { save(true); toggle.SetToggle(true); };
		toggle.OffClick += () => { save(false); toggle.SetToggle(false); };
		return toggle;
	}

	private static FrameworkElement Labelled(string key, FrameworkElement control)
	{
		var panel = new StackPanel { Orientation = Orientation.Horizontal };
		panel.Children.Add(new TextBlock { Text = LanguageLibrary.FindResourceString(key), Width = 200, VerticalAlignment = VerticalAlignment.Center });
		panel.Children.Add(control);
		return panel;
	}
}
