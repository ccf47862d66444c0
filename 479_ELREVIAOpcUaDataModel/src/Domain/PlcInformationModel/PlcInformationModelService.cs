/*
 * Provides one shared service that edits a PLC information model. It adds types built from OPC UA
 * address space nodes, adds and removes members of a type, creates named instances for placeholder
 * members and deletes types. The PLC model owns all type and member nodes and hands out ids
 * through NextId. Each type node keeps only an ordered list of member ids, so every member edit
 * updates both the model's node store and the type's list. The placeholder and type-removal edits
 * run inside a RepositoryChangeTracker and return the nodes it recorded as affected.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    public class PlcInformationModelService
    {
        private PlcInformationModelService()
        {
        }

        /// <summary>
        /// The only instance; the constructor is private, so all callers share this object, and it
        /// holds no state of its own.
        /// </summary>
        public static PlcInformationModelService Instance { get; } = new PlcInformationModelService();

        public PlcModelTypeNode AddTypeNode(PlcInformationModel plcModel, InformationModel model, AddressSpaceNode ofUaType)
        {
            var creator = new PlcModelTypeWithDependenciesCreator(plcModel, model);
            // Builds the type from the OPC UA node, named after its display name, together with
            // the types it depends on, through a creator bound to both models.
            return creator.AddTypeNodeWithMembers(ofUaType, ofUaType.DisplayName, true);
        }

        public AddressSpaceNode TypeOfInstance(InformationModel infoModel, IPlcNodeTypeInformation instance)
        {
            // Resolves the instance's OPC UA type node id against the OPC UA information model,
            // not against the PLC model.
            return infoModel.NodeForId(instance.TypeNodeId);
        }

        internal AffectedNodes AddMemberForPlaceholderToType(PlcInformationModel plcModel, PlcModelTypeNode typeNode, int placeholderMemberId, int plcMemberTypeNodeId)
        {
            // Changes made inside this block are collected by the tracker and returned as the
            // affected nodes; leaving the block disposes the tracker.
            using (var tracker = new RepositoryChangeTracker(plcModel))
            {
                PlcModelTypeMemberNode placeholderNode = plcModel.MemberNodeForId(placeholderMemberId);
                // The new instance copies the placeholder's IEC class, node class and OPC UA type,
                // but points at the PLC type given by plcMemberTypeNodeId and records the
                // placeholder's id.
                PlcModelTypeMemberNode placeholderInstance = PlcModelTypeMemberNode.CreateAsPlaceholderInstance(
                    plcModel.NextId(), CreateNameForPlaceholderInstance(plcModel, typeNode, placeholderNode),
                    placeholderNode, plcMemberTypeNodeId);

                plcModel.AddMemberNode(placeholderInstance);
                // The instance is inserted just before the placeholder in the member order, so
                // instances gather ahead of their placeholder.
                typeNode.AddMemberForPlaceholder(placeholderMemberId, placeholderInstance.Id);

                return tracker.AffectedNodes;
            }
        }

        internal int AddMember(PlcInformationModel plcModel, PlcModelTypeNode typeNode, int plcMemberTypeNodeId, int iMemberPosition, 
            string stMemberName, TypeClass typeClass, NodeClass nodeClass, ExpandedNodeId nodeId, OpcDimensionality dimensionality)
        {
            // Create draws the member's id from plcModel.NextId, so the id returned here is a new
            // one.
            PlcModelTypeMemberNode node = PlcModelTypeMemberNode.Create(plcModel, stMemberName, typeClass, nodeClass, nodeId, plcMemberTypeNodeId, dimensionality);
            plcModel.AddMemberNode(node);
            // iMemberPosition must lie between 0 and the current member count, or List.Insert
            // throws.
            typeNode.InsertMember(iMemberPosition, node.Id);
            return node.Id;
        }

        internal AffectedNodes RemoveType(PlcInformationModel plcModel, int typeId)
        {
            using (var tracker = new RepositoryChangeTracker(plcModel))
            {
                PlcModelTypeNode removedTypeNode = plcModel.TypeNodeForId(typeId);
                // Method members own a PLC type of their own, and that type goes with the removed
                // type, along with any implicitly created types of its members. Types of other
                // members are kept.
                foreach (int memberId in removedTypeNode.MemberIds)
                {
                    PlcModelTypeMemberNode memberNode = plcModel.MemberNodeForId(memberId);
                    if (memberNode.NodeClass == NodeClass.Method)
                    {
                        PlcModelTypeNode memberType = plcModel.TypeNodeForId(memberNode.PlcModelTypeId);
                        foreach (int typeMemberId in memberType.MemberIds)
                        {
                            PlcModelTypeMemberNode typeMemberNode = plcModel.MemberNodeForId(typeMemberId);
                            PlcModelTypeNode typeMemberTypeNode = plcModel.TypeNodeForId(typeMemberNode.PlcModelTypeId);
                            if (typeMemberTypeNode.ImplicitlyCreatedType)
                            {
                                plcModel.RemoveTypeNode(typeMemberNode.PlcModelTypeId);
                            }
                        }
                        plcModel.RemoveTypeNode(memberType.Id);
                    }
                }

                plcModel.RemoveTypeNode(typeId);

                return tracker.AffectedNodes;
            }
        }

        internal int RemoveTypeMember(PlcInformationModel plcModel, int typeId, int memberId)
        {
            PlcModelTypeNode selectedPlcNode = plcModel.TypeNodeForId(typeId);
            // The position is read before removal and is -1 if the member is not in this type;
            // RemoveMember then leaves the list unchanged.
            int iMemberPos = selectedPlcNode.PositionOfMember(memberId);
            selectedPlcNode.RemoveMember(memberId);
            plcModel.RemoveMemberNode(memberId);
            return iMemberPos;
        }

        private string CreateNameForPlaceholderInstance(PlcInformationModel plcModel, PlcModelTypeNode typeNode, PlcModelTypeMemberNode placeholderMember)
        {
            System.Text.StringBuilder strGenerateName = new System.Text.StringBuilder(placeholderMember.Name);
            // Angle brackets are stripped, so a placeholder named <Item> gives the base name Item.
            string strBaseName = strGenerateName.Replace("<", "").Replace(">", "").ToString();

            string[] memberNames = typeNode.MemberIds.Select(plcModel.MemberNodeForId).Select(node => node.Name).ToArray();

            // Tries Item_1, Item_2 and so on, at most one candidate per existing member. For
            // example, with members <Item> and Item_1, Item_1 is taken, so Item_2 is returned. If
            // every candidate is taken, the bare base name is returned.
            for (int i = 0; i < memberNames.Length; i++)
            {
                string proposedMemberName = $"{strBaseName}_{i + 1}";
                if (Array.IndexOf(memberNames, proposedMemberName) < 0)
                {
                    return proposedMemberName;
                }
            }

            return strBaseName;
        }
    }
}
