/*
 * Shows up to four network KVM clients in fixed slots and toggles an "Add PC" control depending on
 * whether a slot is free. Both SetClients methods hide all four slot views, then place each client
 * with a non-negative MultipleDisplaysPosition into the slot at that index. Each placed client is
 * set up through a local or remote method and counted. The count sets the list margin and decides
 * whether the enabled or the grayed Add PC button shows. Clicks on the enabled button are passed
 * on through AddPCClick.
 */
using DorreTia;
using DorreTia.Utility;
using VelbeBex.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
	public partial class NetworkKvmClientListView : UserControl
	{
		/// <summary>
		/// Raised on an Add PC button click with the original sender and event args; nothing is
		/// raised when no handler is attached.
		/// </summary>
		public EventHandler AddPCClick;

		/// <summary>
		/// The four item views from the markup; a client's MultipleDisplaysPosition indexes this
		/// array, so positions must be 0 to 3.
		/// </summary>
		private NetworkKvmClientListItemView[] _items;

		private Thickness _defaultClientListMargin;

		public NetworkKvmClientListView()
		{
			InitializeComponent();
			// Taken after InitializeComponent so the markup margin can be restored when fewer than
			// four clients are shown.
			_defaultClientListMargin = ClientListView.Margin;
			_items = new NetworkKvmClientListItemView[4] { Client1, Client2, Client3, Client4 };
			AddPCHintEnabled(DDMNetworkKVMSettings.isNetworkKVMHintShowed());
		}

		public void ShowSwitchPC(bool enabled)
		{
			NetworkKvmClientListItemView[] items = _items;
			foreach (NetworkKvmClientListItemView item in items)
			{
				item.ShowSwitchPC(enabled);
			}
		}

		/// <summary>
		/// With PxPmode 0 the slot's DataContext is cleared instead of being bound to the client,
		/// and the mode is also passed to SetClient for remote clients.
		/// </summary>
		public void SetClients_Single(List<SKvmStatusForUi.Client> clients, int PxPmode)
		{
			NetworkKvmClientListItemView[] items = _items;
			foreach (NetworkKvmClientListItemView item in items)
			{
				// Hiding every slot first makes slots filled by an earlier call disappear unless a
				// client claims them again.
				item.Visibility = Visibility.Hidden;
			}
			int index = 0;
			foreach (SKvmStatusForUi.Client client in clients)
			{
				if (index == 4 || index >= clients.Count)
				{
					break;
				}
				// Clients with a negative position are skipped and not counted. Example: positions
				// 0, 2 and -1 show slots 1 and 3, index ends at 2, the default margin is restored
				// and Add PC stays enabled.
				if (client.MultipleDisplaysPosition >= 0)
				{
					NetworkKvmClientListItemView clientItem = _items[client.MultipleDisplaysPosition];
					if (PxPmode == 0)
					{
						clientItem.ClientContextGrid.DataContext = null;
					}
					else
					{
						clientItem.ClientContextGrid.DataContext = client;
					}
					if (client.IsLocal)
					{
						clientItem.SetClient_Local_Single(client, client.MultipleDisplaysPosition);
						Logger.LogLine(LogLevel.INFO, "[SetClients_Single] Full window Local client.MultipleDisplaysPosition = " + client.MultipleDisplaysPosition);
					}
					else
					{
						clientItem.SetClient(client, client.MultipleDisplaysPosition, PxPmode);
						Logger.LogLine(LogLevel.INFO, "[SetClients_Single] Full window client.MultipleDisplaysPosition = " + client.MultipleDisplaysPosition);
					}
					clientItem.Visibility = Visibility.Visible;
					index++;
				}
			}
			// A full list of four gets a fixed 30-unit left margin in place of the markup margin.
			if (index == 4)
			{
				ClientListView.Margin = new Thickness(30.0, 0.0, 0.0, 0.0);
			}
			else
			{
				ClientListView.Margin = _defaultClientListMargin;
			}
			SetAddPCEnabled(index < 4);
		}

		/// <summary>
		/// Same flow as SetClients_Single, but the client is always bound as DataContext and the
		/// multiple-display setup methods are used.
		/// </summary>
		public void SetClients_Multiple(List<SKvmStatusForUi.Client> clients)
		{
			NetworkKvmClientListItemView[] items = _items;
			foreach (NetworkKvmClientListItemView item in items)
			{
				item.Visibility = Visibility.Hidden;
			}
			int index = 0;
			foreach (SKvmStatusForUi.Client client in clients)
			{
				if (index == 4 || index >= clients.Count)
				{
					break;
				}
				if (client.MultipleDisplaysPosition >= 0)
				{
					NetworkKvmClientListItemView clientItem = _items[client.MultipleDisplaysPosition];
					clientItem.ClientContextGrid.DataContext = client;
					if (client.IsLocal)
					{
						clientItem.SetClient_Local_Multiple(client, client.MultipleDisplaysPosition);
					}
					else
					{
						clientItem.SetClient_Multiple(client, client.MultipleDisplaysPosition);
					}
					clientItem.Visibility = Visibility.Visible;
					index++;
				}
			}
			if (index == 4)
			{
				ClientListView.Margin = new Thickness(30.0, 0.0, 0.0, 0.0);
			}
			else
			{
				ClientListView.Margin = _defaultClientListMargin;
			}
			SetAddPCEnabled(index < 4);
		}

		private void SetAddPCEnabled(bool enabled)
		{
			// Exactly one of the two buttons is visible at a time.
			AddPCButton.Visibility = ((!enabled) ? Visibility.Hidden : Visibility.Visible);
			AddPCGrayButton.Visibility = ((!enabled) ? Visibility.Visible : Visibility.Hidden);
			if (enabled)
			{
				// ClearValue drops the local brush, so the text falls back to its styled or
				// inherited foreground instead of a fixed colour.
				AddPCText.ClearValue(TextBlock.ForegroundProperty);
			}
			else
			{
				AddPCText.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
			}
		}

		private void AddPCHintEnabled(bool enable)
		{
		}

		public void SetDragEnabled(bool enabled)
		{
			NetworkKvmClientListItemView[] items = _items;
			foreach (NetworkKvmClientListItemView item in items)
			{
				item.AllowDrag = enabled;
			}
		}

		private void AddPCButton_Click(object sender, RoutedEventArgs e)
		{
			// Handlers run before the hint setting is checked and updated.
			AddPCClick?.Invoke(sender, e);
			if (DDMNetworkKVMSettings.isNetworkKVMHintShowed())
			{
				AddPCHintEnabled(enable: false);
				DDMNetworkKVMSettings.setNetworkKVMHintShowed(value: false);
			}
		}
	}
}
