/*
 * Computes a CRC-32 over a tree of published nodes and a list of type descriptions by acting as
 * the visitor for NodeAndTypeTreeTraverser. Checksum hands the traverser this instance and walks
 * the node tree from the root, then the type description list. Each Visit callback feeds selected
 * fields into the single CrcSum32 accumulator that the instance owns. The result therefore depends
 * both on those values and on the order in which the traverser reports them.
 */
using ELREVIA.OpcUaSymbolPublishing.Commands.Common;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision
{
    class ChecksumCalculator : INodeAndTypeTreeVisitor
    {
        #region fields

        readonly IBranchTreeNode _rootNode;
        readonly IEnumerable<IIecVarAccessTypeDesc> _typeDescriptions;
        /// <summary>
        /// Created once in the constructor and not recreated by Checksum, so calling Checksum again
        /// on the same instance keeps feeding the same accumulator instead of starting from a fresh
        /// sum.
        /// </summary>
        readonly CrcSum32 _crc;

        #endregion

        #region constructors

        internal ChecksumCalculator(IBranchTreeNode rootNode, IEnumerable<IIecVarAccessTypeDesc> typeDescriptions)
        {
            _rootNode = rootNode;
            _typeDescriptions = typeDescriptions;
            _crc = new CrcSum32();
        }

        #endregion

        #region internal methods

        internal uint Checksum()
        {
            var nodeAndTypeTreeTraverser = new NodeAndTypeTreeTraverser(this);
            // The node tree is visited before the type descriptions. Swapping these two calls
            // would feed the same data in a different order, which would generally give a
            // different CRC.
            nodeAndTypeTreeTraverser.Visit(_rootNode);
            nodeAndTypeTreeTraverser.Visit(_typeDescriptions);
            return _crc.CurrentSum;
        }

        #endregion

        #region INodeAndTypeTreeVisitor implementation

        public void Visit(IBranchTreeNode branch)
        {
            _crc.CRC32Update(branch.DisplayName);
        }

        public void Visit(IVariableNode variable)
        {
            _crc.CRC32Update(variable.DisplayName);
            // EffectiveAccess is hashed with the name, so a change only in a variable's access
            // right still feeds different input into the sum.
            _crc.CRC32Update(variable.EffectiveAccess);
        }

        public void Visit(IEnumerable<IIecVarAccessTypeDesc> typeDescriptions)
        {
            // The count goes in before the per-entry classes. Count() and the foreach each walk
            // the sequence, so a lazily produced sequence is evaluated twice.
            _crc.CRC32Update(typeDescriptions.Count());
            foreach (var typeDesc in typeDescriptions)
            {
                _crc.CRC32Update(typeDesc.TypeDescClass);
            }
        }

        public void Visit(ITypeDescArray typeDesc)
        {
            // The dimension count goes in first, then each dimension value in the order Dimensions
            // yields them.
            _crc.CRC32Update(typeDesc.DimensionCount);
            foreach (var dim in typeDesc.Dimensions)
            {
                _crc.CRC32Update(dim);
            }
        }

        public void Visit(ITypeDescVarLenArray typeDesc)
        {
            _crc.CRC32Update(typeDesc.DimensionCount);
            _crc.CRC32Update(typeDesc.DimensionInfoVarStackOffset);
        }

        public void Visit(ITypeDescEnum typeDesc)
        {
            // Enum, method, struct and POU descriptions each contribute only their
            // CompiledSignatureId, so their members reach the sum only through VisitEnum or
            // VisitUserDef.
            _crc.CRC32Update(typeDesc.CompiledSignatureId);            
        }

        public void Visit(ITypeDescSimple typeDesc)
        {
            _crc.CRC32Update(typeDesc.TypeClass);
        }

        public void Visit(ITypeDescOpcUaBuiltIn typeDesc)
        {
            _crc.CRC32Update(typeDesc.Name);
        }

        public void Visit(ITypeDescUAProperties typeDesc)
        {
            _crc.CRC32Update(typeDesc.Name);
        }

        public void Visit(ITypeDescString typeDesc)
        {
            _crc.CRC32Update(typeDesc.ClientTypeSize);
        }

        public void Visit(ITypeDescMethod typeDesc)
        {
            _crc.CRC32Update(typeDesc.CompiledSignatureId);
        }

        public void Visit(ITypeDescStruct typeDesc)
        {
            _crc.CRC32Update(typeDesc.CompiledSignatureId);
        }

        public void Visit(ITypeDescPou typeDesc)
        {
            _crc.CRC32Update(typeDesc.CompiledSignatureId);
        }

        public void VisitEnum(ITypeDescMember typeDescMember)
        {
            // Initial is hashed before Name for enum members. For user-defined members,
            // VisitUserDef puts the name first, followed by both offsets, the node flag and the
            // access.
            _crc.CRC32Update(typeDescMember.Initial);
            _crc.CRC32Update(typeDescMember.Name);
        }

        public void VisitUserDef(ITypeDescMember typeDescMember)
        {
            _crc.CRC32Update(typeDescMember.Name);
            _crc.CRC32Update(typeDescMember.IecMemoryOffset);
            _crc.CRC32Update(typeDescMember.ClientOffset);
            _crc.CRC32Update(typeDescMember.NodeFlag);
            _crc.CRC32Update(typeDescMember.EffectiveAccess);
        }
        #endregion
    }
}
