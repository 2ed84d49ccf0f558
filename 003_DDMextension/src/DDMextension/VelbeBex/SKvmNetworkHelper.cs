/*
 * Tracks the machine's available networks through the NetworkChange events. NetworkChanged is
 * raised with the first network in the list, or null when the list is empty, and availability
 * changes are passed through as NetworkAvailabilityChanged. Register fetches the list, raises
 * NetworkChanged once, and then subscribes; Unregister unsubscribes and empties the list. Both
 * check _isRegistered under _lock, so calling either one twice in a row does nothing the second
 * time. Every handler runs under the same lock, so event subscribers are called while it is held.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using DorreTia;

namespace DDMextension.VelbeBex
{
    using global::VelbeBex;
    using global::VelbeBex.Utils;

    internal class SKvmNetworkHelper
    {
        private bool _isRegistered;
        private List<NetworkItem> _networks;

        public event EventHandler<NetworkItem> NetworkChanged;
        public event EventHandler<NetworkAvailabilityEventArgs> NetworkAvailabilityChanged;

        /// <summary>
        /// The delegates are created once and kept in fields, so Unregister removes the exact
        /// instances that Register added.
        /// </summary>
        private NetworkAddressChangedEventHandler _networkAddressChangedEventHandler;
        private NetworkAvailabilityChangedEventHandler _networkAvailabilityChangedEventHandler;

        private object _lock = new object();

        public SKvmNetworkHelper()
        {
            _isRegistered = false;
            _networks = new List<NetworkItem>();

            _networkAddressChangedEventHandler = (sender, arg) =>
            {
                this.OnNetworkChanged(sender, arg);
            };

            _networkAvailabilityChangedEventHandler = (sender, arg) =>
            {
                this.OnAvailabilityChanged(sender, arg);
            };
        }

        public void Register()
        {
            try
            {
                lock (_lock)
                {
                    if (_isRegistered)
                        return;

                    // The list is loaded, and NetworkChanged raised, before subscribing. Listeners
                    // therefore see the current state immediately, and address events are compared
                    // against a filled list.
                    UpdateNetwork();
                    NetworkChange.NetworkAddressChanged += _networkAddressChangedEventHandler;
                    NetworkChange.NetworkAvailabilityChanged += _networkAvailabilityChangedEventHandler;
                    _isRegistered = true;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine("[SKVM] Register network address changed failed exception=$" + e.Message, LogLevel.DEBUG);
            }
        }

        public void Unregister()
        {
            try
            {
                lock (_lock)
                {
                    if (!_isRegistered)
                        return;

                    NetworkChange.NetworkAvailabilityChanged -= _networkAvailabilityChangedEventHandler;
                    NetworkChange.NetworkAddressChanged -= _networkAddressChangedEventHandler;
                    // Emptying the list means the next Register starts again from a fresh fetch.
                    _networks?.Clear();
                    _isRegistered = false;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine("[SKVM] Unregister network address changed failed exception=$" + e.Message, LogLevel.DEBUG);
            }
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            try
            {
                lock (_lock)
                {
                    // An address event refreshes the list only when CheckNetworkChange reports a
                    // difference from the cached list, so repeated events with no real change do
                    // not raise NetworkChanged.
                    if (NetworkUtils.GetInstance().CheckNetworkChange(_networks))
                    {
                        Logger.LogLine(LogLevel.ERROR, "[SKVM] SKvmSysEventHandlers NetworkAddressChanged");
                        UpdateNetwork();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine("[SKVM] Check network address changed failed exception=$" + ex.Message, LogLevel.DEBUG);
            }
        }

        /// <summary>
        /// Callers hold _lock, so the list replacement and the event raise cannot interleave with
        /// another handler.
        /// </summary>
        private void UpdateNetwork()
        {
            _networks = NetworkUtils.GetInstance().GetAvailableNetworks();
            // An empty list gives listeners null rather than an item; otherwise they get the first
            // item returned by GetAvailableNetworks.
            if (_networks.Count == 0)
            {
                NetworkChanged?.Invoke(this, null);
            }
            else
            {
                NetworkChanged?.Invoke(this, _networks[0]);
            }
        }

        private void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            try
            {
                lock (_lock)
                {
                    Logger.LogLine(LogLevel.ERROR, "[SKVM] SKvmSysEventHandlers NetworkAvailabilityChanged " + e.IsAvailable);
                    // Availability is forwarded on every event, with no comparison against earlier
                    // state.
                    NetworkAvailabilityChanged?.Invoke(this, e);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine("[SKVM] Check network availability changed failed exception=$" + ex.Message, LogLevel.DEBUG);
            }
        }
    }
}
