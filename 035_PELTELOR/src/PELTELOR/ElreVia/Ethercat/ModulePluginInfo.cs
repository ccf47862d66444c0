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
            SLOT = 68
        }
    }
}
