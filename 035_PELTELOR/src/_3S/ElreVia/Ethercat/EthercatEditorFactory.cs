/*
 * Chooses and creates the EtherCAT connector editor by the connector's module type. Masters (64)
 * match in any role, while slaves (65) and modules (68) match only in the child role. GetMatch
 * returns 1000 for these and -1 otherwise, and Create builds the matching editor, passing the
 * device's object guid only to the slave editor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{A1ADFFA9-28CB-44d1-9528-C0F208F82EF3}")]
    public class EthercatEditorFactory : IConnectorEditorFactory
    {
        internal const ushort MODULETYPE_ETHERCAT_MASTER = 64;
        internal const ushort MODULETYPE_ETHERCAT_SLAVE = 65;
        internal const ushort MODULETYPE_ETHERCAT_MODULE = 68;

        /// <summary>
        /// Score returned for every supported connector; -1 signals no match.
        /// </summary>
        private const int MATCH_VALUE = 1000;

        #region IConnectorEditorFactory Member

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == MODULETYPE_ETHERCAT_MASTER || (connector.ModuleType == MODULETYPE_ETHERCAT_SLAVE && connector.ConnectorRole == ConnectorRole.Child))
            {
                return MATCH_VALUE;
            }

            if (connector.ModuleType == MODULETYPE_ETHERCAT_MODULE && connector.ConnectorRole == ConnectorRole.Child)
            {
                return MATCH_VALUE;
            }

            return -1;
        }

        /// <summary>
        /// Create checks only the module type and ignores the role, so any connector type without a
        /// branch below gets null.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == MODULETYPE_ETHERCAT_MASTER)
            {
                return new EthercatMasterConnectorEditor();
            }

            if (connector.ModuleType == MODULETYPE_ETHERCAT_SLAVE)
            {
                return new EthercatSlaveConnectorEditor(deviceObject.MetaObject.ObjectGuid);
            }

            if (connector.ModuleType == MODULETYPE_ETHERCAT_MODULE)
            {
                return new EthercatModuleConnectorEditor();
            }
            return null;
        }

        #endregion IConnectorEditorFactory Member
    }
}
