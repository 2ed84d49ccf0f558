/*
 * Switches a monitor's USB upstream when the mouse rests near a screen edge. Mouse-move callbacks
 * are registered only while some monitor has auto USB switching on, and each one restarts a
 * 1.5-second one-shot timer, so the background worker runs only after the cursor has been still
 * that long. The worker finds the monitor under the cursor and checks its capabilities and
 * settings. It reads its layout over VCP and writes the USB select code when the cursor passes an
 * edge check chosen by layout and active source. A shared flag and lock in MISCLibrary keep
 * switches from overlapping.
 */
using DDMExtension;
using DDMExtension.Utility;
using DDMextension.Utility;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using Windows.UI.Popups;
using static DDMExtension.MouseEngine;
using static DorreTia.NativeMethods;
using static DorreTia.Utility.DisplayConfigStructure;
using static DDMextension.Utility.RectangleUtils;
using static WinRT.ComWrappersSupport;

namespace DDMextension.BackGroundWorker
{
	public class AutoSwitchUSBService
	{
		/// <summary>
		/// Last session-switch reason, updated from SystemEvents; it starts as unlock, so the (0,0)
		/// cursor guard in the worker stays off until a lock is seen.
		/// </summary>
		SessionSwitchReason m_ssr = SessionSwitchReason.SessionUnlock;
		/// <summary>
		/// Pixel margin passed to the RectangleUtils border checks.
		/// </summary>
		const int MARGIN = 2;
		/// <summary>
		/// Debounce delay: each mouse move restarts the timer, so the worker runs this long after
		/// the last move.
		/// </summary>
		const int INTERVAL = 1500; // 1.5 seconds

		public AutoSwitchUSBService()
		{
		}
		/// <summary>
		/// Form whose mouse engine receives the move callback; set through
		/// InvalidateRegisterCallbackStatus.
		/// </summary>
		ApplicationStartUp mainForm;
		System.ComponentModel.BackgroundWorker bw;
		System.Windows.Forms.Timer timer;
		/// <summary>
		/// When true, ticks and the worker return without doing anything; Init clears it.
		/// </summary>
		bool bStop;

		/// <summary>
		/// Creates the worker and timer and subscribes to session switches; call it before any
		/// mouse callback can reach StartTimer, since ticks use the worker.
		/// </summary>
		internal void Init()
		{
			this.bw = new System.ComponentModel.BackgroundWorker();
			this.bw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.autoSwitchUSB_DoWork);
			this.bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
			this.bw.WorkerSupportsCancellation = true;

			this.timer = new System.Windows.Forms.Timer();
			this.timer.Interval = INTERVAL; // registry change is too quick
			this.timer.Tag = GetType().Name;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			this.bStop = false;
			registerPowerSwitchHandler();
		}

		private void registerPowerSwitchHandler()
		{
			// SystemEvents holds this handler statically, so the instance stays subscribed for the
			// process lifetime unless the handler is removed.
			SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
		}

		/// <summary>
		/// Restarts the timer, recreating it with the same settings if UnregisterTimer dropped it.
		/// </summary>
		public void RegisterTimer()
		{
			this.timer?.Stop();

			if (this.timer == null)
			{
				this.timer = new System.Windows.Forms.Timer();
				this.timer.Interval = INTERVAL; // registry change is too quick
				this.timer.Tag = GetType().Name;
				this.timer.Tick += new EventHandler(this.timer_Tick);
			}
			this.timer?.Start();
		}
		/// <summary>
		/// Drops the timer, so StartTimer does nothing until RegisterTimer runs again.
		/// </summary>
		public void UnregisterTimer()
		{
			this.timer?.Stop();
			this.timer = null;
		}

		/// <summary>
		/// Runs on the UI thread; stopping first makes each start a single shot. The worker is
		/// skipped when stopped, already running or while a switch elsewhere holds
		/// IgnoreAutoSwitchUSB.
		/// </summary>
		void timer_Tick(object sender, EventArgs e)
		{
			var p = MouseEngine.GetMousePosition();
			this.timer.Stop();
			if (this.bStop || this.bw.IsBusy || MISCLibrary.IgnoreAutoSwitchUSB)
			{
				Logger.LogLine(LogLevel.DEBUG, string.Format("{0}.{1}: ({2},{3},{4})", this.GetType().Name, MethodBase.GetCurrentMethod().Name, this.bStop, this.bw.IsBusy, MISCLibrary.IgnoreAutoSwitchUSB));
				return;
			}
			this.bw.RunWorkerAsync();
		}

