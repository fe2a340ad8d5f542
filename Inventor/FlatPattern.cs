/*
 * Declares late-bound COM views of a sheet-metal flat pattern and its punch results, where each
 * member is reached through IDispatch by its DispId. A FlatPattern hands out its faces, bend and
 * punch results and feature collection as further COM interfaces, so a caller walks from the
 * pattern into FlatPunchResults and on to each FlatPunchResult. The two collection interfaces
 * declare only enumeration, which turns the COM enumerator into a .NET IEnumerator so foreach
 * works on them. None of these interfaces holds state on the .NET side, so every property read is
 * a call into the COM object.
 */
namespace Inventor
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface FlatPattern 
	[Guid("A7E07EA5-369D-11D6-8E02-0010B541CAA8")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FlatPattern
	{
		#region Methods




		/// <summary>
		/// Both the argument and the result are plain objects marshaled as IDispatch pointers, so
		/// the caller must cast the result to the interface it expects.
		/// </summary>
		[DispId(151002636)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		object GetFlatPatternEntity([In, MarshalAs(UnmanagedType.IDispatch)] object SheetMetalEntity);

		#endregion

		#region Properties



		/// <summary>
		/// Getter only, so the collection cannot be replaced from .NET.
		/// </summary>
		[DispId(67113280)]
		ClientGraphicsCollection ClientGraphicsCollection
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}





		[DispId(151002629)]
		Face TopFace
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}



		[DispId(151002630)]
		Face BottomFace
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}





		[DispId(151002643)]
		FlatBendResults FlatBendResults
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}



		[DispId(151002644)]
		FlatPunchResults FlatPunchResults
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}



		[DispId(151002651)]
		FlatPatternFeatures Features
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}


		#endregion
	}


	// Dispatch interface FlatPatternFeatures 
	[Guid("75A1BC5F-78FC-4E62-99C7-623813E36C43")]
	[ComImport]
	[DefaultMember("Item")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FlatPatternFeatures : IEnumerable
	{
		#region Methods

		/// <summary>
		/// DispId -4 is the standard COM new-enumerator id, and the custom marshaler wraps the
		/// returned IEnumVARIANT as an IEnumerator; new hides IEnumerable.GetEnumerator so foreach
		/// reaches this call.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		new IEnumerator GetEnumerator();

		#endregion
	}


	// Dispatch interface FlatPunchResult 
	[Guid("CFC1C004-270D-4C19-BBE5-5D380A2A7D7E")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FlatPunchResult
	{
		#region Properties




		[DispId(151006465)]
		string InternalName
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}



		[DispId(151006466)]
		Faces Faces
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}





		[DispId(151006468)]
		bool IsDirectionUp
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			get;
		}



		[DispId(151006469)]
		Point Position
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}



		[DispId(151006470)]
		double Angle
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			get;
		}





		[DispId(151006472)]
		Point FoldedPosition
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}


		#endregion
	}


	// Dispatch interface FlatPunchResults 
	[Guid("22A94C59-66DE-4B31-BA10-BCBB774B4AAF")]
	[ComImport]
	[DefaultMember("Item")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FlatPunchResults : IEnumerable
	{
		#region Methods

		/// <summary>
		/// Same enumeration hookup as FlatPatternFeatures, so punch results work with foreach.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		new IEnumerator GetEnumerator();

		#endregion
	}

}
