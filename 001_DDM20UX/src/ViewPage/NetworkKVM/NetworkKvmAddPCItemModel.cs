/*
 * Holds one PC entry for the network KVM add-PC list: its name, cluster, online and cluster flags,
 * IP address and add status. Only Status raises PropertyChanged. A bound view therefore refreshes
 * when the status changes, but not when any other auto-property is reassigned.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    internal class NetworkKvmAddPCItemModel : INotifyPropertyChanged
    {
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the Status setter reports
        /// "Status" without passing it.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;
        public enum StatusType
        {
            Init,
            AddFailed,
            Added
        }

        public string Name { get; set; } = string.Empty;

        public string ClusterName { get; set; } = string.Empty;
        public bool IsSameMoniter { get; set; } = false;

        public bool IsOnline { get; set; } = true;

        public string ClinetId { get; set; }

        public bool InCluster { get; set; } = false;

        public IPAddress IpAddress { get; set; }

        private StatusType _status = StatusType.Init;

        public StatusType Status { get =>  _status;  set 
            {
                _status = value;
                NotifyPropertyChanged();
            }
        }
    }
}
