using System;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// A file node for transfer purpose for runtime files.
  /// </summary>
  public class FileNodeRT : AbstractRTFSNode
  {
    RuntimeRFSModel _model;
    bool _bUseLocalTime;
    
    /// <summary>
    /// Initialize a new instance of <see cref="FileNodeRT"/>.
    /// </summary>
    /// <param name="destination">The destination name.</param>
    /// <param name="model">The TreeTableModel the node is part of.</param>
    /// <param name="bUseLocalTime">If true the time is converted to local time.</param>
    public FileNodeRT(string destination, RuntimeRFSModel model, bool bUseLocalTime)
      : base(destination)
    {
      _model = model;
      _bUseLocalTime = bUseLocalTime;
    }

    #region AbstractRuntimeFSONode Members

    /// <summary>
    /// <see cref="ITreeTableNode.GetValue"/>
    /// </summary>
    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLIDX_NAME:
          // Requires EntryInfo to be set; the name shown comes from the device entry, not from the
          // destination.
          return new IconLabelTreeTableViewCellData(GetImage(), _entryInfo.Name);
        case COLIDX_SIZE:
          return _entryInfo.GetFileSize();
        case COLIDX_CHANGEDATE:
          // The bUseLocalTime flag decides between the raw device time and the local time; for a
          // DateTime already of kind Local, ToLocalTime returns it unchanged.
          if (_bUseLocalTime)
          {
            return _entryInfo.LastModification.ToLocalTime();
          }
          else
          {
            return _entryInfo.LastModification;
          }
      }

      return string.Empty;
    }

    /// <summary>
    /// <see cref="AbstractRTFSNode.SetValue"/>
    /// </summary>
    public override void SetValue(int nColumnIndex, object value)
    {
      string stPath = _stDestination;
      if (nColumnIndex == COLIDX_NAME)
      {
        try
        {
          // Both paths are built from the model's current folder, so only the name can change, and
          // device paths use forward slashes.
          stPath = Path.Combine(_model.CurrentPath, _entryInfo.Name).Replace("\\", "/");
          string stNewName = (string)((IconLabelTreeTableViewCellData)value).Label;
          string stNewPath = Path.Combine(_model.CurrentPath, stNewName).Replace("\\", "/");
          // Committing an edit that leaves the name unchanged sends no rename to the device.
          if (stPath != stNewPath)
          {
            _model.RaiseValueChangedFileSync(stPath, stNewPath);
          }
        }
        catch (Exception ex)
        {
          APEnvironment.MessageService.Error(ex.Message, "Error_SettingRtFileNodeFailed");
        }
      }
      else
        throw new ArgumentException();
    }

    #endregion

    /// <summary>
    /// Create a <see cref="TreeTableModelEventArgs"/> instance for <see cref="FileNodeRT"/>
    /// </summary>
    /// <returns></returns>
    private TreeTableModelEventArgs CreateEventArgs()
    {
      return new TreeTableModelEventArgs(null, -1, this);
    }

    #region FileInfoRT sorting support

    /// <summary>
    /// Get the name of the file.
    /// </summary>
    internal string Name
    {
      get
      {
        return _entryInfo.Name;
      }
    }

    /// <summary>
    /// Get the size of the file.
    /// </summary>
    internal uint FileSize
    {
      get
      {
        // Only IDirInfo3 entries carry a size; all others sort as 0 bytes.
        if (_entryInfo is IDirInfo3)
        {
          return (_entryInfo as IDirInfo3).Size;
        }
        else
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// Get the last time when the file was written to.
    /// </summary>
    internal DateTime LastWriteTime
    {
      get
      {
        return _entryInfo.LastModification;
      }
    }

    /// <summary>
    /// Compares the this node to <see cref="FileNodeRT"/>.
    /// </summary>
    internal int CompareTo(FileNodeRT otherNode, FileInfoColumn sortColumn, bool ignoreCase)
    {
      if (otherNode == null)
      {
        throw new ArgumentNullException("otherNode");
      }

      switch (sortColumn)
      {
        case FileInfoColumn.COLIDX_NAME:
          // Uses the device entry names, so the device paths do not affect the order.
          return string.Compare(Name, Path.GetFileName(otherNode.Name), ignoreCase);

        case FileInfoColumn.COLIDX_SIZE:
          // Explicit comparisons avoid the wrap-around that subtracting unsigned sizes could give.
          if (this.FileSize < otherNode.FileSize)
          {
            return -1;
          }

          if (this.FileSize > otherNode.FileSize)
          {
            return 1;
          }

          return 0;

        case FileInfoColumn.COLIDX_CHANGEDATE:
          return this.LastWriteTime.CompareTo(otherNode.LastWriteTime);

        default:
          throw new ArgumentNullException("sortColumn");
      }
    }

    #endregion FileInfoRT sorting support
  }
}
