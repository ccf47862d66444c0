using System;
using System.Collections.Generic;

namespace DorsaVo
{
  /// <summary>
  /// Represents a FunctionBlock element within the FunctionBlock library.
  /// </summary>
  public class LXDFunctionBlockType : LXDElement
  {
    #region attribute-names
    /// <summary>
    /// Name of the element as written in the XML file.
    /// </summary>
    public const string LXD_FUNCTIONBLOCKTYPE = "FunctionBlockType";

    public const string LXD_INSERTIONRESTRICTION = "InsertionRestriction";

    public const string LXD_NAME = "Name";

    public const string LXD_UPDATESCALEFUNCTION = "UpdateScaleFunction";

    public const string LXD_WORSTCASETIME = "WorstCaseTime";

    #endregion

    /// <summary>
    /// Determines wether the child type is allowed.
    /// </summary>
    /// <param name="typeOfChild"></param>
    /// <returns>true=allowed, false=not allowed</returns>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      // Elements of the given type are allowed.
      if (typeOfChild == typeof(LXDCodeList) 
        || typeOfChild == typeof(LXDConnectorList) 
        || typeOfChild == typeof(LXDErrorList) 
        || typeOfChild == typeof(LXDControlNode)
        || typeOfChild == typeof(LXDElement))
      {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Creates a function block object. 
    /// </summary>
    /// <param name="parentLXDElement">Parent element of the element to created.</param>
    public LXDFunctionBlockType(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_FUNCTIONBLOCKTYPE;
    }
    /// <summary>
    /// Names not handled here are created by the base factory, which may give a plain LXDElement.
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;
      switch (childElementName)
      {
        case LXDCodeList.LXD_CODELIST:
          element = new LXDCodeList(this);
          break;
        case LXDConnectorList.LXD_CONNECTORLIST:
          element = new LXDConnectorList(this);
          break;
        case LXDErrorList.LXD_ERRORLIST:
          element = new LXDErrorList(this);
          break;
        case LXDControlNode.LXD_CONTROLNODE:
          element = new LXDControlNode(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }

      return element;
    }
    /// <summary>
    /// Gets an input element by name.
    /// </summary>
    /// <param name="connectorName">Name of the input to get.</param>
    /// <returns></returns>
    public LXDInput GetInput(string connectorName)
    {
      return ConnectorList.GetInput(connectorName);
    }
    /// <summary>
    /// Gets an out put element by name.
    /// </summary>
    /// <param name="connectorName">Name of the output element to get.</param>
    /// <returns></returns>
    public LXDOutput GetOutput(string connectorName)
    {
      return ConnectorList.GetOutput(connectorName);
    }
    /// <summary>
    /// Gets the ConnectorList element.
    /// </summary>
    public LXDConnectorList ConnectorList
    {
      get
      {
        // Null when the type has no ConnectorList child.
        return GetFirstChildWith(LXDConnectorList.LXD_CONNECTORLIST) as LXDConnectorList;
      }
    }
    /// <summary>
    /// Gets or sets the name of the function block type.
    /// </summary>
    public string Name
    {
      get
      {
        return _attributes[LXD_NAME];
      }
      set
      {
        if (_attributes[LXD_NAME] == null)
        {
          _attributes.Add(LXD_NAME, value);
        }
        else
        {
          _attributes[LXD_NAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the reason why a function block can not inserted.
    /// </summary>
    public string InsertionRestriction
    {
      get { return _attributes[LXD_INSERTIONRESTRICTION]; }
      set
      {
        if (_attributes[LXD_INSERTIONRESTRICTION] == null)
        {
          _attributes.Add(LXD_INSERTIONRESTRICTION, value);
        }
        else
        {
          _attributes[LXD_INSERTIONRESTRICTION] = value;
        }
      }
    }

    #region FB-specific
    /// <summary>
    /// Gets the collection of inputs.
    /// </summary>
    /// <value>The collection of inputs.</value>
    public ICollection<LXDInput> Inputs
    {
      // Inputs and Outputs depend on ConnectorList being present.
      get { return ConnectorList.Inputs; }
    }
    /// <summary>
    /// Gets the collection of outputs.
    /// </summary>
    /// <value>The collection of outputs.</value>
    public ICollection<LXDOutput> Outputs
    {
      get { return ConnectorList.Outputs; }
    }
    /// <summary>
    /// Gets value determining whether the scaling function should be updated.
    /// </summary>
    /// <value>Value determining whether the scaling function should be updated.</value>
    public bool UpdateScaleFunction
    {
      get 
      { 
        // A missing attribute reads as false.
        if ( _attributes[LXD_UPDATESCALEFUNCTION] == null)
        {
          return false;
        }

        // Boolean.Parse accepts "true" or "false" in any case and throws on anything else.
        return Boolean.Parse(_attributes[LXD_UPDATESCALEFUNCTION]) ;
      }
      set
      {
        if (_attributes[LXD_UPDATESCALEFUNCTION] == null)
        {
          // Written in lower case, for example "true", to match the XML boolean form.
          _attributes.Add(LXD_UPDATESCALEFUNCTION, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_UPDATESCALEFUNCTION] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }
    /// <summary>
    /// Gets the worst case execution time of the function block.
    /// </summary>
    /// <value>The worst case execution time of the function block.</value>
    public uint WorstCaseTime
    {
      // Has no default: throws when the attribute is missing or not an unsigned integer.
      get { return UInt32.Parse(_attributes[LXD_WORSTCASETIME], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_WORSTCASETIME] == null)
        {
          _attributes.Add(LXD_WORSTCASETIME, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_WORSTCASETIME] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets the CodeList element.
    /// </summary>
    /// <value>The CodeList element.</value>
    public LXDCodeList CodeList
    {
      get { return GetFirstChildWith(LXDCodeList.LXD_CODELIST) as LXDCodeList; }
    }
    /// <summary>
    /// Gets the ErrorList element.
    /// </summary>
    /// <value>The ErrorList element.</value>
    public LXDErrorList ErrorList
    {
      get { return GetFirstChildWith(LXDErrorList.LXD_ERRORLIST) as LXDErrorList; }
    }
    /// <summary>
    /// Gets the ControlNodes.
    /// </summary>
    /// <value>The ControlNodes</value>
    public ICollection<LXDControlNode> ControlNodes
    {
      get
      {
        // Built again on each call from the ControlNode children only.
        List<LXDControlNode> list = new List<LXDControlNode>();

        foreach (LXDElement element in _childList)
        {
          LXDControlNode e = element as LXDControlNode;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;

      }
    }
    #endregion //FB-specific
  }
}
