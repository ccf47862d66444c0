/*
 * Shows one file on the host disk as a row in the host file tree table, with its icon and name, a
 * readable size and its last write time. The FileInfo is built once in the constructor. If that
 * fails, the caught exception is kept and its message is shown in place of size and date. Editing
 * the name cell moves the file on disk and raises a change on the owning HostFSOModel. CompareTo
 * orders two file nodes by name, size or change date for column sorting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Tree node to handle <see cref="FileInfo"/>s
  /// </summary>
  public class FileNode : AbstractFSONode
  {
    FileInfo _fileInfo;
    Exception _exception;
    HostFSOModel _model;

    /// <summary>
    /// Initialize a new instance of <see cref="FileNode"/>
    /// </summary>
    public FileNode(string stPath, HostFSOModel model) : base(stPath)
    {
      // If new FileInfo throws, for example on a malformed path, the exception is stored instead
      // of thrown so the node can still be listed; _model then stays unassigned.
      try
      {
        _fileInfo = new FileInfo(stPath);
        _model = model;
      }
      catch (Exception e)
      {
        _exception = e;
      }
    }

    /// <summary>
    /// Get the size of the <see cref="FileInfo"/>
    /// </summary>
    internal long FileSize
    {
      get
      {
        return _fileInfo.Length;
      }
    }

    /// <summary>
    /// Get the last time when the <see cref="FileInfo"/> was written to.
    /// </summary>
    internal DateTime LastWriteTime
    {
      get
      {
        return _fileInfo.LastWriteTime;
      }
    }

    /// <summary>
    /// <see cref="IStructuredViewNode.GetValue"/>
    /// </summary>
    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case AbstractRTFSNode.COLIDX_NAME:
          // Only the last segment of the full path held in Name is displayed.
          return new IconLabelTreeTableViewCellData(GetImage(), Path.GetFileName(Name));

        case AbstractRTFSNode.COLIDX_SIZE:
          // A FileInfo wins over a stored exception; the exception text in angle brackets appears
          // only when construction failed.
          if (_fileInfo != null)
          {
            return GetFileSizeText(_fileInfo.Length);
          }
          if (_exception != null)
          {
            return string.Format("<{0}>", _exception.Message);
          }
          // Reaching this line means neither field was set, which the constructor's try/catch
          // should rule out.
          Debug.Fail(string.Empty);
          return string.Empty;

        case AbstractRTFSNode.COLIDX_CHANGEDATE:
          if (_fileInfo != null)
          {
            // Date and time use the current culture's short formats and are joined by one space.
            return string.Format("{0} {1}", _fileInfo.LastWriteTime.ToShortDateString(), _fileInfo.LastWriteTime.ToShortTimeString());
          }
          if (_exception != null)
          {
            return string.Format("<{0}>", _exception.Message);
          }
          Debug.Fail(string.Empty);
          return string.Empty;

        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// <see cref="IStructuredViewNode.IsEditable"/>
    /// </summary>
    public override bool IsEditable(int nColumnIndex)
    {
      return (nColumnIndex == AbstractRTFSNode.COLIDX_NAME);
    }

    /// <summary>
    /// <see cref="IStructuredViewNode.SetValue"/>
    /// </summary>
    public override void SetValue(int nColumnIndex, object value)
    {
      if (nColumnIndex == AbstractRTFSNode.COLIDX_NAME)
      {
        try
        {
          // The label of the edited cell holds the new file name. It is joined to the directory of
          // the current full path, so a rename keeps the file in the same folder.
          string stOldName = (string)((IconLabelTreeTableViewCellData)value).Label;
          string stNewName = Path.Combine(Path.GetDirectoryName(Name), stOldName);
          AuthFile.Move(_stName, stNewName);
          // _stName is updated only after the move succeeded, and the model is notified
          // afterwards. On any failure the error is reported and the node keeps its old name.
          _stName = stNewName;
          _model.RaiseChanged(CreateEventArgs());
        }
        catch (Exception ex)
        {
          APEnvironment.MessageService.Error(ex.Message, "Error_SettingFileNodeFailed");
        }
      }
      else
      {
        throw new InvalidOperationException(Strings.ColumnIsReadOnly);
      }
    }

    /// <summary>
    /// Create a <see cref="TreeTableModelEventArgs"/> instance for <see cref="FileNode"/>
    /// </summary>
    /// <returns></returns>
    private TreeTableModelEventArgs CreateEventArgs()
    {
      return new TreeTableModelEventArgs(null, -1, this);
    }

    #region FileInfo miscellaneous helper methods

    private string GetFileSizeText(long nFileSize)
    {
      const long FILE_SIZE_KILOBYTE = 1024L;        //  2^10 bytes
      const long FILE_SIZE_MEGABYTE = 1048576L;     //  2^20 bytes
      const long FILE_SIZE_GIGABYTE = 1073741824L;  //  2^30 bytes

      // Example: 1536 bytes is at least 1024 but below 1048576, so the KB pattern receives 1.5 and
      // 1536.
      if (nFileSize < FILE_SIZE_KILOBYTE)
        return string.Format(Strings.B_Pattern, nFileSize);   // 0 - 1023 bytes
      else if (nFileSize < FILE_SIZE_MEGABYTE)
        return string.Format(Strings.KB_Pattern, (float)nFileSize / FILE_SIZE_KILOBYTE, nFileSize);
      else if (nFileSize < FILE_SIZE_GIGABYTE)
        return string.Format(Strings.MB_Pattern, (float)nFileSize / FILE_SIZE_MEGABYTE, nFileSize);
      else
        return string.Format(Strings.GB_Pattern, (float)nFileSize / FILE_SIZE_GIGABYTE, nFileSize);
    }

    #endregion FileInfo miscellaneous helper methods

    #region FileInfo sorting support

    /// <summary>
    /// Compares the this node to <see cref="FileNode"/>.
    /// </summary>
    internal int CompareTo(FileNode otherNode, FileInfoColumn sortColumn, bool ignoreCase)
    {
      if (otherNode == null)
      {
        throw new ArgumentNullException("otherNode");
      }

      switch (sortColumn)
      {
        case FileInfoColumn.COLIDX_NAME:
          // Only file names are compared, so nodes from different folders sort by their last path
          // segment.
          return string.Compare(Path.GetFileName(Name), Path.GetFileName(otherNode.Name), ignoreCase);

        case FileInfoColumn.COLIDX_SIZE:
          // Returns -1, 0 or 1 directly, since the difference of two long sizes could not be
          // returned as an int.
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

    #endregion FileInfo sorting support
  }
}
