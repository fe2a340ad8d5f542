using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using Inventor;

namespace Inventor
{
	[ComImport]
	[DefaultMember("Item")]
	[Guid("6939FFDD-BA10-11D2-B779-0060B0F159EF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public partial interface ObjectCollection : IEnumerable
	{
		/// <summary>
		/// The argument reaches the application as an IDispatch pointer, and the void return gives
		/// no index for the added item.
		/// </summary>
		[DispId(2130706446), PreserveSig]
		void Add([In, MarshalAs(UnmanagedType.IDispatch)] object Object);
	}
}
