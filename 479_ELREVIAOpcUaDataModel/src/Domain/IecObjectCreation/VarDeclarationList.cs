/*
 * Holds the variable declarations of one VAR section, writes them out in list order and maps UA
 * instance nodes back to variable names.
 */
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using Opc.Ua;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    class VarDeclarationList
    {
        internal List<VarDeclaration> VarDeclarations = new List<VarDeclaration>();

        Dictionary<NodeId, string> NameMap;

        internal void AppendTo(LStringBuilder sb)
        {
            foreach (VarDeclaration v in VarDeclarations)
                v.AppendTo(sb);
        }

        internal string GetVarNameFor(AddressSpaceNode node)
        {
            if (node == null)
                return null;

            // The map is built on the first lookup and kept, so declarations added later are not
            // found. Declarations without an instance node are left out, and two sharing one
            // NodeId make ToDictionary throw.
            if (NameMap == null)
                NameMap = VarDeclarations.Where(v => v.SourceInstanceAsn != null)
                                            .ToDictionary(v => v.SourceInstanceAsn.NodeId, v => v.Name);
            string name;
            if (NameMap.TryGetValue(node.NodeId, out name))
                return name;

            return null;

        }
    }
}
