/*
 * Extends the base line with an integer TempMovableLineID and a GroupEA list of integers, which
 * the constructor creates empty so it starts non-null.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace DDMextension.EasyArrange;

public class MovableLine : MovableLineBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int adz;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<int> aea;

	public int TempMovableLineID
	{
		get
		{
			return adz;
		}
		set
		{
			adz = value;
		}
	}

	public List<int> GroupEA
	{
		get
		{
			return aea;
		}
		set
		{
			aea = value;
		}
	}

	public MovableLine()
	{
		GroupEA = [];
	}
}
