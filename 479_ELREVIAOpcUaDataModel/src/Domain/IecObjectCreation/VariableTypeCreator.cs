/*
 * Turns a variable type request into IEC objects in the generated-objects folder. A scalar value
 * becomes a structure with a properties field and a value field marked as process value. An array
 * value becomes a generic function block whose ARRAY_LENGTH constant sizes the value array, with
 * GetValueAt, SetValueAt and a Length getter. The block comes with an interface named
 * IArrayOf<value type>With<property type> that carries the same members and that the block
 * declares it implements. The interface factories are created only on the first array request, and
 * the block itself is built through FunctionBlockCreator.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using System;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    internal class VariableTypeCreator
    {
        #region Fields
        private readonly IObjectFactory dutFactory;
        /// <summary>
        /// These four interface factories stay null until CreateFactoriesForArrayWithVariableType
        /// runs, so only array paths may use them.
        /// </summary>
        private IObjectFactory interfaceFactory;
        private IObjectFactory interfaceMethodFactory;
        private IObjectFactory interfacePropertyFactory;
        private IObjectFactory interfaceGetAccessorFactory;
        private bool _bInterfaceFactoriesCreated;

        private readonly FunctionBlockCreator _fbCreator;

        private readonly ProjectModifier _projectModifier;

        private readonly IecIdentifierCreator _iecNameCreator = new IecIdentifierCreator();
        #endregion

        #region Constructor
        internal VariableTypeCreator(FunctionBlockCreator fbCreator, ProjectModifier projectModifier)
        {
            _projectModifier = projectModifier;
            dutFactory = APEnvironment.CreateDUTObjectFactory();
            _fbCreator = fbCreator;
        }
        #endregion

        /// <summary>
        /// Array requests must create the interface factories before CreateForArrayValue, which
        /// uses them to build the interface.
        /// </summary>
        internal void CreateFrom(VariableTypeCreationRequest variableTypeRequest)
        {
            if (variableTypeRequest.ValueIsArray)
            {
                CreateFactoriesForArrayWithVariableType();
                CreateForArrayValue(variableTypeRequest);
                return;
            }
            CreateForScalarValue(variableTypeRequest);
        }

        #region Array Variable Types

        private void CreateForArrayValue(VariableTypeCreationRequest variableTypeRequest)
        {
            var (iecTypeName, stDecl) = TypeNodeToGenericArrayVariableTypeDeclaration(variableTypeRequest);

            // The block is added before its interface, although its declaration already names that
            // interface. A name clash on the block skips its methods, but the interface is still
            // attempted.
            IPSNode fbNode = _fbCreator.CreateFunctionBlock(iecTypeName, stDecl);
            if (fbNode != null)
                CreateMethods(fbNode, variableTypeRequest);

            CreateInterfaceForGenericType(variableTypeRequest);
        }

        private void CreateMethods(IPSNode fbNode, VariableTypeCreationRequest variableTypeRequest)
        {
            // Return values are ignored, so a clashing method name is only reported and the
            // remaining members are still added. The bodies read and write value[index] and return
            // ARRAY_LENGTH as Length.
            _fbCreator.AddIecMethodObjectToProject(fbNode, ValueGetterMethodName, ValueGetterMethodInterface(variableTypeRequest), ValueGetterMethodName + " := THIS^.value[index];\n");
            _fbCreator.AddIecMethodObjectToProject(fbNode, ValueSetterMethodName, ValueSetterMethodInterface(variableTypeRequest), "THIS^.value[index] := value;\n");
            _fbCreator.AddIecPropertyGetterObjectToProject(fbNode, ArrayLengthPropertyName, ArrayLengthPropertyInterface(), ArrayLengthPropertyName + " := ARRAY_LENGTH;\n");
        }

        /// <summary>
        /// Take ValueTypeName "REAL", PropertyTypeName "Props" and rank 1. The text is then the
        /// mapping attribute and "FUNCTION_BLOCK" with the escaped full name. A VAR_GENERIC
        /// CONSTANT section with "ARRAY_LENGTH : INT := 1;" follows, then "IMPLEMENTS
        /// IArrayOfREALWithProps" and a VAR section with "properties : Props;" and "value :
        /// ARRAY[0..(ARRAY_LENGTH-1)] OF REAL;".
        /// </summary>
        private (string, string) TypeNodeToGenericArrayVariableTypeDeclaration(VariableTypeCreationRequest variableTypeRequest)
        {
            string iecTypeName = _iecNameCreator.EscapedIdentifier(variableTypeRequest.FullTypeName);
            LStringBuilder sb = new LStringBuilder();
            sb.AppendLine("{attribute 'opcua.mapping.type.variable_with_ua_properties'}");
            sb.AppendLine("FUNCTION_BLOCK " + iecTypeName);
            sb.AppendLine("VAR_GENERIC CONSTANT");
            sb.AppendLine(DimensionalityToGenericsDeclaration(variableTypeRequest.ValueDimensionality));
            sb.AppendLine("END_VAR");
            sb.AppendLine("IMPLEMENTS " + InterfaceNameFor(variableTypeRequest));
            string arraySize = DimensionalityToArraySizeDeclaration(variableTypeRequest.ValueDimensionality);
            sb.AppendLine("VAR");
            sb.AppendLine($"\tproperties : {variableTypeRequest.PropertyTypeName};");
            sb.AppendLine($"\tvalue : ARRAY[{arraySize}] OF {variableTypeRequest.ValueTypeName};");
            sb.AppendLine("END_VAR");
            return (iecTypeName, sb.ToString());
        }

        private static string DimensionalityToGenericsDeclaration(OpcDimensionality valueDimensionality)
        {
            if (valueDimensionality.ValueRank == 1)
                return "\tARRAY_LENGTH : INT := 1;";
            return "\t{error '" + Strings.ValueRankMoreDimensions_GenericType_Decl + "'}";
        }

        /// <summary>
        /// With ARRAY_LENGTH at its default of 1, the bounds are 0..0, which is one element. For
        /// other ranks the bounds hold only a comment.
        /// </summary>
        private static string DimensionalityToArraySizeDeclaration(OpcDimensionality valueDimensionality)
        {
            if (valueDimensionality.ValueRank == 1)
                return "0..(ARRAY_LENGTH-1)";
            return "(* " + Strings.ValueRankMoreDimensions_GenericType_Dims + " *)";
        }

        private void CreateInterfaceForGenericType(VariableTypeCreationRequest variableTypeRequest)
        {
            IPSNode itfNode = CreateInterfaceObject(variableTypeRequest);
            if (itfNode != null)
                CreateInterfaceMethods(variableTypeRequest, itfNode);
        }

        /// <summary>
        /// The interface factory takes an empty first string and the "INTERFACE name" declaration;
        /// the object goes to the root folder under the interface name.
        /// </summary>
        private IPSNode CreateInterfaceObject(VariableTypeCreationRequest variableTypeRequest)
        {
            string interfaceName = InterfaceNameFor(variableTypeRequest);
            string interfaceDecl = "INTERFACE " + interfaceName;
            string[] textArray = new string[] { string.Empty, interfaceDecl };
            IObject itfObj = interfaceFactory.Create(textArray);
            return _projectModifier.AddIecObjectToRoot(itfObj, interfaceName);
        }

        private void CreateInterfaceMethods(VariableTypeCreationRequest variableTypeRequest, IPSNode itfNode)
        {
            CreateValueGetterAndSetterInterfaceMethods(variableTypeRequest, itfNode);
            CreateArrayLengthInterfaceProperty(itfNode);
        }

        /// <summary>
        /// The interface methods share their declaration texts with the block's methods, so their
        /// signatures match what the block implements.
        /// </summary>
        private void CreateValueGetterAndSetterInterfaceMethods(VariableTypeCreationRequest variableTypeRequest, IPSNode itfNode)
        {
            string[] getterText = new string[] { string.Empty, ValueGetterMethodInterface(variableTypeRequest) };
            IObject getterObj = interfaceMethodFactory.Create(getterText);
            _projectModifier.AddIecObjectTo(itfNode, getterObj, ValueGetterMethodName);

            string[] setterText = new string[] { string.Empty, ValueSetterMethodInterface(variableTypeRequest) };
            IObject setterObj = interfaceMethodFactory.Create(setterText);
            _projectModifier.AddIecObjectTo(itfNode, setterObj, ValueSetterMethodName);
        }

        /// <summary>
        /// The Get accessor is added under the property node with empty texts; the property's type
        /// comes from "PROPERTY Length : INT".
        /// </summary>
        private void CreateArrayLengthInterfaceProperty(IPSNode itfNode)
        {
            string[] propertyText = new string[] { string.Empty, ArrayLengthPropertyInterface() };
            IObject propertyObj = interfacePropertyFactory.Create(propertyText);
            IPSNode propertyNode = _projectModifier.AddIecObjectTo(itfNode, propertyObj, ArrayLengthPropertyName);

            string[] accessorText = new string[] { string.Empty, string.Empty };
            IObject accessorObj = interfaceGetAccessorFactory.Create(accessorText);
            _projectModifier.AddIecObjectTo(propertyNode, accessorObj, "Get");
        }

        private string ValueSetterMethodName => "SetValueAt";

        private string ValueGetterMethodName => "GetValueAt";

        private string ArrayLengthPropertyName => "Length";

        /// <summary>
        /// For "REAL", the text is "METHOD SetValueAt", then a VAR_INPUT section with "index :
        /// INT;" and "value : REAL;". Lines end in CR LF.
        /// </summary>
        private string ValueSetterMethodInterface(VariableTypeCreationRequest variableTypeRequest)
        {
            return "METHOD " + ValueSetterMethodName + "\r\nVAR_INPUT\r\n\tindex : INT;\r\n\tvalue : " + variableTypeRequest.ValueTypeName + ";\r\nEND_VAR\r\n";
        }

        /// <summary>
        /// Same layout as the setter, but with return type ValueTypeName and only the index input.
        /// </summary>
        private string ValueGetterMethodInterface(VariableTypeCreationRequest variableTypeRequest)
        {
            return "METHOD " + ValueGetterMethodName + " : " + variableTypeRequest.ValueTypeName + "\r\nVAR_INPUT\r\n\tindex : INT;\r\nEND_VAR\r\n";
        }

        private string ArrayLengthPropertyInterface()
        {
            return "PROPERTY " + ArrayLengthPropertyName + " : INT";
        }

        /// <summary>
        /// Scalar requests get an empty string; only the array path calls this.
        /// </summary>
        private string InterfaceNameFor(VariableTypeCreationRequest variableTypeRequest)
        {
            if (variableTypeRequest.ValueIsArray)
                return "IArrayOf" + variableTypeRequest.ValueTypeName + "With" + variableTypeRequest.PropertyTypeName;
            return string.Empty;
        }

        /// <summary>
        /// The flag keeps the factories from being created again for later array requests on the
        /// same instance.
        /// </summary>
        private void CreateFactoriesForArrayWithVariableType()
        {
            if (_bInterfaceFactoriesCreated)
                return;

            interfaceFactory = APEnvironment.CreateInterfaceObjectFactory();
            interfaceMethodFactory = APEnvironment.CreateInterfaceMethodObjectFactory();
            interfacePropertyFactory = APEnvironment.CreateInterfacePropertyObjectFactory();
            interfaceGetAccessorFactory = APEnvironment.CreateInterfaceGetAccessorFactory();
            _bInterfaceFactoriesCreated = true;
        }
        #endregion


        #region Scalar Variable Types

        private void CreateForScalarValue(VariableTypeCreationRequest variableTypeRequest)
        {
            var (iecTypeName, stDecl) = TypeNodeToScalarVariableTypeDeclaration(variableTypeRequest);

            // The DUT factory takes an empty guid and the declaration text. The node returned by
            // the project is not used, so a clash is only reported.
            var textArray0 = new string[2];
            textArray0[0] = Guid.Empty.ToString();
            textArray0[1] = stDecl;
            IDUTObject typeObj = (IDUTObject)dutFactory.Create(textArray0);

            _projectModifier.AddIecObjectToRoot(typeObj, iecTypeName);
        }

        /// <summary>
        /// With the same names as above, the text is the mapping attribute, "TYPE" with the escaped
        /// full name and ": STRUCT", and an empty line. Then come "properties : Props;", the
        /// ProcessValue attribute and "value : REAL;", followed by END_STRUCT and END_TYPE.
        /// </summary>
        internal (string, string) TypeNodeToScalarVariableTypeDeclaration(VariableTypeCreationRequest variableTypeRequest)
        {
            string iecTypeName = _iecNameCreator.EscapedIdentifier(variableTypeRequest.FullTypeName);
            LStringBuilder sb = new LStringBuilder();
            sb.AppendLine("{attribute 'opcua.mapping.type.variable_with_ua_properties'}");
            sb.AppendLine("TYPE " + iecTypeName + " : STRUCT");
            sb.AppendLine();
            sb.AppendLine($"\tproperties : {variableTypeRequest.PropertyTypeName};");
            sb.AppendLine("\t{attribute 'ProcessValue'}");
            sb.AppendLine($"\tvalue : {variableTypeRequest.ValueTypeName};");
            sb.AppendLine("END_STRUCT\nEND_TYPE");
            return (iecTypeName, sb.ToString());
        }
        #endregion
    }
}
