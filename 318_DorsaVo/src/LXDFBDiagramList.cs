using System;
using System.Collections.Generic;

namespace DorsaVo
{
  /// <summary>
  /// This class represents a FBDiagramList element within the Fuctionblock library.
  /// </summary>
  public class LXDFBDiagramList : LXDElement
  {
    /// <summary>
    /// Name of the element as written in the XML file.
    /// </summary>
    public const string LXD_FBDIAGRAMLIST = "FBDiagramList";
    /// <summary>
    /// Determines wether the child type is allowed.
    /// </summary>
    /// <param name="typeOfChild"></param>
    /// <returns>true=allowed, false=not allowed</returns>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDUsedFBLibrary) || typeOfChild == typeof(LXDFBDiagram))
      {
        return true;
      }

      return false;
    }
    
    public LXDFBDiagramList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_FBDIAGRAMLIST;
    }

    /// <summary>
    /// Creates the typed child for a known element name; everything else is left to the base class.
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element = null;
      switch (childElementName)
      {
        case LXDUsedFBLibrary.LXD_USEDFBLIBRARY:
          element = new LXDUsedFBLibrary(this);
          break;
        case LXDFBDiagram.LXD_FBDIAGRAM:
          element = new LXDFBDiagram(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }

        return element;
    }

    /// <summary>
    /// Gets the FBDiagram element of the given name.
    /// </summary>
    /// <param name="name">The name of the element to find.</param>
    /// <returns>The FBDiagram element found or null</returns>
    public LXDFBDiagram GetFBDiagram(string name)
    {
      LXDFBDiagram result = null;
      foreach (LXDElement element in _childList)
      {
        LXDFBDiagram iface = element as LXDFBDiagram;
        // A diagram without an Identifier attribute has a null Identifier and is skipped.
        if (iface != null && iface.Identifier != null && iface.Identifier.Equals(name))
        {
          result = iface;
          break;
        }
      }
      return result;
    }
    #region FB-specific
    /// <summary>
    /// Gets the used FB libraries.
    /// </summary>
    public ICollection<LXDUsedFBLibrary> UsedFBLibraries
    {
      get
      {
        // The capacity is only an upper bound; a new list is built on each call.
        List<LXDUsedFBLibrary> list = new List<LXDUsedFBLibrary>(this._childList.Count);

        foreach (LXDElement element in base._childList)
        {
          LXDUsedFBLibrary e = element as LXDUsedFBLibrary;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;
      }
    }
    /// <summary>
    /// Gets the FBDiagram elements.
    /// </summary>
    public ICollection<LXDFBDiagram> FBDiagrams
    {
      get
      {
        // Only LXDFBDiagram children are collected; used-library entries are skipped.
        List<LXDFBDiagram> list = new List<LXDFBDiagram>(this._childList.Count);

        foreach (LXDElement element in base._childList)
        {
          LXDFBDiagram e = element as LXDFBDiagram;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;
      }
    }
    #endregion
  }
  //end of class LXDFBDigramList
}
//end of DorsaVo namespace
