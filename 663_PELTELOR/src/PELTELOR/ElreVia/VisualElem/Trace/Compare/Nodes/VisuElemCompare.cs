/*
 * Defines nodes for a compare tree. ParentDiffNode holds a content provider and an ordered list of
 * child nodes. TitledDiffNode labels a node with a fixed title and optional icon, and it matches
 * another TitledDiffNode by title alone. It can also look up a trace packet for an element through
 * its provider's parent.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Utilities;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal abstract class ParentDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected IDiffGenericContentProviderBase _provider;

        /// <summary>
        /// Children keep the order in which AddChild receives them. ChildNodes returns this same
        /// list, so later additions show up for callers.
        /// </summary>
        private LList<IDiffGenericNode> _children;

        internal ParentDiffNode(IDiffGenericContentProviderBase provider)
        {
            this._provider = provider;
            this._children = new LList<IDiffGenericNode>();
        }

        internal void AddChild(IDiffGenericNode node)
        {
            this._children.Add(node);
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);
        public abstract string GetString();

        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return this._children;
            }
        }

        public abstract Icon Icon { get; }

        public IDiffGenericContentProviderBase Provider
        {
            get
            {
                return this._provider;
            }
        }
    }

    internal class TitledDiffNode : ParentDiffNode, IDiffGenericNode, IDiffGenericListMemberNode
    {
        private readonly string _stTitle;
        private readonly Icon _icon;

        /// <summary>
        /// The icon may be left null, and Icon then returns null.
        /// </summary>
        internal TitledDiffNode(IDiffGenericContentProviderBase provider, string stTitle, Icon icon = null) : base(provider)
        {
            this._stTitle = stTitle;
            this._icon = icon;
        }

        /// <summary>
        /// Only the titles are compared, not the children or icon. A null argument or a node that
        /// is not a TitledDiffNode gives false, while a subclass instance with the same title gives
        /// true.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            TitledDiffNode node = other as TitledDiffNode;
            return ((node != null) && (node.GetString() == this.GetString()));
        }

        /// <summary>
        /// This does nothing here, and subclasses override it to apply list insertions and
        /// deletions.
        /// </summary>
        public virtual void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
        }

        public override string GetString()
        {
            return this._stTitle;
        }

        /// <summary>
        /// A packet is looked up only when the provider is a snippet provider. The parent interface
        /// that takes the element ID is tried first, then the one that takes only the object.
        /// Otherwise the result is null.
        /// </summary>
        protected ITraceMgrPacket GetPacketToModify(IObject modifiableObject, int iElemID)
        {
            ITraceMgrPacket result = null;
            IDiffGenericSnippetProvider provider = this._provider as IDiffGenericSnippetProvider;
            if (provider != null)
            {
                ITraceMgrPacketDiffGenericContentProvider parent = provider.Parent as ITraceMgrPacketDiffGenericContentProvider;
                ITraceMgrPacketDiffGenericContentProvider2 provider3 = provider.Parent as ITraceMgrPacketDiffGenericContentProvider2;
                if (provider3 != null)
                {
                    result = provider3.GetPacket(modifiableObject, iElemID);
                }
                else if (parent != null)
                {
                    result = parent.GetPacket(modifiableObject);
                }
            }
            return result;
        }

        public override Icon Icon
        {
            get
            {
                return this._icon;
            }
        }

        /// <summary>
        /// The base index is always 0, and assignments to it are discarded.
        /// </summary>
        public virtual int VirtualIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
    }
}
