/*
 * Declares dispatch interfaces for an unbounded line and a line segment. Each returns its
 * direction as a UnitVector, but only Line lets callers assign its root point and direction.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Inventor;

namespace Inventor
{
	[ComImport]
	[DefaultMember("GetLineData")]
	[Guid("CB69F178-558E-11D3-B793-0060B0F159EF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Line
	{
		/// <summary>
		/// Settable, so assigning a Point here changes the line's position and leaves its direction
		/// alone.
		/// </summary>
		Point RootPoint { [DispId(67111987), PreserveSig] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(67111987), PreserveSig] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }

		UnitVector Direction { [DispId(67111988), PreserveSig] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(67111988), PreserveSig] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }
	}

	[ComImport]
	[DefaultMember("GetLineSegmentData")]
	[Guid("607CC753-5796-4409-85F4-9EA576EAA417")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public partial interface LineSegment
	{
		/// <summary>
		/// Has no setter, unlike Line.Direction, so a segment's direction cannot be assigned
		/// through this interface.
		/// </summary>
		UnitVector Direction { [DispId(67129862), PreserveSig] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
