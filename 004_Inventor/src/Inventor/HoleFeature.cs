namespace Inventor
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface HoleFeature 
	[Guid("ABA7FFC5-E604-498E-B1B1-B829D4E059EC")]
	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface HoleFeature
	{
		#region Properties




		/// <summary>
		/// The setter replaces the whole collection of centre points rather than editing single
		/// entries.
		/// </summary>
		[DispId(83912206)]
		ObjectCollection HoleCenterPoints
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

}
