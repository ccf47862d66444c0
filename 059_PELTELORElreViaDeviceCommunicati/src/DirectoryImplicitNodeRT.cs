using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// A directory node for runtime directory that are not directly yet there because there are child nodes without there own parent
  /// directory.
  /// </summary>
  class DirectoryImplicitNodeRT : DirectoryNodeRT
  {
    /// <summary>
    /// A grey folder icon marks folders that are only implied by deeper entries.
    /// </summary>
    static readonly Image IMAGE_IMPLICIT_DIRECTORY = Bitmap.FromHicon(Strings.IconFolderGray.Handle);

    /// <summary>
    /// Initialize a new instance of <see cref="DirectoryImplicitNodeRT"/>.
    /// </summary>
    /// <param name="destination">The destination name.</param>
    /// <param name="model">The model.</param>
    public DirectoryImplicitNodeRT(string destination, RuntimeRFSModel model) : base(destination, model)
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
        return new IconLabelTreeTableViewCellData(IMAGE_IMPLICIT_DIRECTORY, _stDestination);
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
      // Implicit folders cannot be renamed, because no real folder exists to rename.
      if (nColumnIndex == COLIDX_NAME)
      {
        return false;
      }

      return base.IsEditable(nColumnIndex);
    }    

    #endregion
  }
}
