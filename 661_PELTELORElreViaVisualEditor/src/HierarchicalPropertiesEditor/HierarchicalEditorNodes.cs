// The rows of the frame parameters' hierarchical properties editor (no part held them): written from their callers,
// the editor model (HierachicalPropertiesEditorModel, HierarchicalPropertiesEditorModelUtilitites), PropertyNode, the
// renderers, editors and undo actions beside them.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
  /// <summary>
  /// Marks a parameter that the caller must hand in initialized (never null).
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class MustBeInitializedAttribute : Attribute
  {
  }

  /// <summary>
  /// One row of the editor: it stands for the entry with the same id in the hierarchical properties, and holds the
  /// rows of the entry's children.
  /// </summary>
  public abstract class HierarchicalEditorNodeBase : ITreeTableNode
  {
    protected readonly HierachicalPropertiesEditorModel _model;
    private readonly List<HierarchicalEditorNodeBase> _children = new List<HierarchicalEditorNodeBase>();
    private HierarchicalEditorNodeBase _parent;

    protected HierarchicalEditorNodeBase(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
    {
      _model = model;
      Id = entry.Id;
    }

    public HierachicalPropertiesEditorModel Model
    {
      get { return _model; }
    }

    /// <summary>The id of the entry this row stands for.</summary>
    public long Id { get; private set; }

    /// <summary>The row above, or null for a root row.</summary>
    public ITreeTableNode Parent
    {
      get { return _parent; }
    }

    public int ChildCount
    {
      get { return _children.Count; }
    }

    public bool HasChildren
    {
      get { return _children.Count > 0; }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return _children[nIndex];
    }

    public int GetIndex(ITreeTableNode node)
    {
      return _children.IndexOf(node as HierarchicalEditorNodeBase);
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      HierarchicalEditorNodeBase node = _children[nIndex1];
      _children[nIndex1] = _children[nIndex2];
      _children[nIndex2] = node;
    }

    internal void AddChild(HierarchicalEditorNodeBase node)
    {
      InsertChild(_children.Count, node);
    }

    internal void InsertChild(int nIndex, HierarchicalEditorNodeBase node)
    {
      node._parent = this;
      _children.Insert(nIndex, node);
      _model.RaiseInserted(new TreeTableModelEventArgs(this, nIndex, node));
    }

    /// <summary>The row with the id below this one (at any depth), or null.</summary>
    internal HierarchicalEditorNodeBase FindChildById(long lId)
    {
      foreach (HierarchicalEditorNodeBase child in _children)
      {
        if (child.Id == lId)
        {
          return child;
        }
        HierarchicalEditorNodeBase node = child.FindChildById(lId);
        if (node != null)
        {
          return node;
        }
      }
      return null;
    }

    /// <summary>Removes the row with the id below this one (at any depth); true if one was removed.</summary>
    internal bool RemoveChild(long lId)
    {
      for (int i = 0; i < _children.Count; i++)
      {
        HierarchicalEditorNodeBase child = _children[i];
        if (child.Id == lId)
        {
          _children.RemoveAt(i);
          child._parent = null;
          _model.RaiseRemoved(new TreeTableModelEventArgs(this, i, child));
          return true;
        }
        if (child.RemoveChild(lId))
        {
          return true;
        }
      }
      return false;
    }

    internal EditorColumns GetLogicalColumn(int nColumnIndex)
    {
      return _model.GetLogicalColumn(nColumnIndex);
    }

    /// <summary>
    /// The text of the text list entry textId in the edited object's project; where there is none, the name given
    /// (isDefault is then true).
    /// </summary>
    protected string GetTextListEntryOrDefault(string textId, string defaultText, out bool isDefault)
    {
      isDefault = true;
      if (!string.IsNullOrEmpty(textId) && _model.ProjectHandle >= 0)
      {
        string warning;
        string text = APEnvironment.CreateTextListHelper().LoadTextFromTextList(_model.ProjectHandle, textId, out warning);
        if (!string.IsNullOrEmpty(text) && string.IsNullOrEmpty(warning))
        {
          isDefault = false;
          return text;
        }
      }
      return defaultText;
    }

    public abstract object GetValue(int nColumnIndex);

    public abstract void SetValue(int nColumnIndex, object value);

    /// <summary>A read-only editor edits no cell.</summary>
    public virtual bool IsEditable(int nColumnIndex)
    {
      return !_model.ReadOnly;
    }

    /// <summary>Takes the data of the entry again (after an undo, a redo or a change from outside).</summary>
    public abstract void Update(IHierarchicalPropertiesNodeBase input);
  }

  /// <summary>
  /// A row whose cells show the fields of the entry's data entry.
  /// </summary>
  public abstract class HierarchicalEditorDataEntryNode : HierarchicalEditorNodeBase
  {
    protected HierarchicalEditorDataEntryNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
      : base(model, entry)
    {
    }

    public abstract IHierarchicalPropertiesDataEntry DataEntry { get; }

    /// <summary>A copy of the data entry as it is now (the state before an edit).</summary>
    protected IHierarchicalPropertiesDataEntry DataEntryClone
    {
      get { return (IHierarchicalPropertiesDataEntry)DataEntry.Clone(); }
    }

    /// <summary>Sets the cell and tells the model when the data entry changed.</summary>
    protected void SetAndRaise(Action change)
    {
      IHierarchicalPropertiesDataEntry prevDataEntry = DataEntryClone;
      change();
      if (!prevDataEntry.IsEqual(DataEntry))
      {
        _model.RaiseValueChanged(this, prevDataEntry);
      }
    }

    public override void Update(IHierarchicalPropertiesNodeBase input)
    {
      DataEntry.Name = input.DataEntry.Name;
      DataEntry.TextId = input.DataEntry.TextId;
      DataEntry.DescriptionId = input.DataEntry.DescriptionId;
      DataEntry.GenericValue = input.DataEntry.GenericValue;
      _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent == null ? _model.Sentinel.GetIndex(this) : Parent.GetIndex(this), this));
    }
  }

  /// <summary>
  /// A category: its name (or the text of its text id), text id and description id, with the rows of the entries
  /// below it.
  /// </summary>
  public class CategoryRootNode : HierarchicalEditorDataEntryNode
  {
    private readonly IHierarchicalPropertiesDataEntry _dataEntry;

    public CategoryRootNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
      : base(model, entry)
    {
      _dataEntry = (IHierarchicalPropertiesDataEntry)entry.DataEntry.Clone();
      foreach (IHierarchicalPropertiesNodeBase child in entry.Children)
      {
        HierarchicalEditorNodeBase node = HierarchicalPropertiesEditorModelUtilitites.CreateHierarchicalEditorNode(model, child);
        if (node != null)
        {
          AddChild(node);
        }
      }
    }

    public override IHierarchicalPropertiesDataEntry DataEntry
    {
      get { return _dataEntry; }
    }

    public string Text
    {
      get { return _dataEntry.Name; }
    }

    public string TextId
    {
      get { return _dataEntry.TextId; }
    }

    public string DescriptionId
    {
      get { return _dataEntry.DescriptionId; }
    }

    public override object GetValue(int nColumnIndex)
    {
      switch (GetLogicalColumn(nColumnIndex))
      {
        case EditorColumns.Property:
          bool isDefault;
          return GetTextListEntryOrDefault(TextId, Text, out isDefault);
        case EditorColumns.TextId:
          return TextId;
        case EditorColumns.DescriptionId:
          return DescriptionId;
        default:
          return string.Empty;
      }
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      EditorColumns column = GetLogicalColumn(nColumnIndex);
      SetAndRaise(() =>
      {
        switch (column)
        {
          case EditorColumns.Property:
            _dataEntry.Name = (string)value;
            break;
          case EditorColumns.TextId:
            _dataEntry.TextId = (string)value;
            break;
          case EditorColumns.DescriptionId:
            _dataEntry.DescriptionId = (string)value;
            break;
          default:
            throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
        }
      });
    }

    /// <summary>A category has only a name, a text id and a description id.</summary>
    public override bool IsEditable(int nColumnIndex)
    {
      if (!base.IsEditable(nColumnIndex))
      {
        return false;
      }
      EditorColumns column = GetLogicalColumn(nColumnIndex);
      return column == EditorColumns.Property || column == EditorColumns.TextId || column == EditorColumns.DescriptionId;
    }
  }

  /// <summary>
  /// A standard frame property: only its name, chosen from the standard frame properties.
  /// </summary>
  public class StandardPropertyNode : HierarchicalEditorDataEntryNode
  {
    private readonly IHierarchicalPropertiesDataEntry _dataEntry;

    public StandardPropertyNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
      : base(model, entry)
    {
      _dataEntry = (IHierarchicalPropertiesDataEntry)entry.DataEntry.Clone();
    }

    public override IHierarchicalPropertiesDataEntry DataEntry
    {
      get { return _dataEntry; }
    }

    public string Text
    {
      get { return _dataEntry.Name; }
    }

    public override object GetValue(int nColumnIndex)
    {
      return GetLogicalColumn(nColumnIndex) == EditorColumns.Property ? (object)Text : string.Empty;
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      if (GetLogicalColumn(nColumnIndex) != EditorColumns.Property)
      {
        throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
      }
      SetAndRaise(() => _dataEntry.Name = (string)value);
    }

    public override bool IsEditable(int nColumnIndex)
    {
      return base.IsEditable(nColumnIndex) && GetLogicalColumn(nColumnIndex) == EditorColumns.Property;
    }
  }

  /// <summary>
  /// The description of the frame: a default value (text) and a description id.
  /// </summary>
  public class DescriptionNode : HierarchicalEditorDataEntryNode
  {
    private readonly IHierarchicalPropertiesDataEntry _dataEntry;

    public DescriptionNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
      : base(model, entry)
    {
      _dataEntry = (IHierarchicalPropertiesDataEntry)entry.DataEntry.Clone();
    }

    public override IHierarchicalPropertiesDataEntry DataEntry
    {
      get { return _dataEntry; }
    }

    public string DefaultValue
    {
      get { return _dataEntry.GenericValue == null ? null : _dataEntry.GenericValue.Value as string; }
    }

    public string DescriptionId
    {
      get { return _dataEntry.DescriptionId; }
    }

    public override object GetValue(int nColumnIndex)
    {
      switch (GetLogicalColumn(nColumnIndex))
      {
        case EditorColumns.DefaultValue:
          return DefaultValue ?? string.Empty;
        case EditorColumns.DescriptionId:
          return DescriptionId ?? string.Empty;
        default:
          return string.Empty;
      }
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      EditorColumns column = GetLogicalColumn(nColumnIndex);
      SetAndRaise(() =>
      {
        switch (column)
        {
          case EditorColumns.DefaultValue:
            _dataEntry.GenericValue.Value = value;
            break;
          case EditorColumns.DescriptionId:
            _dataEntry.DescriptionId = (string)value;
            break;
          default:
            throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
        }
      });
    }

    public override bool IsEditable(int nColumnIndex)
    {
      EditorColumns column = GetLogicalColumn(nColumnIndex);
      return base.IsEditable(nColumnIndex) && (column == EditorColumns.DefaultValue || column == EditorColumns.DescriptionId);
    }
  }

  /// <summary>
  /// A row with the place its entry has: the id of its parent (-1 at the top) and its index there, so that an undone
  /// removal puts it back where it was.
  /// </summary>
  public class HierarchicalPropertyAndLocation
  {
    public HierarchicalPropertyAndLocation(HierarchicalEditorNodeBase node, long lParentId, int nIndex)
    {
      Node = node;
      ParentID = lParentId;
      Index = nIndex;
    }

    public HierarchicalEditorNodeBase Node { get; private set; }

    public long Id
    {
      get { return Node.Id; }
    }

    public long ParentID { get; private set; }

    public int Index { get; private set; }
  }

  /// <summary>
  /// The icons of the variable column, one per mapping type (the image's Tag carries it). No part held the images:
  /// blank placeholders.
  /// </summary>
  internal static class HierarchicalEditorIcons
  {
    internal static Image GetCreateNew()
    {
      return Create(MappingType.CreateNew);
    }

    internal static Image GetMapToExisting()
    {
      return Create(MappingType.MapToExisting);
    }

    internal static Image GetCreateNewVarInOut()
    {
      return Create(MappingType.CreateNewVarInOut);
    }

    private static Image Create(MappingType mappingType)
    {
      return new Bitmap(16, 16) { Tag = mappingType };
    }
  }
}
