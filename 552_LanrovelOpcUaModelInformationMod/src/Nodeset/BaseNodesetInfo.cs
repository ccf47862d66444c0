/*
 * Holds fixed facts about the base nodeset: its namespace index, URI, schema URI and version, plus
 * nested static classes that group well-known NodeId constants by category. All values are static
 * readonly and are built once, when each class is first used. NamespaceTable maps index 0 to
 * NamespaceUri and back, so NamespaceIndex and NamespaceUri must describe the same namespace.
 * ReferenceTypes also offers a ready-made set of hierarchical reference ids and a reflection-based
 * reverse lookup from an id to its field name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    /// <summary>
    /// Information about predefined elements in the base nodeset.
    /// </summary>
    public static class BaseNodesetInfo
    {
        /// <summary>
        /// The namespace index used by the base node set.
        /// </summary>
        public static readonly int NamespaceIndex = 0;

        /// <summary>
        /// The version of the base nodeset (optional).
        /// </summary>
        public static readonly Version CurrentVersion = new Version(1, 4, 7);

        /// <summary>
        /// The publication date of the base nodeset (optional).
        /// </summary>
        public static readonly DateTime CurrentPublicationDate = new DateTime(2020, 7, 15);

        /// <summary>
        /// The namespace URI used by the base node set.
        /// </summary>
        public static readonly string NamespaceUri = "http://opcfoundation.org/UA/";

        /// <summary>
        /// The schema URI for UANodeSet schema.
        /// </summary>
        public static readonly string SchemaUri = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";

        /// <summary>
        /// Stable identifiers for base folders.
        /// </summary>
        public static class Folders
        {
            /// <summary>
            /// Each constant comes from the one-argument NodeId constructor taking a uint. Readonly
            /// only stops the field from being reassigned. NodeId.NamespaceIndex is settable, as
            /// NamespaceMapping shows, so a caller that changes one of these shared instances
            /// changes it for every user.
            /// </summary>
            public static readonly NodeId DataTypes = new NodeId(90u);
            public static readonly NodeId Objects = new NodeId(85u);
            public static readonly NodeId ObjectTypes = new NodeId(88u);
            public static readonly NodeId ReferenceTypes = new NodeId(91u);
            /// <summary>
            /// The ids in this class are not in numeric order, and nothing in the code checks them.
            /// Changing a number silently changes which node the name stands for.
            /// </summary>
            public static readonly NodeId Root = new NodeId(84u);
            public static readonly NodeId Types = new NodeId(86u);
            public static readonly NodeId VariableTypes = new NodeId(89u);
            public static readonly NodeId Views = new NodeId(87u);
        }

        /// <summary>
        /// Stable identifiers for modelling rules.
        /// </summary>
        public static class ModellingRule
        {         
            /// <summary>
            /// Only three modelling rules have constants here. Any other rule id found in a nodeset
            /// will not equal any of these fields.
            /// </summary>
            public static readonly NodeId Mandatory = new NodeId(78u);
            public static readonly NodeId Optional = new NodeId(80u);
            public static readonly NodeId ExposesItsArray = new NodeId(83u);
        }

        /// <summary>
        /// Stable identifiers for server objects.
        /// </summary>
        public static class ServerObjects
        {
            /// <summary>
            /// Server is the only server object with a named id in this class.
            /// </summary>
            public static readonly NodeId Server = new NodeId(2253u);
        }

        /// <summary>
        /// Stable identifiers for reference types.
        /// </summary>
        public static class ReferenceTypes
        {
            /// <summary>Returns the list of all the hierarchical references</summary>
            public static HashSet<NodeId> HierarchicalReferenceList {
                // The getter builds a new HashSet on every access, so callers may add to or remove
                // from the result without affecting later calls. Each access also allocates, so
                // callers in a loop should read it once. Membership tests rely on NodeId's Equals
                // and GetHashCode. Only HierarchicalReferences goes into the set; References and
                // NonHierarchicalReferences are left out.
                get => new HashSet<NodeId> {
                    ReferenceTypes.HierarchicalReferences,
                    ReferenceTypes.HasChild,
                    ReferenceTypes.Aggregates,
                    ReferenceTypes.HasProperty,
                    ReferenceTypes.HasComponent,
                    ReferenceTypes.HasOrderedComponent,
                    ReferenceTypes.HasArgumentDescription,
                    ReferenceTypes.HasOptionalInputArgumentDescription,
                    ReferenceTypes.HasGuard,
                    ReferenceTypes.HasAddIn,
                    ReferenceTypes.HasAlarmSuppressionGroup,
                    ReferenceTypes.HasPubSubConnection,
                    ReferenceTypes.HasDataSetWriter,
                    ReferenceTypes.HasWriterGroup,
                    ReferenceTypes.HasDataSetReader,
                    ReferenceTypes.HasReaderGroup,
                    ReferenceTypes.HasHistoricalConfiguration,
                    ReferenceTypes.HasSubtype,
                    ReferenceTypes.Organizes,
                    ReferenceTypes.AlarmGroupMember,
                    ReferenceTypes.HasEventSource,
                    ReferenceTypes.HasNotifier,
                    ReferenceTypes.DataSetToWriter,
                };
            }

            /// <summary>
            /// Scans every public static field of ReferenceTypes by reflection and returns the name
            /// of the first one whose value matches under NodeId's == operator, or null if none
            /// matches. HierarchicalReferenceList is a property, so GetFields skips it. Every
            /// public static field must hold a NodeId, because a field of another type would make
            /// the cast throw InvalidCastException. When two fields share an id, the name returned
            /// is whichever field reflection yields first.
            /// </summary>
            public static string GetName(NodeId nodeId) => typeof(BaseNodesetInfo.ReferenceTypes).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (NodeId)f.GetValue(null) == nodeId)?.Name;

            /// <summary>
            /// Fields are listed alphabetically, not by id. Lookups by name are unaffected by this
            /// order; only GetName's choice between fields with equal ids can depend on it.
            /// </summary>
            public static readonly NodeId Aggregates = new NodeId(44u);
            public static readonly NodeId AlarmGroupMember = new NodeId(16362u);
            public static readonly NodeId AlwaysGeneratesEvent = new NodeId(3065u);
            public static readonly NodeId AliasFor = new NodeId(23469u);
            public static readonly NodeId DataSetToWriter = new NodeId(14936u);
            /// <summary>
            /// DescribesArgument has the same id, 129, as HasArgumentDescription. If NodeId
            /// compares by value, that id also counts as hierarchical through
            /// HierarchicalReferenceList.
            /// </summary>
            public static readonly NodeId DescribesArgument = new NodeId(129u);
            public static readonly NodeId DescribesInputArgument = new NodeId(130u);
            /// <summary>
            /// DescribesOptionalInputArgument has the same id, 131, as
            /// HasOptionalInputArgumentDescription. GetName(131) can therefore return either name.
            /// </summary>
            public static readonly NodeId DescribesOptionalInputArgument = new NodeId(131u);
            public static readonly NodeId DescribesOutputArgument = new NodeId(132u);
            public static readonly NodeId FromState = new NodeId(51u);
            public static readonly NodeId GeneratesEvent = new NodeId(41u);
            public static readonly NodeId HasAddIn = new NodeId(17604u);
            public static readonly NodeId HasAlarmSuppressionGroup = new NodeId(16361u);
            /// <summary>
            /// This duplicates DescribesArgument's value. Of the two, only this name appears in
            /// HierarchicalReferenceList.
            /// </summary>
            public static readonly NodeId HasArgumentDescription = new NodeId(129u);
            public static readonly NodeId HasCause = new NodeId(53u);
            public static readonly NodeId HasChild = new NodeId(34u);
            public static readonly NodeId HasComponent = new NodeId(47u);
            public static readonly NodeId HasCondition = new NodeId(9006u);
            public static readonly NodeId HasDataSetReader = new NodeId(15297u);
            public static readonly NodeId HasDataSetWriter = new NodeId(15296u);
            public static readonly NodeId HasDescription = new NodeId(39u);
            public static readonly NodeId HasDictionaryEntry = new NodeId(17597u);
            public static readonly NodeId HasEffect = new NodeId(54u);
            public static readonly NodeId HasEffectDisable = new NodeId(17276u);
            public static readonly NodeId HasEffectEnable = new NodeId(17983u);
            public static readonly NodeId HasEffectSuppressed = new NodeId(17984u);
            public static readonly NodeId HasEffectUnsuppressed = new NodeId(17985u);
            public static readonly NodeId HasEncoding = new NodeId(38u);
            public static readonly NodeId HasEventSource = new NodeId(36u);
            public static readonly NodeId HasFalseSubState = new NodeId(9005u);
            public static readonly NodeId HasGuard = new NodeId(15112u);
            public static readonly NodeId HasHistoricalConfiguration = new NodeId(56u);
            public static readonly NodeId HasInterface = new NodeId(17603u);
            public static readonly NodeId HasModellingRule = new NodeId(37u);
            public static readonly NodeId HasNotifier = new NodeId(48u);
            /// <summary>
            /// This duplicates DescribesOptionalInputArgument's value. Of the two, only this name
            /// appears in HierarchicalReferenceList.
            /// </summary>
            public static readonly NodeId HasOptionalInputArgumentDescription = new NodeId(131u);
            public static readonly NodeId HasOrderedComponent = new NodeId(49u);
            public static readonly NodeId HasProperty = new NodeId(46u);
            public static readonly NodeId HasPubSubConnection = new NodeId(14476u);
            public static readonly NodeId HasReaderGroup = new NodeId(18805u);
            public static readonly NodeId HasSubStateMachine = new NodeId(117u);
            public static readonly NodeId HasSubtype = new NodeId(45u);
            public static readonly NodeId HasTrueSubState = new NodeId(9004u);
            public static readonly NodeId HasTypeDefinition = new NodeId(40u);
            public static readonly NodeId HasWriterGroup = new NodeId(18804u);
            /// <summary>
            /// Listed in HierarchicalReferenceList together with its subtypes. A test against that
            /// set therefore matches both this generic id and the specific ones.
            /// </summary>
            public static readonly NodeId HierarchicalReferences = new NodeId(33u);
            public static readonly NodeId NonHierarchicalReferences = new NodeId(32u);
            public static readonly NodeId Organizes = new NodeId(35u);
            public static readonly NodeId References = new NodeId(31u);
            public static readonly NodeId ToState = new NodeId(52u);
        }

        /// <summary>
        /// Stable identifiers for base data types.
        /// </summary>
        public static class BaseDataTypes
        {
            /// <summary>
            /// Several field names, such as Boolean, String, DateTime and Guid, match System type
            /// names. Inside BaseDataTypes those names resolve to these NodeId fields, so code
            /// added in this class must write System.String and the like to reach the types.
            /// </summary>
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
            /// <summary>
            /// DateTime and String, and likewise ByteString and Guid, are declared out of numeric
            /// order. Only names are used to reach them, so the order has no effect.
            /// </summary>
            public static readonly NodeId DateTime = new NodeId(13u);
            public static readonly NodeId String = new NodeId(12u);
            public static readonly NodeId ByteString = new NodeId(15u);
            public static readonly NodeId Guid = new NodeId(14u);
            public static readonly NodeId XmlElement = new NodeId(16u);
            public static readonly NodeId LocalizedText = new NodeId(21u);
            public static readonly NodeId Structure = new NodeId(22u);
            public static readonly NodeId Number = new NodeId(26u);
            public static readonly NodeId Integer = new NodeId(27u);
            public static readonly NodeId UInteger = new NodeId(28u);
            public static readonly NodeId Enumeration = new NodeId(29u);
            /// <summary>
            /// Ids 17 to 20 and 23 to 25 fall inside the listed range but have no constant here.
            /// Code needing those types must build its own NodeId.
            /// </summary>
            public static readonly NodeId LocalId = new NodeId(295u);
            public static readonly NodeId Duration = new NodeId(290u);
        }

        /// <summary>
        /// Stable identifiers for base object types.
        /// </summary>
        public static class BaseObjectTypes
        {
            /// <summary>
            /// Only these two object types have constants. The fields are independent values, and
            /// the code records no subtype link between them.
            /// </summary>
            public static readonly NodeId BaseObjectType = new NodeId(58u);
            public static readonly NodeId FolderType = new NodeId(61u);
        }

        /// <summary>
        /// Stable identifiers for base variable types.
        /// </summary>
        public static class BaseVariableTypes
        {
            /// <summary>
            /// As with object types, just two variable types are named. No relation between the two
            /// is expressed in code.
            /// </summary>
            public static readonly NodeId BaseVariableType = new NodeId(62u);
            public static readonly NodeId BaseDataVariableType = new NodeId(63u);
        }

        /// <summary>
        /// Stable identifiers for base event types.
        /// </summary>
        public static class EventTypes
        {
            /// <summary>
            /// ConditionType and BaseEventType are separate constants; nothing here links one to
            /// the other.
            /// </summary>
            public static readonly NodeId BaseEventType = new NodeId(2041u);
            public static readonly NodeId ConditionType = new NodeId(2782u);
        }
    }
}
