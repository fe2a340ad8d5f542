namespace Inventor
{
	using System.Runtime.InteropServices;

	// Event delegate InteractionEventsSink_OnTerminateEventHandler 
	[TypeIdentifier("D98A091D-3A0F-4C3E-B36E-61F62068D488", "Inventor.InteractionEventsSink_OnTerminateEventHandler")]
	public delegate void InteractionEventsSink_OnTerminateEventHandler();

}
