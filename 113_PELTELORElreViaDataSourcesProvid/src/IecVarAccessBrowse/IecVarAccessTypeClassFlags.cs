/*
 * Type-class flags for a symbol; each flag is a separate bit in the upper 16 bits, so flags can be
 * combined.
 */
using System;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
        [Flags]
    public enum IecVarAccessTypeClassFlags : uint
    {
        None = 0x00,
        UserDef = 0x00010000,
        Array = 0x00020000,
        Pointer = 0x00040000,
        Enum = 0x00080000
    }
}
