/*
 * Gathers connection and resume timing limits as constants in a class that cannot be instantiated.
 * TimeSpan values carry their own unit. The resumer reads two of the int values as milliseconds:
 * STARTDIRECT_RETRY_INTERVAL as a Thread.Sleep delay and RESCANNED_TIMEOUT against Unix
 * milliseconds.
 */
using System;

namespace App.Connection {
    internal class ConnectionTimings {
        public const int RESPONSE_TIMEOUT_SEC = 3;
        public static readonly TimeSpan CONNECT_TIMEOUT = TimeSpan.FromSeconds(5.0);
        public static readonly TimeSpan ALIVE_CHECK_INTERVAL = TimeSpan.FromSeconds(2.0);
        public static readonly TimeSpan ALIVE_RESEND_TIME = TimeSpan.FromSeconds(5.0);
        public static readonly TimeSpan ALIVE_TIMEOUT = TimeSpan.FromSeconds(30.0);
        /// <summary>
        /// The resumer waits this long in one-second sleeps and checks for cancellation after each
        /// one.
        /// </summary>
        public static readonly TimeSpan RESUME_RETRY_INTERVAL = TimeSpan.FromSeconds(10.0);
        public static readonly TimeSpan SSH_CONNECT_TIMEOUT = TimeSpan.FromSeconds(10.0);
        public static readonly TimeSpan SSH_CONNECT_RETRY_WAIT = TimeSpan.FromSeconds(1.0);
        public static readonly TimeSpan START_LISTEN_RETRY_WAIT = TimeSpan.FromSeconds(1.0);
        public const int STARTDIRECT_RETRY_INTERVAL = 50;
        public const int STARTDIRECT_RETRY_COUNT = 3;
        public const int SSHSCAN_RETRY_INTERVAL = 50;
        public const int SSHSCAN_RETRY_COUNT = 3;
        public const int MAX_RECENT_CLUSTERS = 5;
        public const int MAX_SINGLE_DISPLAY_RECENT_CLUSTERS = 1;
        public const int MAX_CLUSTER_NAME_LENGTH = 20;
        public const int RESUME_RETRY_MAX_COUNT = 1;
        public const int maxContentSize = 26214400;
        public const int RECONNECT_TIMEOUT = 180000;
        public const int RECONNECT_WAIT = 15000;
        public const int RESCANNED_TIMEOUT = 300000;
        public const int START_LISTEN_RETRY_COUNT = 3;
        /// <summary>
        /// Private, so the class only serves as a holder for constants.
        /// </summary>
        private ConnectionTimings() {
        }
    }
}
