namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaReferenceModel : UaItemModel
    {
        /// <summary>
        ///     Defines the direction of a reference.
        /// </summary>
        public bool IsForward { get; set; }

        /// <summary>
        ///     The node id of the reference type.
        /// </summary>
        public NodeId ReferenceType { get; set; }

        /// <summary>
        ///     The target node of the reference. Can be a node id or an expanded node id if the target node is defined in another namespace.
        /// </summary>
        public NodeId Value { get; set; }
    }
}
