using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region Enums
  /// <summary>
  /// Specifies columns used in the sub editor formatted as tree hirarchy of properties
  /// </summary>
  public enum EditorColumns
  {
    /// <summary>
    /// Members take consecutive values starting at 0, so each value is the column's index:
    /// VALUE_COLUMN is 1 and CALLMETHOD_COLUMN is 8. Inserting or reordering a member shifts every
    /// later value and changes which column a stored number refers to.
    /// </summary>
    [ReleasedEnumMember]
    PROPERTY_COLUMN = 0,               
    [ReleasedEnumMember]
    VALUE_COLUMN,
    [ReleasedEnumMember]
    PROPERTY_TYPE_COLUMN,
    [ReleasedEnumMember]
    VARIABLE_TYPE_COLUMN,
    [ReleasedEnumMember]
    TEXTID_COLUMN,
    [ReleasedEnumMember]
    DESCRIPTIONID_COLUMN,
    [ReleasedEnumMember]
    EDITOR_TYPE_COLUMN,
    [ReleasedEnumMember]
    VARIABLE_COLUMN,
    [ReleasedEnumMember]
    CALLMETHOD_COLUMN,
    // The names the visual editor's property editor (661) reads the columns under.
    Property = PROPERTY_COLUMN,
    Value = VALUE_COLUMN,
    DefaultValue = VALUE_COLUMN,
    PropertyType = PROPERTY_TYPE_COLUMN,
    VariableType = VARIABLE_TYPE_COLUMN,
    TextId = TEXTID_COLUMN,
    DescriptionId = DESCRIPTIONID_COLUMN,
    DescriptionID = DESCRIPTIONID_COLUMN,
    EditorType = EDITOR_TYPE_COLUMN,
    Variable = VARIABLE_COLUMN,
    CallMethod = CALLMETHOD_COLUMN,
    // The names of another version that its title converter, editors and renderers read (the converter gives the
    // first five their titles): the same columns.
    Name = PROPERTY_COLUMN,
    Text = VALUE_COLUMN,
    PropertyTypeQualifiedType = VARIABLE_TYPE_COLUMN,
    ValueTextId = TEXTID_COLUMN,
    ValueDescriptionId = DESCRIPTIONID_COLUMN,
    ValueText = PROPERTY_COLUMN,
    Direction = PROPERTY_TYPE_COLUMN,
    Type = PROPERTY_TYPE_COLUMN,
    Constant = EDITOR_TYPE_COLUMN,
    Component = EDITOR_TYPE_COLUMN,
    DataType = VARIABLE_TYPE_COLUMN,
    Address = VARIABLE_COLUMN,
    Icon = VARIABLE_COLUMN,
    Default = TEXTID_COLUMN,
    TextInternal = TEXTID_COLUMN,
    Description = DESCRIPTIONID_COLUMN,
    Id = DESCRIPTIONID_COLUMN
  }

  /// <summary>
  /// Specifies the conversion of a HierarchicalPropertiesEditor editor mode.
  /// </summary>
  public enum HierarchicalPropertiesEditorMode
  {
    /// <summary>
    /// The mode is in use by the Frame Interface Editor.
    /// </summary>
    [ReleasedEnumMemberAttribute]
    FrameInterfaceEditor,
    /// <summary>
    /// The mode is in use by the Html5 Control Editor.
    /// </summary>
    [ReleasedEnumMemberAttribute]
    HTML5ControlEditor,
    // The names 661's property editor reads: the frame interface editor is the full one (variable mapping), the
    // HTML5 control editor the basic one; the standard and the base configuration property collection modes are
    // read by 661's renderers and standard property helpers.
    Full = FrameInterfaceEditor,
    Basic = HTML5ControlEditor,
    Standard,
    BaseConfigurationPropertyCollection,
  }
  #endregion
}
