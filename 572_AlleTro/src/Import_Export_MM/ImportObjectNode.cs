/*
 * Represents one import entry as a tree-table node and builds its whole subtree eagerly when it is
 * constructed. It keeps a check state that is mirrored into the entry's Insert flag and that
 * spreads down to the children and, when set, up to the ancestors. Every change raises a model
 * event.
 */
namespace AlleTro.Import_Export_MM {
  using System;
  using System.Drawing;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;
  using AlleTro.Properties;

  internal class ImportObjectNode : ITreeTableNode, IComparable {
    #region Interface ITreeTableNode
    
    public int ChildCount {
      get { return _childNodes.Count; }
      }
    
    public ITreeTableNode GetChild(int nIndex) {
      return _childNodes[nIndex];
      }
    
    public int GetIndex(ITreeTableNode node) {
      // Returns -1 for a node of another type or one that is not a direct child.
      return node is ImportObjectNode ? _childNodes.IndexOf((ImportObjectNode)node) : -1;
      }
    
    public object GetValue(int nColumnIndex) {
      if (nColumnIndex != 0)
        throw new ArgumentOutOfRangeException("nColumnIndex");
      string name = _entry.Name;
      // Column 0 is the only column. It is rendered from the cached image, the entry name and the
      // current check state.
      return new ImportObjectNodeData(_image, name, _bChecked);
      }
    
    public bool HasChildren {
      get { return _childNodes.Count > 0; }
      }
    
    public bool IsEditable(int nColumnIndex) { return false; }
    
    public ITreeTableNode Parent {
      get { return _parentNode; }
      }
    
    public void SetValue(int nColumnIndex, object value) {
      throw new InvalidOperationException("This node is read-only.");
      }
    
    public void SwapChildren(int nIndex1, int nIndex2) {
      ImportObjectNode temp = _childNodes[nIndex1];
      _childNodes[nIndex1] = _childNodes[nIndex2];
      _childNodes[nIndex2] = temp;
      }

    #endregion

    #region Construction

    internal ImportObjectNode(IMetaObject selectedMetaObject, CopyObject entry, AbstractImportObjectsModel model)
      : this(selectedMetaObject, entry, null, model)
      { }

    /// <summary>
    /// Fields are assigned before the children are built, because GetChildEntries receives this
    /// node and may walk its Parent chain.
    /// </summary>
    private ImportObjectNode(IMetaObject selectedMetaObject, CopyObject entry, ImportObjectNode parentNode, AbstractImportObjectsModel model) {
      _entry = entry;
      _parentNode = parentNode;
      _model = model;

      // determine and save the image
      Icon icon = _model.GetIcon(entry);
      if (icon == null)
        icon = Resources.UnknownObjectType;
      // Entries without a factory icon fall back to the resource icon, and the bitmap is created
      // once per node.
      _image = Bitmap.FromHicon(icon.Handle);

      // now any children
      foreach (CopyObject child in model.GetChildEntries(this, selectedMetaObject))
        {
        // The recursion ends at entries that have no matching children in the model, so the whole
        // subtree exists once the root constructor returns.
        _childNodes.Add(new ImportObjectNode(selectedMetaObject, child, this, model));
        }
      }
    #endregion
  
    #region Others

    internal bool Checked {
      get { return _bChecked; }
      // Checking a node checks all its descendants and every ancestor up to the root. Unchecking
      // clears only this node and its descendants and leaves the ancestors checked. For example,
      // unchecking one of two children leaves the parent and the other child checked.
      set {
        // modify this node
        SetCheckedNonRecursive(value);

        // and now any children
        for (int i = 0; i < ChildCount; ++i) {
          ((ImportObjectNode)GetChild(i)).Checked = value;
          }

        // and now upwards
        if (value) {
          for (ImportObjectNode parent = _parentNode; parent != null; parent = parent._parentNode)
            parent.SetCheckedNonRecursive(true);
          }
        }
      }

    private void SetCheckedNonRecursive(bool bChecked) {
      // Nodes start checked. The entry's Insert flag and the change event are written only when
      // the state actually changes, which also stops the upward walk from raising repeated events.
      if (bChecked != _bChecked) {
        _bChecked = bChecked;
        _entry.Insert = _bChecked;
        _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
        }
      }

    internal CopyObject Entry { get { return _entry; } }

    #region Interface IComparable
    public int CompareTo(object obj) {
      ImportObjectNode other = obj as ImportObjectNode;
      // The comparison ignores case. A non-node argument makes this node sort first.
      return other != null ? string.Compare(Entry.Name, other.Entry.Name, true) : -1;
      }
    #endregion

    #region Macros

    /// <summary>
    /// Returns true if an empty folder was purged.
    /// </summary>
    internal bool PurgeEmptyFolders() {
      // Works bottom-up, and in reverse so that RemoveAt does not shift children not yet visited.
      // For example, folder A holding only empty folder B: B returns true and is removed, then A
      // has no children and returns true. A non-folder leaf returns false and is kept.
      for (int i = _childNodes.Count - 1; i >= 0; --i)
        if (_childNodes[i].PurgeEmptyFolders())
          _childNodes.RemoveAt(i);
      return _childNodes.Count == 0 && _entry.IsFolder;
      }
    #endregion

    #endregion

    #region Data 

    private CopyObject _entry;
    private ImportObjectNode _parentNode;
    private LList<ImportObjectNode> _childNodes = new LList<ImportObjectNode>();
    private AbstractImportObjectsModel _model;
    private bool _bChecked = true;
    private Image _image;

    #endregion
    }

}
