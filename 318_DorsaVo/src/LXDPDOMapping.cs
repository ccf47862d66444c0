/*
 * Wraps one PDO mapping element as typed properties over the inherited _attributes store, keyed by
 * the constant attribute names below. String properties pass text straight through. Offset and
 * Copies convert between int and text with LXD.NUMERICFORMATPROVIDER in both directions, so a
 * written value parses back the same way. Every setter uses the same add-or-overwrite step, and
 * getters report an absent attribute as null or, for the numbers, as 0.
 */
using System;

namespace DorsaVo
{
    public class LXDPDOMapping : LXDElement
    {
        /// <summary>
        /// This is the element name of the node; the constants after it are the attribute keys the
        /// properties read and write.
        /// </summary>
        public const string LXD_PDOMAPPING = "PDOMapping";
        public const string LXD_COMENTITYTYPE = "ComEntityType";
        public const string LXD_COMENTITYLOCATOR = "ComEntityLocator";
        public const string LXD_PDO = "PDO";
        public const string LXD_PORT = "Port";
        public const string LXD_OFFSET = "Offset";
        public const string LXD_COPIES = "Copies";
        public const string LXD_LOCKLEVEL = "LockLevel";

        public LXDPDOMapping(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            // Fixes the element name for every instance, while the parent passed in goes to the
            // base constructor.
            this._elementName = LXDPDOMapping.LXD_PDOMAPPING;
        }

        #region Properties

        public string ComEntityType
        {
            get
            {
                return this._attributes[LXDPDOMapping.LXD_COMENTITYTYPE];
            }
            set
            {
                // A null lookup is taken to mean the attribute is absent, so the key is added;
                // otherwise the existing entry is overwritten. ComEntityLocator, PDO, Port and
                // LockLevel repeat this step.
                if (this._attributes[LXDPDOMapping.LXD_COMENTITYTYPE] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_COMENTITYTYPE, value);
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_COMENTITYTYPE] = value;
                }
            }
        }

        public string ComEntityLocator
        {
            get
            {
                return this._attributes[LXDPDOMapping.LXD_COMENTITYLOCATOR];
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_COMENTITYLOCATOR] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_COMENTITYLOCATOR, value);
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_COMENTITYLOCATOR] = value;
                }
            }
        }

        public string PDO
        {
            get
            {
                return this._attributes[LXDPDOMapping.LXD_PDO];
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_PDO] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_PDO, value);
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_PDO] = value;
                }
            }
        }

        public string Port
        {
            get
            {
                return this._attributes[LXDPDOMapping.LXD_PORT];
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_PORT] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_PORT, value);
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_PORT] = value;
                }
            }
        }

        public int Offset
        {
            get
            {
                // A missing attribute reads as 0, which cannot be told apart from a stored "0".
                // Otherwise the text is parsed as Int32 with the shared provider, so "24" gives
                // 24, and text that is not an integer makes Int32.Parse throw.
                if (this._attributes[LXDPDOMapping.LXD_OFFSET] != null)
                {
                    return Int32.Parse(this._attributes[LXDPDOMapping.LXD_OFFSET], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_OFFSET] == null)
                {
                    // Formats with the same provider the getter parses with, so writing -8 stores
                    // "-8" and reads back as -8.
                    this._attributes.Add(LXDPDOMapping.LXD_OFFSET, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_OFFSET] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public int Copies
        {
            get
            {
                // Copies follows the same rule as Offset: an absent attribute gives 0, and present
                // text is parsed as Int32.
                if (this._attributes[LXDPDOMapping.LXD_COPIES] != null)
                {
                    return Int32.Parse(this._attributes[LXDPDOMapping.LXD_COPIES], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_COPIES] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_COPIES, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_COPIES] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        /// <summary>
        /// The lock level is kept as raw text, and no set of allowed values is checked here.
        /// </summary>
        public string LockLevel
        {
            get
            {
                return this._attributes[LXDPDOMapping.LXD_LOCKLEVEL];
            }
            set
            {
                if (this._attributes[LXDPDOMapping.LXD_LOCKLEVEL] == null)
                {
                    this._attributes.Add(LXDPDOMapping.LXD_LOCKLEVEL, value);
                }
                else
                {
                    this._attributes[LXDPDOMapping.LXD_LOCKLEVEL] = value;
                }
            }
        }

        #endregion
    }
}
