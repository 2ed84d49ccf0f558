/*
 * Adds two lists to the base line, TempGroupEA of integers and TempPointValue of doubles, both
 * created empty at construction; nothing keeps their lengths in step.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace DDMextension.EasyArrange;

public class TempMovableLine : MovableLineBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<int> aeb;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<double> aec;

	public List<int> TempGroupEA
	{
		get
		{
			return aeb;
		}
		set
		{
			aeb = value;
		}
	}

	public List<double> TempPointValue
	{
		get
		{
			return aec;
		}
		set
		{
			aec = value;
		}
	}

	public TempMovableLine()
	{
		TempGroupEA = [];
		TempPointValue = [];
	}
}