		/// <summary>
		/// Called on each mouse move: Stop then Start restarts the countdown, so a cursor that
		/// keeps moving never reaches a tick. Does nothing without a timer, and leaves it stopped
		/// while stopped or ignoring.
		/// </summary>
		public void StartTimer()
		{
			if (this.timer != null)
			{
				this.timer.Stop();
				if (this.bStop || MISCLibrary.IgnoreAutoSwitchUSB)
					return;
				this.timer.Start();
			}
		}

		void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (bStop)
				return;
		}
		/// <summary>
		/// Maps a cursor point to an index into MonitorInfos: for each screen it finds the
		/// MonitorInfo with the same device name and returns that position if the point lies in the
		/// screen bounds. Returns -1 for no monitors, no match or an exception.
		/// </summary>
		int MonitorIndexFromPoint(System.Windows.Point p)
		{
			Logger.LogLine(LogLevel.DEBUG, "MonitorIndexFromPoint():"+p.X+","+p.Y);
			if (ClassMonitorControllerBase.GetInstance().MonitorInfos == null)
				return -1;
			if (ClassMonitorControllerBase.GetInstance().MonitorInfos.Length == 0)
				return -1;
			try
			{
				var screens = System.Windows.Forms.Screen.AllScreens;
				foreach (var screen in screens)
				{
					// i counts positions in MonitorInfos, so it restarts for each screen.
					int i = 0;
					ClassMonitorControllerBase.Rect monitorRect = new ClassMonitorControllerBase.Rect();
					monitorRect.left = screen.Bounds.X;
					monitorRect.top = screen.Bounds.Y;
					// Bounds are made inclusive: a 1920-wide screen at X=1920 gives left 1920 and
					// right 3839, and both edges count as inside.
					monitorRect.right = monitorRect.left + screen.Bounds.Width - 1;
					monitorRect.bottom = monitorRect.top + screen.Bounds.Height - 1;
					string sdc = screen.DeviceName;
					Logger.LogLine(LogLevel.DEBUG, $"MonitorIndexFromPoint():screen.DeviceName={sdc}, (left={monitorRect.left},top={monitorRect.top},right={monitorRect.right},bottom={monitorRect.bottom})");

					foreach (var mi in ClassMonitorControllerBase.GetInstance().MonitorInfos)
					{
						Logger.LogLine(LogLevel.DEBUG, $"MonitorIndexFromPoint():index={mi.Index},deviceName={mi.deviceName}");
						if (sdc.Equals(mi.deviceName))
						{
							// compare point and Rect
							if (p.X >= monitorRect.left && p.X <= monitorRect.right && p.Y >= monitorRect.top && p.Y <= monitorRect.bottom)
							{
								return i;
							}
						}
						i++;
					}
				}
				return -1;
			}
			catch (Exception ex)
			{
				Logger.LogLine(LogLevel.ERROR, "MonitorIndexFromPoint() error:" + ex.Message);
				return -1;
			}
		}
		/// <summary>
		/// Picks the monitor whose bounds overlap the given rectangle most, measured as overlap
		/// width plus height; a 10x10 rectangle wholly inside one monitor scores 20. Ties go to the
		/// later monitor because of &gt;=. Returns -1 when nothing overlaps or the list is null or
		/// empty.
		/// </summary>
		int MonitorIndexFromRectangle(System.Drawing.Rectangle r)
		{
			int minSum = -1;
			int objectToReturn = -1;
			if (ClassMonitorControllerBase.GetInstance().MonitorInfos == null)
				return objectToReturn;
			if (ClassMonitorControllerBase.GetInstance().MonitorInfos.Length == 0)
				return objectToReturn;
			Rectangle prcCursorRect = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);
			Rectangle prcMinRect = new System.Drawing.Rectangle();
			try
			{
				foreach (var mieHandle in ClassMonitorControllerBase.GetInstance().MonitorHandle_info)
				{
					int i = 0;
					string sz = new string(mieHandle.szDevice).Trim('\0');
					foreach (var mi in ClassMonitorControllerBase.GetInstance().MonitorInfos)
					{
						// A monitor-handle entry belongs to a MonitorInfo when its device name
						// contains the Index digits.
						if (sz.Contains(mi.Index.ToString()))
						{
							// rcMonitor holds edges; they are converted to width and height for
							// System.Drawing.
							System.Drawing.Rectangle rect = new System.Drawing.Rectangle(mieHandle.rcMonitor.left, mieHandle.rcMonitor.top, mieHandle.rcMonitor.right - mieHandle.rcMonitor.left, mieHandle.rcMonitor.bottom - mieHandle.rcMonitor.top);
							if (prcCursorRect.IntersectsWith(rect))
							{
								prcMinRect = Rectangle.Intersect(prcCursorRect, rect);
								int sum = prcMinRect.Width + prcMinRect.Height;
								if (sum >= minSum)
								{
									minSum = sum;
									objectToReturn = i;
								}
							}
							else
							{
								Logger.LogLine(LogLevel.DEBUG, string.Format("{0}.{1}: no intersection with ({2},{3},{4},{5})", GetType().Name, MethodBase.GetCurrentMethod().Name, rect.X, rect.Y, rect.Width, rect.Height));
							}
						}
						i++;
					}
				}
				return objectToReturn;
			}
			catch (Exception ex)
			{
				TryCacheLogger.LogLine("MonitorIndexFromRectangle() error:" + ex.Message);
				return objectToReturn;
			}
		}
		/// <summary>
		/// Worker body, off the UI thread; each guard that fails returns without switching.
		/// </summary>
		void autoSwitchUSB_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			MonitorInfo info = null;
			if (this.bStop)
				return;
			var mousePoint = MouseEngine.GetMousePosition();
			// A cursor at exactly (0,0) after a session lock is taken as no real position and
			// ignored.
			if (mousePoint.Equals(new System.Windows.Point(0,0)) && SessionSwitchReason.SessionLock == m_ssr)
				return;

			var monitorIndex = MonitorIndexFromPoint(mousePoint);
			// r gates the whole switch: the border check with a 2-pixel margin on all four sides
			// must hold.
			var r = RectangleUtils.IsRectInsideBorder(mousePoint, MARGIN, MARGIN, MARGIN, MARGIN);
			Rectangle prcMinRect = new Rectangle ();
			MonitorIndexFromPoint2 (mousePoint, ref prcMinRect);
			Logger.LogLine(LogLevel.DEBUG, String.Format("{0}: index={1}, isInside={2}", GetType().Name, monitorIndex, r));

			var deviceList = ClassMonitorControllerBase.GetInstance()?.MonitorInfos;
			if (deviceList == null)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: deviceList == null", GetType().Name, MethodBase.GetCurrentMethod().Name));
				return;
			}

			// monitorIndex indexes deviceList directly, so it is checked against its length; a -1
			// from a failed lookup ends here.
			if (monitorIndex < 0 || monitorIndex >= deviceList.Length)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: monitorIndex={2} not in (0,{3})", GetType().Name, MethodBase.GetCurrentMethod().Name, monitorIndex, deviceList.Length));
				return;
			}

			info = ClassMonitorControllerBase.GetInstance()?.MonitorInfos[monitorIndex];
			if (null == info)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: info == null", GetType().Name, MethodBase.GetCurrentMethod().Name));
				return;
			}

			HotkeySetting hkSetting = ClassHotkeySetting.GetInstance().GetHotkeySetting(info);
			if (null == hkSetting)
			{
				Logger.LogLine(LogLevel.ERROR, String.Format("{0}.{1}: hkSetting == null", GetType().Name, MethodBase.GetCurrentMethod().Name));
				return;
			}

			// Monitors without capability code 60, or flagged iMST, are left alone.
			if (!info.CapsDataMap.ContainsKey("60") || info.iMST)
			{
				return;
			}

			DDMSettingParams param = MonitorInfo.GetDDMSettingParams(info);
			var isAutoSwitchUSBOn = DDMMonitorSettings.isAutoSwitchUSB(param.model, param.serviceTag);
			Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: isRectInsideBorder={2}, isNetowrkKVMOn={3}, isAutoSwitchUSBOn={4}", GetType().Name, MethodBase.GetCurrentMethod().Name, r, DDMNetworkKVMSettings.isNetowrkKVMOn(), isAutoSwitchUSBOn));
			// Switching needs the border check, network KVM off and the per-model, per-service-tag
			// setting on.
			if (r && !DDMNetworkKVMSettings.isNetowrkKVMOn() && isAutoSwitchUSBOn)
			{
				int current = 0;
				int max = 0;
				CLI.GetVCP(info, VcpTypes.Monitor_USB, ref current, ref max);
				Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: 60(current)={2}", GetType().Name, MethodBase.GetCurrentMethod().Name, current));
				var supportUsb = MonitorCapabilities.IsMonitorSupportUSBSelectSwitch(info);
				Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: isMonitorSupportUSBSelectSwitch={2}", GetType().Name, MethodBase.GetCurrentMethod().Name, supportUsb));
				// Only the low byte of the value read selects the layout: 0x1234 looks up 0x34.
				if (InputSelectStructure.PIPPBPMode.TryGetValue(current & 0xFF, out PIPPBPStructure tasks))
				{
					// Two-window layouts other than modes 0x21 and 0x22 take the edge-based
					// switch; others fall to the USB-select path below.
					if (tasks.windowCount == 2 && tasks.mode != 0x21 && tasks.mode != 0x22)
					{
						// current is overwritten with the active-control value, which decides
						// whether source 1 is the active one.
						CLI.GetVCP(info, VcpTypes.Active_Control, ref current, ref max);
						var isSrc1 = MISCEX.IsVCP60HHLLSame(current);
						Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: 0xE0 HHLL mode={2},isSrc1={3}", GetType().Name, MethodBase.GetCurrentMethod().Name, current, isSrc1));
						// int.MinValue marks that no edge matched; only a match sets the USB
						// select target 0xFF00.
						var targetUS = int.MinValue;
						// Each mode checks a single margin, its argument position chosen by
						// whether source 1 is active.
						switch (tasks.mode)
						{
							case 0x2f://PBP_LR
								if (isSrc1 && RectangleUtils.IsRectInsideBorder(mousePoint, 0, 0, 0, MARGIN))
									targetUS = 0xFF00;
								else if (!isSrc1 && RectangleUtils.IsRectInsideBorder(mousePoint, 0, MARGIN, 0, 0))
									targetUS = 0xFF00;
								break;
							default://PBP_TD
								if (isSrc1 && RectangleUtils.IsRectInsideBorder(mousePoint, 0, 0, MARGIN, 0))
									targetUS = 0xFF00;
								else if (!isSrc1 && RectangleUtils.IsRectInsideBorder(mousePoint, MARGIN, 0, 0, 0))
									targetUS = 0xFF00;
								break;
						}
						if (int.MinValue != targetUS)
						{	
							// Checked once without the lock and again inside it, so a worker that
							// waited for the lock sees a switch another caller has just started
							// and returns.
							if (MISCLibrary.IgnoreAutoSwitchUSB)
							{
								Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: returning due to IgnoreAutoSwitchUSB = true", GetType().Name, MethodBase.GetCurrentMethod().Name));
								return;
							}

							lock (MISCLibrary.LockAutoSwitchUSB)
							{
								if (MISCLibrary.IgnoreAutoSwitchUSB)
								{
									Logger.LogLine(LogLevel.DEBUG, String.Format("{0}.{1}: returning due to IgnoreAutoSwitchUSB = true", GetType().Name, MethodBase.GetCurrentMethod().Name));
									return;
								}

								// Setting the flag also makes timer_Tick and StartTimer idle until
								// the finally block clears it.
								MISCLibrary.IgnoreAutoSwitchUSB = true;
								try
								{
									// Display-settings handling in ClassMainBackground is held off
									// during the write and for one second after it.
									ClassMainBackground.lockDisplaySettingsChanged = true;
									
									//ensure we try 3 time
									var i = 0;
									// Up to three SetVCP attempts, stopping at the first success;
									// after three failures it still goes on to the waits.
									for (var rpt = 3; i < rpt; i++)
									{
										Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: before SetVCP({info.name})");
										var result = MISCEX.SetVCP(info, VcpTypes.USBSelect, targetUS);
										Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: after SetVCP({info.name})");
										if (!result)
										{
											Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: trying {info.name} {i} times with {targetUS} ret={result}");
											continue;
										}
										else
										{
											Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: succeed {info.name} {i} times with {targetUS} ret={result}");
											break;
										}
									}
									Thread.Sleep(1000);
									ClassMainBackground.lockDisplaySettingsChanged = false;
									// The further three seconds keep the flag and lock held, so no
									// new switch starts during that time.
									Thread.Sleep(3000);
								}
								catch (Exception errExit)
								{
									Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: trying to autoSwitchUSB error: {errExit.Message}");
								}
								finally	
								{
									// Cleared even after an exception, so auto switching is not
									// left disabled.
									MISCLibrary.IgnoreAutoSwitchUSB = false;
								}
							}
						}
						else
						{
							Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: trying to PBP_TD USB switch while mouse position can't match");
						}
					}
					else if (supportUsb)
					{
						// When the monitor supports USB select switching and the cursor's place in
						// its rectangle is found, a separate thread rechecks the position through
						// ClassUSBSwitchChecker, and the worker does not wait for it.
						if (RectangleUtils.GetPointLocationInRect(info, mousePoint, MARGIN, MARGIN, MARGIN, MARGIN, out PointLocationInRect pl))
						{
							Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: bmpManager is busy, need to exit =>{info.name}, ({mousePoint.X},{mousePoint.Y}),PointLocation={pl}");
							var t = new Thread(new ThreadStart(() => ClassUSBSwitchChecker.GetInstance()?.RecheckMousePosition(info, pl)));
							t.Start();
						}
					}
				}
				else
				{
					Logger.LogLine(LogLevel.DEBUG, $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}: trying to autoSwitchUSB while InputSelectStructure.PIPPBPMode can't match mode={current}");
				}
			}
		}

		/// <summary>
		/// Runs on a SystemEvents thread; only the last reason is kept.
		/// </summary>
		void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			m_ssr = e.Reason;
		}

		int MonitorIndexFromPoint2(System.Windows.Point p, ref System.Drawing.Rectangle prcMinRect)
		{
			int index = -1; // get the index

			prcMinRect.X = 0; // Initial value: no intersection
			prcMinRect.Y = 0;
			prcMinRect.Width = 0;
			prcMinRect.Height = 0;


			if (GetDisplayConfigBufferSizes(QueryDisplayFlags.OnlyActivePaths, out int uiPathArrayEntries, out int uiModeInfoArrayEntries) == StatusCode.Success)
			{
				DisplayConfigPathInfo[] arrDisplayPaths = new DisplayConfigPathInfo[uiPathArrayEntries];
				DisplayConfigModeInfo[] arrDisplayModes = new DisplayConfigModeInfo[uiModeInfoArrayEntries];

				// Get all display modes
				StatusCode retRes = QueryDisplayConfig(QueryDisplayFlags.DatabaseCurrent, ref uiPathArrayEntries, arrDisplayPaths, ref uiModeInfoArrayEntries, arrDisplayModes, out var displayConfigTopologyId);
				if (retRes == StatusCode.Success)
				{
					foreach (var path in arrDisplayPaths)
					{
					}
				}
			}
			return index;
		}
		/// <summary>
		/// True as soon as one monitor, identified by name and the service tag parsed from its
		/// EDID, has auto switching on; false when the list is null or none has.
		/// </summary>
		public bool IsAnyAutoSwitchUSBOn()
		{
			var isAutoSwitchUSBOn = false;
			var monitorInfos = MISCEX.GetMonitorInfos();
			if (monitorInfos != null)
			{
				foreach (var info in monitorInfos)
				{
					string serviceTag = new DorreTia.Utility.EDIDParser().GetServiceTag(info.edid);
					if (DDMMonitorSettings.isAutoSwitchUSB(info.name, serviceTag))
					{
						isAutoSwitchUSBOn = true;
						break;
					}
				}
			}
			return isAutoSwitchUSBOn;
		}
		/// <summary>
		/// Mouse-move callback: restarts the debounce timer unless network KVM is on.
		/// </summary>
		void mMouseWheel(MouseEngine.MSLLHOOKSTRUCT data)
		{
			if (!DDMNetworkKVMSettings.isNetowrkKVMOn())
			{
				StartTimer();
			}
		}

		/// <summary>
		/// Call after the setting changes. On the WPF dispatcher it first removes the callback, so
		/// repeated calls never register it twice, then adds it back only if some monitor still has
		/// auto switching on. A null form keeps the stored one; with no form or engine nothing is
		/// registered.
		/// </summary>
		public void InvalidateRegisterCallbackStatus(ApplicationStartUp form = null)
		{
			if(form != null) this.mainForm = form;

			System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
			{
				if (this.mainForm?.mMouseEngine != null)
					await this.mainForm?.mMouseEngine.UnregisterCallback(MouseEngine.CallbackType.WM_MOUSEMOVE, mMouseWheel);
				if (IsAnyAutoSwitchUSBOn())
				{
					if (this.mainForm?.mMouseEngine != null)
						await this.mainForm?.mMouseEngine.RegisterCallback(MouseEngine.CallbackType.WM_MOUSEMOVE, mMouseWheel);
				}
			}));
		}
	}
}
