using System;
using System.Collections.Generic;
using DorreTia;
using DorreTia.Utility;

namespace DDMextension.EasyArrange;

public class EasyArrangeAPI
{
	/// <summary>
	/// Assigned elsewhere; SaveWindows needs an entry already present at each ZoneIndex it
	/// receives.
	/// </summary>
	public static List<TESTSaveCurrentWindows> AppRecordsList;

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
}
