/*
 * Declares the node state, child summary flags, signature source and access backup types shared by
 * the symbol configuration tree.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    internal enum State
    {
        Unknown = 0,
        Granted,
        Denied,
        Cleared,
        Indeterminate,
        GrantedImplicitly,
        DeniedImplicitly
        
    };

    [Flags]
    internal enum ChildNodeFlags
    {
        None = 0,
        HasCheckableChildren = 1 << 0,
        HasCheckedChildren = 1 << 1,
        HasUncheckedChildren = 1 << 2,
        HasRedChildren = 1 << 3,
        HasYellowChildren = 1 << 4,
        HasHiddenExistingChildren = 1 << 5,
        /// <summary>
        /// All combines the six flag bits into the value 63 (1+2+4+8+16+32), so masking with it
        /// keeps every child summary bit.
        /// </summary>
        All =
            HasCheckableChildren | HasCheckedChildren | HasUncheckedChildren | HasRedChildren | HasYellowChildren |
            HasHiddenExistingChildren
    }

    internal enum SignatureType
    {
        /// <summary>
        /// No member is zero, so a default SignatureType value matches neither named source.
        /// </summary>
        FromCompiler = 1 << 0,
        FromObject = 1 << 1
    }

    internal struct SetCheckBoxBackup
    {
        internal SymbolConfigVariableTreeTableNode Node;
        internal PELTELOR.ElreVia.SymbolConfigObject.SymbolAccess OldAccess;
        internal PELTELOR.ElreVia.SymbolConfigObject.SymbolAccess NewAccess;
    }
}
