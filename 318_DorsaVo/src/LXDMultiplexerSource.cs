using System;

namespace DorsaVo
{
  /// <summary>
  /// This class represents a Sourc element within the Multiplexer element.
  /// </summary>
  public class LXDMultiplexerSource : LXDElement
  {
    #region attribute-names
    /// <summary>
    /// Name of the element as written in the XML file.
    /// </summary>
    public const string LXD_SOURCE = "Source";

    public const string LXD_NAME = "Name";

    public const string LXD_SELECTVALUE = "SelectValue";
    #endregion

    /// <summary>
    /// Source entry with a Name and an integer select value.
    /// </summary>
    public LXDMultiplexerSource(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_SOURCE;
    }
    #region FB-specific
    /// <summary>
    /// Gets or sets the source's name.
    /// </summary>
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
    /// Gets or sets the select value.
    /// </summary>
    public int SelectValue
    {
      // Throws when SelectValue is missing or not an integer.
      get { return Int32.Parse(_attributes[LXD_SELECTVALUE], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_SELECTVALUE] == null)
        {
          // Written with the shared numeric format provider so it reads back the same way.
          _attributes.Add(LXD_SELECTVALUE, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_SELECTVALUE] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    #endregion
  }
  //end of class LXDMultiplexerSource
}
//end of namespace DorsaVo
