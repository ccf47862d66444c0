using System;
using System.Collections.Specialized;
using System.Xml;
using DorsaVo;
using System.Collections.Generic;

namespace DorsaVo
{
  /// <summary>
  /// Representation of a function block library. The function block library itself is an IEC61131
  /// standard library. In addition to the standard a set of function block specific standard functions
  /// can be used.
  /// </summary>
  public class LXDFunctionBlockLibrary : LXDElement
  {
    #region attribute-names
    /// <summary>
    /// Root element name of a library file.
    /// </summary>
    public const string LXD_FUNCTIONBLOCKLIBRARY = "FunctionBlockLibrary";

    public const string LXD_LIBRARYNAME = "LibraryName";

    public const string LXD_LIBRARYVERSION = "LibraryVersion";

    public const string LXD_HELPFILENAME = "HelpFileName";
    #endregion

    /// <summary>
    /// Determines wether the child type is allowed.
    /// </summary>
    /// <param name="typeOfChild"></param>
    /// <returns>true=allowed, false=not allowed</returns>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDDeviceConstraints)
        || typeOfChild == typeof(LXDFunctionBlockType))
      {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Creates a LXDFunctionBlockLibrary object.
    /// </summary>
    /// <param name="parentLXDElement">Parent element of the current object</param>
    public LXDFunctionBlockLibrary(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      this._elementName = LXD_FUNCTIONBLOCKLIBRARY;
    }
    /// <summary>
    /// Gets the function block library type of the given name.
    /// </summary>
    /// <param name="name">The name of the type to find</param>
    /// <returns>LXDFunctionBlockType</returns>
    public LXDFunctionBlockType GetFunctionBlockType(string name)
    {
      foreach (LXDElement element in _childList)
      {
        LXDFunctionBlockType fbt = element as LXDFunctionBlockType;
        if (fbt != null && (fbt).Name.Equals(name))
        {
          return fbt;
        }
      }
      return null;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;

      switch (childElementName)
      {
        case LXDFunctionBlockType.LXD_FUNCTIONBLOCKTYPE:
          element = new LXDFunctionBlockType(this);
          break;
        case LXDDeviceConstraints.LXD_DEVICECONSTRAINTS:
          element = new LXDDeviceConstraints(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }

      return element;
    }

    /// <summary>
    /// Always returns an empty collection because this element carries no rid attributes.
    /// </summary>
    internal StringCollection GetPreviewRIDs()
    {
      StringCollection result = new StringCollection();
      //the FunctionBlockLibrary does not have rid attributes
      return result;
    }

    /// <summary>
    /// Reading is done through ReadWithPreview, so it can stop early once ReadingPreviewCompleted
    /// returns true.
    /// </summary>
    internal override void Read(XmlReader xmlReader)
    {
      ReadWithPreview(xmlReader); //stops after readingPreviewCompleted
    }

    /// <summary>
    /// Preview ends as soon as a DeviceConstraints child has been read; it also marks the enclosing
    /// document as preview-complete, so anything after it in the file is not loaded.
    /// </summary>
    protected override bool ReadingPreviewCompleted()
    {
      bool isReadingPreviewCompleted = false;     //  true, if the important sub structures have been read
      if (DeviceConstraints != null)
      {
        // we have to read the device constraints only
        EnclosingLXD.PreviewCompleted = true;
        isReadingPreviewCompleted = true;
      }

      return isReadingPreviewCompleted;
    }

    /// <summary>
    /// Returns the DeviceConstraints element.
    /// </summary>
    public LXDDeviceConstraints DeviceConstraints
    {
      get
      {
        // Null until the DeviceConstraints element has been read.
        return GetFirstChildWith(LXDDeviceConstraints.LXD_DEVICECONSTRAINTS) as LXDDeviceConstraints;

      }
    }
    /// <summary>
    /// Gets the collection of the function block library types.
    /// </summary>
    /// <value>The collection of the function block library types.</value>
    public ICollection<LXDFunctionBlockType> FunctionBlockTypes
    {
      get
      {
        List<LXDFunctionBlockType> list = new List<LXDFunctionBlockType>(this._childList.Count);

        foreach (LXDElement element in _childList)
        {
          LXDFunctionBlockType fbt = element as LXDFunctionBlockType;
          if (fbt != null)
          {
            list.Add(fbt);
          }
        }

        return list;

      }
    }
    #region attribute-access
    /// <summary>
    /// Gets the optional help file name.
    /// </summary>
    public string HelpFileName
    {
      get
      {
        // Null when the optional help file name is absent.
        string result = _attributes[LXD_HELPFILENAME];
        return result;
      }
      set
      {
        if (_attributes[LXD_HELPFILENAME] == null)
        {
          _attributes.Add(LXD_HELPFILENAME, value);
        }
        else
        {
          _attributes[LXD_HELPFILENAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets the required library name.
    /// </summary>
    public string LibraryName
    {
      get
      {
        string result = _attributes[LXD_LIBRARYNAME];
        return result;
      }
      set
      {
        if (_attributes[LXD_LIBRARYNAME] == null)
        {
          _attributes.Add(LXD_LIBRARYNAME, value);
        }
        else
        {
          _attributes[LXD_LIBRARYNAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets the required function block library version.
    /// </summary>
    public Version LibraryVersion
    {
      // Throws when the attribute is missing or is not in a version form that Version accepts;
      // LibraryVersionText reads the raw text instead.
      get { return new Version(_attributes[LXD_LIBRARYVERSION]); }
      set
      {
        // ab Version 1.22(?) bzw. LXDv3 wird das printf-Format der Norm verwendet: "%02d.%02d.%02d.%02d", also das .Revision-Element mit "%02d" ausgegeben bzw. eingelesen
        string libraryVersionText = value.Major.ToString(LXD.NUMERICFORMATPROVIDER).PadLeft(2, '0') + "." +
                                    value.Minor.ToString(LXD.NUMERICFORMATPROVIDER).PadLeft(2, '0') + "." +
                                    Math.Max(value.Build, 0).ToString(LXD.NUMERICFORMATPROVIDER).PadLeft(2, '0') + "." +
                                    Math.Max(value.Revision, 0).ToString(LXD.NUMERICFORMATPROVIDER).PadLeft(2, '0');

        if (_attributes[LXD_LIBRARYVERSION] == null)
        {
          _attributes.Add(LXD_LIBRARYVERSION, libraryVersionText);
        }
        else
        {
          _attributes[LXD_LIBRARYVERSION] = libraryVersionText;
        }
      }
    }
    /// <summary>
    /// Needed for preview functions
    /// </summary>
    public string LibraryVersionText
    {
      get { return _attributes[LXD_LIBRARYVERSION]; }
      set
      {
        if (_attributes[LXD_LIBRARYVERSION] == null)
        {
          _attributes.Add(LXD_LIBRARYVERSION, value);
        }
        else
        {
          _attributes[LXD_LIBRARYVERSION] = value;
        }
      }
    }
    #endregion
  }
  //end of class LXDFunctionBlockLibrary
}
//end of namespace DorsaVo
