/*
 * Holds a download's numeric id, host string and a list of string pairs, which starts empty.
 */
using System.Collections.Generic;

namespace VelbeBex.FileTransfer {
    public class DownloadRequest {
        public uint Id { set; get; }
        public string Host { get; set; }
        public List<(string, string)> CopyPaths { get; set; }
        public DownloadRequest(uint id, string host) {
            Id = id;
            Host = host;
            // The list is created here so callers can add pairs without first checking for null.
            CopyPaths = new List<(string, string)>();
        }
    }
}
