namespace Lanrovel.OpcUaModel.InformationModel.Util
{
    /// <summary>
    ///     Generates NodeIds for new nodes
    /// </summary>
    public class NodeIdGenerator
    {
        /// <summary>
        /// Starts at zero until SetInitialIdValue is called; each read of
        /// NextAvailableNumericNodeId hands out the current value, then increments it.
        /// </summary>
        private int id;

        /// <summary>
        ///     Gets the next available numeric element for the generation of new node ids.
        /// </summary>
        public int NextAvailableNumericNodeId => id++;

        /// <summary>
        ///     Sets the initial id value.
        /// </summary>
        /// <param name="initialNodeId">The initial node identifier.</param>
        public void SetInitialIdValue(int initialNodeId)
        {
            // After SetInitialIdValue(1000), the next two reads return 1000 and 1001.
            id = initialNodeId;
        }
    }
}
