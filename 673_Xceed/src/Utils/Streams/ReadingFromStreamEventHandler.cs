/*
 * Internal delegate signature that pairs a sender object with DataNotifyStreamArgs.
 */
namespace Xceed.Utils.Streams
{
	internal delegate void ReadingFromStreamEventHandler( object sender, DataNotifyStreamArgs args );
}
