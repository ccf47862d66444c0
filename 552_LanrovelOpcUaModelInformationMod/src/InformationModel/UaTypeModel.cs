namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public abstract class UaTypeModel : UaNodeModel
    {
        protected UaTypeModel(NodeId nodeId) : base(nodeId)
        {
        }

        /// <summary>
        ///     Specifies whether the type can be instantiated directly or whether it is (implicitly) abstract.
        /// </summary>
        public bool IsAbstract { get; set; }

        /// <summary>
        ///     Reference type
        /// </summary>
        public string SourceType { get; set; }
    }
}
