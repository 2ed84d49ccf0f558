using System;
using System.Collections.Generic;
using VelbeBex.Common;
// ReSharper disable InconsistentNaming

namespace App.Connection
{
    /// <summary>
    /// Collect report of every client that has responsed to LAN ping
    /// </summary>
    internal class DiscoveryReportStore
    {
        /// the first key is reportTag, second value is the report
        private readonly Dictionary<string, DiscoveryReport> _reportDict = new();

        public Dictionary<string, DiscoveryReportHandler> DicScanResultHandler { get; set; }

        private object _reportLock = new();

        /// <summary>
        /// create a new report
        /// </summary>
        /// <returns></returns>
        public string CreateReport()
        {
            lock (_reportLock)
            {
                DicScanResultHandler ??= new Dictionary<string, DiscoveryReportHandler>();
                string tag;
                do
                {
                    tag = Guid.NewGuid().ToString();
                } while (_reportDict.ContainsKey(tag));

                var report = new DiscoveryReport(tag);
                _reportDict.Add(tag, report);
                return tag;
            }
        }

        /// <summary>
        /// add a record to report
        /// </summary>
        /// <param name="t"></param>
        /// <param name="r"></param>
        public void AddReportItem(string t, DiscoveryReport.Item r)
        {
            lock (_reportLock)
            {
                if (_reportDict.TryGetValue(t, out var report)) report.Add(r);
                if (DicScanResultHandler != null && DicScanResultHandler.TryGetValue(t, out var handler))
                    handler?.Invoke(report);
            }
        }

        /// <summary>
        /// return a report
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public DiscoveryReport GetReport(string t)
        {
            lock (_reportLock)
            {
                if (_reportDict.TryGetValue(t, out var report)) return report;
                return null;
            }
        }

        /// <summary>
        /// discard a report by removing it from report dictionary
        /// </summary>
        /// <param name="t"></param>
        public void RemoveReport(string t)
        {
            lock (_reportLock)
            {
                _reportDict.Remove(t);
            }
        }

        public void ClearReports()
        {
            lock (_reportLock)
            {
                _reportDict.Clear();
            }
        }
    }
}
