/*
 * Internal delegate signature that pairs a sender object with NotifyStreamArgs.
 */
namespace Xceed.Utils.Streams
{
	internal delegate void ClosingStreamEventHandler( object sender, NotifyStreamArgs args );
}
