// The comparison's nodes with one value that a merge copies across (no part held them): written from their callers,
// CategoryNodes.cs and HierarchicalPropertiesDiffContentProvider, in the form of the hotkeys' HotkeyModifiableNode.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
  /// <summary>
  /// A comparison node whose content is one value: a merge writes it into the entry with the same id in the other
  /// object.
  /// </summary>
  abstract class ModifiableNode : HierarchicalPropertyRelatedNode, IDiffGenericNodeWithSimpleValue
  {
    protected ModifiableNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
      : base(provider, hierarchicalPropertiesNode)
    {
    }

    /// <summary>
    /// This is the value that GetString shows and that AssignValue copies into the other object
    /// during a merge.
    /// </summary>
    public abstract object Value { get; }

    /// <summary>
    /// The entry to write is looked up by this node's id in the other object's hierarchical
    /// properties. If no entry has that id, an InvalidOperationException is thrown, so a merge
    /// never writes into a different entry. Otherwise the typed overload does the write.
    /// </summary>
    public void AssignValue(IObject modifiableObject, object value)
    {
      IHierarchicalPropertiesNodeBase node = _provider.GetHierarchicalProperties(modifiableObject).GetEntry(RelatedNode.Id);
      if (node == null)
      {
        throw new InvalidOperationException("No entry with id " + RelatedNode.Id);
      }
      AssignValue(node, value);
    }

    /// <summary>
    /// Each subclass writes one field of the found node's data entry. The string casts accept null,
    /// while the enum casts need a boxed value of their enum.
    /// </summary>
    protected abstract void AssignValue(IHierarchicalPropertiesNodeBase node, object value);

    /// <summary>Both nodes show the same text.</summary>
    protected bool StrEq(IDiffGenericNode other)
    {
      // The comparison is ordinal, so it is case sensitive: "Var" and "var" count as different.
      return string.Equals(GetString(), other.GetString(), StringComparison.Ordinal);
    }
  }

  /// <summary>One setting of a property's data entry: equal when of the same kind and showing the same text.</summary>
  abstract class DataEntrySettingNode : ModifiableNode
  {
    protected DataEntrySettingNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node)
      : base(provider, node)
    {
    }

    /// <summary>
    /// This is the data entry of the compared node, which every subclass's Value reads from.
    /// </summary>
    protected IHierarchicalPropertiesDataEntry Entry
    {
      get { return RelatedNode.DataEntry; }
    }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      // The classes must match exactly, so a NameNode and a VariableNode that both show "x" are
      // still unequal.
      return other != null && other.GetType() == GetType() && StrEq(other);
    }

    public override string GetString()
    {
      // A null Value shows as empty text. Enum values show by their names.
      return Convert.ToString(Value) ?? string.Empty;
    }
  }

  class NameNode : DataEntrySettingNode
  {
    internal NameNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.Name; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.Name = (string)value; }
  }

  class ValueNode : DataEntrySettingNode
  {
    internal ValueNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    /// <summary>
    /// This is null when the entry has no generic value.
    /// </summary>
    public override object Value { get { return Entry.GenericValue == null ? null : Entry.GenericValue.Value; } }
    /// <summary>
    /// The value is written into the target entry's existing generic value, which is not replaced.
    /// </summary>
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.GenericValue.Value = value; }
  }

  class VariableTypeNode : DataEntrySettingNode
  {
    internal VariableTypeNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.VariableType; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.VariableType = (string)value; }
  }

  class TextIdNode : DataEntrySettingNode
  {
    internal TextIdNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.TextId; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.TextId = (string)value; }
  }

  class DescriptionIdNode : DataEntrySettingNode
  {
    internal DescriptionIdNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.DescriptionId; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.DescriptionId = (string)value; }
  }

  class EditorTypeNode : DataEntrySettingNode
  {
    internal EditorTypeNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    /// <summary>
    /// The cast to object gives both branches of the conditional one type, so an entry without a
    /// generic value yields null.
    /// </summary>
    public override object Value { get { return Entry.GenericValue == null ? (object)null : Entry.GenericValue.EditorType; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.GenericValue.EditorType = (EditorType)value; }
  }

  class VariableNode : DataEntrySettingNode
  {
    internal VariableNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.Variable; } }
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.Variable = (string)value; }
  }

  class MappingTypeNode : DataEntrySettingNode
  {
    internal MappingTypeNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase node) : base(provider, node) { }
    public override object Value { get { return Entry.MappingType; } }
    /// <summary>
    /// The cast unboxes the value, which must be a boxed MappingType.
    /// </summary>
    protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value) { node.DataEntry.MappingType = (MappingType)value; }
  }
}
