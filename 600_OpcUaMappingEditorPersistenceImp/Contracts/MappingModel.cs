// The project's own mapping serialization model (stored as /MappingModel/MappingModel.xml by 600),
// which no part holds. Only the members that the parts use.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace OpcUaMappingEditor.Persistence.Contracts.SerializationModel
{
    public class MappingModel
    {
        public string ConfigurationName { get; set; }

        public bool HidePLCopen { get; set; }

        public List<MappingItem> MappingItems { get; set; }
    }

    public enum MappingType
    {
        Variable,
        Folder,
        Method,
        MethodExecution,
        Event,
        EventEmitter,
        EventTypeNotifier,
        EventTypeMember,
        Enumeration
    }

    /// <summary>
    /// Maps one node of the information model to a symbol of the data source.
    /// </summary>
    public class MappingItem
    {
        public string UaNodeId { get; set; }

        public MappingType MappingType { get; set; }

        public string SymbolPath { get; set; }

        public string TargetName { get; set; }

        public string TargetPath { get; set; }

        public string TargetVariableType { get; set; }

        public string UaNode { get; set; }

        public string UaNodeDataType { get; set; }

        public string UaNodeDataTypeNodeId { get; set; }

        public string EventTypeNodeId { get; set; }

        public string EventTypeNodeName { get; set; }

        public string EventTypeNamespaceUri { get; set; }

        [XmlIgnore]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// One stored node set of a project, as a stream.
    /// </summary>
    public class UaModelDataStream
    {
        public string FileName { get; set; }

        public bool CanBeUsed { get; set; }

        public Stream StreamNodeSet { get; set; }
    }
}
