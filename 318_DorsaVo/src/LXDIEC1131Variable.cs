/*
 * Models an IEC 1131 variable element. Name, data type, default value, actual value and comment
 * are kept as raw strings, while Retain and Constant are booleans stored as lowercase text. Its
 * only accepted child is a variable code mapping, which CreateChild builds from the tag and
 * VariableCodeMapping returns. Each setter adds the attribute when the indexer yields null for the
 * key and overwrites it otherwise.
 */
using System;

namespace DorsaVo
{
  public class LXDIEC1131Variable : LXDElement
  {
    public const string LXD_IEC1131VARIABLE = "IEC1131Variable";
    public const string LXD_NAME = "Name";
    public const string LXD_DATATYPE = "DataType";
    public const string LXD_RETAIN = "Retain";
    public const string LXD_DEFAULTVALUE = "DefaultValue";
    public const string LXD_ACTUALVALUE = "ActualValue";
    public const string LXD_COMMENT = "Comment";
    public const string LXD_CONSTANT = "Constant";

    /// <summary>
    /// Exact Type comparison: any other child class, including a subclass of
    /// LXDVariableCodeMapping, is refused.
    /// </summary>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDVariableCodeMapping))
      {
        return true;
      }
      return false;
    }

    public LXDIEC1131Variable(LXDElement parentLXDElement)
    : base(parentLXDElement)
    {
      _elementName = LXD_IEC1131VARIABLE;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;
      switch (childElementName)
      {
        // The mapping tag gets a typed element; other tags fall through to the base CreateChild.
        case LXDVariableCodeMapping.LXD_VARIABLECODEMAPPING:
          element = new LXDVariableCodeMapping(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }
      return element;
    }
    #region FB-specific

    /// <summary>
    /// Gets or Sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get { return _attributes[LXD_NAME]; }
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
    /// Gets or Sets the data type.
    /// </summary>
    /// <value>The data type.</value>
    public string DataType
    {
      // Data type text is not validated or parsed here.
      get { return _attributes[LXD_DATATYPE]; }
      set
      {
        if (_attributes[LXD_DATATYPE] == null)
        {
          _attributes.Add(LXD_DATATYPE, value);
        }
        else
        {
          _attributes[LXD_DATATYPE] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the retain flag.
    /// </summary>
    /// <value>The retain flag.</value>
    public bool Retain
    {
      get
      {
        // An absent Retain attribute reads as false rather than throwing.
        if (_attributes[LXD_RETAIN] == null)
        {
          return false;
        }

        // Boolean.Parse accepts true or false in any letter case, so 'True' and 'true' both read
        // as true; any other text, such as '1', throws FormatException.
        return Boolean.Parse(_attributes[LXD_RETAIN]);
      }
      set
      {
        if (_attributes[LXD_RETAIN] == null)
        {
          // bool.ToString gives 'True' or 'False'; lowercasing stores 'true' or 'false', which
          // Boolean.Parse reads back.
          _attributes.Add(LXD_RETAIN, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_RETAIN] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }
    /// <summary>
    /// Gets or sets the default value.
    /// </summary>
    /// <value>The default value.</value>
    public string DefaultValue
    {
      get { return _attributes[LXD_DEFAULTVALUE]; }
      set
      {
        if (_attributes[LXD_DEFAULTVALUE] == null)
        {
          // Default and actual values are stored as separate attributes, so setting one never
          // changes the other.
          _attributes.Add(LXD_DEFAULTVALUE, value);
        }
        else
        {
          _attributes[LXD_DEFAULTVALUE] = value;
        }

      }
    }
    /// <summary>
    /// Gets or sets the actual value.
    /// </summary>
    /// <value>The actual value.</value>
    public string ActualValue
    {
      get { return _attributes[LXD_ACTUALVALUE]; }
      set
      {
        if (_attributes[LXD_ACTUALVALUE] == null)
        {
          _attributes.Add(LXD_ACTUALVALUE, value);
        }
        else
        {
          _attributes[LXD_ACTUALVALUE] = value;
        }
      }
    }
    /// <summary>
    /// Gets or Sets the comment.
    /// </summary>
    /// <value>The comment.</value>
    public string Comment
    {
      // This comment is an attribute of the variable element itself and is stored as plain text.
      get { return _attributes[LXD_COMMENT]; }
      set
      {
        if (_attributes[LXD_COMMENT] == null)
        {
          _attributes.Add(LXD_COMMENT, value);
        }
        else
        {
          _attributes[LXD_COMMENT] = value;
        }
      }
    }
    /// <summary>
    /// Gets variable code mapping element.
    /// </summary>
    /// <value>The variable code mapping element.</value>
    public LXDVariableCodeMapping VariableCodeMapping
    {
      get
      {
        // The as cast yields null if the first child under this tag is not a mapping, so check
        // before use.
        return GetFirstChildWith(LXDVariableCodeMapping.LXD_VARIABLECODEMAPPING) as LXDVariableCodeMapping;
      }
    }
    /// <summary>
    /// Gets or sets the constant flag.
    /// </summary>
    /// <value>The constant flag.</value>
    public bool Constant
    {
      get
      {
        // Constant follows the same rules as Retain: missing means false, and only true or false
        // text parses.
        if (_attributes[LXD_CONSTANT] == null)
        {
          return false;
        }

        return Boolean.Parse(_attributes[LXD_CONSTANT]);
      }
      set
      {
        if (_attributes[LXD_CONSTANT] == null)
        {
          _attributes.Add(LXD_CONSTANT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_CONSTANT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }
    #endregion //FB-specific
  }
}
