using System;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// A directory node for transfer purpose of directories
  /// </summary>
  public class DirectoryNodeRT : AbstractRTFSNode
  {
    /// <summary>
    /// The image for every folder node. All can use the same image. It depends on the windows style.
    /// </summary>
    static readonly Image IMAGE_FOLDER = FileTransferHelper.GetImageFromCommonIcon(CommonIconNames.FOLDER_SMALL);
    RuntimeRFSModel _model;

    /// <summary>
    /// Initialize a new instance of <see cref="DirectoryNodeRT"/>.
    /// </summary>
    /// <param name="destination">The destination.</param>
    /// <param name="model">The TreeTableModel the node is part of.</param>
    public DirectoryNodeRT(string destination, RuntimeRFSModel model)
      : base(destination)
    {
      _model = model;
    }

    #region AbstractRuntimeFSONode Members

    /// <summary>
    /// <see cref="AbstractRTFSNode.GetValue"/>
    /// </summary>
    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLIDX_NAME:
          // For device folders the destination is the displayed folder name, not a full path.
          return new IconLabelTreeTableViewCellData(IMAGE_FOLDER, _stDestination);
        case COLIDX_SIZE:
          break;
        case COLIDX_CHANGEDATE:
          break;
      }

      return string.Empty;
    }

    /// <summary>
    /// <see cref="AbstractRTFSNode.SetValue"/>
    /// </summary>
    public override void SetValue(int nColumnIndex, object value)
    {
      // Device paths use forward slashes, so the backslashes that Path.Combine inserts are
      // replaced.
      string stPath = _stDestination;
      if (nColumnIndex == COLIDX_NAME)
      {
        try
        {
          stPath = Path.Combine(_model.CurrentPath, _stDestination).Replace("\\", "/");
          // The node takes the new name before the model is told, and the old and new full paths
          // are both passed to the model's directory rename.
          _stDestination = (string)((IconLabelTreeTableViewCellData)value).Label;
          string stNewPath = Path.Combine(_model.CurrentPath, _stDestination).Replace("\\", "/");
          _model.RaiseValueChangedDirSync(stPath, stNewPath);
        }
        catch (Exception ex)
        {
          // If the model call throws, the node already shows the new name.
          APEnvironment.MessageService.Error(ex.Message, "Error_SettingRtDirectoryNodeFailed");
        }
      }
      else
        throw new ArgumentException();
    }
    #endregion

    /// <summary>
    /// Create a <see cref="TreeTableModelEventArgs"/> instance for <see cref="DirectoryNodeRT"/>
    /// </summary>
    /// <returns></returns>
    private TreeTableModelEventArgs CreateEventArgs()
    {
      return new TreeTableModelEventArgs(null, -1, this);
    }

    #region DirectoryNodeRT sorting support

    /// <summary>
    /// Get the name used for comparison.
    /// </summary>
    internal string CompareName
    {
      get { return _stDestination; }
    }

    /// <summary>
    /// Compares the this node to <see cref="DirectoryNodeRT"/>.
    /// </summary>
    internal int CompareTo(DirectoryNodeRT otherNode, FileInfoColumn sortColumn, bool ignoreCase)
    {
      // Only names are compared; for size and date every folder counts as equal, so folders keep
      // their name order or input order.
      if (otherNode == null)
      {
        throw new ArgumentNullException("otherNode");
      }

      switch (sortColumn)
      {
        case FileInfoColumn.COLIDX_NAME:
          return string.Compare(CompareName, otherNode.CompareName, ignoreCase);
        case FileInfoColumn.COLIDX_SIZE:
          break;
        case FileInfoColumn.COLIDX_CHANGEDATE:
          break;
      }

      return 0;
    }

    #endregion DirectoryNodeRT sorting support
  }
}
