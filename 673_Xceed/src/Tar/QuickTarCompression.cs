/*
 * Turns items found while listing an archive into QuickTarItem objects when they are tarred files,
 * and returns null for any other item.
 */
using Xceed.FileSystem;
using Xceed.FileSystem.Quick;

namespace Xceed.Tar
{
  internal class QuickTarCompression : AbstractQuickAction
  {
    protected override AbstractQuickActionItem OnGetFolderContentItemFound( FileSystemItem aFileSystemItem )
    {
      AbstractQuickActionItem foundItem = null;
      if( aFileSystemItem is TarredFile )
      {
        foundItem = new QuickTarItem( (TarredFile)aFileSystemItem );
      }

      return foundItem;
    }
  }
}
