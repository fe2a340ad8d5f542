namespace Inventor
{
	using System.Runtime.InteropServices;

	// Event delegate ModelingEventsSink_OnFeatureChangeEventHandler 
	[TypeIdentifier("D98A091D-3A0F-4C3E-B36E-61F62068D488", "Inventor.ModelingEventsSink_OnFeatureChangeEventHandler")]
	public delegate void ModelingEventsSink_OnFeatureChangeEventHandler
	(
		[In, MarshalAs(UnmanagedType.Interface)] _Document DocumentObject,
		[In, MarshalAs(UnmanagedType.Interface)] PartFeature Feature,
		[In] EventTimingEnum BeforeOrAfter,
		[In, MarshalAs(UnmanagedType.Interface)] NameValueMap Context,
		out HandlingCodeEnum HandlingCode
	);

}
