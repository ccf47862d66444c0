using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.InputModels {
    /// <summary>
    /// Defines the structure of a data type field.
    /// </summary>
    public class DataTypeField {
        /// <summary>
        /// The browse name for the field within the data type.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The value of the enumerated field.
        /// </summary>        
        public int? Value { get; set; }
        
        /// <summary>
        /// The identifier for the data type of the field.
        /// </summary>
        public NodeId DataType { get; set; }
    }
}
