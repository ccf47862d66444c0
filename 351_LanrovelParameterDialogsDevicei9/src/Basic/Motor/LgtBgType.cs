/*
 * Holds one ratio entry as three raw strings, read from the children of an LGT_BG_TYPE element:
 * display text, numerator and denominator. The values stay unparsed. GearboxData.Search matches
 * the display text and parses the other two as integers.
 */
using System.Xml;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class LgtBgType
    {
        internal static readonly string LGT_BG_TYPE = "LGT_BG_TYPE";
        internal static readonly string LGT_BG_I_DISPLAY = "LGT_BG_I_DISPLAY";
        internal static readonly string LGT_BG_I_DENOM = "LGT_BG_I_DENOM";
        internal static readonly string LGT_BG_I_NUM = "LGT_BG_I_NUM";

        /// <summary>
        /// Stays null when the matching child element is absent.
        /// </summary>
        internal string LgtBgIDisplay { get; set; }
        internal string LgtBgIDenom { get; set; }
        internal string LgtBgINum { get; set; }

        /// <summary>
        /// Leaves the reader on the type end tag, so the size reader continues from the next
        /// sibling. The order of the children does not matter, and a repeated child overwrites the
        /// earlier value.
        /// </summary>
        internal static LgtBgType Read(XmlReader xmlReader)
        {
            LgtBgType lgtBgType = new LgtBgType();

            bool bEndReached = false;
            while (!bEndReached && xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.LocalName.Equals(LGT_BG_I_DISPLAY))
                    {
                        // Steps onto the text node. For an element written as an empty start-end
                        // pair, the next node is its end tag, whose Value is empty.
                        xmlReader.Read();
                        lgtBgType.LgtBgIDisplay = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName.Equals(LGT_BG_I_NUM))
                    {
                        xmlReader.Read();
                        lgtBgType.LgtBgINum = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName.Equals(LGT_BG_I_DENOM))
                    {
                        xmlReader.Read();
                        lgtBgType.LgtBgIDenom = xmlReader.Value;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.LocalName.Equals(LGT_BG_TYPE))
                    {
                        bEndReached = true;
                    }
                }
            }

            return lgtBgType;
        }
    }
}
