/*
 * Walks up from a node to its first ancestor-or-self that is not a folder.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal static class SVNodeExtensions
    {
        public static SVNode GetNonFolderParent(this SVNode node)
        {
            var parentNode = node;
            while (parentNode != null)
            {
                if (!parentNode.IsFolder)
                {
                    break;
                }
                // A parent that is not an SVNode ends the walk with null, as does running out of
                // parents while still in folders.
                parentNode = parentNode.Parent as SVNode;
            }
            return parentNode;
        }
    }
}
