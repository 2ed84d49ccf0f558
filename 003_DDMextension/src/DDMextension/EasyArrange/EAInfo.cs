/*
 * Carries one area's arrangement state as plain read-write properties with no checks or change
 * events: an ID, a WPF Rect, a checked flag per side, an integer Line_*Point value per side, and a
 * separate checked flag for each of those values. Nothing ties the fields together: setting a
 * Line_*Point does not set its IsLine_*PointChecked flag, so callers must keep any such pairing
 * themselves.
 */
using System.Diagnostics;
using System.Windows;

namespace DDMextension.EasyArrange;

public class EAInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int adl;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Rect adm;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adn;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool ado;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adp;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adq;

	/// <summary>
	/// The four Line_*Point backing fields start at -1, while every other field starts at its
	/// type's default, so a new instance reports -1 for each side until a caller assigns it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int adr = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int ads = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int adt = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int adu = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adv;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adw;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool adx;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool ady;

	public int ID
	{
		get
		{
			return adl;
		}
		set
		{
			adl = value;
		}
	}

	/// <summary>
	/// Rect is a struct, so the getter returns a copy; to change one coordinate a caller must build
	/// a new Rect and assign the whole value.
	/// </summary>
	public Rect Rect
	{
		get
		{
			return adm;
		}
		set
		{
			adm = value;
		}
	}

	public bool IsLeftChecked
	{
		get
		{
			return adn;
		}
		set
		{
			adn = value;
		}
	}

	public bool IsTopChecked
	{
		get
		{
			return ado;
		}
		set
		{
			ado = value;
		}
	}

	public bool IsRightChecked
	{
		get
		{
			return adp;
		}
		set
		{
			adp = value;
		}
	}

	public bool IsBottomChecked
	{
		get
		{
			return adq;
		}
		set
		{
			adq = value;
		}
	}

	public int Line_LeftPoint
	{
		get
		{
			return adr;
		}
		set
		{
			adr = value;
		}
	}

	public int Line_TopPoint
	{
		get
		{
			return ads;
		}
		set
		{
			ads = value;
		}
	}

	public int Line_RightPoint
	{
		get
		{
			return adt;
		}
		set
		{
			adt = value;
		}
	}

	public int Line_BottomPoint
	{
		get
		{
			return adu;
		}
		set
		{
			adu = value;
		}
	}

	public bool IsLine_LeftPointChecked
	{
		get
		{
			return adv;
		}
		set
		{
			adv = value;
		}
	}

	public bool IsLine_TopPointChecked
	{
		get
		{
			return adw;
		}
		set
		{
			adw = value;
		}
	}

	public bool IsLine_RightPointChecked
	{
		get
		{
			return adx;
		}
		set
		{
			adx = value;
		}
	}

	public bool IsLine_BottomPointChecked
	{
		get
		{
			return ady;
		}
		set
		{
			ady = value;
		}
	}
}
