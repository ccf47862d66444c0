/*
 * Represents one port element with string attributes, a boolean manual-address flag and two kinds
 * of children. CreateChild builds LXDApplicationVariable or LXDPortUserRights objects from their
 * element names, and IsAllowedChildType admits exactly those two types. The read members find
 * these children again in the inherited _childList. Attribute properties read and write the
 * inherited _attributes store under the constant keys below.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDPort : LXDElement
    {
        public const string LXD_PORT = "Port";
        public const string LXD_NAME = "Name";
        public const string LXD_DIRECTION = "Direction";
        public const string LXD_STRUCTURE = "Structure";
        public const string LXD_MANUALADDRESSASSIGNMENT = "ManualAddressAssignment";
        public const string LXD_TASKCONTEXT = "TaskContext";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Both child types are checked by exact type equality.
            if ((typeOfChild == typeof(LXDPortUserRights)) || (typeOfChild == typeof(LXDApplicationVariable)))
                return true;

            return false;
        }

        public LXDPort(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDPort.LXD_PORT;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            // Each case returns directly, and unmatched names go to the base factory.
            switch (childElementName)
            {
                case "ApplicationVariable":
                    return new LXDApplicationVariable(this);
                case "PortUserRights":
                    return new LXDPortUserRights(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties

        public ICollection<LXDApplicationVariable> ApplicationVariables
        {
            get
            {
                // Builds a new list of every application variable in child order. Other children,
                // such as the user-rights node, are dropped by the as cast.
                List<LXDApplicationVariable> returnList = new List<LXDApplicationVariable>();

                foreach (LXDElement e in this._childList)
                {
                    LXDApplicationVariable applicationVariable = e as LXDApplicationVariable;
                    if (applicationVariable != null)
                    {
                        returnList.Add(applicationVariable);
                    }
                }

                return returnList;
            }
        }

        public LXDPortUserRights PortUserRights
        {
            get
            {
                // Only the first child that GetFirstChildWith returns for "PortUserRights" is
                // used. The as cast yields null when nothing of that type comes back.
                return GetFirstChildWith("PortUserRights") as LXDPortUserRights;
            }
        }

        public string Name
        {
            get
            {
                return this._attributes[LXDPort.LXD_NAME];
            }
            set
            {
                // A null lookup means the attribute is absent, so it is added; otherwise it is
                // replaced. Direction, Structure and TaskContext follow the same step.
                if (this._attributes[LXDPort.LXD_NAME] == null)
                {
                    this._attributes.Add(LXDPort.LXD_NAME, value);
                }
                else
                {
                    this._attributes[LXDPort.LXD_NAME] = value;
                }
            }
        }

        public string Direction
        {
            get
            {
                return this._attributes[LXDPort.LXD_DIRECTION];
            }
            set
            {
                if (this._attributes[LXDPort.LXD_DIRECTION] == null)
                {
                    this._attributes.Add(LXDPort.LXD_DIRECTION, value);
                }
                else
                {
                    this._attributes[LXDPort.LXD_DIRECTION] = value;
                }
            }
        }

        public string Structure
        {
            get
            {
                return this._attributes[LXDPort.LXD_STRUCTURE];
            }
            set
            {
                if (this._attributes[LXDPort.LXD_STRUCTURE] == null)
                {
                    this._attributes.Add(LXDPort.LXD_STRUCTURE, value);
                }
                else
                {
                    this._attributes[LXDPort.LXD_STRUCTURE] = value;
                }
            }
        }

        public bool ManualAddressAssignment
        {
            get
            {
                // An absent attribute reads as false. Present text goes through Boolean.Parse,
                // which ignores case, so "true" and "True" both give true, and any other text
                // throws.
                if (this._attributes[LXDPort.LXD_MANUALADDRESSASSIGNMENT] == null)
                {
                    return false;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDPort.LXD_MANUALADDRESSASSIGNMENT]);
                }
            }
            set
            {
                if (this._attributes[LXDPort.LXD_MANUALADDRESSASSIGNMENT] == null)
                {
                    // bool.ToString yields "True" or "False", and ToLowerInvariant turns that into
                    // "true" or "false". The provider argument does not change the text.
                    this._attributes.Add(LXDPort.LXD_MANUALADDRESSASSIGNMENT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDPort.LXD_MANUALADDRESSASSIGNMENT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        public string TaskContext
        {
            get
            {
                return this._attributes[LXDPort.LXD_TASKCONTEXT];
            }
            set
            {
                if (this._attributes[LXDPort.LXD_TASKCONTEXT] == null)
                {
                    this._attributes.Add(LXDPort.LXD_TASKCONTEXT, value);
                }
                else
                {
                    this._attributes[LXDPort.LXD_TASKCONTEXT] = value;
                }
            }
        }

        #endregion
    }
}
