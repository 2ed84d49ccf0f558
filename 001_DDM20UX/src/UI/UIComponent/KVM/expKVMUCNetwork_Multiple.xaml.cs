/*
 * Shows up to four connected computers as tiles in their multiple-display positions, hides the
 * rest, and lays out the visible tiles for two, three or four clients. It also offers a swap
 * button when exactly two computers are connected and shows this machine's address text. Loading
 * the control assigns each tile its fixed position index, subscribes to the shared SKvmControl
 * status event and fills the address text. Each status update is marshalled onto the UI
 * dispatcher, which rebuilds the tiles through SetClients and refreshes the address. SetClients
 * records the two client ids that the swap button later passes to SKvmControl.Swap.
 */
using DorreTia.Communication;
using DDM2._0_UX.UI.UIComponent.NetworkKVM;
using DorreTia.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.Concurrent;
using VelbeBex.Utils;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    public partial class expKVMUCNetwork_Multiple : UserControl
    {
        internal delegate object onDelegateHandler(MessageObject mo);
        internal event onDelegateHandler onDelegate;

        private bool blockHandlers = false;

        /// <summary>
        /// Array order sets the position mapping: index 0 is Item1 through index 3 is Item4, so a
        /// client's MultipleDisplaysPosition selects its tile directly.
        /// </summary>
        private NetworkKvmMultipleDisplaysItemView[] _items;
        /// <summary>
        /// Filled only when exactly two clients are reported, in list order, and read by the swap
        /// button.
        /// </summary>
        private string[] clientID = new string[2];

        private SKvmControl _skvmControl;
        public expKVMUCNetwork_Multiple()
        {
            InitializeComponent();
            _items = new[]
            {
            Item1,
            Item2, 
            Item3,
            Item4,
            };

            _skvmControl = SKvmControl.GetInstance();
            Unloaded += (s, e) => _skvmControl.StatusUpdated -= SKvm_StatusUpdated;
        }
        private void onLoaded(object sender, RoutedEventArgs e)
        {    

            blockHandlers = false;

            //initial Multiple Displays screen location(index)
            //screen location(index) is zero base. 
            //ex screem1 is 0

            int i = 0;
            // Gives tiles the zero-based positions 0 to 3 in array order, matching the indexes
            // SetClients uses.
            foreach (NetworkKvmMultipleDisplaysItemView item in _items)
            {
                item.Position = i;
                i++;
            }

            _skvmControl.StatusUpdated += SKvm_StatusUpdated;
            _skvmControl.UpdateUI();

            LocalIPAddress_textblock();

        }
        private void SKvm_StatusUpdated(object sender, SKvmStatusForUi status)
        {
            // BeginInvoke queues the update to run later on the UI thread, so the tile and text
            // controls are only touched there.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    SetClients(status.Clients);
                    LocalIPAddress_textblock();
                })
            );
        }
        public void SetClients(List<SKvmStatusForUi.Client> clients)
        {
            // Hiding every tile first means only clients placed below become visible, and tiles
            // left over from a previous update disappear.
            foreach (NetworkKvmMultipleDisplaysItemView item in _items)
                item.Visibility = Visibility.Hidden;

            Item1.ClientAmount = clients.Count;
            Item2.ClientAmount = clients.Count;
            Item3.ClientAmount = clients.Count;
            Item4.ClientAmount = clients.Count;
            Item1.Expander = true;
            Item2.Expander = true;
            Item3.Expander = true;
            Item4.Expander = true;

            int i = 0;
            foreach (var c in clients)
            {
                int position = c.MultipleDisplaysPosition;

                // Clients whose position fails this check get no tile and do not count toward
                // clientID; only positions that pass are used to index _items.
                if (!CommonUtils.IsValidPosition(position))
                    continue;

                var item = _items[position];
                item.SetClient(c);
                item.Visibility = Visibility.Visible;

                // The counter i advances only for clients with an accepted position, so clientID
                // holds at most the first two such ids.
                if(clients.Count == 2)
                {
                    clientID[i] = c.Id;
                    i++;
                }
            }
            // Restores the two-client layout first, and the three- or four-client branches then
            // override it. For example, four clients give every tile a width of 140, with Item2 to
            // Item4 offset by 10. With zero or one client, the button is hidden and the text
            // keeps its previous visibility.
            ResetItemWidthMargin();

            if(clients.Count == 2)
            {                
                btnSwapScreen.Visibility = Visibility.Visible;
                expKVMNetworkMultipleText.Visibility = Visibility.Hidden;
            }
            else if (clients.Count == 3)
            {
                Set3ItemWidthMargin();
                btnSwapScreen.Visibility = Visibility.Hidden;
                expKVMNetworkMultipleText.Visibility = Visibility.Visible;
            }
            else if (clients.Count > 3)
            {
                Set4ItemWidthMargin();
                btnSwapScreen.Visibility = Visibility.Hidden;
                expKVMNetworkMultipleText.Visibility = Visibility.Visible;
            }
            else
            {
                btnSwapScreen.Visibility = Visibility.Hidden;
            }
        }      

        private void ResetItemWidthMargin()
        {    
            Item1.Width = 192;
            Item2.Width = 192;
            Item2.Margin = new Thickness(30, 0, 0, 0);
        }

        private void Set3ItemWidthMargin()
        {
            Item1.Width = 192;
            Item2.Width = 192;
            Item3.Width = 192;
            Item2.Margin = new Thickness(10, 0, 0, 0);
            Item3.Margin = new Thickness(10, 0, 0, 0);
        }

        private void Set4ItemWidthMargin()
        {
            Item1.Width = 140;
            Item2.Width = 140;
            Item3.Width = 140;
            Item4.Width = 140;
            Item2.Margin = new Thickness(10, 0, 0, 0);
            Item3.Margin = new Thickness(10, 0, 0, 0);
            Item4.Margin = new Thickness(10, 0, 0, 0);
        }

        private void btnSwapScreen_Click(object sender, RoutedEventArgs e)
        {
            // Uses the ids recorded by the most recent update that reported exactly two clients.
            _skvmControl.Swap(clientID[0], clientID[1]);
        }

        private void LocalIPAddress_textblock()
        {
            // The address is written only when the enable check is true and the disable check is
            // false. The box is hidden only when the enable check is false; if both checks are
            // true, nothing changes.
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    this.expIPBorder.Visibility = Visibility.Visible;
                    this.Setup_IPAddress.Visibility = Visibility.Visible;
                    string localIP = GetLocalIPAddress();
                    if (localIP != null)
                    {
                        string IP_text = LanguageLibrary.FindResourceString("KVMPageMainNetwork5");
                        if (IP_text != null)
                        {
                            // Puts the address in place of the "xxx" placeholder in the localized
                            // string.
                            IP_text = IP_text.Replace("xxx", localIP);
                            this.Setup_IPAddress.Text = IP_text;
                        }
                    }
                    else
                    { /*There should be a text display "NO Network"*/

                        string IP_null_text = LanguageLibrary.FindResourceString("KVMPageMainNetwork6");
                        if (IP_null_text != null)
                        {
                            this.Setup_IPAddress.Text = IP_null_text;
                        }
                    }
                }
            }
            else
            {
                //If networkKVM was disable, hide POS IP block
                this.expIPBorder.Visibility = Visibility.Collapsed;
                this.Setup_IPAddress.Visibility = Visibility.Collapsed;
            }
        }

        public static string GetLocalIPAddress()
        {
            var list = NetworkUtils.GetInstance().GetAvailableNetworks();
            // With no available network this returns null, which makes the caller show the
            // no-network text. Otherwise it returns the SKvm local client address as a string, or
            // null if that lookup yields none.
            if(list.Count > 0 )
            {
                var nif = SKvmControl.GetInstance().GetLocalClientIP();
                return nif?.ToString();
            }
            else
            {
                return null;
            }
        }
    }



}
