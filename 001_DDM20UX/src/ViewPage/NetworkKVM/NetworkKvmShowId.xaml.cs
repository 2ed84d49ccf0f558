/*
 * Shows a one-based PC number in a small window near the bottom-left corner of a chosen monitor,
 * then hides it after three seconds. The two-argument constructor sets the number and the monitor
 * index. Setting the monitor starts a one-shot timer whose Elapsed handler hands Hide to the UI
 * dispatcher. Window_Loaded then writes the number into the text box and places the window using
 * that monitor's rectangle.
 */
using DorreTia;
using DorreTia.Monitor;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

public partial class NetworkKvmShowId : Window
{
	private System.Timers.Timer? _showIdentifyTimer;

	public int pcId = 2;

	public int monId;

	public NetworkKvmShowId()
	{
		InitializeComponent();
	}

	/// <summary>The identify overlay of the PC at position id of the cluster, on the monitor at monIdx (SKvmUIControlHandler.OnSKvmIdentify).</summary>
	public NetworkKvmShowId(int id, int monIdx) : this()
	{
		SetPcId(id);
		SetMonId(monIdx);
	}

	public void SetPcId(int id)
	{
		// Stored one-based, so position 0 displays as "1".
		pcId = id + 1;
	}

	public void SetMonId(int id)
	{
		// A negative index leaves monId unchanged, but the hide timer is still created and
		// started.
		if (id >= 0)
		{
			monId = id;
		}
		_showIdentifyTimer = new System.Timers.Timer(3000.0);
		_showIdentifyTimer.AutoReset = false;
		_showIdentifyTimer.Elapsed += delegate
		{
			// Elapsed fires on a thread-pool thread, so Hide must be marshalled onto the UI
			// dispatcher.
			System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
			{
				Hide();
			}, DispatcherPriority.Normal, Array.Empty<object>());
		};
		_showIdentifyTimer.Start();
	}

	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		TextBoxId.Text = pcId.ToString();
		try
		{
			int screenCount = ClassMonitorControllerBase.ALLScreens.ToArray().Length;
			ClassMonitorControllerBase.MonitorInfoEx[] array2 = ClassMonitorControllerBase.GetInstance().MonitorHandle_info.ToArray();
			// If the index is past the screen count the window keeps its default position; for
			// example, with 2 screens a monId of 2 gives 3 > 2 and returns.
			if (monId + 1 > screenCount)
			{
				return;
			}
			var rcMonitor = array2[monId].rcMonitor;
			int left = rcMonitor.left;
			int bottom = rcMonitor.bottom;
			base.Left = left + 100;
			// Example: left 0, bottom 1080 and Height 200 give Left 100 and Top 780.
			base.Top = bottom - 100 - base.Height;
		}
		catch (Exception ex)
		{
			Logger.LogLine(LogLevel.Warn, "[Exception in Window_Loaded]" + ex.ToString());
		}
	}
}
