/*
 * Carries a success flag and two client counts fixed once by the constructor, plus a cluster name
 * that stays settable and starts empty.
 */
namespace VelbeBex.Common
{
    public class AutoConnectResult
    {
        public bool Success => _success;
        public int FoundClientCount => _foundClientCount;
        public int ConnectedClientCount => _connectedClientCount;

        private readonly bool _success;
        private readonly int _foundClientCount;
        private readonly int _connectedClientCount;

        public string ClusterName { get; set; } = string.Empty;

        /// <summary>
        /// Counts default to zero; nothing checks them against each other or against the flag.
        /// </summary>
        public AutoConnectResult(bool success, int foundClientCount = 0, int connectedClientCount = 0)
        {
            _success = success;
            _foundClientCount = foundClientCount;
            _connectedClientCount = connectedClientCount;
        }
    }
}
