/*
 * Fixed NodeIds in namespace 0 for reference types, data types, object and variable types,
 * modelling rules, event-notifier and access-level types, and argument types. They are shared
 * read-only fields, so code compares against one instance per id. InformationModelHelper compares
 * a variable's DataType with ArgumentType to recognise argument lists.
 */
using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries
{
    public class StandardNodeIds
    {
        /// <summary>
        /// Each id is built from namespace index 0 and a numeric identifier. readonly fixes only
        /// the reference: NodeId has a settable NamespaceIndex, as the helper's remapping shows, so
        /// these shared instances must not be changed.
        /// </summary>
        public static readonly NodeId Organizes = new NodeId(0, 35);
        public static readonly NodeId HasProperty = new NodeId(0, 46);
        public static readonly NodeId HasComponent = new NodeId(0, 47);
        public static readonly NodeId HasTypeDefinition = new NodeId(0, 40);

        public static readonly NodeId BaseDataType = new NodeId(0, 24);
        public static readonly NodeId BooleanDataType = new NodeId(0, 1);
        public static readonly NodeId Int16DataType = new NodeId(0, 4);
        public static readonly NodeId Int32DataType = new NodeId(0, 6);
        public static readonly NodeId EnumDataType = new NodeId(0, 29);

        public static readonly NodeId BaseObjectType = new NodeId(0, 58);
        public static readonly NodeId FileType = new NodeId(0, 11575);
        public static readonly NodeId StateMachineType = new NodeId(0, 2299);
        public static readonly NodeId BaseVariableType = new NodeId(0, 62);
        public static readonly NodeId BaseDataVariableType = new NodeId(0, 63);
        public static readonly NodeId BuildInfoType = new NodeId(0, 3051);
        public static readonly NodeId OptionalSetType = new NodeId(0, 11487);
        public static readonly NodeId PropertyType = new NodeId(0, 68);

        public static readonly NodeId References = new NodeId(0, 31);

        /// <summary>
        /// Modelling rule ids, grouped apart from the type ids above.
        /// </summary>
        public static readonly NodeId OptionalModellingRule = new NodeId(0, 80);
        public static readonly NodeId MandatoryModellingRule = new NodeId(0, 78);
        public static readonly NodeId ExposesItsArrayModellingRule = new NodeId(0, 83);
        public static readonly NodeId OptionalPlaceholderModellingRule = new NodeId(0, 11508);
        public static readonly NodeId MandatoryPlaceholderModellingRule = new NodeId(0, 11510);

        public static readonly NodeId EventNotifierType = new NodeId(0, 15033);
        public static readonly NodeId AccessLevelType = new NodeId(0, 15031);

        public static readonly NodeId InputArguments = new NodeId(0, 11490);
        public static readonly NodeId OutputArguments = new NodeId(0, 11491);
        public static readonly NodeId ArgumentType = new NodeId(0, 296);
        public static readonly NodeId ExtensionObjectType = new NodeId(0, 297);
    }
}
