/*
 * A connector editor factory that claims only connectors marked as netX chips. GetMatch and Create
 * use the same check. A connector that scores 100 in GetMatch therefore also gets a NetXEditor
 * from Create, while any other connector scores -1 and gets null.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    [TypeGuid("{5364A5B3-0300-433b-8602-946246847EF2}")]
    class NetXEditorFactory : IConnectorEditorFactory
    {

        /// <summary>
        /// A connector counts as netX only if it has the enabled, board and channel parameters and
        /// the enabled value parses as true. A value that fails to parse leaves isNetX false.
        /// </summary>
        private bool IsNetXChip(IConnector con)
        {
            if (con != null && con.HostParameterSet.Contains(NetXConstants.PARAMETER_NETX_ENABLED) &&
                con.HostParameterSet.Contains(NetXConstants.PARAMETER_BOARD_NUMBER) &&
                con.HostParameterSet.Contains(NetXConstants.PARAMETER_CHANNEL_NUMBER))
            {
                bool isNetX;

                bool.TryParse(con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_NETX_ENABLED).Value, out isNetX);
                return isNetX;
            }
            return false;

        }

        #region IConnectorEditorFactory Members
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (IsNetXChip(connector))
                return new NetXEditor();
            else
                return null;
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // only handle NETX PLC
            if (IsNetXChip(connector))
                return 100;
            else
                return -1;
        }

        #endregion
    }
}
