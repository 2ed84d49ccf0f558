/*
 * Runs a color-management refresh at most once a week. A one-shot timer starts the background
 * worker, which reads the last run time from the registry. The worker calls the refresh only when
 * a week has passed and records the new time on success. When it finishes, the timer is re-armed
 * for what remains of the week, so the schedule carries across restarts. One service object is
 * created lazily and reached through the static wrapper class.
 */
using DorreTia;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;

namespace DDMextension.BackGroundWorker
{
	public class ClassColorManagementService
	{
		static ColorManagementService INSTANCE;

		public ClassColorManagementService()
		{
		}
		/// <summary>
		/// Creates and initializes the shared instance on first use; later calls return the same
		/// object.
		/// </summary>
		public static ColorManagementService GetInstance()
		{
			if (INSTANCE == null)
			{
				INSTANCE = new ColorManagementService();
				INSTANCE.Init();
			}

			return INSTANCE;
		}
		public static void RegisterTimer()
		{
			GetInstance()?.RegisterTimer();
		}
		public static void UnregisterTimer()
		{
			GetInstance()?.UnregisterTimer();
		}

		public static void StartBackgroundWorker(int interval = int.MinValue)
		{
			GetInstance()?.StartBackgroundWorker(interval);
		}
	}

	public class ColorManagementService
	{
		System.ComponentModel.BackgroundWorker bw;
		System.Windows.Forms.Timer timer;
		bool bStop;
		/// <summary>
		/// 604,800,000 ms, which fits the int that Timer.Interval takes.
		/// </summary>
		const int DEFAULT_INTERVAL = 1000 * 60 * 60 * 24 * 7; // one week

		public ColorManagementService()
		{
		}

		internal void Init()
		{
			createBackgroundWorker();
		}
		private void createBackgroundWorker()
		{
			this.bw = new System.ComponentModel.BackgroundWorker();
			this.bw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.colorManageDoWork);
			this.bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
			this.bw.WorkerSupportsCancellation = true;

			this.timer = new System.Windows.Forms.Timer();
			this.timer.Interval = DEFAULT_INTERVAL; 
			this.timer.Tag = GetType().Name;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			this.bStop = false;
		}

		/// <summary>
		/// Restarts the timer; after UnregisterTimer it is rebuilt with a one-day interval until
		/// the next completion sets the remaining-week interval.
		/// </summary>
		public void RegisterTimer()
		{
			this.timer?.Stop();

			if (this.timer == null)
			{
				this.timer = new System.Windows.Forms.Timer();
				this.timer.Interval = 1000 * 60 * 60 * 24; // one day
				this.timer.Tag = "ColorManagementService";
				this.timer.Tick += new EventHandler(this.timer_Tick);
			}
			this.timer?.Start();
		}
		/// <summary>
		/// With the timer gone, completion no longer re-arms it and RunIfDue does nothing.
		/// </summary>
		public void UnregisterTimer()
		{
			this.timer?.Stop();
			this.timer = null;
		}

