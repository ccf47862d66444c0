/*
 * Has the same signature as ReadingFromStreamEventHandler, but is declared as a distinct type.
 */
namespace Xceed.Utils.Streams
{
	internal delegate void WritingToStreamEventHandler( object sender, DataNotifyStreamArgs args );
}
