/*
 * Generates IEC function blocks and their methods from PLC model type nodes and adds them to the
 * project. CreateFrom first builds the ST declaration text for the block: mapping attributes, a
 * FUNCTION_BLOCK header and one VAR section filled from the type's members. It then creates a POU
 * object from that text and hands it to ProjectModifier, which places it in the generated-objects
 * folder. Each enabled member of node class Method becomes a child method object with an empty
 * body and system calls enabled in its build property; its VAR_INPUT and VAR_OUTPUT sections come
 * from its argument members. VariableTypeCreator reuses the block, method and property-getter
 * creation for its array types.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure.Messages;
using Opc.Ua;
using System;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    class FunctionBlockCreator
    {
        /// <summary>
        /// Identifier placed, as a string, into the creation strings of every POU, method and
        /// getter accessor object built here.
        /// </summary>
        static readonly Guid STImplementationObjectFactory = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

        /// <summary>
        /// Level value passed as the last creation string of each function block; it is text
        /// because the factories take only string arrays.
        /// </summary>
        const string POULevel_Standard = "4";

        readonly IecTypeDeclarationCreator _iecTypeDeclarationCreator;
        readonly ProjectModifier _projectModifier;
        /// <summary>
        /// The four object factories are created once in the constructor and reused for every
        /// object this instance builds.
        /// </summary>
        readonly IObjectFactory PouObjectFactory;
        readonly IObjectFactory MethodObjectFactory;
        readonly IObjectFactory PropertyObjectFactory;
        readonly IObjectFactory PropertyGetAccessorObjectFactory;
        readonly IecIdentifierCreator _iecNameCreator = new IecIdentifierCreator();

        InformationModel UaModel { get; }
        PlcInformationModel.PlcInformationModel PlcModel { get; }

        /// <summary>
        /// The UA model supplies browse names of argument members, and the PLC model resolves
        /// member and type ids. The ProjectModifier must already have its root folder set, since
        /// CreateFunctionBlock adds to it.
        /// </summary>
        internal FunctionBlockCreator(InformationModel uaModel, PlcInformationModel.PlcInformationModel plcModel, IecTypeDeclarationCreator iecTypeDeclarationCreator, ProjectModifier projectModifier)
        {
            UaModel = uaModel;
            PlcModel = plcModel;
            _iecTypeDeclarationCreator = iecTypeDeclarationCreator;
            _projectModifier = projectModifier;
            PouObjectFactory = APEnvironment.CreatePOUObjectFactory();
            MethodObjectFactory = APEnvironment.CreateMethodObjectFactory();
            PropertyObjectFactory = APEnvironment.CreatePropertyObjectFactory();
            PropertyGetAccessorObjectFactory = APEnvironment.CreateGetAccessorFactory();
        }

        internal void CreateFrom(PlcModelTypeNode fb)
        {
            var (functionBlockName, stDecl) = TypeNodeToFunctionBlockDeclaration(fb);

            // A null node means the name was already taken; ProjectModifier has then stored a
            // message, and no methods are created for the block.
            IPSNode fbNode = CreateFunctionBlock(functionBlockName, stDecl);
            if (fbNode == null)
                return;

            CreateMethodsForFunctionBlock(fb, fbNode);
        }

        /// <summary>
        /// Returns the escaped block name and the declaration. For a node whose escaped name is
        /// Pump, the text is the mapping attributes, then "FUNCTION_BLOCK Pump", "VAR", one line
        /// per member declaration and "END_VAR".
        /// </summary>
        internal (string, string) TypeNodeToFunctionBlockDeclaration(PlcModelTypeNode node)
        {
            string functionBlockName = _iecNameCreator.EscapedIdentifier(node.Name);
            LStringBuilder sb = new LStringBuilder();

            //Attributes
            _iecTypeDeclarationCreator.AttributesForUaTypeMapping(node, sb);

            sb.AppendLine("FUNCTION_BLOCK " + functionBlockName);
            sb.AppendLine("VAR");

            _iecTypeDeclarationCreator.CreateVarDeclarationList(node).AppendTo(sb);

            sb.AppendLine("END_VAR");

            return (functionBlockName, sb.ToString());
        }

        internal IPSNode CreateFunctionBlock(string iecTypeName, string stDecl)
        {
            // Creation strings for the POU factory: index 0 an empty guid, 1 the implementation
            // identifier, 3 the declaration text, 4 the level.
            var si = new string[5];
            si[0] = Guid.Empty.ToString();
            si[1] = STImplementationObjectFactory.ToString();
            si[3] = stDecl;
            si[4] = POULevel_Standard;
            IPOUObject typeObj = (IPOUObject)PouObjectFactory.Create(si);
            // Adds to the generated-objects folder and returns null when the name is already used
            // there.
            return _projectModifier.AddIecObjectToRoot(typeObj, iecTypeName);
        }

        internal void CreateMethodsForFunctionBlock(PlcModelTypeNode fb, IPSNode fbIPSNode)
        {
            // Resolves each member id of the block and keeps only enabled members of node class
            // Method. The query is lazy, so the lookups run as the loop iterates.
            var fbMemberMethods = fb.MemberIds
                .Select((id) => PlcModel.MemberNodeForId(id))
                .Where((member) => member.NodeClass == NodeClass.Method)
                .Where((member) => member.IsEnabled);

            foreach (PlcModelTypeMemberNode method in fbMemberMethods)
            {
                // The member's own type node holds the method's name, attributes and argument
                // members.
                PlcModelTypeNode methodTypeNode = PlcModel.TypeNodeForId(method.PlcModelTypeId);

                var (iecMethodName, iecMethodDecl) = TypeNodeToMethodDeclaration(methodTypeNode);
                // The method body is left empty, so only the interface is generated. If the method
                // name clashes, newMethodNode is null and no build property is set for it.
                IPSNode newMethodNode = AddIecMethodObjectToProject(fbIPSNode, iecMethodName, iecMethodDecl, "");
                if (newMethodNode != null)
                    SetEnableSystemCallProperty(newMethodNode.ProjectHandle, newMethodNode.ObjectGuid);
            }
        }

        /// <summary>
        /// For a method whose members are InputArguments and OutputArguments, the text is the
        /// attributes, "METHOD Start", "VAR_INPUT", the inputs, "END_VAR", "VAR_OUTPUT", the
        /// outputs and "END_VAR". No return type is written.
        /// </summary>
        internal (string, string) TypeNodeToMethodDeclaration(PlcModelTypeNode method)
        {
            string iecMethodName = _iecNameCreator.EscapedIdentifier(method.Name);
            LStringBuilder sb = new LStringBuilder();

            //Attributes
            _iecTypeDeclarationCreator.AttributesForUaTypeMapping(method, sb);

            sb.AppendLine("METHOD " + iecMethodName);
            foreach (var varNodeId in method.MemberIds)
            {
                PlcModelTypeMemberNode varPlcModelTypeMemberNode = PlcModel.MemberNodeForId(varNodeId);
                // The section kind comes from the browse name of the member's UA type node, not
                // from the PLC model.
                AddressSpaceNode asn = UaModel.NodeForId(varPlcModelTypeMemberNode.TypeNodeId);

                if (asn.BrowseName.Name == "InputArguments")
                    sb.AppendLine("VAR_INPUT");
                else if (asn.BrowseName.Name == "OutputArguments")
                    sb.AppendLine("VAR_OUTPUT");
                else
                    continue;

                // The argument variables are the members of the argument member's PLC type, not of
                // the method itself.
                _iecTypeDeclarationCreator.CreateVarDeclarationList(PlcModel.TypeNodeForId(varPlcModelTypeMemberNode.PlcModelTypeId)).AppendTo(sb);

                sb.AppendLine("END_VAR");
            }
            return (iecMethodName, sb.ToString());
        }

        /// <summary>
        /// Opens the object for modification and reuses its build property, or adds a new one when
        /// none exists. It then sets EnableSystemCall and passes the object to SetObject.
        /// </summary>
        static void SetEnableSystemCallProperty(Int32 nProjectHandle, Guid newObjGuid)
        {
            IMetaObject metaTypeObj2 = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, newObjGuid);

            IBuildProperty2 buildProperty = metaTypeObj2.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty2;

            if (buildProperty == null)
            {
                buildProperty = APEnvironment.CreateBuildProperty();
                metaTypeObj2.AddProperty(buildProperty);
            }
            buildProperty.EnableSystemCall = true;

            APEnvironment.ObjectMgr.SetObject(metaTypeObj2, true, null);
        }


        /// <summary>
        /// Adds an IEC-MethodObject to the current project below the node <code>parent</code>
        /// </summary>
        /// <param name="parent">The node where to add the IEC-POU-object</param>
        /// <param name="name">The IEC-name of the IEC-POU-object</param>
        /// <param name="interfaceText">The interface text of the IEC-POU-object</param>
        /// <param name="bodyText">The body text of the IEC-POU-object</param>
        /// <returns>
        /// The created node
        /// </returns>
        internal IPSNode AddIecMethodObjectToProject(IPSNode parent, string name, string interfaceText, string bodyText)
        {
            // The method factory takes a different layout from the POU factory: index 0 an empty
            // guid, 1 the interface text, 2 the implementation identifier.
            var si = new string[3];
            si[0] = Guid.Empty.ToString();
            si[1] = interfaceText;
            si[2] = STImplementationObjectFactory.ToString();
            IPOUMethodObject typeObj = (IPOUMethodObject)MethodObjectFactory.Create(si);

            // The body is inserted at offset 0 of the implementation's ST text before the object
            // is added to the project. An empty bodyText inserts nothing.
            var outEditor = ((ISTImplementationObject)typeObj.Implementation).TextDocument;
            outEditor.Insert(0, bodyText);

            return _projectModifier.AddIecObjectTo(parent, typeObj, name);
        }

        /// <summary>
        /// Creates a property under parent from interfaceText, then a Get accessor under that
        /// property holding bodyText with an empty VAR block. It returns the accessor's node, not
        /// the property's.
        /// </summary>
        internal IPSNode AddIecPropertyGetterObjectToProject(IPSNode parent, string name, string interfaceText, string bodyText)
        {
            var si = new string[3];
            si[0] = Guid.Empty.ToString();
            si[1] = interfaceText;
            si[2] = false.ToString();
            IPropertyObject typeObj = (IPropertyObject)PropertyObjectFactory.Create(si);
            IPSNode propertyNode = _projectModifier.AddIecObjectTo(parent, typeObj, name);

            si = new string[3];
            si[0] = Guid.Empty.ToString();
            si[1] = "VAR\nEND_VAR";
            si[2] = STImplementationObjectFactory.ToString();
            IPropertyAccessorObject propertyAccessorObject = (IPropertyAccessorObject)PropertyGetAccessorObjectFactory.Create(si);

            var outEditor = ((ISTImplementationObject)propertyAccessorObject.Implementation).TextDocument;
            outEditor.Insert(0, bodyText);

            return _projectModifier.AddIecObjectTo(propertyNode, propertyAccessorObject, "Get");
        }
    }
}
