/*
 * A delegate type that takes a sender object and ItemProgressionEventArgs from Xceed.FileSystem.
 */
using Xceed.FileSystem;

namespace Xceed.Tar
{
    public delegate void ReadingTarItemProgressionEventHandler( object sender, ItemProgressionEventArgs e );
}
