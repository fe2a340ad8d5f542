/*
 * Exposes a COM node of graphics primitives that can be read by integer index and can create
 * surface graphics from a caller-supplied object.
 */
namespace Inventor
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface GraphicsNode 
	[Guid("58614F83-BD65-4B95-9C8B-92280B06D2F1")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface GraphicsNode : IEnumerable
	{
		#region Methods


		/// <summary>
		/// DispId 0 is the COM default-value id, so this indexer maps to the object's default
		/// member.
		/// </summary>
		[DispId(0)]
		GraphicsPrimitive this[[In] int Index]
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}


		[DispId(50356760)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		SurfaceGraphics AddSurfaceGraphics([In, MarshalAs(UnmanagedType.IDispatch)] object Surfaces);

		#endregion
	}

}
