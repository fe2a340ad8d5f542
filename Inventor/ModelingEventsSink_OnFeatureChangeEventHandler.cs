namespace Inventor
{
	using System.Runtime.InteropServices;

	// Event delegate ModelingEventsSink_OnFeatureChangeEventHandler 
	public delegate void ModelingEventsSink_OnFeatureChangeEventHandler
	(
		[In, MarshalAs(UnmanagedType.Interface)] _Document DocumentObject,
		[In, MarshalAs(UnmanagedType.Interface)] PartFeature Feature,
		[In] EventTimingEnum BeforeOrAfter,
		[In, MarshalAs(UnmanagedType.Interface)] NameValueMap Context,
		out HandlingCodeEnum HandlingCode
	);

}
