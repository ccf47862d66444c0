/*
 * Models an FBDiagram element, a container whose children are typed sub-lists (system blocks,
 * function blocks, ports, multiplexers, variables, used variables, comments, connections) plus a
 * localized Name element. CreateChild maps each child tag to its list class with this diagram as
 * parent. Each list property fetches the first child carrying that tag, so only the first child of
 * a given tag is reachable through its property. The Identifier attribute is a plain string kept
 * in the attribute store.
 */
using System;
using DorsaVo;

namespace DorsaVo
{
  /// <summary>
  /// This class represents a FBDiagram element within the Fuctionblock library.
  /// </summary>
  public class LXDFBDiagram : LXDElement
  {
    public const string LXD_FBDIAGRAM = "FBDiagram";
    public const string LXD_IDENTIFIER = "Identifier";
    public const string LXD_NAME = "Name";

    /// <summary>
    /// Child types are compared with ==, so only these exact classes pass; LXDLocalizedElement is
    /// listed because the Name child is built from it.
    /// </summary>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      // Elements of the given type are allowed.
      if (typeOfChild == typeof(LXDLocalizedElement)
       || typeOfChild == typeof(LXDUsedSystemBlockList)
       || typeOfChild == typeof(LXDUsedFunctionBlockList)
       || typeOfChild == typeof(LXDUsedPortList)
       || typeOfChild == typeof(LXDMultiplexerList)
       || typeOfChild == typeof(LXDVariableList)
       || typeOfChild == typeof(LXDUsedVariableList)
       || typeOfChild == typeof(LXDCommentList)
       || typeOfChild == typeof(LXDConnectionList)
       )
      {
        return true;
      }
      return false;
    }

    public LXDFBDiagram(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      // Replaces the element name set by the base constructor with FBDiagram.
      _elementName = LXD_FBDIAGRAM;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;  //  return value
      switch (childElementName)
      {
        case LXDUsedSystemBlockList.LXD_USEDSYSTEMBLOCKLIST:
          element = new LXDUsedSystemBlockList(this);
          break;
        case LXDUsedFunctionBlockList.LXD_USEDFUNCTIONBLOCKLIST:
          element = new LXDUsedFunctionBlockList(this);
          break;
        case LXDUsedPortList.LXD_USEDPORTLIST:
          element = new LXDUsedPortList(this);
          break;
        case LXDMultiplexerList.LXD_MULTIPLEXERLIST:
          element = new LXDMultiplexerList(this);
          break;
        case LXDVariableList.LXD_VARIABLELIST:
          element = new LXDVariableList(this);
          break;
        case LXDUsedVariableList.LXD_USEDVARIABLELIST:
          element = new LXDUsedVariableList(this);
          break;
        case LXDCommentList.LXD_COMMENTLIST:
          element = new LXDCommentList(this);
          break;
        case LXDConnectionList.LXD_CONNECTIONLIST:
          element = new LXDConnectionList(this);
          break;
        // The Name tag has no list class of its own; it becomes an LXDLocalizedElement constructed
        // with LXD_NAME as its second argument.
        case LXD_NAME:
          element = new LXDLocalizedElement(this, LXD_NAME);
          break;
        // Unknown tags are handed to the base class's CreateChild.
        default:
          element = base.CreateChild(childElementName);
          break;
      }

      return element; ;
    }
    #region FB-specific
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Identifier
    {
      // Returns the raw attribute text with no parsing, so no format errors arise here.
      get { return _attributes[LXD_IDENTIFIER]; }
      set
      {
        // The setter treats a null from the indexer as an absent attribute and adds it; otherwise
        // it overwrites the existing value.
        if (_attributes[LXD_IDENTIFIER] == null)
        {
          _attributes.Add(LXD_IDENTIFIER, value);
        }
        else
        {
          _attributes[LXD_IDENTIFIER] = value;
        }
      }
    }
    /// <summary>
    /// Returns the UsedSystemBlockList element.
    /// </summary>
    public LXDUsedSystemBlockList UsedSystemBlockList
    {
      get
      {
        // Each list property asks for the first child with the list's tag and casts with as, so a
        // differently typed first match yields null and callers should check for null.
        return GetFirstChildWith(LXDUsedSystemBlockList.LXD_USEDSYSTEMBLOCKLIST) as LXDUsedSystemBlockList;
      }
    }
    /// <summary>
    /// Returns the UsedFunctioncBlockList element.
    /// </summary>
    public LXDUsedFunctionBlockList UsedFunctionBlockList
    {
      get
      {
        return GetFirstChildWith(LXDUsedFunctionBlockList.LXD_USEDFUNCTIONBLOCKLIST) as LXDUsedFunctionBlockList;
      }
    }
    /// <summary>
    /// Get the UsedPortList element.
    /// </summary>
    public LXDUsedPortList UsedPortList
    {
      get
      {
        return GetFirstChildWith(LXDUsedPortList.LXD_USEDPORTLIST) as LXDUsedPortList;
      }
    }
    /// <summary>
    /// Gets the MultiplexerList element.
    /// </summary>
    public LXDMultiplexerList MultiplexerList
    {
      get
      {
        return GetFirstChildWith(LXDMultiplexerList.LXD_MULTIPLEXERLIST) as LXDMultiplexerList;
      }
    }
    /// <summary>
    /// Gets the VariableList element.
    /// </summary>
    public LXDVariableList VariableList
    {
      get
      {
        return GetFirstChildWith(LXDVariableList.LXD_VARIABLELIST) as LXDVariableList;
      }
    }
    /// <summary>
    /// Gets the UsedVariableList element.
    /// </summary>
    public LXDUsedVariableList UsedVariableList
    {
      get
      {
        return GetFirstChildWith(LXDUsedVariableList.LXD_USEDVARIABLELIST) as LXDUsedVariableList;
      }
    }
    /// <summary>
    /// Gets the Comment list.
    /// </summary>
    public LXDCommentList CommentList
    {
      get
      {
        return GetFirstChildWith(LXDCommentList.LXD_COMMENTLIST) as LXDCommentList; ;
      }
    }
    /// <summary>
    /// Gets the ConnectionList element.
    /// </summary>
    public LXDConnectionList ConnectionList
    {
      get
      {
        // The tag passed here is the same constant CreateChild switches on, which ties lookup to
        // creation.
        return GetFirstChildWith(LXDConnectionList.LXD_CONNECTIONLIST) as LXDConnectionList;
      }
    }
    #endregion //FB-specific
  }
  //end of class LXDFBDigram
}
//end of namespace DorsaVo
