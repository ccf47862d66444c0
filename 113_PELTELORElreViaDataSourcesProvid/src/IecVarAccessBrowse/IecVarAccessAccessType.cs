/*
 * Access rights as bit values, where Read (0x01) and Write (0x02) together make ReadWrite (0x03).
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
        public enum IecVarAccessAccessType
    {
        None = 0,
        Read = 0x01,
        Write = 0x02,
        ReadWrite = 0x03
    }
}
