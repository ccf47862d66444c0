using System;

namespace DorsaVo
{
  /// <summary>
  /// This class represents the Destination element within the Multiplexer.
  /// </summary>
  public class LXDMultiplexerDestination : LXDElement
  {
    #region attribute-names
    /// <summary>
    /// Name of the element as written in the XML file.
    /// </summary>
    public const string LXD_DESTINATION = "Destination";

    public const string LXD_SUBCODE = "SubCode";

    public const string LXD_NAME = "Name";
    #endregion

    /// <summary>
    /// Destination entry with a Name and an integer sub code.
    /// </summary>
    public LXDMultiplexerDestination(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_DESTINATION;
    }
    #region FB-specific
    /// <summary>
    /// Gets or sets the SubCode.
    /// </summary>
    public int SubCode
    {
      // Throws when SubCode is missing or not an integer.
      get { return Int32.Parse(_attributes[LXD_SUBCODE], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_SUBCODE] == null)
        {
          // Written with the shared numeric format provider so it reads back the same way.
          _attributes.Add(LXD_SUBCODE, value.ToString(LXD.NUMERICFORMATPROVIDER));
        }
        else
        {
          _attributes[LXD_SUBCODE] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        }
      }
    }
    /// <summary>
    /// Gets or Sets the name.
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
    #endregion
  }
  //end of class LXDMultiplexerDestination
}
//end of DorsaVo namespace
