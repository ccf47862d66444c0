using System.Collections.Generic;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    /// Structure or union layout of a data type; Fields holds the members in the order they were
    /// declared.
    /// </summary>
    public class UaDataTypeDefinitionModel
    {
        public string BaseType { get; set; }
        public IEnumerable<UaDataTypeFieldModel> Fields { get; set; }
        public bool IsUnion { get; set; }
        public string Name { get; set; }
        public string SymbolicName { get; set; }
    }
}
