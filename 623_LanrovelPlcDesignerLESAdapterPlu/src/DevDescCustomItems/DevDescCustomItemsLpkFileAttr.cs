/*
 * Holds the settings for an LPK file under the LPK file attribute contract. Create and
 * PrefixLpkFileName are fixed by the constructor. ProductLine and MainDeviceNodeName stay null
 * until a caller sets them.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    internal class DevDescCustomItemsLpkFileAttr : IDevDescCustomItemLpkFileAttr
    {
        public DevDescCustomItemsLpkFileAttr(bool create, string prefixLpkFileName)
        {
            Create            = create;
            PrefixLpkFileName = prefixLpkFileName;
            // The list starts empty, so callers can add display nodes without a null check. The
            // property has no setter, so the list instance never changes, though its contents can.
            DisplayNodes      = new List<IDevDescCustomItemsLpkFileDisplayNodesAttr>();
        }

        #region IDevDescCustomItemLpkFileAttr

        public bool   Create            { get; private set; }
        public string PrefixLpkFileName { get; private set; }
        public string ProductLine       { get; set; }
        public string MainDeviceNodeName { get; set; }

        public List<IDevDescCustomItemsLpkFileDisplayNodesAttr> DisplayNodes { get; }

        #endregion
    }
}
