/*
 * Specializes the quick-action base so that a folder scan yields QuickGZipItem wrappers for
 * GZippedFile items.
 */
using System.Xml.Serialization;
using Xceed.FileSystem;
using Xceed.FileSystem.Quick;

namespace Xceed.GZip
{
  internal class QuickGZipCompression : AbstractQuickAction
  {
    #region Constructors

    public QuickGZipCompression( )
    {
    }
    #endregion

    #region Protected Methods

    protected override AbstractQuickActionItem OnGetFolderContentItemFound( FileSystemItem aFileSystemItem )
    {
      AbstractQuickActionItem returnItem = null;

      // Any other kind of item maps to null.
      if( aFileSystemItem is GZippedFile )
      {
        returnItem = new QuickGZipItem( (GZippedFile)aFileSystemItem );
      }

      return returnItem;
    }
    #endregion // Protected Methods
  }
}
