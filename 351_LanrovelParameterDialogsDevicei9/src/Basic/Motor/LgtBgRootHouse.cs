/*
 * Holds one gearbox house: its size-expansion string, its series string and its sizes. The house
 * is filled from an XmlReader that sits on a house start tag. Read advances that shared reader up
 * to the matching house end tag and passes size elements to LgtBgRootSize.Read, so the caller's
 * loop resumes right after the house.
 */
using System.Collections.Generic;
using System.Xml;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class LgtBgRootHouse
    {
        internal static readonly string LGT_BG_ROOT_HOUSE = "LGT_BG_ROOT_HOUSE";
        internal static readonly string LGT_BG_GEAR_SIZE_EXP = "LGT_BG_GEAR_SIZE_EXP";
        internal static readonly string LGT_BG_SERIES_SAP = "LGT_BG_SERIES_SAP";

        /// <summary>
        /// Stays null if the house element has no such child.
        /// </summary>
        internal string LgtBgGearSizeExp { get; set; }
        internal string LgtBgSeriesSap { get; set; }
        internal List<LgtBgRootSize> LgtBgRootSizeList { get; }

        internal LgtBgRootHouse()
        {
            LgtBgRootSizeList = new List<LgtBgRootSize>();
        }

        /// <summary>
        /// The reader must be on the LGT_BG_ROOT_HOUSE start tag. Elements with other names are
        /// skipped.
        /// </summary>
        internal static LgtBgRootHouse Read(XmlReader xmlReader)
        {
            LgtBgRootHouse lgtBgRootHouse = new LgtBgRootHouse();

            bool bEndReached = false;
            while (!bEndReached && xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.LocalName.Equals(LGT_BG_GEAR_SIZE_EXP))
                    {
                        // Moves onto the element's text node, so Value returns the content and not
                        // the element's own empty value.
                        xmlReader.Read();
                        lgtBgRootHouse.LgtBgGearSizeExp = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName.Equals(LGT_BG_SERIES_SAP))
                    {
                        xmlReader.Read();
                        lgtBgRootHouse.LgtBgSeriesSap = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName.Equals(LgtBgRootSize.LGT_BG_ROOT_SIZE))
                    {
                        // Returns with the reader on the size's end tag, so that tag is never
                        // mistaken here for the house end.
                        LgtBgRootSize lgtBgRootSize = LgtBgRootSize.Read(xmlReader);
                        if (lgtBgRootSize != null)
                        {
                            lgtBgRootHouse.LgtBgRootSizeList.Add(lgtBgRootSize);
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the house's own end tag stops the loop, and end tags of children fall
                    // through. If the document ends first, Read returns false and the partly
                    // filled house is returned.
                    if (xmlReader.LocalName.Equals(LGT_BG_ROOT_HOUSE))
                    {
                        bEndReached = true;
                    }
                }
            }

            return lgtBgRootHouse;
        }
    }
}
