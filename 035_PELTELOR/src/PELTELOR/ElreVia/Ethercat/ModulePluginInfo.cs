namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The module types of the EtherCAT device descriptions (the connector's ModuleType), named
    /// where XMLFileHelper tells slaves and their slot modules apart; the numbers are those of
    /// EthercatEditorFactory's MODULETYPE_ETHERCAT_* constants.</summary>
    internal static class ModulePluginInfo
    {
        internal enum ModuleType
        {
            MASTER = 64,
            SLAVE = 65,
            SLOT = 68,
            // UpdateParameterFactory's names: the slave node, the parent connector of a modular
            // device's modules (ETCConstants.MODULE_TYPE_PARENT) and the mailbox gateway, the number
            // between them.
            eSlaveNode = SLAVE,
            eMailGateway = 66,
            eHead = 67
        }
    }
}
