/*
 * Holds the data shared by MovableLine and TempMovableLine: an ID, an Orientation, a double
 * AxisValue and a WPF Rect named Line, each a plain field behind a get/set property with no
 * validation.
 */
using System.Diagnostics;
using System.Windows;

namespace DDMextension.EasyArrange;

public class MovableLineBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int aed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Orientation aee;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double aef;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Rect aeg;

	public int ID
	{
		get
		{
			return aed;
		}
		set
		{
			aed = value;
		}
	}

	public Orientation Orientation
	{
		get
		{
			return aee;
		}
		set
		{
			aee = value;
		}
	}

	public double AxisValue
	{
		get
		{
			return aef;
		}
		set
		{
			aef = value;
		}
	}

	public Rect Line
	{
		get
		{
			return aeg;
		}
		set
		{
			aeg = value;
		}
	}
}
