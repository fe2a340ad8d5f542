namespace Inventor
{
	using System.Runtime.InteropServices;

	// Event delegate InteractionEventsSink_OnTerminateEventHandler 
	public delegate void InteractionEventsSink_OnTerminateEventHandler();

}
