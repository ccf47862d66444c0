/*
 * MasterModule pairs one master SlaveItem with a growing list of slave SlaveItems, looks slaves up
 * by IEC type name or address, and joins their IEC instance names into one comma-separated string.
 * SlaveItem holds three strings fixed at construction, and its ACD names are derived from them
 * through AlleTroHelper.
 */
namespace AlleTro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class MasterModule
    {
        private SlaveItem _master;
        private List<SlaveItem> _slaves = new List<SlaveItem>();

        internal SlaveItem Master { get { return _master; } }
        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove items change this
        /// module's slaves directly.
        /// </summary>
        internal List<SlaveItem> Slaves { get { return _slaves; } }

        /// <summary>
        /// only master is needed as MasterModule is created by a master instance
        /// </summary>
        internal MasterModule(SlaveItem masterItem)
        {
            _master = masterItem;
        }

        /// <summary>
        /// Add new list of slave items to existing list
        /// </summary>
        internal void AddSlaves(List<SlaveItem> slaveItems)
        {
            if (_slaves == null)
            {
                _slaves = new List<SlaveItem>();
            }

            // A null argument leaves the list unchanged, and duplicate items are appended without
            // any check.
            if (slaveItems == null) return;
            _slaves.AddRange(slaveItems);
        }

        internal string SlaveItemsAsString
        {
            get
            {
                // The slave list exists from construction, so with no slaves added this getter
                // reports an empty string.
                if (_slaves.Count() == 0)
                    return String.Empty;

                StringBuilder sbResult = new StringBuilder();

                foreach (SlaveItem SLItem in _slaves)
                {
                    // Each name gets a trailing comma, so for slaves "A" and "B" the builder holds
                    // "A,B," before the last character is removed to give "A,B".
                    sbResult.Append(SLItem.InstanceNameIEC + ",");
                }

                return sbResult.ToString().Remove((sbResult.Length - 1), 1);
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality and returns the first match in insertion
        /// order, or null when nothing matches.
        /// </summary>
        internal SlaveItem GetSlaveByIECTypeName(string stIECTypeName)
        {
            foreach (SlaveItem SLItem in _slaves)
            {
                if (SLItem.TypeNameIEC == stIECTypeName)
                {
                    return SLItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the address exactly as stored, returning the first slave with that address, or
        /// null if none has it.
        /// </summary>
        internal SlaveItem GetSlaveByAddress(string stAddress)
        {
            foreach (SlaveItem SLItem in _slaves)
            {
                if (SLItem.Address == stAddress)
                {
                    return SLItem;
                }
            }
            return null;
        }

        internal bool HasSlaves()
        {
            return Slaves.Count > 0;
        }
    }


    internal class SlaveItem
    {
        private string _typeName;
        private string _instanceName;
        private string _address;

        internal SlaveItem(string sTypeNameIEC, string sInstanceNameIEC, string sAddress)
        {
            _typeName = sTypeNameIEC;
            _instanceName = sInstanceNameIEC;
            _address = sAddress;
        }

        public string TypeNameIEC { get { return _typeName; } }
        /// <summary>
        /// Computed through the helper on every read rather than stored.
        /// </summary>
        public string TypeNameACD { get { return AlleTroHelper.RemoveMFB_Prefix(_typeName); } }
        public string InstanceNameIEC { get { return _instanceName; } }
        public string InstanceNameACD { get { return AlleTroHelper.RemoveMM_DCL_Namespace(_instanceName); } }
        public string Address { get { return _address; } }
    }
}
