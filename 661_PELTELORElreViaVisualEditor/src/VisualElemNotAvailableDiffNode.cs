using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Represents visual element which is not available as runtime component and
    /// therefore cannot be properly instantiated and compared with diff tree.
    /// </summary>
    internal sealed class VisualElemNotAvailableDiffNode : IconStringDiffNode, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Only stores the value assigned by the list; this node has no element to place.
        /// </summary>
        private int _dummyVirtIndex;

        internal VisualElemNotAvailableDiffNode(
            IDiffGenericContentProviderBase provider, 
            IVisualElem visualElem)
            : base(provider, visualElem.ElementName, null)
        {
            // Add placeholder child node, containing hint text.
            AddChild(new NotInstalledHintNode(provider));
        }

        public int VirtualIndex
        {
            get
            {
                return _dummyVirtIndex;
            }
            set
            {
                _dummyVirtIndex = value;
            }
        }
    }
}
