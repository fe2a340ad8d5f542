/*
 * Adds to the partial HoleFeature interface a collection of hole center points that can be read
 * and also replaced through COM.
 */
namespace Inventor
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface HoleFeature 
	public partial interface HoleFeature
	{
		#region Properties




		[DispId(83912206)]
		ObjectCollection HoleCenterPoints
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			// The setter passes the new collection as a COM interface pointer.
			[param: In, MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.PreserveSig)]
			set;
		}


		#endregion
	}

}
