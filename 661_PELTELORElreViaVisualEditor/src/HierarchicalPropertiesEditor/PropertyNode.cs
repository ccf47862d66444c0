/*
 * Represents one property row in the hierarchical properties tree. It holds a private clone of its
 * node entry and exposes that entry's data fields as table cells. GetValue and SetValue first map
 * the real column index to a logical column, then read or write the matching field. SetValue also
 * compares against a snapshot taken before the edit and reports a real change to the model through
 * RaiseValueChanged. DetermineVariableTypeColumn recomputes the variable type lock on
 * construction, on Update and after some edits, and may look up the matching interface variable of
 * the edited visual object. IsEditable combines that lock with the mapping type and the editor
 * type.
 */
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
  using System;
  using System.Drawing;

  internal class PropertyNode : HierarchicalEditorDataEntryNode
  {
    private readonly IHierarchicalPropertiesNodeBase _entry;
    /// <summary>
    /// Set by DetermineVariableTypeColumn; when true, the VariableType column cannot be edited.
    /// </summary>
    private bool _variableTypeReadOnly;

    public IHierarchicalPropertiesNodeBase Entry
    {
      get { return _entry; }
    }

    public override IHierarchicalPropertiesDataEntry DataEntry
    {
      get { return _entry.DataEntry; }
    }

    public PropertyNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry) 
      : base(model, entry)
    {
      // The entry is cloned so that edits change this node's copy, not the caller's object.
      _entry = (IHierarchicalPropertiesNodeBase)entry.Clone();
      // Reload mode: the variable type may be fixed, but the stored editor type is left as it is.
      DetermineVariableTypeColumn(true);
    }

    public override object GetValue(int nColumnIndex)
    {
      var column = GetLogicalColumn(nColumnIndex);

      switch (column)
      {
        case EditorColumns.Property:
          bool isDefault;
          // Shows the text list entry for TextId, or falls back to Name.
          return GetTextListEntryOrDefault(this.DataEntry.TextId, this.DataEntry.Name, out isDefault);
        case EditorColumns.Value:
          return GetValueColumn();
        case EditorColumns.PropertyType:
          return (int) DataEntry.PropertyType;
        case EditorColumns.VariableType:
          return DataEntry.VariableType;
        case EditorColumns.TextId:
          return DataEntry.TextId;
        case EditorColumns.DescriptionId:
          return DataEntry.DescriptionId;
        case EditorColumns.EditorType:
          // Translates the stored editor type into the cell value for the current mode; SetValue
          // maps it back with MapToConfiguration.
          return HierarchicalEditorTypeMappingsProvider.MapFromConfiguration(Model.EditorMode, DataEntry);
        case EditorColumns.Variable:
          // Shows the mapping-type icon next to the variable name; the CallMethod column shows the
          // same Variable field as plain text.
          return CreateIconLabelCellData();
        case EditorColumns.CallMethod:
          return DataEntry.Variable;
        default:
          throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
      }
    }

    private object CreateIconLabelCellData()
    {
      return new IconLabelTreeTableViewCellData(GetVariableColumnIcon(this.DataEntry.MappingType), this.DataEntry.Variable);
    }

    private Image GetVariableColumnIcon(MappingType mappingType)
    {
      switch (mappingType)
      {
        case MappingType.CreateNew:
          return HierarchicalEditorIcons.GetCreateNew();
        case MappingType.MapToExisting:
          return HierarchicalEditorIcons.GetMapToExisting();
        case MappingType.CreateNewVarInOut:
          return HierarchicalEditorIcons.GetCreateNewVarInOut();
        default:
          // Only three mapping types have icons; any other value throws.
          throw new NotImplementedException("MappingType not supported: " + mappingType.ToString());
      }
    }

    /// <summary>
    /// Only previews the icon; the data entry's MappingType is not changed here.
    /// </summary>
    public Image GetNextIcon(bool bSwitchToNext)
    {
      var nextMappingType = this.DataEntry.MappingType;

      if (bSwitchToNext)
      {
        // Enum.GetValues returns the values sorted by numeric value, and the modulo wraps past the
        // last one: with three values, index 2 becomes 3 % 3 = 0.
        var values = Enum.GetValues(typeof(MappingType));
        var indexOf = Array.IndexOf(values, this.DataEntry.MappingType);
        
        indexOf++;
        
        nextMappingType = (MappingType)values.GetValue(indexOf % values.Length);
      }

      return GetVariableColumnIcon(nextMappingType);
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      // The snapshot is taken before any change so that the comparison below and the event both
      // see the old entry.
      var prevDataEntry = this.DataEntryClone;
      var column = GetLogicalColumn(nColumnIndex);

      switch (column)
      {
        case EditorColumns.Property:
          this.DataEntry.Name = (string)value;
          break;
        case EditorColumns.Value:
          this.DataEntry.GenericValue.Value = SetValueColumn(value);
          break;
        case EditorColumns.PropertyType:
          this.DataEntry.PropertyType = (PropertyNodeUpdateType) (int) value;
          break;
        case EditorColumns.VariableType:
          this.DataEntry.VariableType = value.ToString();
          // A new variable type resets the value to the default for the current editor type.
          this.CheckSetDefaultValues();
          break;
        case EditorColumns.TextId:
          this.DataEntry.TextId = (string)value;
          break;
        case EditorColumns.DescriptionId:
          this.DataEntry.DescriptionId = (string)value;
          break;
        case EditorColumns.EditorType:
          this.DataEntry.GenericValue.EditorType = HierarchicalEditorTypeMappingsProvider.MapToConfiguration(Model.EditorMode, (int)value);
          // In non-reload mode, a matching interface variable or the CreateNewVarInOut mapping can
          // set the editor type again before the default value is applied.
          this.DetermineVariableTypeColumn(false);
          this.CheckSetDefaultValues();
          break;
        case EditorColumns.Variable:
          var labelData = value as IconLabelTreeTableViewCellData;
          if (labelData != null)
          {
            this.DataEntry.Variable = labelData.Label.ToString();
            // The image Tag must hold a MappingType; the new mapping type then triggers a
            // recompute of the variable type lock.
            this.DataEntry.MappingType = (MappingType) labelData.Image.Tag;
            DetermineVariableTypeColumn(false);
          }
          else
          {
            // A plain string only changes the variable name and leaves the mapping type and the
            // lock as they are.
            this.DataEntry.Variable = (string) value;
          }
          break;
        case EditorColumns.CallMethod:
          this.DataEntry.Variable = (string)value;
          break;
        default:
          throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
      }

      // Only a real change is reported, and the snapshot is passed as the old entry.
      if (!prevDataEntry.IsEqual(this.DataEntry))
      {
        _model.RaiseValueChanged(this, prevDataEntry);
      }
    }

    // for item values prepend the variable type name
    private object SetValueColumn(object value)
    {
      // Combobox values are stored qualified by the variable type: with VariableType MyEnum and
      // value Item, the stored value is MyEnum.Item. Blank or non-string values are stored
      // unchanged.
      if (DataEntry.GenericValue.EditorType == EditorType.Combobox &&
          !string.IsNullOrWhiteSpace(value as string))
      {
        return DataEntry.VariableType + "." + (string) value;
      }

      return value;
    }

    /// <summary>
    /// Checks the editor type for list box (the enum items' combo box), colorpicker and sets the default value.
    /// </summary>
    private void CheckSetDefaultValues()
    {
      switch (DataEntry.GenericValue.EditorType)
      {
        case EditorType.Combobox:
          // A combobox resets to an empty string and a color to a named black; other editor types
          // keep their value.
          DataEntry.GenericValue.Value = string.Empty;
          break;
        case EditorType.Color:
          DataEntry.GenericValue.Value = NamedColorHelper.CreateNamedColor(Color.Black, Color.Black.Name, Color.Black.Name);
          break;
      }
    }

    /// <summary>
    /// Returns the value object based on the bound mapping type and the editor type
    /// </summary>
    private object GetValueColumn()
    {
      // Only CreateNew rows hold their own value; mapped rows show an empty cell.
      if (DataEntry.MappingType != MappingType.CreateNew)
      {
        return string.Empty;
      }

      if (DataEntry.GenericValue.EditorType == EditorType.Font)
      {
        if (DataEntry.GenericValue.Value == null)
        {
          return string.Empty;
        }
      }
      else if (DataEntry.GenericValue.EditorType == EditorType.Combobox)
      {
        var itemValue = DataEntry.GenericValue.Value as string;
        if (itemValue != null)
        {
          // Removes the qualifier that SetValueColumn adds, so MyEnum.Item is shown as Item.
          return itemValue.Split('.').Last();
        }
      }

      return DataEntry.GenericValue.Value;
    }

    /// <summary>
    /// Determines the internal variable type from the corresponding interface variable if possible
    /// and sets it to readonly.
    /// </summary>
    private void DetermineVariableTypeColumn(bool onReload)
    {
      // Cleared first so that a recompute after an edit can unlock the column.
      _variableTypeReadOnly = false;
      if (DataEntry.MappingType == MappingType.MapToExisting)
      {
        // A matching interface variable sets both the type and the lock, so the data entry check
        // below is skipped.
        if (DetermineVariableTypeFromInterfaceVar(onReload))
        {
          return;
        }
      }
      else if (DataEntry.MappingType == MappingType.CreateNewVarInOut && !onReload)
      {
        // Outside reload, CreateNewVarInOut forces the combobox editor.
        DataEntry.GenericValue.EditorType = EditorType.Combobox;
      }

      string variableType;
      // Otherwise the data entry itself decides whether the type is fixed and which type to use.
      _variableTypeReadOnly = DataEntry.IsVariableTypeReadonly(out variableType);

      if (_variableTypeReadOnly)
      {
        DataEntry.VariableType = variableType;
      }
    }

    /// <summary>
    /// Returns true if the VariableType was set from the corresponding interface variable.
    /// </summary>
    private bool DetermineVariableTypeFromInterfaceVar(bool onReload)
    {
      // Without a base object there is nothing to query, so the caller falls back to the data
      // entry check.
      if (Model.BaseEditorObject == null )
      {
        return false;
      }

      var visualInterfaceService = APEnvironment.CreateVisualInterfaceService() as IVisualInterfaceService5;
      var visualObject = APEnvironment.ObjectMgr.GetObjectToRead(Model.ProjectHandle, Model.ObjectGuid)?.Object as IVisualObject;
      if (visualInterfaceService != null && visualObject != null)
      {
        visualInterfaceService.Initialize(visualObject, true);
        // Interface variables are matched to this row's Variable by name, ignoring case, and the
        // first match wins.
        var interfaceVariables = visualInterfaceService.GetVariables(GetVariablesRequest.AsDeclaredInVisuFb, false)
          .Where(v => string.Equals(v.Name, this.DataEntry.Variable, StringComparison.InvariantCultureIgnoreCase));

        if (interfaceVariables.Any())
        {
          var interfaceVar = interfaceVariables.First();
          // The upper-case font struct type name is stored in its mixed-case form; other types are
          // copied as reported.
          if (interfaceVar.Type.Equals("VISUELEMS.VISUSTRUCTFONT"))
          {
            DataEntry.VariableType = "VisuElems.VisuStructFont";
          }
          else
          {
            DataEntry.VariableType = interfaceVar.Type;
          }
          this._variableTypeReadOnly = true;

          // Receives the interface variable itself, so the editor type is chosen from its original
          // upper-case type name.
          this.SetEditorTypeFromVariableType(interfaceVar, onReload);

          return true;
        }
      }

      return false;
    }

    private void SetEditorTypeFromVariableType(IVisualInterfaceVariable interfaceVariable, bool onReload)
    {
      if (onReload)
      {
        return; // do nothing
      }

      if (interfaceVariable.VariableType == Operator.eVisuFbSymbolConfiguration)
      {
        DataEntry.GenericValue.EditorType = EditorType.Combobox;
      }
      else if (interfaceVariable.VariableType == Operator.eVisuFbEditor)
      {
        // Only BOOL and the font struct get a specific editor; other types keep the current editor
        // type.
        switch (interfaceVariable.Type)
        {
          case "BOOL":
            DataEntry.GenericValue.EditorType = EditorType.Checkbox;
            break;         
          case "VISUELEMS.VISUSTRUCTFONT":
            DataEntry.GenericValue.EditorType = EditorType.Font;
            break;
        }
      }
    }

    public override void Update(IHierarchicalPropertiesNodeBase input)
    {
      // Stores a clone of the incoming data entry and reports it through RaiseChanged with
      // Sentinel as parent, so an update does not raise NodeModified.
      _entry.DataEntry = input.DataEntry.Clone() as IHierarchicalPropertiesDataEntry;
      this.DetermineVariableTypeColumn(true);
      this._model.RaiseChanged(new TreeTableModelEventArgs(Model.Sentinel,
        Model.Sentinel.GetIndex(this),
        this));
    }

    public override bool IsEditable(int nColumnIndex)
    {
      if (!base.IsEditable(nColumnIndex))
      {
        return false;
      }

      var column = GetLogicalColumn(nColumnIndex);

      // A variable type fixed by an interface variable or by the data entry cannot be edited.
      if (_variableTypeReadOnly && column == EditorColumns.VariableType)
      {
        return false;
      }

      if (column == EditorColumns.Value)
      {
        // column value: editable only if not mapped to a variable
        var isEditable = DataEntry.MappingType == MappingType.CreateNew;

        // item dropdown list: editable only if enum values exist
        if (isEditable && DataEntry.GenericValue.EditorType == EditorType.Combobox)
        {
          isEditable = HasEnumValues();
        }
        
        return isEditable;
      }
      else if (column == EditorColumns.Property)
      {
        bool isDefault;
        this.GetTextListEntryOrDefault(this.DataEntry.TextId, this.DataEntry.Name, out isDefault);
        
        // The Property cell is editable only when GetTextListEntryOrDefault reports that it did
        // not fall back to the default.
        return !isDefault;
      }

      // The base check already passed above, so any other column follows the base class rule.
      return base.IsEditable(nColumnIndex);
    }

    private bool HasEnumValues()
    {
      // Asks the utilities for the enum values of VariableType in the context of the base editor
      // object; an empty result blocks editing of the combobox Value cell.
      return HierarchicalPropertiesEditorUtilities.GetEnumValues(Model.BaseEditorObject, this.DataEntry.VariableType).Any();
    }
  }
}
