/*
 * Models a Multiplexer element: a localized Name child, Source children keyed by select value and
 * Destination children keyed by sub code. It also holds attributes for code number, instance and
 * system name, logic type, mux index and a drawing position. CreateChild builds those three child
 * kinds from their tags, and the lookup methods and collections filter the child list by type.
 * Integer attributes are written and parsed with LXD.NUMERICFORMATPROVIDER. The position defaults
 * to 0 when absent, while the other numeric attributes must be present to be read.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
  public class LXDMultiplexer : LXDElement
  {
    #region attribute-names
    public const string LXD_MULTIPLEXER = "Multiplexer";

    public const string LXD_CODENUMBER = "CodeNumber";

    public const string LXD_INSTANCENAME = "InstanceName";

    public const string LXD_SYSTEMNAME = "SystemName";

    public const string LXD_LOGICTYPE = "LogicType";

    public const string LXD_MUXINDEX = "MuxIndex";

    public const string LXD_XPOS = "XPos";

    public const string LXD_YPOS = "YPos";

    public const string LXD_NAME = "Name";
    #endregion

    /// <summary>
    /// Only these three exact classes are accepted; type equality does not admit subclasses.
    /// </summary>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      if ((typeOfChild == typeof(LXDLocalizedElement))
        || (typeOfChild == typeof(LXDMultiplexerSource))
        || (typeOfChild == typeof(LXDMultiplexerDestination))
      )
      {
        return true;
      }

      // not allowed
      return false;
    }

    public LXDMultiplexer(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_MULTIPLEXER;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;
      switch (childElementName)
      {
        // The Name tag becomes an LXDLocalizedElement built with only the parent argument.
        case LXD_NAME:
          element = new LXDLocalizedElement(this);
          break;
        case LXDMultiplexerSource.LXD_SOURCE:
          element = new LXDMultiplexerSource(this);
          break;
        case LXDMultiplexerDestination.LXD_DESTINATION:
          element = new LXDMultiplexerDestination(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }

      return element;
    }
    /// <summary>
    /// Gets the LXDMultiplexerSource of a given select value.
    /// </summary>
    /// <param name="selectValue">The select value.</param>
    /// <returns></returns>
    public LXDMultiplexerSource GetMultiplexerSource(int selectValue)
    {
      // Children are scanned in order and the first source whose SelectValue equals the argument
      // wins, so with sources at 0, 1 and 1, asking for 1 returns the second child. Reading
      // SelectValue parses the attribute on every check, so a source lacking it throws.
      foreach (LXDElement element in _childList)
      {
        LXDMultiplexerSource src = element as LXDMultiplexerSource;
        if (src != null && selectValue == src.SelectValue)
        {
          return src;
        }
      }
      // No matching source, including an empty child list, gives null.
      return null;
    }
    /// <summary>
    /// Gets the LXDMultiplexerDestination of a given subcode.
    /// </summary>
    /// <param name="subCode">The multiplexer destination's subcode.</param>
    /// <returns>Specified LXDMultiplexerDestination element or null</returns>
    public LXDMultiplexerDestination GetMultiplexerDestination(int subCode)
    {
      // Same first-match scan as for sources, keyed on SubCode; non-destination children are
      // skipped by the as cast before SubCode is read.
      foreach (LXDElement element in _childList)
      {
        LXDMultiplexerDestination dest = element as LXDMultiplexerDestination;
        if (dest != null && subCode == dest.SubCode)
        {
          return dest;
        }
      }

      return null;
    }
    #region FB-specific
    /// <summary>
    /// Gets the name. 
    /// </summary> 
    public string Name
    {
      get 
      {
        // Name is read-only and comes from the CDATA of the localized Name child, not from an
        // attribute; without that child it is null.
        LXDLocalizedElement localizedElement = NameElement;
        if (localizedElement == null)
        {
          return null;
        }
        return localizedElement.CDATA; 
      }
    }
    /// <summary>
    /// Gets name element.
    /// </summary>
    public LXDLocalizedElement NameElement
    {
      get
      {
        return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement;
      }
    }
    /// <summary>
    /// Gets or sets code number.
    /// </summary>
    public int CodeNumber
    {
      // No default for a missing CodeNumber: Int32.Parse rejects a null with ArgumentNullException
      // and non-numeric text with FormatException.
      get { return Int32.Parse(_attributes[LXD_CODENUMBER], LXD.NUMERICFORMATPROVIDER); }
      set 
      {
        if (_attributes[LXD_CODENUMBER] == null)
        {
          // Numbers are written with the same format provider used for parsing, so a value
          // round-trips; for example, 42 is stored as '42' and reads back as 42.
          _attributes.Add(LXD_CODENUMBER, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_CODENUMBER] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets or sets the InstanceName of containing system.
    /// </summary>
    public string InstanceName
    {
      get { return _attributes[LXD_INSTANCENAME]; }
      set
      {
        if (_attributes[LXD_INSTANCENAME] == null)
        {
          _attributes.Add(LXD_INSTANCENAME, value);
        }
        else
        {
          _attributes[LXD_INSTANCENAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the SystemName.
    /// </summary>
    public string SystemName
    {
      get { return _attributes[LXD_SYSTEMNAME]; }
      set
      {
        if (_attributes[LXD_SYSTEMNAME] == null)
        {
          _attributes.Add(LXD_SYSTEMNAME, value);
        }
        else
        {
          _attributes[LXD_SYSTEMNAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the LogicType.
    /// </summary>
    public string LogicType
    {
      get { return _attributes[LXD_LOGICTYPE]; }
      set
      {
        if (_attributes[LXD_LOGICTYPE] == null)
        {
          _attributes.Add(LXD_LOGICTYPE, value);
        }
        else
        {
          _attributes[LXD_LOGICTYPE] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the MuxIndex.
    /// </summary>
    public int MuxIndex
    {
      // MuxIndex has the same parse rules as CodeNumber and accepts negative values because it is
      // an int.
      get { return Int32.Parse(_attributes[LXD_MUXINDEX], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_MUXINDEX] == null)
        {
          _attributes.Add(LXD_MUXINDEX, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_MUXINDEX] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets or sets x position.
    /// </summary>
    public uint XPos
    {
      get
      {
        // A missing XPos reads as 0. Text such as '-5' is outside uint and makes UInt32.Parse
        // throw OverflowException.
        if (_attributes[LXD_XPOS] != null)
        {
          return UInt32.Parse(_attributes[LXD_XPOS], LXD.NUMERICFORMATPROVIDER);
        }
        return 0;
      }
      set
      {
        if (_attributes[LXD_XPOS] == null)
        {
          _attributes.Add(LXD_XPOS, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_XPOS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets or Sets y position.
    /// </summary>
    public uint YPos
    {
      get
      {
        // YPos follows XPos: absent gives 0, and present text must parse as an unsigned 32-bit
        // number.
        if (_attributes[LXD_YPOS] != null)
        {
          return UInt32.Parse(_attributes[LXD_YPOS], LXD.NUMERICFORMATPROVIDER);
        }
        return 0;
      }
      set
      {
        if (_attributes[LXD_YPOS] == null)
        {
          _attributes.Add(LXD_YPOS, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_YPOS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets the destinations collection.
    /// </summary>
    public ICollection<LXDMultiplexerDestination> Destinations
    {
      get
      {
        // Capacity is the total child count, which bounds the number of destinations. The list is
        // rebuilt on each call, so changes to it do not reach the children.
        List<LXDMultiplexerDestination> list = new List<LXDMultiplexerDestination>(this._childList.Count);

        foreach (LXDElement element in base._childList)
        {
          LXDMultiplexerDestination e = element as LXDMultiplexerDestination;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;
      }
    }
    /// <summary>
    /// Gets the sources collection.
    /// </summary>
    public ICollection<LXDMultiplexerSource> Sources
    {
      get
      {
        // Sources are collected in child order, the same order GetMultiplexerSource scans.
        List<LXDMultiplexerSource> list = new List<LXDMultiplexerSource>(this._childList.Count);

        foreach (LXDElement element in base._childList)
        {
          LXDMultiplexerSource e = element as LXDMultiplexerSource;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;
      }
    }
    #endregion  //FB-specific
  }
}
