/*
 * Stores the LowLimit, HighLimit and Step attributes of a Limits element as plain strings, adding
 * each attribute on its first set and overwriting it afterwards.
 */
namespace DorsaVo
{
    public class LXDLimits : LXDElement
    {
        public const string LXD_LIMITS       = "Limits";

        public const string LXD_LOWLIMIT     = "LowLimit";
        public const string LXD_HIGHLIMIT    = "HighLimit";
        public const string LXD_STEP         = "Step";

        public LXDLimits(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_LIMITS;
        } // LXDLimits

        /// <summary>
        /// Nothing here parses the limits or checks their order. A LowLimit above HighLimit or a
        /// non-numeric Step is stored as given, and a missing attribute reads as null.
        /// </summary>
        public string LowLimit
        { get { return _attributes[LXD_LOWLIMIT];  }
          set { if (_attributes[LXD_LOWLIMIT] == null)
                    _attributes.Add(LXD_LOWLIMIT, value);
                else
                    _attributes[LXD_LOWLIMIT] = value;
        } } // LowLimit

        public string HighLimit
        {  get { return _attributes[LXD_HIGHLIMIT];  }
          set { if (_attributes[LXD_HIGHLIMIT] == null)
                    _attributes.Add(LXD_HIGHLIMIT, value);
                else
                    _attributes[LXD_HIGHLIMIT] = value;
        } } // HighLimit

        public string Step
        { get { return _attributes[LXD_STEP];  }
          set { if (_attributes[LXD_STEP] == null)
                    _attributes.Add(LXD_STEP, value);
                else
                    _attributes[LXD_STEP] = value;
        } } // Step
    } // class LXDLimits
} // namespace DorsaVo
