using System.Xml;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    /// DataType node; Value holds raw XML that is kept exactly as it was loaded.
    /// </summary>
    public class UaDataTypeModel : UaTypeModel
    {
        public UaDataTypeModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.DataType;
        public UaDataTypeDefinitionModel Definition { get; set; }
        public XmlElement Value { get; set; }
    }
}
