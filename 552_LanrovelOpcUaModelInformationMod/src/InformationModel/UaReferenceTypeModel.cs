namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaReferenceTypeModel : UaTypeModel
    {
        public UaReferenceTypeModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.ReferenceType;

        /// <summary>
        ///     Specifies whether an instance can be referenced in either direction with a Reference of this ReferenceType.
        /// </summary>
        public bool Symmetric { get; set; }
    }
}
