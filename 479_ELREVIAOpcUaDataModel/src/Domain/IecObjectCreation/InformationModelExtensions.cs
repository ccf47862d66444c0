/*
 * Tests whether a PLC model type node or member node is of a given UA type. Its TypeNodeId is
 * resolved to an address-space node, which matches when its own NodeId equals the one asked for or
 * when any of its base types from NodeTypeService does.
 */
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using Opc.Ua;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    static class InformationModelExtensions
    {
        public static bool IsOfType(this InformationModel self, PlcModelTypeNode plcModelTypeNode, NodeId nodeId)
        {
            AddressSpaceNode isOfTypeNode = self.NodeForId(plcModelTypeNode.TypeNodeId);
            if (isOfTypeNode.NodeId == nodeId)
                return true;
            return NodeTypeService.Instance.BaseTypesOfNode(self, isOfTypeNode).Any((addressNodeId) => addressNodeId.NodeId == nodeId);
        }

        public static bool IsOfType(this InformationModel self, PlcModelTypeMemberNode plcModelTypeMemberNode, NodeId nodeId)
        {
            AddressSpaceNode isOfTypeNode = self.NodeForId(plcModelTypeMemberNode.TypeNodeId);
            if (isOfTypeNode.NodeId == nodeId)
                return true;
            return NodeTypeService.Instance.BaseTypesOfNode(self, isOfTypeNode).Any((addressNodeId) => addressNodeId.NodeId == nodeId);
        }

    }
}
