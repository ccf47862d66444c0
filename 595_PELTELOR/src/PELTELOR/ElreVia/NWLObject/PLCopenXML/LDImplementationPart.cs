using PELTELOR.ElreVia.NWLObject.PLCopenXML;


namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Wrapper class around a newly created image of an IBoxTree (implementation tree)
    /// and the existing network the tree was connected to
    /// </summary>
    internal class LDImplementationPart

    {
        internal readonly IBoxTree BoxTree;
        internal readonly INetwork ConnectedToExistingNetwork;

        /// <summary>
        /// Creates a new instance of LDImplementationPart
        /// </summary>
        /// <param name="boxTree">The new IBoxTree</param>
        /// <param name="connectedToExistingNetwork">The existing network the new tree was connected to</param>
        internal LDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork)
        {
            BoxTree = boxTree;
            ConnectedToExistingNetwork = connectedToExistingNetwork;

        }
    }

}
