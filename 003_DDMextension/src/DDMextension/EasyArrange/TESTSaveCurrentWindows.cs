/*
 * Records one window as EasyArrangeAPI saves it: ZoneIndex, the native Handle, the title in Name,
 * the screen position and size together in the Rectangle Size, and a Resize flag set from a window
 * style bit.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace DDMextension.EasyArrange;

public class TESTSaveCurrentWindows
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int aeh;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IntPtr aei;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string aej;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Rectangle aek;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool ael;

	public int ZoneIndex
	{
		get
		{
			return aeh;
		}
		set
		{
			aeh = value;
		}
	}

	public IntPtr Handle
	{
		get
		{
			return aei;
		}
		set
		{
			aei = value;
		}
	}

	public string Name
	{
		get
		{
			return aej;
		}
		set
		{
			aej = value;
		}
	}

	public Rectangle Size
	{
		get
		{
			return aek;
		}
		set
		{
			aek = value;
		}
	}

	public bool Resize
	{
		get
		{
			return ael;
		}
		set
		{
			ael = value;
		}
	}

	/// <summary>
	/// Name starts as an empty string rather than null, and Size starts as Rectangle.Empty with all
	/// coordinates zero, until a caller fills them.
	/// </summary>
	public TESTSaveCurrentWindows()
	{
		ZoneIndex = 0;
		Handle = IntPtr.Zero;
		Name = string.Empty;
		Size = Rectangle.Empty;
		Resize = false;
	}
}
