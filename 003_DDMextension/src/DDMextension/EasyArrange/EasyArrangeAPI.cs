using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using DorreTia;
using DorreTia.Utility;
using Microsoft.Win32;

namespace DDMextension.EasyArrange;

public class EasyArrangeAPI
{
	/// <summary>
	/// The windows in the zones of the layout last applied, one entry a zone (the engine's
	/// EAMPreivew sets it); SaveWindows needs an entry already present at each ZoneIndex it
	/// receives.
	/// </summary>
	public static List<TESTSaveCurrentWindows> AppRecordsList;

	/// <summary>
	/// The windows of the tray's saved window layout (job 71), which RestoreWindowLayout puts back.
	/// </summary>
	private static List<TESTSaveCurrentWindows> savedWindowLayout = new List<TESTSaveCurrentWindows>();

	public static void SetPosition(MoveType type)
	{
		CalMonitorLocation calMonitorLocation = new CalMonitorLocation();
		int[] array = calMonitorLocation.CurrentMonitorInfo();
		// array holds work-area width, height, left and top; each pos below is left, top, right
		// and bottom as fractions of it. A zero width or height moves nothing.
		if (array[0] == 0 || array[1] == 0)
		{
			return;
		}
		switch (type)
		{
		case MoveType.Left:
		{
			double[] pos5 = [
				0.0,
				0.0,
				0.5,
				1.0
			];
			MoveForegroundWindow(pos5, array);
			break;
		}
		case MoveType.Right:
		{
			double[] pos4 = [
				0.5,
				0.0,
				1.0,
				1.0
			];
			MoveForegroundWindow(pos4, array);
			break;
		}
		case MoveType.Up:
		{
			double[] pos3 = [
				0.0,
				0.0,
				1.0,
				0.5
			];
			MoveForegroundWindow(pos3, array);
			break;
		}
		case MoveType.Down:
		{
			double[] pos2 = [
				0.0,
				0.5,
				1.0,
				1.0
			];
			MoveForegroundWindow(pos2, array);
			break;
		}
		case MoveType.TopLeft:
		{
			double[] pos8 = [
				0.0,
				0.0,
				0.5,
				0.5
			];
			MoveForegroundWindow(pos8, array);
			break;
		}
		case MoveType.TopRight:
		{
			double[] pos7 = [
				0.5,
				0.0,
				1.0,
				0.5
			];
			MoveForegroundWindow(pos7, array);
			break;
		}
		case MoveType.BottomLeft:
		{
			double[] pos6 = [
				0.0,
				0.5,
				0.5,
				1.0
			];
			MoveForegroundWindow(pos6, array);
			break;
		}
		case MoveType.BottomRight:
		{
			double[] pos = [
				0.5,
				0.5,
				1.0,
				1.0
			];
			MoveForegroundWindow(pos, array);
			break;
		}
		}
	}

	private static void MoveForegroundWindow(double[] pos, int[] waMonitor)
	{
		IntPtr foregroundWindow = NativeMethods.GetForegroundWindow();
		NativeStructures.WINDOWINFO pwi = default(NativeStructures.WINDOWINFO);
		NativeMethods.GetWindowInfo(foregroundWindow, ref pwi);
		int cx;
		int cy;
		// 0x40000 is WS_THICKFRAME: only sizable windows take the zone size, and others keep their
		// size and are just moved. Width 1920, Right: cx = 1920 - 960 = 960, x = left + 960.
		if ((pwi.dwStyle & 0x40000) == 262144)
		{
			cx = Convert.ToInt32((double)waMonitor[0] * pos[2] - (double)waMonitor[0] * pos[0]);
			cy = Convert.ToInt32((double)waMonitor[1] * pos[3] - (double)waMonitor[1] * pos[1]);
		}
		else
		{
			cx = pwi.rcWindow.Width;
			cy = pwi.rcWindow.Height;
		}
		// SW_SHOWNORMAL restores a maximized or minimized window so MoveWindow can place it.
		NativeMethods.ShowWindow(foregroundWindow, 1);
		int x = Convert.ToInt32((double)waMonitor[0] * pos[0] + (double)waMonitor[2]);
		int y = Convert.ToInt32((double)waMonitor[1] * pos[1] + (double)waMonitor[3]);
		NativeMethods.MoveWindow(foregroundWindow, x, y, cx, cy, bRepaint: true);
	}

	public static void SaveWindows(TESTSaveCurrentWindows mCurrentWindows)
	{
		// Replaces in place, so the list length never changes; an index at or past Count throws.
		AppRecordsList.RemoveAt(mCurrentWindows.ZoneIndex);
		AppRecordsList.Insert(mCurrentWindows.ZoneIndex, mCurrentWindows);
	}

	/// <summary>
	/// Keeps the place and size of each visible, titled, not minimized top-level window (the
	/// tray's "save current window layout", job 71).
	/// </summary>
	public static void SaveWindowLayout()
	{
		List<TESTSaveCurrentWindows> windows = new List<TESTSaveCurrentWindows>();
		NativeMethods.EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
		{
			StringBuilder title = new StringBuilder(256);
			NativeStructures.WINDOWINFO info = new NativeStructures.WINDOWINFO { cbSize = (uint)Marshal.SizeOf<NativeStructures.WINDOWINFO>() };
			// A minimized window sits at -32000.
			if (NativeMethods.IsWindowVisible(hWnd) && NativeMethods.GetWindowText(hWnd, title, title.Capacity) > 0 && NativeMethods.GetWindowInfo(hWnd, ref info) && info.rcWindow.left > -32000)
			{
				windows.Add(new TESTSaveCurrentWindows
				{
					ZoneIndex = windows.Count,
					Handle = hWnd,
					Name = title.ToString(),
					Size = Rectangle.FromLTRB(info.rcWindow.left, info.rcWindow.top, info.rcWindow.right, info.rcWindow.bottom),
					Resize = (info.dwStyle & 0x40000) != 0
				});
			}
			return true;
		}, IntPtr.Zero);
		savedWindowLayout = windows;
		Logger.LogLine(LogLevel.Verbose, $"[EasyArrange] window layout saved: {windows.Count} windows");
	}

	/// <summary>
	/// Puts each window of the saved layout that is still open back at its place and size (the
	/// tray's "restore saved window layout", job 72).
	/// </summary>
	public static void RestoreWindowLayout()
	{
		foreach (TESTSaveCurrentWindows window in savedWindowLayout)
		{
			if (!NativeMethods.IsWindowVisible(window.Handle))
			{
				continue;
			}
			NativeMethods.ShowWindow(window.Handle, 1);
			NativeMethods.MoveWindow(window.Handle, window.Size.X, window.Size.Y, window.Size.Width, window.Size.Height, bRepaint: true);
		}
	}

	/// <summary>
	/// While on (the tray's "auto restore window layout", job 120, and the user's setting at
	/// start), the saved layout is restored after each change of the displays.
	/// </summary>
	public static void SetAutoRestoreWindowLayout(bool enable)
	{
		SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
		if (enable)
		{
			SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
		}
	}

	private static void OnDisplaySettingsChanged(object sender, EventArgs e)
	{
		RestoreWindowLayout();
	}
}
