/*
 * Holds the display attributes of a code value. Numerator and Denominator are kept as raw strings,
 * while Decimals is read and written as an integer.
 */
namespace DorsaVo
{
    public class LXDDisplayFactor : LXDElement
    {
        public const string LXD_DISPLAYFACTOR        = "DisplayFactor";

        public const string LXD_NUMERATOR            = "Numerator";
        public const string LXD_DENOMINATOR          = "Denominator";
        public const string LXD_DECIMALS             = "Decimals";

        public LXDDisplayFactor(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_DISPLAYFACTOR;
        } // LXDDisplayFactor

        /// <summary>
        /// Kept as text and never parsed here, so checking that it is numeric is left to the code
        /// that reads it.
        /// </summary>
        public string Numerator
        { get { return _attributes[LXD_NUMERATOR];  }
          set { if (_attributes[LXD_NUMERATOR] == null)
                    _attributes.Add(LXD_NUMERATOR, value);
                else
                    _attributes[LXD_NUMERATOR] = value;
        } } // Numerator

        public string Denominator
        { get { return _attributes[LXD_DENOMINATOR]; }
          set { if (_attributes[LXD_DENOMINATOR] == null)
                    _attributes.Add(LXD_DENOMINATOR, value);
                else
                    _attributes[LXD_DENOMINATOR] = value;
        } } // Denominator

        /// <summary>
        /// Absent Decimals reads as 0. Present text goes through int.Parse with the current culture
        /// and throws on non-numeric input, while the setter writes the number with
        /// LXD.NUMERICFORMATPROVIDER.
        /// </summary>
        public int Decimals
        { get
                {
                    return (_attributes[LXD_DECIMALS] == null) ? 0 : int.Parse(_attributes[LXD_DECIMALS]);
                }
          set { if (_attributes[LXD_DECIMALS] == null)
                    _attributes.Add(LXD_DECIMALS, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    _attributes[LXD_DECIMALS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
        } } // Decimals
    } // class LXDDisplayFactor
} // namespace DorsaVo
