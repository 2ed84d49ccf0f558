using System.Collections.Generic;
using System.Net;

namespace VelbeBex.Common
{
    /// <summary>
    /// The answers to one scan, kept under the scan's tag; a client that answers twice is listed
    /// once, with its latest answer.
    /// </summary>
    public class DiscoveryReport
    {
        public class Item
        {
            public string ClientId;
            public string ClientName;
            public string ClusterId;
            public string ClusterName;
            public IPAddress IpAddress;
            public bool IsOnline;
            public bool IsSameMoniter;
        }

        private readonly List<Item> _items = new();

        public string Tag { get; }

        public DiscoveryReport(string tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// A copy, so it can be read while answers still come in.
        /// </summary>
        public List<Item> Items
        {
            get
            {
                lock (_items)
                {
                    return new List<Item>(_items);
                }
            }
        }

        public void Add(Item item)
        {
            lock (_items)
            {
                _items.RemoveAll(i => i.ClientId == item.ClientId);
                _items.Add(item);
            }
        }
    }
}
