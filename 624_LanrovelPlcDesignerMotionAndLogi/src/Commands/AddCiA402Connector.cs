/*
 * Supplies the connector-specific parts of the base command's batch flow. ModuleTypes decides
 * which existing parent connectors are counted when numbering the new connector.
 * ChooseAndCreateConnector builds the connector XML only for devices whose type equals
 * Helper.ETC_SLAVE_TYPE.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.AddMotionConnector;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Commands
{
    [TypeGuid("{650DF4B5-0023-48FD-B7B5-C3284671B215}")]
    public class AddCiA402Connector : AddMotionConnectorCommand, IStandardCommand
    {
        public override string Name => Properties.Resources.AddFunctionNodeCmd;
        public string Description => "Connector for adding MotionAxis";

        /// <summary>
        /// The base class counts only parent connectors of this module type. With two such
        /// connectors present, the new one gets number 2 and id CONNECTORSTARTID + 2.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<int> ModuleTypes => 
            Fun.Tuple<int>(new[] { Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD });

        /// <summary>
        /// Visibility is decided by Helper, because Enabled in the base class is always true.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return Helper.CanAppendGenericCiA402Axis(bContextMenu, true);
        }

        /// <summary>
        /// The base ExecuteBatch calls ChooseAndCreateConnector, not this method.
        /// </summary>
        public override string CreateConnector(int iType, int iConnectorNo)
        {
            return "";
        }

        public override string ChooseAndCreateConnector(int iType, int iConnectorNo, PELTELOR.ElreVia.DeviceObject.IDeviceObject Dev, out bool AddMotionReference, out string MotionReferenceDefaultName)
        {
            AddMotionReference = false;
            MotionReferenceDefaultName = "";

            // For any other device type null is returned, and ExecuteBatch then skips AddConnector
            // without an error but still refreshes axis connections.
            if (iType == (Helper.ETC_SLAVE_TYPE))
            {
                APEnvironment.LanrovelUtilities.CreateUniqueObjectName(Dev.MetaObject.ProjectHandle, "GenericAxis", APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(Dev.MetaObject.ProjectHandle, Dev.MetaObject.ObjectGuid));           
                // The final argument is iConnectorNo + 1, so the first connector (number 0) passes
                // 1.
                return Helper.CreateConnector(Helper.CONNECTORSTARTID + iConnectorNo, 1, Common.INTERFACE_DEVICE_GENERIC,
                    Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD, Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC, Common.DEVICE_TYPE_AXIS_CONN, Common.DEVICE_VERSION_GENERICDEVICE,
                    Common.DEVICE_ID_GENERICDEVICE, iConnectorNo + 1);
            }

            return null;
        }
    }
}
