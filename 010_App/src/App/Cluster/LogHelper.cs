/*
 * Queues log text from any thread and writes it to Serilog on a background task, with helpers that
 * mask network and path values. Each Log* call builds a LogEntry and puts it on a shared
 * ConcurrentQueue, unless IsStop is set; the entry's text and timestamp are fixed at that moment.
 * Start opens the shared LogFileWriter, clears IsStop and launches ProcessQueue, which drains the
 * queue and picks the Serilog call from each entry's Type. Shutdown sets IsStop first so no new
 * entries are accepted, waits a bounded time for the queue and any write in progress, then closes
 * the writer. PrivacyValue and BuildPrivacyText turn sensitive values into labeled text, hashed
 * when IsPrivacyLog is set.
 */
using Resources;
using VelbeBex;
using VelbeBex.Utils;
using Serilog;
using System;
using System.Net;
using System.Text;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace App.Cluster
{
    /// <summary>
    /// Carries one queued record; its text is built in the constructor, so the timestamp is the
    /// moment of the Log* call, not the moment ProcessQueue writes it.
    /// </summary>
    internal struct LogEntry
    {
#pragma warning disable CA2211 // 非常量字段应当不可见
        /// <summary>
        /// Shared by every entry and read from the same resource as the name passed to the
        /// LogFileWriter further down.
        /// </summary>
        private static string tagName = StringResources.GetString349();
#pragma warning restore CA2211 // 非常量字段应当不可见
        public string Message { get; set; }
        public Exception? ExceptionObj { get; set; }
        public LogLevel Type { get; set; }

        /// <summary>
        /// The text is laid out as timestamp, separator, level name, separator, tag, separator,
        /// then the caller's message; both constructors build it the same way and differ only in
        /// the exception they keep.
        /// </summary>
        public LogEntry(string msg, Exception exceptionObj, LogLevel type)
        {
            string typeName = ConvertLogType(type);
            Message = $"{DateTime.Now.ToString(StringResources.GetString350())}{StringResources.GetString351()}{typeName}{StringResources.GetString352()}{tagName}{StringResources.GetString353()}{msg}";
            ExceptionObj = exceptionObj;
            Type = type;
        }

        public LogEntry(string msg, LogLevel type)
        {
            string typeName = ConvertLogType(type);
            Message = $"{DateTime.Now.ToString(StringResources.GetString350())}{StringResources.GetString351()}{typeName}{StringResources.GetString352()}{tagName}{StringResources.GetString353()}{msg}";
            // With no exception stored, ProcessQueue uses the Serilog overload that takes only the
            // template and message.
            ExceptionObj = null;
            Type = type;
        }

        /// <summary>
        /// Any value outside the six listed levels yields an empty name, so the text keeps only the
        /// separators around that position.
        /// </summary>
        private static string ConvertLogType(LogLevel logType)
        {
            switch (logType)
            {
                case LogLevel.Fatal:
                    return StringResources.GetString354();
                case LogLevel.Debug:
                    return StringResources.GetString355();
                case LogLevel.Error:
                    return StringResources.GetString356();
                case LogLevel.Warning:
                    return StringResources.GetString357();
                case LogLevel.Verbose:
                    return StringResources.GetString358();
                case LogLevel.Info:
                    return StringResources.GetString359();
                default:
                    return string.Empty;
            }
        }
    }


    /// <summary>
    /// Pairs a value with its PrivacyType so BuildPrivacyText can choose a label and decide how to
    /// split it; both fields are fixed at construction.
    /// </summary>
    internal struct PrivacyValue
    {
        private readonly PrivacyType _pType;
        private readonly string _value;

        public readonly PrivacyType privacyType => _pType;
        public readonly string value => _value;

        /// <summary>
        /// For an endpoint the stored text is a resource prefix, the first segments of the endpoint
        /// text, a second resource marker, then the full endpoint text; BuildPrivacyText splits
        /// this apart again. A null endpoint stores an empty string.
        /// </summary>
        public PrivacyValue(IPEndPoint ip)
        {
            _pType = PrivacyType.IPEndPoint;
            if (ip == null)
            {
                _value = string.Empty;
            }
            else
            {
                // Take(3) keeps at most the first three segments after the split; an endpoint text
                // with fewer keeps all of them.
                var ipSegments = ip.ToString().Split(StringResources.GetString59(), StringSplitOptions.None).ToList();
                _value = StringResources.GetString345() + string.Join(StringResources.GetString59(), ipSegments.Take(3)) + StringResources.GetString347() + ip.ToString();
            }
        }

        /// <summary>
        /// Only a PrivacyType.IP value whose runtime type is exactly string gets the segmented
        /// layout; any other type or PrivacyType stores value.ToString() unchanged, and null stores
        /// an empty string.
        /// </summary>
        public PrivacyValue(PrivacyType pType, object value)
        {
            _pType = pType;
            if (value == null)
            {
                _value = string.Empty;
            }
            else
            {
                // This check reads privacyType, which returns _pType, so _pType has to be assigned
                // above before this line runs.
                if (privacyType == PrivacyType.IP &&
                    value.GetType() == typeof(string))
                {
                    // Same three-segment rule as the endpoint constructor: shorter input keeps all.
                    var ipArray = value.ToString()!.Split(StringResources.GetString59(), StringSplitOptions.None).ToList();
                    _value = StringResources.GetString345() + string.Join(StringResources.GetString59(), ipArray.Take(3)) + StringResources.GetString347() + value.ToString();
                }
                else
                {
                    _value = value.ToString()!;
                }
            }
        }
    }

    /// <summary>
    /// Static-only facade, since the private constructor blocks instances; all state lives in
    /// static fields shared by every thread that logs.
    /// </summary>
    internal class Logger
    {
#pragma warning disable CA2211 // 非常量字段应当不可见
        public static string LogFolder
        {
            get { return _logHelper.LogFolder; }
        }
        private Logger() { }
        /// <summary>
        /// Forwards to the shared writer; the folder and the file prefix are held there, not in
        /// this class.
        /// </summary>
        public static void SetLogFolder(string logOutputFolder)
        {
            _logHelper.LogFolder = logOutputFolder;
        }
        public static void SetLogFilePrefix(string filePrefix)
        {
            _logHelper.LogFilePrefix = filePrefix;
        }

        /// <summary>
        /// Opens the writer, clears any stop flag left by an earlier Shutdown and runs ProcessQueue
        /// on the thread pool; each call starts one more draining task.
        /// </summary>
        public static void Start()
        {
            _logHelper.Open();
            IsStop = false;
            Task.Run(() => { ProcessQueue(); });
        }
        /// <summary>
        /// Busy-polls the queue, sleeping about 1 ms only when it is empty; the message is passed
        /// as a literal property value, so braces in it are written as they are.
        /// </summary>
        public static void ProcessQueue()
        {
            // The loop has no exit path, so the task keeps running after Shutdown, which only
            // waits for the queue to empty.
            while (true)
            {
                if (LogObjCollect.Count > 0)
                {
                    // Set before dequeuing so Shutdown keeps waiting while an entry has left the
                    // queue but is still being written, when Count already reads zero.
                    _isWriting = true;
                    // TryDequeue can still fail if another ProcessQueue task took the entry first;
                    // the flag is cleared in either case.
                    if (LogObjCollect.TryDequeue(out LogEntry raw))
                    {
                        switch (raw.Type)
                        {
                            case LogLevel.Info:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Information(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Information("{LogText:l}", raw.Message);
                                }
                                break;
                            case LogLevel.Warning:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Warning(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Warning("{LogText:l}", raw.Message);
                                }
                                break;
                            case LogLevel.Error:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Error(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Error("{LogText:l}", raw.Message);
                                }
                                break;
                            case LogLevel.Fatal:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Fatal(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Fatal("{LogText:l}", raw.Message);
                                }
                                break;
                            case LogLevel.Debug:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Debug(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Debug("{LogText:l}", raw.Message);
                                }
                                break;
                            case LogLevel.Verbose:
                                if (raw.ExceptionObj != null)
                                {
                                    Log.Verbose(raw.ExceptionObj, "{LogText:l}", raw.Message);
                                }
                                else
                                {
                                    Log.Verbose("{LogText:l}", raw.Message);
                                }
                                break;
                            // An entry whose Type is outside the six levels is dequeued and
                            // dropped without output.
                            default:
                                break;
                        }
                    }
                    _isWriting = false;
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
        }
        /// <summary>
        /// Many producers, one kind of consumer: Log* calls enqueue from any thread and
        /// ProcessQueue dequeues.
        /// </summary>
        private static ConcurrentQueue<LogEntry> LogObjCollect = new ConcurrentQueue<LogEntry>();
        /// <summary>
        /// Volatile so the thread polling in Shutdown sees the writer task's updates rather than a
        /// cached value.
        /// </summary>
        private static volatile bool _isWriting = false;
#pragma warning disable CA1810 // 初始化引用类型静态字段并内联
        private readonly static LogFileWriter _logHelper = new LogFileWriter(StringResources.GetString349());
#pragma warning restore CA1810 // 初始化引用类型静态字段并内联
        /// <summary>
        /// Set by Shutdown and cleared by Start; while it is true every Log* method returns without
        /// enqueuing.
        /// </summary>
        private static bool IsStop = false;

        #region Verbose Log Switch
        public static bool VERBOSE_KEYBOARD = false;
        public static bool VERBOSE_MOUSE = false;
        public static bool VERBOSE_SEND = false;
        public static bool VERBOSE_RECEIVE = false;
        public static bool VERBOSE_KEEPALIVE = false;
        public static bool VERBOSE_DISCOVERY = false;
        public static bool VERBOSE_CLIPBOARD = false;
        public static bool VERBOSE_DRAG = false;
        #endregion
        public static void LogVerbose(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Verbose));
        }

        /// <summary>
        /// Appends one labeled fragment per parameter in argument order and passes each sensitive
        /// piece through GetSimpleString; a PrivacyType with no case here adds nothing, and no
        /// parameters give an empty string.
        /// </summary>
        public static string BuildPrivacyText(params PrivacyValue[] parameters)
        {
            StringBuilder message = new StringBuilder();
            for (int i = 0; i < parameters.Length; i++)
            {
                switch (parameters[i].privacyType)
                {
                    case PrivacyType.IP:
                        // The whole stored IP text, including the segmented form that PrivacyValue
                        // built, is masked as one piece.
                        message.Append($"{StringResources.GetString336()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.FilePath:
                        // Example: a value made of segments a, b and c around the separator gives
                        // a directory part of a and b rejoined and a file part of c, each masked
                        // on its own; a value without the separator gives an empty directory part
                        // and the whole value as the file part.
                        var pathArray = parameters[i].value.Split(StringResources.GetString144(), StringSplitOptions.None).ToList();
                        message.Append($"{StringResources.GetString337()}{GetSimpleString(String.Join(StringResources.GetString144(), pathArray.GetRange(0, pathArray.Count - 1).ToArray()))}");
                        message.Append($"{StringResources.GetString338()}{GetSimpleString(parameters[i].value.Split(StringResources.GetString144(), StringSplitOptions.None).Last())}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.ClientID:
                        message.Append($"{StringResources.GetString339()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.ClusterID:
                        message.Append($"{StringResources.GetString340()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.ClusterName:
                        message.Append($"{StringResources.GetString341()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.ServiceTag:
                        message.Append($"{StringResources.GetString342()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.HostName:
                        message.Append($"{StringResources.GetString343()}{GetSimpleString(parameters[i].value)}{StringResources.GetString170()}");
                        break;
                    case PrivacyType.IPEndPoint:
                        // Splits the stored text and looks for the first piece starting with the
                        // endpoint prefix and the first starting with a second resource marker; a
                        // piece that is not found adds no fragment.
                        var ipStrList = parameters[i].value.Split(StringResources.GetString170(), StringSplitOptions.None).ToList();
                        String match = ipStrList.Find(v => v.StartsWith(StringResources.GetString345()));
                        if (!string.IsNullOrEmpty(match))
                        {
                            // The prefix is cut off and a resource suffix appended before masking,
                            // so the hash covers the segments together with that suffix.
                            message.Append($"{StringResources.GetString344()}{GetSimpleString(string.Concat(match.Substring(StringResources.GetString345().Length), StringResources.GetString346()))}");
                        }
                        String match2 = ipStrList.Find(v => v.StartsWith(StringResources.GetString348()));
                        if (!string.IsNullOrEmpty(match2))
                        {
                            message.Append($"{StringResources.GetString347()}{GetSimpleString(match2.Substring(StringResources.GetString348().Length))}");
                        }
                        break;
                }
            }
            return message.ToString();
        }
        /// <summary>
        /// With IsPrivacyLog off the input comes back unchanged; with it on, the input becomes the
        /// first 8 characters of its SHA-256 hex text, or the whole text if shorter, so equal
        /// inputs still give equal tokens.
        /// </summary>
        private static string GetSimpleString(string original)
        {
            if (IsPrivacyLog)
            {
                string hashValue = Sha256Hasher.ComputeSha256Hex(original);
                if (hashValue.Length < 8) return hashValue;
                return hashValue.Substring(0, 8);
            }
            return original;
        }
        /// <summary>
        /// GetSimpleString reads this on every call, so changing it affects only text built
        /// afterwards; entries already queued keep their earlier form.
        /// </summary>
        public static bool IsPrivacyLog = false;

        public static void LogVerbose(Exception? exception, string message)
        {
            if (IsStop)
                return;
            // The null-forgiving operator only silences the compiler: a null exception is stored
            // as null and later written with the overload that has no exception.
            LogObjCollect.Enqueue(new LogEntry(message, exception!, LogLevel.Verbose));
        }

        public static void LogDebug(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Debug));
        }

        public static void LogDebug(Exception exception, string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, exception, LogLevel.Debug));
        }

        public static void LogInfo(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Info));
        }

        public static void LogInfo(Exception exception, string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, exception, LogLevel.Info));
        }
        public static void LogWarning(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Warning));
        }

        public static void LogWarning(Exception exception, string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, exception, LogLevel.Warning));
        }

        public static void LogError(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Error));
        }
        public static void LogError(Exception exception, string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, exception, LogLevel.Error));
        }

        public static void LogFatal(string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, LogLevel.Fatal));
        }

        public static void LogFatal(Exception exception, string message)
        {
            if (IsStop)
                return;
            LogObjCollect.Enqueue(new LogEntry(message, exception, LogLevel.Fatal));
        }

        /// <summary>
        /// New entries are refused first, then the wait runs, then the writer is closed whether or
        /// not the queue has emptied.
        /// </summary>
        public static void Shutdown()
        {
            IsStop = true;
            try
            {
                // Worked bound: count rises 1, 2, and so on, and the loop ends once it passes
                // 1000, so at most 1001 sleeps of at least 1 ms each; entries still queued after
                // that are not written before Close.
                int count = 0;
                do
                {
                    Thread.Sleep(1);
                    ++count;
                } while (count <= 1000 && (LogObjCollect.Count != 0 || _isWriting));
            }
            catch { }
            _logHelper.Close();
        }
    }
}
