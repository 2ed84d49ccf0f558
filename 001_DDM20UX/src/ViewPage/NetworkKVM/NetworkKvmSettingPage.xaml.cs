using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

/// <summary>
/// The network KVM's settings window (opened from the network KVM page's "KVM settings"): its
/// clusters (NetworkKvmManageClusterPage).
/// </summary>
public partial class NetworkKvmSettingPage : UserControl
{
	/// <summary>The cluster name being edited is blank: the window's close (CloseUserControl) refuses it.</summary>
	public static bool IsNullOrWhiteSpace { get; set; }

	/// <summary>The cluster name being edited is another cluster's: the window's close refuses it.</summary>
	public static bool IsDuplicateClusterName { get; set; }

	/// <summary>tabIndex: the tab shown first; the page has one, the clusters.</summary>
	public NetworkKvmSettingPage(int tabIndex)
	{
		IsNullOrWhiteSpace = false;
		IsDuplicateClusterName = false;
		InitializeComponent();
	}

	/// <summary>A name being edited is kept only by Enter, so leaving drops it.</summary>
	private void Close_Click(object sender, RoutedEventArgs e)
	{
		Window.GetWindow(this)?.Close();
	}
}
