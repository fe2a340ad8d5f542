namespace Inventor
{
	using System.Runtime.InteropServices;

	// Event delegate InteractionEventsSink_OnActivateEventHandler 
	public delegate void InteractionEventsSink_OnActivateEventHandler();

}
