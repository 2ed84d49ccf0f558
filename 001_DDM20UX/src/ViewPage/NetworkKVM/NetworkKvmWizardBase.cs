/*
 * Used by each wizard page to send MessageObject jobs to the handler given in its constructor.
 * From Loaded until Unloaded it listens to SKvmControl status updates. It reports NetworkKVMOnline
 * whenever the control is online, and once at load if the control is already running and online.
 * OnBaseUnloaded must be called to unsubscribe.
 */
using System.Windows;
using DorreTia.Communication;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.NetworkKVM;

public class NetworkKvmWizardBase
{
	public delegate object onDelegateHandler(MessageObject mo);

	private readonly SKvmControl _skvmControl = SKvmControl.GetInstance();

	public event onDelegateHandler OnDelegate;

	public NetworkKvmWizardBase(onDelegateHandler dh)
	{
		OnDelegate += dh;
	}

	public void OnBaseLoaded(object sender, RoutedEventArgs e)
	{
		_skvmControl.StatusUpdated += SKvm_StatusUpdated;
		// Covers the case where the control was already online before any status event arrives.
		if (_skvmControl.IsRunning() && _skvmControl.IsOnline())
		{
			DoDelegate(TargetJob.NetworkKVMOnline, 0, 0, this);
		}
	}

	public void OnBaseUnloaded(object sender, RoutedEventArgs e)
	{
		_skvmControl.StatusUpdated -= SKvm_StatusUpdated;
	}

	private void SKvm_StatusUpdated(object sender, SKvmStatusForUi status)
	{
		// The status argument is ignored and the control is queried directly.
		if (_skvmControl.IsOnline())
		{
			DoDelegate(TargetJob.NetworkKVMOnline, 0, 0, this);
		}
	}

	protected object DoDelegate(TargetJob job, int param1, int param2, object obj)
	{
		MessageObject messageObject = new MessageObject();
		messageObject.job = job;
		messageObject.param1 = param1;
		messageObject.param2 = param2;
		messageObject.obj = obj;
		MessageObject mo = messageObject;
		return this.OnDelegate(mo);
	}
}
