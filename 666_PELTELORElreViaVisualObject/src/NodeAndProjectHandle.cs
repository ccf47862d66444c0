/*
 * Pairs a hierarchy node with the project handle it was matched to during a batch search.
 */
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class NodeAndProjectHandle
    {
        public ILibManNode Node;
        public int ProjectHandle;

        public NodeAndProjectHandle(ILibManNode node, int iProjectHandle)
        {
            Node = node;
            ProjectHandle = iProjectHandle;
        }
    }
}
