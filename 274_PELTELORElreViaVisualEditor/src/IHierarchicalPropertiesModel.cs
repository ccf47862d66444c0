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
    CALLMETHOD_COLUMN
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
  }
  #endregion
}
