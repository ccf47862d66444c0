/*
 * Describes one member of a user-defined type. Name, IEC memory offset, client offset and access
 * come from the constructor, and the offsets and access cannot change afterwards, while type,
 * declaration index, flag text, initial value and metadata are set later.
 */
using System;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    public class TypeDescMember : ITypeDescMember, IAlphabeticallySortableNode
    {
        public TypeDescMember(string name, int iecMemoryOffset, int clientOffset, SymbolAccess access)
        {
            Name = name;
            IecMemoryOffset = iecMemoryOffset;
            ClientOffset = clientOffset;
            EffectiveAccess = access;
        }

        public string Name { get; set; }

        /// <summary>
        /// Recomputed on every read with invariant casing; throws if Name is null.
        /// </summary>
        public string LowerCaseName => Name.ToLowerInvariant();

        public string ParentImplicitVarName { get; set; }

        public IIecVarAccessTypeDesc TypeDesc { get; set; }

        public int DeclarationIndex { get; set; }

        public string NodeFlag { get; set; }

        public int IecMemoryOffset { get; }

        public int ClientOffset { get; }

        public SymbolAccess EffectiveAccess { get; }

        public string Initial { get; set; }

        public INodeMetadata Metadata { get; set; }
    }
}
