namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    /// One field of a structure or enumeration. ValueField carries the enumeration value, and
    /// ValueRank follows the UaVariableModel rules.
    /// </summary>
    public class UaDataTypeFieldModel
    {
        public NodeId DataType { get; set; }
        public string DataTypeName { get; set; }
        public string Name { get; set; }
        public int ValueField { get; set; }
        public int ArrayDimensions { get; set; }
        public int ValueRank { get; set; }
    }
}
