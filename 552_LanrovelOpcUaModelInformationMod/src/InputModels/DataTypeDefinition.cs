namespace Lanrovel.OpcUaModel.InformationModel.InputModels 
{
    /// <summary>
    /// Defines the structure of a data type definition.
    /// </summary>
    public class DataTypeDefinition {
        /// <summary>
        /// The qualified browse name for the owner object.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The namespace index for the owner of the data type definition.
        /// </summary>
        public int NameNsIndex { get; set; }
        
        /// <summary>
        /// The fields that make up the data type.
        /// </summary>
        public DataTypeField[] Fields { get; set; }
    }
}
