namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    /// <summary>
    /// Fields shared by information model and data source tree nodes.
    /// </summary>
    public class NodeInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string NodeClass { get; set; }
        public string IconName { get; set; }
        /// <summary>
        /// Children are given by id only, so the client loads them separately.
        /// </summary>
        public string[] ChildrenIds { get; set; }

        /// <summary>
        /// decides whether the class is editable.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// decides whether the class is deletable.
        /// </summary>
        public bool IsDeletable { get; set; }

        /// <summary>
        /// decides whether the class is eligible for adding new children nodes.
        /// </summary>
        public bool IsAddingChildrenAllowed { get; set; }
    }
}