		public void StartBackgroundWorker(int interval = int.MinValue)
		{
			this.bStop = false;
			// Zero or negative leaves the current interval, so int.MinValue means keep it; with no
			// timer (after UnregisterTimer) there is none to set.
			if(interval > 0 && this.timer != null)
				this.timer.Interval = interval;
			if(this.bw.IsBusy)
				return;
			this.timer?.Stop();
			this.bw_StartWorker();
		}
		/// <summary>
		/// Stopping first makes each tick a single shot; bw_RunWorkerCompleted starts the next
		/// countdown.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			this.timer?.Stop();
			if (bStop)
				return;
			this.bw_StartWorker();
		}

		/// <summary>
		/// Unlike StartBackgroundWorker, the busy check comes first, so a running worker keeps the
		/// current interval.
		/// </summary>
		public void StartDailyBackgroundWorker(int interval = int.MinValue)
		{
			this.bStop = false;
			if (this.bw.IsBusy)
				return;
			this.timer?.Stop();
			if (interval > 0 && this.timer != null)
				this.timer.Interval = interval;
			this.bw_StartWorker();
		}

		/// <summary>
		/// bStop makes completion skip re-arming and makes a later tick or worker start return at
		/// once.
		/// </summary>
		public void StopDailyBackgroundWorker()
		{
			this.bStop = true;
			this.timer?.Stop();
			this.bw.CancelAsync();
		}
		/// <summary>
		/// Full key path under HKEY_CURRENT_USER, the form Registry.GetValue and SetValue expect.
		/// </summary>
		static string REGISTRY_PATH = Path.Combine(Registry.CurrentUser.Name, @"SOFTWARE\Torritix\Torritix Display Manager");
		/// <summary>
		/// Returns DateTime.MinValue when the value is missing or unreadable, which puts the
		/// elapsed time far above a week and makes the refresh due.
		/// </summary>
		private DateTime readDateTime()
		{
			DateTime lastCheck = DateTime.MinValue;//default value 
			try
			{
				object lastCheckLongValue = Registry.GetValue(REGISTRY_PATH, "LastUpdateColorManagement", null);
				if (lastCheckLongValue != null)
				{
					lastCheck = DateTime.FromBinary((Int64)lastCheckLongValue);
					string localDateTime = lastCheck.ToString("yyyy-MM-dd hh:mm tt");
					Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, localDateTime));
				}
			}
			catch (Exception ex)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: error: {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
			}
			return lastCheck;
		}

		private void writeDateTime(DateTime now)
		{
			try
			{
				string localDateTime = now.ToString("yyyy-MM-dd hh:mm tt");
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, localDateTime));
				// Stored as a QWord from ToBinary, so readDateTime can restore it with FromBinary,
				// DateTime kind included.
				Registry.SetValue(REGISTRY_PATH, "LastUpdateColorManagement", now.ToBinary(), RegistryValueKind.QWord);
			}
			catch (Exception ex)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: error: {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
			}
		}

		/// <summary>
		/// Re-arms the timer for the rest of the week: a last run two days ago (172,800,000 ms)
		/// gives 604,800,000 − 172,800,000 = 432,000,000 ms, five days. A run a week or more ago,
		/// or no record, gives a full week; a negative result also falls back to a week.
		/// </summary>
		void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (this.bStop)
				return;
			var lastCheck = readDateTime();
			var now = DateTime.Now;

			var diff = now.Subtract(lastCheck).TotalMilliseconds;
			var adjustedInterval = DEFAULT_INTERVAL;

			if (diff < 604800000) // 1 week
			{
				adjustedInterval = DEFAULT_INTERVAL - (int)diff;
			}

			if (adjustedInterval < 0) adjustedInterval = DEFAULT_INTERVAL;

			if (timer != null)
			{
				timer.Interval = adjustedInterval;
			}
			this.timer?.Start();
		}

		void colorManageDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			if (bStop)
				return;

			var lastCheck = readDateTime();
			var now = DateTime.Now;
			var diff = now.Subtract(lastCheck).TotalMilliseconds;
			Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: last={2}, now={3}, diff={4}", GetType().Name, MethodBase.GetCurrentMethod().Name, lastCheck.ToString(), now.ToString(), diff));
			// The refresh runs only when a week has passed, so early ticks do nothing; the time is
			// saved only when it ran over the monitors found, with network data access allowed.
			if (diff >= 604800000)
			{
				DDMextension.Utility.ColorManagement.ColorManagement colorManageService = DDMextension.Utility.ColorManagement.ClassColorManagement.GetInstance();
				if (colorManageService?.OnTimerExpire() ?? false)
					writeDateTime(now);
			}
		}

		/// <summary>
		/// After a scan: the weekly refresh now when it is due, on the caller's thread; the timer
		/// is left as it is, and with none (the command line's OFF) nothing runs.
		/// </summary>
		public void RunIfDue()
		{
			if (this.timer != null)
				colorManageDoWork(this, null);
		}

		/// <summary>
		/// RunWorkerAsync throws when the worker is already running, so a busy worker is left
		/// alone.
		/// </summary>
		void bw_StartWorker()
		{
			Logger.LogLine(LogLevel.DEBUG, String.Format("{0}:", GetType().Name));
			if (this.bw?.IsBusy ?? false)
				return;
			this.bw.RunWorkerAsync();
		}
	}
}
