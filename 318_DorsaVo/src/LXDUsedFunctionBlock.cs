/*
 * Describes one placed function-block instance. Its identity and library text, library version,
 * base code number, process order and x/y position are all stored as text in the inherited
 * _attributes store. Its children come in three kinds: CreateChild builds invisible connectors, a
 * code-setting list or an error list from their element names, and IsAllowedChildType admits
 * exactly those types. The last three properties find these children again in _childList. Numeric
 * properties format and parse with LXD.NUMERICFORMATPROVIDER and read as 0 when absent.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDUsedFunctionBlock : LXDElement
    {
        public const string LXD_USEDFUNCTIONBLOCK = "UsedFunctionBlock";
        public const string LXD_INSTANCENAME = "InstanceName";
        public const string LXD_TYPE = "Type";
        public const string LXD_LIBRARYNAME = "LibraryName";
        public const string LXD_LIBRARYVERSION = "LibraryVersion";
        public const string LXD_BASECODENUMBER = "BaseCodeNumber";
        public const string LXD_PROCESSORDER = "ProcessOrder";
        public const string LXD_XPOS = "XPos";
        public const string LXD_YPOS = "YPos";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Exact type matches are made against the three child kinds, and anything else is
            // refused.
            if ((typeOfChild == typeof(LXDInvisibleConnector)) || (typeOfChild == typeof(LXDCodeSettingList)) ||
                (typeOfChild == typeof(LXDErrorList)))
            {
                return true;
            }

            return false;
        }

        public LXDUsedFunctionBlock(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDUsedFunctionBlock.LXD_USEDFUNCTIONBLOCK;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            // Each case returns a new child with this instance as its parent, and other names go
            // to the base factory.
            switch (childElementName)
            {
                case "InvisibleConnector":
                    return new LXDInvisibleConnector(this);

                case "CodeSettingList":
                    return new LXDCodeSettingList(this);

                case "ErrorList":
                    return new LXDErrorList(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties

        public string InstanceName
        {
            get
            {
                return this._attributes[LXDUsedFunctionBlock.LXD_INSTANCENAME];
            }
            set
            {
                // The key is added when the lookup yields null and overwritten otherwise; Type and
                // LibraryName use the same step.
                if (this._attributes[LXDUsedFunctionBlock.LXD_INSTANCENAME] == null)
                {
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_INSTANCENAME, value);
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_INSTANCENAME] = value;
                }
            }
        }

        public string Type
        {
            get
            {
                // Raw text stored under the key "Type"; no check is made against any list of block
                // types.
                return this._attributes[LXDUsedFunctionBlock.LXD_TYPE];
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_TYPE] == null)
                {
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_TYPE, value);
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_TYPE] = value;
                }
            }
        }
        public string LibraryName
        {
            get
            {
                return this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYNAME];
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYNAME] == null)
                {
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_LIBRARYNAME, value);
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYNAME] = value;
                }
            }
        }

        public Version LibraryVersion
        {
            get
            {
                // An absent attribute yields null, so callers must check before using the result.
                // Present text such as "3.0.2" is parsed by the Version constructor.
                if (this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYVERSION] == null)
                {
                    return null;
                }
                return new Version(this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYVERSION]);
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYVERSION] == null)
                {
                    // value.ToString() is called, so value must not be null; Version(3, 0, 2) is
                    // stored as "3.0.2".
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_LIBRARYVERSION, value.ToString());
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_LIBRARYVERSION] = value.ToString();
                }
            }
        }

        public int BaseCodeNumber
        {
            get
            {
                // An absent base code number reads as 0. The text is parsed as Int32, so negative
                // values are allowed here, while ProcessOrder and the positions are unsigned.
                if (this._attributes[LXDUsedFunctionBlock.LXD_BASECODENUMBER] != null)
                {
                    return Int32.Parse(this._attributes[LXDUsedFunctionBlock.LXD_BASECODENUMBER], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_BASECODENUMBER] == null)
                {
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_BASECODENUMBER, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_BASECODENUMBER] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public uint ProcessOrder
        {
            get
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_PROCESSORDER] != null)
                {
                    // Parsed with UInt32.Parse: absent gives 0, and a stored negative number
                    // throws OverflowException.
                    return UInt32.Parse(this._attributes[LXDUsedFunctionBlock.LXD_PROCESSORDER], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_PROCESSORDER] == null)
                {
                    // Formats through Convert.ToString with the shared provider, so order 5 is
                    // stored as "5".
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_PROCESSORDER, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_PROCESSORDER] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public uint XPos
        {
            get
            {
                // XPos and YPos both read as 0 when absent, so a block without coordinates reports
                // the origin.
                if (this._attributes[LXDUsedFunctionBlock.LXD_XPOS] != null)
                {
                    return UInt32.Parse(this._attributes[LXDUsedFunctionBlock.LXD_XPOS], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_XPOS] == null)
                {
                    // Formats with the shared provider, so 120 is stored as "120" and parses back
                    // to 120.
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_XPOS, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_XPOS] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public uint YPos
        {
            get
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_YPOS] != null)
                {
                    return UInt32.Parse(this._attributes[LXDUsedFunctionBlock.LXD_YPOS], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDUsedFunctionBlock.LXD_YPOS] == null)
                {
                    this._attributes.Add(LXDUsedFunctionBlock.LXD_YPOS, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDUsedFunctionBlock.LXD_YPOS] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public ICollection<LXDInvisibleConnector> InvisibleConnectors
        {
            get
            {
                // Copies all invisible connectors into a new list in child order. The code-setting
                // and error-list children are dropped by the as cast.
                List<LXDInvisibleConnector> returnList = new List<LXDInvisibleConnector>(this._childList.Count);
                foreach (LXDElement e in this._childList)
                {
                    LXDInvisibleConnector p = e as LXDInvisibleConnector;
                    if (p != null)
                    {
                        returnList.Add(p);
                    }
                }
                return returnList;
            }
        }

        public LXDCodeSettingList CodeSettingList
        {
            get
            {
                // Uses the first child GetFirstChildWith returns for "CodeSettingList", cast with
                // as. The result is null if that child is absent or of another type.
                return GetFirstChildWith("CodeSettingList") as LXDCodeSettingList;
            }
        }


        public LXDErrorList ErrorList
        {
            get
            {
                // Does the same lookup for the error list, so several ErrorList children would
                // still yield only the first.
                return GetFirstChildWith("ErrorList") as LXDErrorList;
            }
        }

        #endregion
    }
}
