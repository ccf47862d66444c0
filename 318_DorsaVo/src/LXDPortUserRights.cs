/*
 * Exposes six permission flags of a port as bool properties over the inherited _attributes store,
 * one attribute key per flag. Every one of them reads as true when its attribute is absent, so an
 * element with no attributes grants all six. Writes store lowercase "true" or "false", which
 * Boolean.Parse accepts again on read. LXDPort creates this element from the child name
 * "PortUserRights" and returns it through its PortUserRights property.
 */
using System;

namespace DorsaVo
{
    public class LXDPortUserRights : LXDElement
    {
        /// <summary>
        /// This is the element name; the six keys after it name the flag attributes read and
        /// written below.
        /// </summary>
        public const string LXD_PORTUSERRIGHTS = "PortUserRights";
        public const string LXD_RENAME = "Rename";
        public const string LXD_REMOVE = "Remove";
        public const string LXD_CONNECT = "Connect";
        public const string LXD_CHANGECONTENT = "ChangeContent";
        public const string LXD_CHANGETASKCONTEXT = "ChangeTaskContext";
        public const string LXD_CHANGEREALIZATION = "ChangeRealization";

        public LXDPortUserRights(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDPortUserRights.LXD_PORTUSERRIGHTS;
        }

        #region Properties

        /// <summary>
        /// get/set the value of the parameter Rename. Default true.
        /// </summary>
        public bool Rename
        {
            get
            {
                // Only a missing attribute gives the default. Stored text is parsed with
                // Boolean.Parse without regard to case, so "FALSE" reads as false, and text other
                // than true or false throws instead of falling back to true.
                if (this._attributes[LXDPortUserRights.LXD_RENAME] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_RENAME]);
                }
            }
            set
            {
                // Writing true still adds or replaces the attribute with "true", so the stored
                // form is explicit even when it equals the default; writing false stores "false".
                if (this._attributes[LXDPortUserRights.LXD_RENAME] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_RENAME, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_RENAME] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// get/set the value of the parameter Remove. Default true.
        /// </summary>
        public bool Remove
        {
            get
            {
                // Uses the same read rule as Rename: absent gives true, and stored text goes
                // through Boolean.Parse.
                if (this._attributes[LXDPortUserRights.LXD_REMOVE] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_REMOVE]);
                }
            }
            set
            {
                // Stores the lowercase invariant form, so false becomes "false".
                if (this._attributes[LXDPortUserRights.LXD_REMOVE] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_REMOVE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_REMOVE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// get/set the value of the parameter Connect. Default true.
        /// </summary>
        public bool Connect
        {
            get
            {
                // A missing attribute grants the right, and a stored "false" withdraws it.
                if (this._attributes[LXDPortUserRights.LXD_CONNECT] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_CONNECT]);
                }
            }
            set
            {
                // Uses the add-or-overwrite step shared by all six flags.
                if (this._attributes[LXDPortUserRights.LXD_CONNECT] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_CONNECT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_CONNECT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// get/set the value of the parameter ChangeContent. Default true.
        /// </summary>
        public bool ChangeContent
        {
            get
            {
                // Follows the same read path as the other flags, and parse failures reach the
                // caller.
                if (this._attributes[LXDPortUserRights.LXD_CHANGECONTENT] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_CHANGECONTENT]);
                }
            }
            set
            {
                if (this._attributes[LXDPortUserRights.LXD_CHANGECONTENT] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_CHANGECONTENT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_CHANGECONTENT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// get/set the value of the parameter ChangeTaskContext. Default true.
        /// </summary>
        public bool ChangeTaskContext
        {
            get
            {
                // Absent gives true; otherwise the stored text is parsed as a boolean.
                if (this._attributes[LXDPortUserRights.LXD_CHANGETASKCONTEXT] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_CHANGETASKCONTEXT]);
                }
            }
            set
            {
                if (this._attributes[LXDPortUserRights.LXD_CHANGETASKCONTEXT] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_CHANGETASKCONTEXT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_CHANGETASKCONTEXT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// get/set the value of the parameter ChangeRealization. Default true.
        /// </summary>
        public bool ChangeRealization
        {
            get
            {
                // Absent gives true; otherwise the stored text is parsed as a boolean, so "False"
                // gives false.
                if (this._attributes[LXDPortUserRights.LXD_CHANGEREALIZATION] == null)
                {
                    return true;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPortUserRights.LXD_CHANGEREALIZATION]);
                }
            }
            set
            {
                if (this._attributes[LXDPortUserRights.LXD_CHANGEREALIZATION] == null)
                {
                    this._attributes.Add(LXDPortUserRights.LXD_CHANGEREALIZATION, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPortUserRights.LXD_CHANGEREALIZATION] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        #endregion
    }
}
