/*
 * Declares COM dispatch interfaces for the application's object model, so .NET code can reach its
 * members late-bound through IDispatch by DispId. It adds a hole feature's placement definition to
 * the partial HoleFeature interface, and describes an extent bounded by a start face and an end
 * face.
 */
using System;
using System.Runtime.InteropServices;
using Inventor;

namespace Inventor
{
	/// <summary>
	/// The Guid ties it to the application's own interface; the rest of its members are declared
	/// in HoleFeature.cs.
	/// </summary>
	[ComImport]
	[Guid("ABA7FFC5-E604-498E-B1B1-B829D4E059EC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public partial interface HoleFeature
	{
		/// <summary>
		/// The getter and setter share one DispId, so reading and assigning both reach the same
		/// dispatch member.
		/// </summary>
		HolePlacementDefinition PlacementDefinition { [DispId(83912216), PreserveSig] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(83912216), PreserveSig] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }
	}

	[ComImport]
	[Guid("95852FC2-F171-47D3-9435-A478AFF2353E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FromToExtent
	{
		/// <summary>
		/// Typed as object and marshalled as IDispatch, so the compiler does not check which kind
		/// of object is passed as the face.
		/// </summary>
		object ToFace { [DispId(83919361), PreserveSig] [return: MarshalAs(UnmanagedType.IDispatch)] get; [DispId(83919361), PreserveSig] [param: In] [param: MarshalAs(UnmanagedType.IDispatch)] set; }

		/// <summary>
		/// Kept apart from ToFace, so setting this flag leaves the chosen face unchanged.
		/// </summary>
		bool ExtendToFace { [DispId(83919362), PreserveSig] get; [DispId(83919362), PreserveSig] [param: In] set; }

		object FromFace { [DispId(83919363), PreserveSig] [return: MarshalAs(UnmanagedType.IDispatch)] get; [DispId(83919363), PreserveSig] [param: In] [param: MarshalAs(UnmanagedType.IDispatch)] set; }

		bool ExtendFromFace { [DispId(83919364), PreserveSig] get; [DispId(83919364), PreserveSig] [param: In] set; }
	}
}
