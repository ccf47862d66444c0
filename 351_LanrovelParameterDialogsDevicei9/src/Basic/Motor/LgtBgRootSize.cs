/*
 * Represents one size under a house and collects its types. Read consumes elements from the
 * current position up to the closing LGT_BG_ROOT_SIZE tag, hands each type element to
 * LgtBgType.Read and ignores anything else.
 */
using System.Collections.Generic;
using System.Xml;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class LgtBgRootSize
    {
        internal static readonly string LGT_BG_ROOT_SIZE = "LGT_BG_ROOT_SIZE";

        internal List<LgtBgType> LgtBgTypeList { get; }

        internal LgtBgRootSize()
        {
            LgtBgTypeList = new List<LgtBgType>();
        }

        /// <summary>
        /// Called with the reader on the size start tag. It returns with the reader on the size end
        /// tag, or at the end of the document.
        /// </summary>
        internal static LgtBgRootSize Read(XmlReader xmlReader)
        {
            LgtBgRootSize lgtBgRootSize = new LgtBgRootSize();

            bool bEndReached = false;
            while (!bEndReached && xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.LocalName.Equals(LgtBgType.LGT_BG_TYPE))
                    {
                        // The type reader consumes everything through the type's own end tag, so
                        // this loop next sees the following sibling.
                        LgtBgType lgtBgType = LgtBgType.Read(xmlReader);
                        if (lgtBgType != null)
                        {
                            lgtBgRootSize.LgtBgTypeList.Add(lgtBgType);
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.LocalName.Equals(LGT_BG_ROOT_SIZE))
                    {
                        bEndReached = true;
                    }
                }
            }

            return lgtBgRootSize;
        }
    }
}
