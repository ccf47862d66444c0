namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public abstract class UaInstanceModel : UaNodeModel
    {
        private NodeId _parentNode;

        protected UaInstanceModel(NodeId nodeId) : base(nodeId)
        {
        }

        /// <summary>
        /// Assigning a value equal to the current one is a no-op; Equals here is object.Equals, so
        /// two nulls count as equal.
        /// </summary>
        public NodeId ParentNode
        {
            get { return _parentNode; }
            set
            {
                if (Equals(value, _parentNode))
                {
                    return;
                }

                _parentNode = value;
            }
        }

        /// <summary>
        /// True when the instance sits somewhere below the Objects folder.
        /// </summary>
        public bool DescendantOfObjects { get; set; }
    }
}
