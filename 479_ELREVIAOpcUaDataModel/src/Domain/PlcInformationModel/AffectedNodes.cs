/*
 * Holds two lists, one of type nodes and one of type member nodes, that callers fill and read
 * through IList views of the same backing lists, which are never replaced.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    internal class AffectedNodes
	{
        private readonly LList<PlcModelTypeNode> _types = new LList<PlcModelTypeNode>();
        private readonly LList<PlcModelTypeMemberNode> _members = new LList<PlcModelTypeMemberNode>();

        internal IList<PlcModelTypeNode> Types
        {
            get { return _types; }
        }
        internal IList<PlcModelTypeMemberNode> Members
        {
            get { return _members; }
        }
    }
}
