namespace PELTELOR.ElreVia.VisualEditor
{
  using System;
  using System.Collections;

  using PELTELOR.ElreVia.VisualElem;

  /// <summary>
  /// Tree node for one variable of a frame's parameter block. Structured variables get one child
  /// node per visible member, except VisuStructFont, which stays a leaf and shows its value as a
  /// whole.
  /// </summary>
  public class UpdateFrameParametersVariableNode : UpdateFrameParametersNodeBase
  {
    private ITypeNode _node;
    private bool _bNewInterface;
    private bool _bAssignFrame;
    private string _stCopiedValue;

    /// <summary>
    /// Node that represents a type node in the var block
    /// </summary>
    /// <param name="model"></param>
    /// <param name="parent"></param>
    /// <param name="node">Node that represents the type</param>
    /// <param name="bNewInterface">Info if this type is used for the new elem interface</param>
    public UpdateFrameParametersVariableNode(UpdateFrameParametersModel model, UpdateFrameParametersNodeBase parent, ITypeNode node, bool bNewInterface, bool bAssignFrame)
      : base(model, parent)
    {      
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      _node = node;
      _bNewInterface = bNewInterface;
      _bAssignFrame = bAssignFrame;

      // VisuStructFont is treated as a single value (see VariableValue), so its members are never
      // expanded into child nodes.
      if (node.Type.Name != "VisuStructFont")
      {
        FillChildren();
      }
    }

    #region Public node info

    /// <summary>
    /// Name of the variable that is displayed in the node
    /// </summary>
    internal override string NodeName
    {
      get
      {
        if (_node.Name == null)
        {
          return string.Empty;
        }
        return _node.Name;
      }
    }

    internal override bool NodeEditable
    {
      get
      {
        // Only leaves of the new interface whose value is a string (or null, read as empty) can be
        // edited. Structured nodes, old-interface nodes and non-string values stay read-only.
        bool bEditable = _bNewInterface && ChildCount == 0 && (_node is IBasicTypeNode);
        if (bEditable)
        {
          object objVar = (_node as IBasicTypeNode).Value;
          if (objVar == null)
          {
            objVar = string.Empty;
          }
          bEditable = (objVar is string);
        }
        return bEditable;
      }
    }

    internal override System.Drawing.Image NodeImage
    {
      get
      {
        // InOut is checked before Input, so a node carrying both flags shows the in-out image. A
        // node with neither flag, or one that is not IBasicTypeNode2, gets no image.
        if (_node is IBasicTypeNode2)
        {
          IBasicTypeNode2 node = (IBasicTypeNode2)_node;
          if (node.HasFlag(BasicTypeNodeFlags.InOut))
          {
            return UpdateFrameImages.VarinoutImage;
          }
          else if (node.HasFlag(BasicTypeNodeFlags.Input))
          {
            return UpdateFrameImages.VarinputImage;
          }
        }
        return null;
      }
    }

