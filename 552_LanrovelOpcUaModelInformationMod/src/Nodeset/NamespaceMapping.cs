/*
 * Converts namespace indexes from a source table to a target table by way of the namespace URI. It
 * also parses node id strings through the alias table and then remaps their namespace index.
 */
using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    public class NamespaceMapping
    {
        public NamespaceMapping(NamespaceTable namespaceNamespaceTable, NamespaceTable targetNamespaceTable, AliasTable aliasTable)
        {
            NamespaceTable = namespaceNamespaceTable;
            TargetNamespaceTable = targetNamespaceTable;
            AliasTable = aliasTable;
        }

        /// <summary>
        /// Without a target table, MapIndex returns every index unchanged.
        /// </summary>
        public NamespaceMapping(NamespaceTable namespaceNamespaceTable, AliasTable aliasTable) : this(namespaceNamespaceTable, null, aliasTable)
        {
        }

        public AliasTable AliasTable { get; }
        public NamespaceTable NamespaceTable { get; }
        public NamespaceTable TargetNamespaceTable { get; }

        /// <summary>
        /// Example: if index 2 is the second URI in NamespaceTable and that URI is first in
        /// TargetNamespaceTable, the result is 1. A URI that is absent from the target throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int MapIndex(int index)
        {
            if (TargetNamespaceTable == null)
                return index;
            var namespaceFromIndex = NamespaceTable.GetNamespace(index);
            return TargetNamespaceTable.GetNamespaceIndex(namespaceFromIndex);
        }

        public NodeId ParseAndMap(string nodeIdValue)
        {
            var node = NodeId.Parse(nodeIdValue, AliasTable);
            var i = MapIndex(node.NamespaceIndex);
            // The parsed NodeId is changed in place before it is returned.
            node.NamespaceIndex = i;
            return node;
        }
    }
}
