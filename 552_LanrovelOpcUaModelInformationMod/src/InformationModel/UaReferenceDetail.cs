namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    ///     Additional information for reference details in Mapping Editor .
    /// </summary>
    public class UaReferenceDetail : UaReferenceModel
    {
        /// <summary>
        /// Editor-facing reference row. These extra fields are what UaReferenceDetailCompare
        /// compares on.
        /// </summary>
        public bool CanDelete { get; set; }
        public string DataType { get; set; }

        /// <summary>
        ///     Node Id of Modelling rule
        /// </summary>
        public NodeId ModellingRule { get; set; }

        /// <summary>
        ///     Browse Name from Mapping Editor Persistence.
        /// </summary>
        public string Name { get; set; }

        public string NodeClass { get; set; }

        /// <summary>
        ///     Browsename of Reference
        /// </summary>
        public string ReferenceTypeString { get; set; }
    }
}
