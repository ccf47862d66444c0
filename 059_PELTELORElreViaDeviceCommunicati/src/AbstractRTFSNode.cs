using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Base node class for up and download tree handling.
  /// Every node is based on a destination path. This path is the own directory for directory objects
  /// and the enclosing directory for a file object.
  /// </summary>
  public abstract class AbstractRTFSNode: ITreeTableNode
  {
    /// <summary>
    /// Set from outside through EntryInfo; device file nodes read it without a null check, so it
    /// must be assigned before they are shown.
    /// </summary>
    protected IDirInfo _entryInfo;

    public const int COLIDX_NAME = 0;
    public const int COLIDX_SIZE = 1;
    public const int COLIDX_CHANGEDATE = 2;

    /// <summary>
    /// For a directory node this is its own name or path; for a file node it is the file path used
    /// to look up the icon.
    /// </summary>
    protected string _stDestination;
    Image _image;
    bool _bLoadImageFailed;

    /// <summary>
    /// Initialize a new instance of <see cref="AbstractRTFSNode"/>.
    /// </summary>
    /// <param name="destination">The destination path.</param>
    public AbstractRTFSNode(string destination)
    {
      _stDestination = destination;
    }

    /// <summary>
    /// Get the destination name.
    /// </summary>
    public string Destination
    {
      get { return _stDestination; }
    }

    /// <summary>
    /// Get or set the <see cref="IDirInfo"/> instance related to the node.
    /// </summary>
    public IDirInfo EntryInfo
    {
      get { return _entryInfo; }
      set { _entryInfo = value; }
    }

    #region ITreeTableNode Members

    /// <summary>
    /// <see cref="ITreeTableNode.ChildCount"/>.
    /// </summary>
    public int ChildCount
    {
      // Rows are flat: no node has children or a parent, and the view's model owns the row order.
      get { return 0; }
    }

    /// <summary>
    /// <see cref="ITreeTableNode.GetChild"/>.
    /// </summary>
    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    /// <summary>
    /// <see cref="ITreeTableNode.GetIndex"/>.
    /// </summary>
    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// <see cref="ITreeTableNode.HasChildren"/>.
    /// </summary>
    public bool HasChildren
    {
      get { return false; }
    }

    /// <summary>
    /// <see cref="IStructuredViewNode.IsEditable"/>
    /// </summary>
    public virtual bool IsEditable(int nColumnIndex)
    {
      bool isEditable = false;

      if (nColumnIndex == COLIDX_NAME)
      {
        isEditable = true;
      }

      return isEditable;
    }

    /// <summary>
    /// <see cref="ITreeTableNode.Parent"/>.
    /// </summary>
    public ITreeTableNode Parent
    {
      get { return null; }
    }

    /// <summary>
    /// <see cref="IStructuredViewNode.GetValue"/>.
    /// </summary>
    public abstract object GetValue(int nColumnIndex);

    /// <summary>
    /// <see cref="IStructuredViewNode.SetValue"/>.
    /// </summary>
    public abstract void SetValue(int nColumnIndex, object value);

    /// <summary>
    /// <see cref="ITreeTableNode.SwapChildren"/>.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new ArgumentOutOfRangeException("nIndex1");
    }

    /// <summary>
    /// The icon is loaded once and cached. A failed lookup is remembered so the shell is not
    /// queried again on every repaint.
    /// </summary>
    protected Image GetImage()
    {
      if (_image == null)
      {
        if (_bLoadImageFailed == false)
        {
          Icon icon = UpDownloadPage.GetIconForFile(_stDestination, 16);
          if (icon == null)
          {
            _bLoadImageFailed = true;
            return null;
          }
          // Uses a 16-pixel icon to match the small row icons.
          _image = Bitmap.FromHicon(icon.Handle);
        }
      }

      return _image;
    }

    #endregion

  }
}
