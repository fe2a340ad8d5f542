/*
 * Makes the partial ObjectCollection interface enumerable from .NET by mapping GetEnumerator to
 * the COM new-enumerator dispatch id and wrapping the result as an IEnumerator.
 */
namespace Inventor
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	// Dispatch interface ObjectCollection 
	public partial interface ObjectCollection : IEnumerable
	{
		#region Methods

		/// <summary>
		/// Declared new to hide IEnumerable.GetEnumerator.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		new IEnumerator GetEnumerator();

		#endregion
	}

}
