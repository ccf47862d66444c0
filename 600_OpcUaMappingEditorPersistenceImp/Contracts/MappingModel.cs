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

        private string _symbolPath;

        /// <summary>
        /// The data source names the symbol by its path and name (TargetPath, TargetName); read as one
        /// path where none is set.
        /// </summary>
        public string SymbolPath
        {
            get => _symbolPath ?? (TargetPath == null && TargetName == null ? null : TargetPath + TargetName);
            set => _symbolPath = value;
        }

        public string TargetName { get; set; }

        public string TargetPath { get; set; }

        public string TargetVariableType { get; set; }

        public string UaNode { get; set; }

        public string UaNodeDataType { get; set; }

        public string UaNodeDataTypeNodeId { get; set; }

        public string EventTypeNodeId { get; set; }

        public string EventTypeNodeName { get; set; }

        public string EventTypeNamespaceUri { get; set; }

        public List<UaMappingMemberVariable> UaNodeMemberVariables { get; set; }

        public List<UaMappingEnumerationValue> UaNodeEnumerationValues { get; set; }

        public List<MethodArgument> MethodInputArguments { get; set; }

        public List<MethodArgument> MethodOutputArguments { get; set; }

        public List<MappingEventVariable> MappingEventVariables { get; set; }

        [XmlIgnore]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// One argument of a mapped method and the symbol variable it is mapped to.
    /// </summary>
    public class MethodArgument
    {
        public string UaModelArgumentName { get; set; }

        public string TargetName { get; set; }

        public string UaModelDataTypeNodeId { get; set; }
    }

    /// <summary>
    /// One variable of a mapped event type and the symbol variable it is mapped to.
    /// </summary>
    public class MappingEventVariable
    {
        public string BrowsePath { get; set; }

        public string TargetName { get; set; }

        public string UaDataTypeNodeId { get; set; }
    }

    /// <summary>
    /// One member of the structure data type a variable is mapped to (upper-cased names).
    /// </summary>
    public class UaMappingMemberVariable
    {
        public UaMappingMemberVariable()
        {
        }

        public UaMappingMemberVariable(
            string name,
            int valueField,
            string dataTypeName,
            string dataTypeNodeId,
            List<UaMappingVariableArrayDimension> dimensions,
            int valueRank)
        {
            Name = name;
            ValueField = valueField;
            DataTypeName = dataTypeName;
            DataTypeNodeId = dataTypeNodeId;
            Dimensions = dimensions;
            ValueRank = valueRank;
        }

        public string Name { get; set; }

        public int ValueField { get; set; }

        public string DataTypeName { get; set; }

        public string DataTypeNodeId { get; set; }

        public List<UaMappingVariableArrayDimension> Dimensions { get; set; }

        public int ValueRank { get; set; }
    }

    /// <summary>
    /// Lower and upper bound of one array dimension (-1 where unknown).
    /// </summary>
    public class UaMappingVariableArrayDimension
    {
        public UaMappingVariableArrayDimension()
        {
        }

        public UaMappingVariableArrayDimension(int lowerBound, int upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public int LowerBound { get; set; }

        public int UpperBound { get; set; }
    }

    /// <summary>
    /// One value of the enumeration data type a variable is mapped to.
    /// </summary>
    public class UaMappingEnumerationValue
    {
        public UaMappingEnumerationValue()
        {
        }

        public UaMappingEnumerationValue(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public int Value { get; set; }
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
