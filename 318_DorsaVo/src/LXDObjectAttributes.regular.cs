/*
 * Wraps the Attributes element of an object and exposes its access and mapping flags as typed
 * properties over string attributes. Each flag pairs a Has property, which only reports whether
 * the attribute is present, with a value property that substitutes a default when it is absent.
 * This lets callers tell an explicit value from a default. Boolean flags are written as lowercase
 * text through LXD.NUMERICFORMATPROVIDER and read back with bool.Parse; MappingRestrictions is
 * stored as raw text.
 */
using System.Resources;

namespace DorsaVo
{
	public class LXDObjectAttributes : LXDElement
	{
    public const string LXD_ACCESSREAD = "AccessRead";
		public const string LXD_ACCESSWRITE = "AccessWrite";
		public const string LXD_ATTRIBUTES = "Attributes";
		public const string LXD_CINHDEPENDEND = "CinhDependend";
		public const string LXD_EXCLUDEFROMDOWNLOAD = "ExcludeFromDownload";
		public const string LXD_INVISIBLE = "Invisible";
		public const string LXD_PDOMAPPING = "PDOMapping";
    public const string LXD_MAPPINGRESTRICTIONS = "MappingRestrictions";
    public const string LXD_RECEIVEONLY = "ReceiveOnly";
    public const string LXD_TRANSMITONLY = "TransmitOnly";


    /// <summary>
    /// The element name is fixed to Attributes, which is the name the object group factory maps to
    /// this type.
    /// </summary>
    public LXDObjectAttributes(LXDElement parentLXDElement) : base(parentLXDElement)
		{
				_elementName = LXD_ATTRIBUTES;
    }


    #region PublicProperties

    /// <summary>
    /// This is a presence test only; an explicit "false" still makes it true.
    /// </summary>
    public bool HasAccessRead
		{
			get
			{
				if (_attributes[LXD_ACCESSREAD] == null)
				{
					return false;
				}
				return true;
			}
		}

    /// <summary>
    /// An absent AccessRead means readable: the getter returns true, whereas CinhDependend,
    /// ExcludeFromDownload, Invisible and PDOMapping default to false.
    /// </summary>
    public bool AccessRead
    {
      get
      {
        if (_attributes[LXD_ACCESSREAD] == null)
        {
          return true;
        }
        // bool.Parse accepts "true" or "false" in any letter case and throws on other text such as
        // "1".
        return bool.Parse(_attributes[LXD_ACCESSREAD]);
      }
      set
      {
        if (_attributes[LXD_ACCESSREAD] == null)
        {
          // Because of the lowercase conversion, true is stored as "true", not "True".
          _attributes.Add(LXD_ACCESSREAD, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_ACCESSREAD] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    public bool HasAccessWrite
		{
			get
			{
				if (_attributes[LXD_ACCESSWRITE] == null)
				{
					return false;
				}
				return true;
			}
		}

    /// <summary>
    /// AccessWrite has the same default as AccessRead: an object without this attribute is treated
    /// as writable.
    /// </summary>
    public bool AccessWrite
    {
      get
      {
        if (_attributes[LXD_ACCESSWRITE] == null)
        {
          return true;
        }
        return bool.Parse(_attributes[LXD_ACCESSWRITE]);
      }
      set
      {
        if (_attributes[LXD_ACCESSWRITE] == null)
        {
          _attributes.Add(LXD_ACCESSWRITE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_ACCESSWRITE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    public bool HasCinhDependend
		{
			get
			{
				if (_attributes[LXD_CINHDEPENDEND] == null)
				{
					return false;
				}
				return true;
			}
		}

    /// <summary>
    /// Returns false when the attribute is absent. Together with HasCinhDependend, a caller can
    /// tell "false" written in the file from no attribute at all.
    /// </summary>
    public bool CinhDependend
    {
      get
      {
        if (_attributes[LXD_CINHDEPENDEND] == null)
        {
          return false;
        }
        return bool.Parse(_attributes[LXD_CINHDEPENDEND]);
      }
      set
      {
        if (_attributes[LXD_CINHDEPENDEND] == null)
        {
          _attributes.Add(LXD_CINHDEPENDEND, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_CINHDEPENDEND] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    public bool HasExcludeFromDownload
		{
			get
			{
				if (_attributes[LXD_EXCLUDEFROMDOWNLOAD] == null)
				{
					return false;
				}
				return true;
			}
		}

    /// <summary>
    /// Returns false when the attribute is absent; the getter returns true only for text that
    /// bool.Parse reads as true.
    /// </summary>
    public bool ExcludeFromDownload
    {
      get
      {
        if (_attributes[LXD_EXCLUDEFROMDOWNLOAD] == null)
        {
          return false;
        }
        return bool.Parse(_attributes[LXD_EXCLUDEFROMDOWNLOAD]);
      }
      set
      {
        if (_attributes[LXD_EXCLUDEFROMDOWNLOAD] == null)
        {
          _attributes.Add(LXD_EXCLUDEFROMDOWNLOAD, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_EXCLUDEFROMDOWNLOAD] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    public bool HasInvisible
		{
			get
			{
				if (_attributes[LXD_INVISIBLE] == null)
				{
					return false;
				}
				return true;
			}
		}

    public bool Invisible
    {
      get
      {
        if (_attributes[LXD_INVISIBLE] == null)
        {
          return false;
        }
        return bool.Parse(_attributes[LXD_INVISIBLE]);
      }
      set
      {
        if (_attributes[LXD_INVISIBLE] == null)
        {
          _attributes.Add(LXD_INVISIBLE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_INVISIBLE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    public bool HasPDOMapping
		{
			get
			{
				if (_attributes[LXD_PDOMAPPING] == null)
				{
					return false;
				}
				return true;
			}
		}

    /// <summary>
    /// PDOMapping follows the same false default, so an Attributes element without it reports false
    /// here and HasPDOMapping also reports false.
    /// </summary>
    public bool PDOMapping
    {
      get
      {
        if (_attributes[LXD_PDOMAPPING] == null)
        {
          return false;
        }
        return bool.Parse(_attributes[LXD_PDOMAPPING]);
      }
      set
      {
        if (_attributes[LXD_PDOMAPPING] == null)
        {
          _attributes.Add(LXD_PDOMAPPING, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        }
        else
        {
          _attributes[LXD_PDOMAPPING] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        }
      }
    }

    /// <summary>
    /// Unlike the boolean flags, MappingRestrictions has no default: its getter returns null when
    /// this property is false.
    /// </summary>
    public bool HasMappingRestrictions
    {
      get
      {
        if (_attributes[LXD_MAPPINGRESTRICTIONS] == null)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// The value is stored and returned as given, with no parsing or lowercasing.
    /// </summary>
    public string MappingRestrictions
    {
      get
      {
        return _attributes[LXD_MAPPINGRESTRICTIONS];
      }
      set
      {
        if (_attributes[LXD_MAPPINGRESTRICTIONS] == null)
        {
          _attributes.Add(LXD_MAPPINGRESTRICTIONS, value);
        }
        else
        {
          _attributes[LXD_MAPPINGRESTRICTIONS] = value;
        }
      }
    }

    #endregion

  }
}
