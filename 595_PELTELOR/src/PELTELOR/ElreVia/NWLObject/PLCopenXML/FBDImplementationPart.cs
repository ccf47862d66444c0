/*
 * Holds a box tree together with the network it is connected to. Both are set once at construction
 * and are not checked for null.
 */
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	internal class FBDImplementationPart
	{
		internal readonly IBoxTree BoxTree;

		internal readonly INetwork ConnectedToExistingNetwork;

		internal FBDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork)
		{
			this.BoxTree = boxTree;
			this.ConnectedToExistingNetwork = connectedToExistingNetwork;
		}
	}
}
