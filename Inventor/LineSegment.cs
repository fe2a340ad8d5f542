/*
 * Adds start and end point properties to the partial LineSegment interface and declares Matrix, a
 * late-bound COM transform. Every Matrix method returns void, so each one acts on the Matrix it is
 * called on rather than returning a new one.
 */
namespace Inventor
{
	using System;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface LineSegment 
	public partial interface LineSegment
	{
		#region Properties



		[DispId(67129859)]
		Point StartPoint
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[param: In, MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.PreserveSig)]
			set;
		}




		[DispId(67129860)]
		Point EndPoint
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[param: In, MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.PreserveSig)]
			set;
		}


		#endregion
	}


	[Guid("CB69F171-558E-11D3-B793-0060B0F159EF")]
	[ComImport]
	[DefaultMember("GetMatrixData")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Matrix
	{
		#region Methods

		/// <summary>
		/// Takes an origin point and three axis vectors, all passed as COM interface pointers.
		/// </summary>
		[DispId(67110969)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void SetCoordinateSystem([In, MarshalAs(UnmanagedType.Interface)] Point Origin, [In, MarshalAs(UnmanagedType.Interface)] Vector XAxis, [In, MarshalAs(UnmanagedType.Interface)] Vector YAxis, [In, MarshalAs(UnmanagedType.Interface)] Vector ZAxis);



		[DispId(67110972)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void SetToRotation([In] double Angle, [In, MarshalAs(UnmanagedType.Interface)] Vector Axis, [In, MarshalAs(UnmanagedType.Interface)] Point Center);



		/// <summary>
		/// ResetRotation is optional; when a caller omits it, the C# compiler supplies false at the
		/// call site.
		/// </summary>
		[DispId(67110974)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void SetTranslation([In, MarshalAs(UnmanagedType.Interface)] Vector Translation, [In] bool ResetRotation = false);



		/// <summary>
		/// The argument is another Matrix of the same interface type; nothing is returned, so the
		/// combined transform can only be read back from this object.
		/// </summary>
		[DispId(67110976)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void TransformBy([In, MarshalAs(UnmanagedType.Interface)] Matrix Matrix);

		#endregion
	}

}
