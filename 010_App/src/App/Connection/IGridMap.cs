using Renci.SshNet;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Net;
using Stream = System.IO.Stream;
using VelbeBex.Mouse.Boundary;

namespace App.Connection;

/// <summary>
/// A mutable struct, so assigning it copies X and Y; changing a copy leaves the original unchanged.
/// </summary>
internal struct Point2 {
	public int X;
	public int Y;
}

internal interface IGridMap {
	public bool IsValid(int x, int y);
	public BoundaryCheckResult GetCell(int x, int y);
}
