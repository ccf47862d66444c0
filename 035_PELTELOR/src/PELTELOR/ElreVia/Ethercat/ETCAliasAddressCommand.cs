/*
 * Immutable carrier for an alias address and an auto-increment flag: the constructor fixes both
 * values, and the class only exposes them read-only without acting on them.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// The class to set a alias address in online service 
    /// </summary>
    internal class ETCAliasAddressCommand
    {
        readonly ushort _uiAliasAddress;
        readonly bool _bAutoIncrementAddress;

        public ETCAliasAddressCommand(ushort uiAliasAddress, bool bAutoIncrementAddress)
        {
            _uiAliasAddress = uiAliasAddress;
            _bAutoIncrementAddress = bAutoIncrementAddress;
        }
        public ushort AliasAddress { get { return _uiAliasAddress; } }
        public bool AutoIncrementAddress 
        { 
            get 
            { 
                return _bAutoIncrementAddress; 
            } 
        }
    }
}
