/*
 * Turns PLC information model type and member nodes into display text and expansion lists for a
 * view, and lets automated tests add type nodes or generate IEC declarations for a data model
 * object. The view service is a singleton reached through Instance. Its type-name methods send a
 * node through IecTypeMappingService.KindOf, then use the language model's built-in IEC name, a
 * special-node conversion, a method label or the PLC type node's own name, and finally wrap arrays
 * with DecorateAsIecType. The test support service checks the meta object and loads the OPC UA
 * information model by the PLC model's id. It then calls PlcInformationModelService or the IEC
 * object converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using Opc.Ua;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;

namespace ELREVIA.OpcUaDataModel.Application
{
    internal class PlcInformationModelViewService
    {
        /// <summary>
        /// Private so that the static Instance property holds the only object.
        /// </summary>
        private PlcInformationModelViewService()
        {
        }

        internal AffectedNodes AddTypeNode(Domain.PlcInformationModel.PlcInformationModel plcModel, InformationModel uaModel,
            AddressSpaceNode ofUaType)
        {
            // The tracker is opened before the add, and AffectedNodes is read inside the using
            // block, so the result covers the changes made by AddTypeNode and is taken before the
            // tracker is disposed.
            using (RepositoryChangeTracker changeTracker = new RepositoryChangeTracker(plcModel))
            {
                PlcInformationModelService.Instance.AddTypeNode(plcModel, uaModel, ofUaType);

                return changeTracker.AffectedNodes;
            }
        }

        internal IEnumerable<PlcModelTypeNode> TopLevelTypes(Domain.PlcInformationModel.PlcInformationModel plcModel)
        {
            // Filters out every type node whose ImplicitlyCreatedType flag is set and keeps the
            // order given by AllTypeNodes.
            return plcModel.AllTypeNodes().Where(node => !node.ImplicitlyCreatedType);
        }

        internal IList<int> GetChildrenForExpansion(PlcModelTypeMemberNode node, Domain.PlcInformationModel.PlcInformationModel plcModel,
            InformationModel uaModel)
        {
            IList<int> children;

            // Method subnodes are not expanded at the top level as they do not behave as is expected for FBs
            // Instead the original class is reused
            if (IsMethodRelatedNode(uaModel, uaModel.NodeForId(node.TypeNodeId)))
            {
                // For a method or method-argument node, the member ids of the PLC type node that
                // the member points to are copied into a new list, so the caller can change the
                // list without touching the type node.
                var plcNodeType = plcModel.TypeNodeForId(node.PlcModelTypeId);
                children = new List<int>();
                children.AddRange(plcNodeType.MemberIds);
            }
            else
            {
                // Every other member gets the shared empty array, which is fixed-size, so callers
                // cannot add to it.
                children = Array.Empty<int>();
            }

            return children;
        }

        internal string IecTypeNameForUaType(Domain.PlcInformationModel.PlcInformationModel plcModel,
            InformationModel uaModel, PlcModelTypeMemberNode node)
        {
            // Uses the member's own PLC type id and dimensionality; the Ex variant lets callers
            // pass these separately from the type information.
            return IecTypeNameForUaTypeEx(plcModel, uaModel, node, node.PlcModelTypeId, node.Dimensionality);
        }
        
        internal string IecTypeNameForUaTypeEx(Domain.PlcInformationModel.PlcInformationModel plcModel,
            InformationModel uaModel, IPlcNodeTypeInformation baseType, int plcModelTypeId, OpcDimensionality dimensionality)
        {
            
            string iecTypeName;
            // KindOf picks one of three paths: Simple types get a language name, Method types get
            // a fixed label, and all other kinds get the name of the PLC type node for
            // plcModelTypeId.
            var kindOfType = IecTypeMappingService.Instance.KindOf(uaModel, baseType);
            if (kindOfType == KindOfIecType.Simple)
            {
                var languageModelTypeInfo = (ITypeInfo4) APEnvironment.LMServiceProvider.CreatorService.TypeInfo;

                // With class Any or None there is no built-in IEC name to ask for, so the UA type
                // node decides the text instead.
                if (baseType.IecTypeClass != TypeClass.Any &&
                    baseType.IecTypeClass != TypeClass.None)
                {
                    // Simple datatypes built into the IEC language
                    iecTypeName = languageModelTypeInfo.GetIecName(baseType.IecTypeClass);
                }
                else
                {
                    iecTypeName = ConvertSpecialNodeToIecTypeName(uaModel, baseType.TypeNodeId);
                }
            }
            else if (kindOfType == KindOfIecType.Method)
            {
                iecTypeName = Strings.OpcUaNodeTypeMethod;
            }
            else
            {
                iecTypeName = plcModel.TypeNodeForId(plcModelTypeId).Name;
            }

            // Applied on every path, so a method or unsupported label on an array member also gets
            // the ARRAY[] OF prefix.
            iecTypeName = DecorateAsIecType(iecTypeName, dimensionality);

            return iecTypeName;
        }

        /// <summary>
        /// Handles simple types without a built-in IEC class: stack data types show their browse
        /// name, method argument nodes map to a VAR section keyword, and anything else gets the
        /// unsupported label.
        /// </summary>
        private static string ConvertSpecialNodeToIecTypeName(InformationModel uaModel, ExpandedNodeId typeNodeId)
        {
            string iecTypeName;

            var uaType = uaModel.NodeForId(typeNodeId);
            if (NodeTypeService.Instance.NodeNeedsDatatypeFromIecUaStack(uaModel, uaType))
            {
                iecTypeName = uaType.BrowseName.Name;
            }
            else if (NodeTypeService.Instance.IsMethodArgument(uaModel, uaType))
            {
                // Only the exact browse name InputArguments gives VAR_INPUT; any other method
                // argument node, such as OutputArguments, falls to VAR_OUTPUT.
                if (uaType.BrowseName.Name == "InputArguments")
                {
                    iecTypeName = "VAR_INPUT";
                }
                else
                {
                    iecTypeName = "VAR_OUTPUT";
                }
            }
            else
            {
                iecTypeName = Strings.PlcModel_IecType_Unsupported;
            }

            return iecTypeName;
        }

        internal string OpcUaTypeTextForNode(InformationModel model, AddressSpaceNode node,
            OpcDimensionality dimensionality = null)
        {
            // Methods return the label before any type lookup, so the dimensionality is ignored
            // for them.
            if (node.NodeClass == NodeClass.Method)
            {
                return Strings.OpcUaNodeTypeMethod;
            }

            AddressSpaceNode type;
            if (node.NodeClass == NodeClass.Object)
            {
                type = (AddressSpaceNode) NodeTypeService.Instance.TypeDefinitionOfNode(model, node);
            }
            else if (node.NodeClass == NodeClass.Variable)
            {
                type = NodeTypeService.Instance.TypeOfNode(model, node);
            }
            else
            {
                // Nodes of other classes, such as type nodes, are shown by their own display name.
                type = node;
            }

            // When dimensionality is null, the null-conditional call yields null and string
            // concatenation treats it as empty, so only the display name is returned.
            var typeText = type.DisplayName + dimensionality?.GetArrayPostfix();
            return typeText;
        }

        internal static PlcInformationModelViewService Instance { get; } = new PlcInformationModelViewService();

        public string DecorateAsIecType(string baseTypeName, OpcDimensionality dimensionality)
        {
            // A null dimensionality counts as scalar. Example: baseTypeName Motor with a
            // non-scalar dimensionality gives ARRAY[] OF Motor, with no bounds written between the
            // brackets.
            if (dimensionality == null || dimensionality.IsScalar)
            {
                return baseTypeName;
            }

            return "ARRAY[] OF " + baseTypeName;
        }

        private static bool IsMethodRelatedNode(InformationModel infoModel, AddressSpaceNode uaNode)
        {
            if (uaNode.NodeClass == NodeClass.Method || NodeTypeService.Instance.IsMethodArgument(infoModel, uaNode))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Testautomation support class
    /// </summary>
    [TypeGuid("{B68CA83C-C803-467C-B8F7-51C850437956}")]
    public class TestAutomationSupportService : ITestAutomationSupportService
    {
        /// <summary>
        /// Adds a type node to the expanded plc information model of an info model object specified 
        /// </summary>
        public void AddTypeToPlcModelOfObject(IMetaObject infoModelObjMo, string typeNodeIdFormatted)
        {
            // The as-cast turns both a null meta object and an object of another type into null,
            // so both end in the same ArgumentException.
            var obj = infoModelObjMo?.Object as OpcUaDataModel.Infrastructure.OpcUaDataModelObject;

            if (obj == null)
            {
                throw new ArgumentException("MetaObject passed must be an IOpcUaDataModelObject", nameof(infoModelObjMo));
            }

            // Adding a type changes the PLC model held by the object, so the meta object must be
            // open for modification.
            if (!infoModelObjMo.IsToModify)
            {
                throw new ArgumentException("MetaObject passed must be modifyable", nameof(infoModelObjMo));
            }

            var plcInformationModel = obj.PlcInformationModel;
            var informationModel = InformationModelService.Instance.LoadForUri(plcInformationModel.InformationModelId) as InformationModel;

            // The id string is parsed into an ExpandedNodeId and looked up in the loaded model; an
            // unknown id raises an ArgumentException before the PLC model is touched.
            var addressSpaceNode = informationModel.NodeForId(ExpandedNodeId.Parse(typeNodeIdFormatted));
            if (addressSpaceNode == null)
            {
                throw new ArgumentException("No node for id found", nameof(typeNodeIdFormatted));
            }

            // Unlike the view service, no change tracker wraps this call, so no affected nodes are
            // collected.
            PlcInformationModelService.Instance.AddTypeNode(plcInformationModel, informationModel, addressSpaceNode);
        }

        /// <summary>
        /// Generates the IEC objects for an information model object
        /// </summary>
        public void GenerateIecDeclarations(IMetaObject infoModelObjMo)
        {
            // Only the object type is checked here. The meta object is passed on to the converter,
            // which uses it to find or create the project folder for the generated objects.
            var obj = infoModelObjMo?.Object as OpcUaDataModel.Infrastructure.OpcUaDataModelObject;

            if (obj == null)
            {
                throw new ArgumentException("MetaObject passed must be an IOpcUaDataModelObject", nameof(infoModelObjMo));
            }

            var plcInformationModel = obj.PlcInformationModel;
            var informationModel = InformationModelService.Instance.LoadForUri(plcInformationModel.InformationModelId) as InformationModel;

            Domain.IecObjectCreation.PlcModelToIecObjectConverter.CreateObjectDeclarationsInProject(informationModel,
                plcInformationModel, infoModelObjMo);
        }
    }
}
