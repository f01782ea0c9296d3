/*
 * Declares OverlayMessageHandler, a delegate type taking no arguments and returning nothing.
 */
namespace Shooter
{
	public class OverlayMessage
	{
		public delegate void OverlayMessageHandler();
	}
}
