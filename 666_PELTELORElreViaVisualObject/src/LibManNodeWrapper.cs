/*
 * Adapts library-manager nodes and library-manager items to one ISearchLibManNode shape, so search
 * code can read Id, ChildNodes and ManagedLibrary from either. LibManNodeWrapper forwards every
 * member to the wrapped node. LibManItemWrapper serves Id from the item. For the other members it
 * looks up the matching node by Id in its parent ApplicationLibrariesInfo the first time one is
 * needed, and keeps that result even when it is null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;
namespace PELTELOR.ElreVia.VisualObject
{
	internal class LibManNodeWrapper : ISearchLibManNode
	{
		private ILibManNode _base;
		public long Id
		{
			get
			{
				return this._base.Id;
			}
		}
		public IEnumerable<ILibManNode> ChildNodes
		{
			get
			{
				return this._base.ChildNodes;
			}
		}
		public IManagedLibrary ManagedLibrary
		{
			get
			{
				return this._base.ManagedLibrary;
			}
		}
		internal LibManNodeWrapper(ILibManNode baseNode)
		{
			Debug.Assert(baseNode != null, "baseNode != null");
			this._base = baseNode;
		}
	}
	internal class LibManItemWrapper : ISearchLibManNode
	{
		private ILibManItem _base;
		private ApplicationLibrariesInfo _parent;
		/// <summary>
		/// The node found by Id, together with a flag that separates "not searched yet" from
		/// "searched and nothing found", so a missing node is looked up only once.
		/// </summary>
		private ILibManNode _lazyNode;
		private bool _lazyNodeSearched;
		public long Id
		{
			get
			{
				return this._base.Id;
			}
		}
		public IEnumerable<ILibManNode> ChildNodes
		{
			get
			{
				ILibManNode accordingNode = this.GetAccordingNode();
				if (accordingNode == null)
				{
					// With no matching node, an empty array is returned rather than null, so
					// callers can enumerate without a check.
					return new ILibManNode[0];
				}
				return accordingNode.ChildNodes;
			}
		}
		public IManagedLibrary ManagedLibrary
		{
			get
			{
				// The library is taken in this order: the managed item's library, then the
				// placeholder's effective resolution, then the library of the node found by Id.
				// Null comes back only when all three are missing.
				IManagedLibManItem managedLibManItem = this._base as IManagedLibManItem;
				IPlaceholderLibManItem placeholderLibManItem = this._base as IPlaceholderLibManItem;
				if (managedLibManItem != null && managedLibManItem.ManagedLibrary != null)
				{
					return managedLibManItem.ManagedLibrary;
				}
				if (placeholderLibManItem != null && placeholderLibManItem.EffectiveResolution != null)
				{
					return placeholderLibManItem.EffectiveResolution;
				}
				ILibManNode accordingNode = this.GetAccordingNode();
				if (accordingNode == null)
				{
					return null;
				}
				return accordingNode.ManagedLibrary;
			}
		}
		internal LibManItemWrapper(ILibManItem item, ApplicationLibrariesInfo parent)
		{
			Debug.Assert(item != null, "item != null");
			Debug.Assert(parent != null, "parent != null");
			this._base = item;
			this._parent = parent;
		}
		private ILibManNode GetAccordingNode()
		{
			if (!this._lazyNodeSearched)
			{
				this._lazyNode = this._parent.FindLibManNodeById(this._base.Id);
				this._lazyNodeSearched = true;
			}
			return this._lazyNode;
		}
	}
}
