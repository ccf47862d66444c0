// Stand-in for the OPC UA .NET stack (assembly Opc.Ua.Core): the well-known node ids of the UA
// namespace that the parts name, with their numbers from the OPC UA specification.
namespace Opc.Ua
{
    /// <summary>
    /// Unlike the public class, which declares an id for every standard reference type, this stub
    /// declares only the twenty listed here, so code that names any other reference type id will
    /// not compile against it.
    /// </summary>
    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(31u);
        public static readonly NodeId NonHierarchicalReferences = new NodeId(32u);
        public static readonly NodeId HierarchicalReferences = new NodeId(33u);
        public static readonly NodeId HasChild = new NodeId(34u);
        public static readonly NodeId Organizes = new NodeId(35u);
        public static readonly NodeId HasEventSource = new NodeId(36u);
        public static readonly NodeId HasModellingRule = new NodeId(37u);
        public static readonly NodeId HasEncoding = new NodeId(38u);
        public static readonly NodeId HasDescription = new NodeId(39u);
        public static readonly NodeId HasTypeDefinition = new NodeId(40u);
        public static readonly NodeId GeneratesEvent = new NodeId(41u);
        public static readonly NodeId Aggregates = new NodeId(44u);
        public static readonly NodeId HasSubtype = new NodeId(45u);
        public static readonly NodeId HasProperty = new NodeId(46u);
        public static readonly NodeId HasComponent = new NodeId(47u);
        public static readonly NodeId HasNotifier = new NodeId(48u);
        public static readonly NodeId FromState = new NodeId(51u);
        public static readonly NodeId ToState = new NodeId(52u);
        public static readonly NodeId HasSubStateMachine = new NodeId(117u);
        public static readonly NodeId HasInterface = new NodeId(17603u);
    }

    /// <summary>
    /// The public class holds ids for every standard data type; this stub keeps only these
    /// thirty-eight, and a data type id that is absent here is simply not available rather than
    /// resolved at run time.
    /// </summary>
    public static class DataTypeIds
    {
        public static readonly NodeId Boolean = new NodeId(1u);
        public static readonly NodeId SByte = new NodeId(2u);
        public static readonly NodeId Byte = new NodeId(3u);
        public static readonly NodeId Int16 = new NodeId(4u);
        public static readonly NodeId UInt16 = new NodeId(5u);
        public static readonly NodeId Int32 = new NodeId(6u);
        public static readonly NodeId UInt32 = new NodeId(7u);
        public static readonly NodeId Int64 = new NodeId(8u);
        public static readonly NodeId UInt64 = new NodeId(9u);
        public static readonly NodeId Float = new NodeId(10u);
        public static readonly NodeId Double = new NodeId(11u);
        public static readonly NodeId String = new NodeId(12u);
        public static readonly NodeId DateTime = new NodeId(13u);
        public static readonly NodeId Guid = new NodeId(14u);
        public static readonly NodeId ByteString = new NodeId(15u);
        public static readonly NodeId XmlElement = new NodeId(16u);
        public static readonly NodeId NodeId = new NodeId(17u);
        public static readonly NodeId ExpandedNodeId = new NodeId(18u);
        public static readonly NodeId StatusCode = new NodeId(19u);
        public static readonly NodeId QualifiedName = new NodeId(20u);
        public static readonly NodeId LocalizedText = new NodeId(21u);
        public static readonly NodeId Structure = new NodeId(22u);
        public static readonly NodeId DataValue = new NodeId(23u);
        public static readonly NodeId BaseDataType = new NodeId(24u);
        public static readonly NodeId DiagnosticInfo = new NodeId(25u);
        public static readonly NodeId Number = new NodeId(26u);
        public static readonly NodeId Integer = new NodeId(27u);
        public static readonly NodeId UInteger = new NodeId(28u);
        public static readonly NodeId Enumeration = new NodeId(29u);
        public static readonly NodeId Duration = new NodeId(290u);
        public static readonly NodeId UtcTime = new NodeId(294u);
        public static readonly NodeId Argument = new NodeId(296u);
        public static readonly NodeId EnumValueType = new NodeId(7594u);
        public static readonly NodeId Union = new NodeId(12756u);
        public static readonly NodeId StructureField = new NodeId(101u);
        public static readonly NodeId StructureDefinition = new NodeId(99u);
        public static readonly NodeId EnumDefinition = new NodeId(100u);
        public static readonly NodeId EnumField = new NodeId(102u);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId BaseObjectType = new NodeId(58u);
        public static readonly NodeId FolderType = new NodeId(61u);
        public static readonly NodeId DataTypeEncodingType = new NodeId(76u);
        public static readonly NodeId ModellingRuleType = new NodeId(77u);
        public static readonly NodeId BaseEventType = new NodeId(2041u);
        public static readonly NodeId StateType = new NodeId(2307u);
        public static readonly NodeId InitialStateType = new NodeId(2309u);
        public static readonly NodeId TransitionType = new NodeId(2310u);
        public static readonly NodeId FiniteStateMachineType = new NodeId(2771u);
        public static readonly NodeId ConditionType = new NodeId(2782u);
        public static readonly NodeId BaseConditionClassType = new NodeId(11163u);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId BaseVariableType = new NodeId(62u);
        public static readonly NodeId BaseDataVariableType = new NodeId(63u);
        public static readonly NodeId PropertyType = new NodeId(68u);
    }

    /// <summary>
    /// The public class declares thousands of standard object ids; this stub keeps only these
    /// sixteen, which cover modelling rules, the root, objects, types and server folders, and a few
    /// default encodings.
    /// </summary>
    public static class ObjectIds
    {
        public static readonly NodeId ModellingRule_Mandatory = new NodeId(78u);
        public static readonly NodeId ModellingRule_Optional = new NodeId(80u);
        public static readonly NodeId RootFolder = new NodeId(84u);
        public static readonly NodeId ObjectsFolder = new NodeId(85u);
        public static readonly NodeId TypesFolder = new NodeId(86u);
        public static readonly NodeId OPCBinarySchema_TypeSystem = new NodeId(93u);
        public static readonly NodeId Server = new NodeId(2253u);
        public static readonly NodeId ModellingRule_OptionalPlaceholder = new NodeId(11508u);
        public static readonly NodeId ModellingRule_MandatoryPlaceholder = new NodeId(11510u);
        public static readonly NodeId Argument_Encoding_DefaultXml = new NodeId(297u);
        public static readonly NodeId Argument_Encoding_DefaultBinary = new NodeId(298u);
        public static readonly NodeId EnumValueType_Encoding_DefaultBinary = new NodeId(8251u);
        public static readonly NodeId StructureDefinition_Encoding_DefaultBinary = new NodeId(122u);
        public static readonly NodeId EnumDefinition_Encoding_DefaultBinary = new NodeId(123u);
        public static readonly NodeId StructureField_Encoding_DefaultBinary = new NodeId(14844u);
        public static readonly NodeId EnumField_Encoding_DefaultBinary = new NodeId(14845u);
    }
}