    internal bool VarInOut
    {
      get
      {
        if ( (_node is IBasicTypeNode2) && (((IBasicTypeNode2)_node).HasFlag(BasicTypeNodeFlags.InOut)) )
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Indicates if it is hierarchic property (e.g. variable defined for a widget)
    /// </summary>
    internal bool IsHierarchicalPropertyNode
    {
      get
      {
        return (_node.Attributes.HasAttribute("DefinedInHierarchicalInterface"));
      }
    }

    /// <summary>
    /// Checks if the variable has to be displayed as a variable
    /// </summary>
    internal bool IsEditorTypeVariable
    {
      get
      {
        // The checks below are exclusive: a node that counts as a checkbox or combobox, or that
        // has any EditorType attribute, is never shown as a plain variable editor.
        if (!IsHierarchicalPropertyNode)
        {
          return false;
        }
        
        if (_node.Attributes.HasAttribute("EditorType"))
        {
          return false;
        }

        if (IsEditorTypeCheckbox)
        {
          return false;
        }

        if (IsEditorTypeCombobox)
        {
          return false;
        }
                
        // The attribute comparison is case-sensitive: only the exact value "Update" qualifies.
        return (   _node.Attributes.HasAttribute("Assigndestination")
                && _node.Attributes.HasAttribute("ExpressionAllowed")
                && _node.Attributes.GetAttributeValue("Assigndestination") == "Update"
               );
      }
    }

    internal bool IsEditorTypeColor
    {
      get
      {
        if (!IsHierarchicalPropertyNode)
        {
          return false;
        }

        return (_node.Attributes.HasAttribute("EditorType")
                && _node.Attributes.GetAttributeValue("EditorType") == "Color"
               );
      }
    }

    internal bool IsEditorTypeCheckbox
    {
      get
      {
        if (!IsHierarchicalPropertyNode)
        {
          return false;
        }

        // The comparison ignores case, so "bool" and "BOOL" both qualify, matching the
        // upper-casing done in VariableType.
        if (!string.Equals("BOOL", VariableType, StringComparison.OrdinalIgnoreCase))
        {
          return false;
        }

        return (_node.Attributes.HasAttribute("ConstantOrExpression"));
      }
    }

    internal bool IsEditorTypeCombobox
    {
      get
      {
        if (!IsHierarchicalPropertyNode)
        {
          return false;
        }

        return (_node.Attributes.HasAttribute("UseTextListLocalization") && _node.Attributes.HasAttribute("ExpressionAllowed"));
      }
    }

    /// <summary>
    /// Type of the variable that is displayed in the node
    /// </summary>
    internal override string VariableType
    {
      get
      {
        // in the update frame parameters dialog, the variables should always be read as those with UPPER_CASE identifiers.
        // Some function blocks however deliver their variable types with lower case letters
        return _node.Type.Name.ToUpperInvariant();
      }
    }

    /// <summary>
    /// The variablevalue of a node that is a variable of type VisuStructFont must be a string array list with the font name as first and the font arguments as next entry
    /// </summary>    
    private object GetVariableValueObjectFromVisuStructFont()
    {
      // The current font layout keeps the font as one value on the struct node. The member walk
      // below applies only when that value interface is absent.
      IStructuredTypeNodeHasValue structNode = _node as IStructuredTypeNodeHasValue;
      if (structNode != null)
      {
        return structNode.Value; // structnode is visustructfont, get value from member which is a string array list
      }


      // no value member in _node, maybe a structnode referring to the old visustructfont which had 2 members
      ArrayList values = new ArrayList();
      // Only basic members are collected, in enumeration order, so the list holds the font name
      // first and then the font arguments.
      foreach (object obj in _node)
      {
        IBasicTypeNode node = obj as IBasicTypeNode;
        if (node != null)
        {
          values.Add(node.Value);
        }
      }

      return values;
    }

    /// <summary>
    /// The variablename of a node that is a variable of type VisuStructFont must be a string that results from the font name and the font arguments as next entry
    /// </summary>    
    private string GetVariableNameFromVisuStructFont()
    {
      IStructuredTypeNodeHasValue structNode = _node as IStructuredTypeNodeHasValue;
      if (structNode != null)
      {
        // structnode is visustructfont, get value from member which is a string array list
        ArrayList font = structNode.Value as ArrayList;
        // A one-element list shows only that element, so the displayed text does not carry the
        // list type's ToString output.
        if (font != null && font.Count == 1)
        {
          return font[0].ToString();
        }
        if (structNode.Value == null)
        {
          return string.Empty;
        }
        return structNode.Value.ToString();
      }

      // no value member in _node, maybe a structnode referring to the old visustructfont which had 2 members
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      foreach (object obj in _node)
      {
        IBasicTypeNode node = obj as IBasicTypeNode;
        if (node != null)
        {
          // Member values are joined with no separator. For example, members "Arial" and "12"
          // become "Arial12".
          sb.Append(node.Value.ToString());
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// The variablevalue is of type Object. That is needed for comboboxes.
    /// </summary>
    internal object VariableValueObject
    {
      get
      {
        if (_node is IBasicTypeNode)
        {
          return ((IBasicTypeNode)_node).Value;
        }
        else if(_node is IStructuredTypeNode)
        {
          if (_node.Type.Name == "VisuStructFont")
          {
            return GetVariableValueObjectFromVisuStructFont();
          }
        }

        return null;
      }
      set
      {
        // IBasicTypeNode4 is tried first so SetValue can receive its extra true argument. Plain
        // IBasicTypeNode is the fallback.
        IBasicTypeNode4 basicNode4 = _node as IBasicTypeNode4;
        if (basicNode4 != null)
        {
          basicNode4.SetValue(value, true);
        }
        else
        {
          IBasicTypeNode basicNode = _node as IBasicTypeNode;
          if (basicNode != null)
          {
            basicNode.Value = value;            
          }
          else if (_node is IStructuredTypeNode)
          {
            // Any other structured type falls through silently without a change, yet ValueChanged
            // is still raised. Only non-basic, non-structured nodes throw.
            if (_node.Type.Name == "VisuStructFont")
            {
              IStructuredTypeNodeHasValue2 structNode = _node as IStructuredTypeNodeHasValue2;
              if (structNode != null)
              {
                structNode.Value = value;
              }
            }
          }
          // "normal" variables should be changed. fontvariables and enums should get catched and therefore be readonly.
          else
          {
            throw new InvalidOperationException("This node is read-only");
          }
        }

        // Raised after every successful assignment, including the silent structured case above, so
        // the tree can refresh colours.
        RaiseValueChanged();
      }
    }

    /// <summary>
    /// Value of the variable that is displayed in the node
    /// </summary>
    internal override string VariableValue
    {
      get
      {
        if (_node is IBasicTypeNode)
        {
          if (((IBasicTypeNode)_node).Value == null)
          {
            return string.Empty;
          }
          return ((IBasicTypeNode)_node).Value.ToString();
        }
        else if (_node is IStructuredTypeNode)
        {
          // must be fontobject
          if (_node.Type.Name == "VisuStructFont")
          {
            return GetVariableNameFromVisuStructFont();
          }
        }

        return string.Empty;
      }
      set
      {
        // Strings are routed through the object setter, so the same type dispatch and change
        // notification apply.
        VariableValueObject = value;
      }
    }
    #endregion

    /// <summary>
    /// Must be called after the value for an ObjectAssign variable is copied to the model,
    /// so that the node gets the information that it has assigned some value.
    /// </summary>
    internal void SetCopiedValueAssigned()
    {      
      // Only new-interface nodes can receive a copied value. Old-interface nodes are display-only.
      if (!_bNewInterface)
      {
        throw new InvalidOperationException("This node is read-only");
      }
      // Captures the displayed text right after the copy, so BackColor can tell later whether the
      // user has changed it.
      _stCopiedValue = VariableValue;
    }

    /// <summary>
    /// Returns the backcolor depending on the status of the node and editability.
    /// </summary>
    public override System.Drawing.Color BackColor
    {
      get
      {
        if (NodeEditable)
        {
          // When a frame is assigned, every configured parameter is written anyway, so the edit
          // state does not affect the colour.
          if (_bAssignFrame)
          {
            // anyway every configured parameter will be written to the settings of the instance
            return UpdateFrameParametersColors.NothingToDo;
          }

          // An empty value has priority over the copied-value check. A copied empty string
          // therefore still shows as not configured.
          if (VariableValue.Length == 0)
          {
            return UpdateFrameParametersColors.NothingConfiguredYet;
          }

          // Plain string equality. Editing a value and then typing the copied text again returns
          // it to the "old value copied" colour.
          if (_stCopiedValue != null && _stCopiedValue == VariableValue)
          {
// ReSharper disable RedundantIfElseBlock
            return UpdateFrameParametersColors.OldValueCopied;
// ReSharper restore RedundantIfElseBlock
          }
          else
          {
            return UpdateFrameParametersColors.ValueEdited;
          }
        }
        return base.BackColor;
      }
    }

    private void FillChildren()
    {
      // Basic nodes are always leaves. For other nodes, only children that pass IsNodeVisible get
      // a child node, and they inherit both interface flags.
      if (!(_node is IBasicTypeNode))
      {
        foreach (ITypeNode subnode in _node)
        {
          if (UpdateFrameUtils.IsNodeVisible(subnode))
          {
            AddChild(new UpdateFrameParametersVariableNode(Model, this, subnode, _bNewInterface, _bAssignFrame));
          }
        }
      }
    }
  }
}
