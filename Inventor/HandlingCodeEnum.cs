/*
 * Codes an event handler reports, as through the feature-change delegate's out parameter.
 */
namespace Inventor
{
	using System.Runtime.InteropServices;

	// Enumerated type HandlingCodeEnum 
	[Guid("70109AAE-63C1-11D2-B78B-0060B0EC020B")]
	public enum HandlingCodeEnum
	{
		kEventHandled = 513,
		kEventNotHandled = 514,
		kEventCanceled = 515
	}

}
