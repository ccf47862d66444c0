using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// A directory node for runtime directory that are not directly there because the directory could be ejected or inaccessable for
  /// any reason.
  /// In contrast to <see cref="DirectoryImplicitNodeRT"/> this directory exists but would not return valid contents.
  /// </summary>
  class DirectoryPlaceHolderNodeRT : DirectoryNodeRT
  {
    /// <summary>
    /// A distinct icon marks folders that exist but whose contents cannot be read, for example
    /// removed media.
    /// </summary>
    static readonly Image IMAGE_PLACEHOLDER = Bitmap.FromHicon(Strings.IconFolderPlaceholder.Handle);

    /// <summary>
    /// Initialize a new instance of <see cref="DirectoryPlaceHolderNodeRT"/>.
    /// </summary>
    /// <param name="destination">The destination name.</param>
    /// <param name="model">The model.</param>
    public DirectoryPlaceHolderNodeRT(string destination, RuntimeRFSModel model) : base(destination, model)
    {
    }

    #region DirectoryNodeRT Members

    /// <summary>
    /// <see cref="ITreeTableNode.GetValue"/>
    /// </summary>
    public override object GetValue(int nColumnIndex)
    {
      // Only the icon differs from a normal folder; the other columns come from the base class.
      if (nColumnIndex == COLIDX_NAME)
      {
        return new IconLabelTreeTableViewCellData(IMAGE_PLACEHOLDER, _stDestination);
      }
      else
      {
        return base.GetValue(nColumnIndex);
      }
    }
    /// <summary>
    /// <see cref="AbstractRTFSNode.IsEditable"/>
    /// </summary>
    public override bool IsEditable(int nColumnIndex)
    {
      // Placeholder folders cannot be renamed, because their contents cannot be accessed.
      if (nColumnIndex == COLIDX_NAME)
      {
        return false;
      }

      return base.IsEditable(nColumnIndex);
    }

    #endregion
  }
}
