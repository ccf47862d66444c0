/*
 * Pairs an object factory with the node a new object is inserted under, stored as each list item's
 * Tag, and finds that node's nearest ancestor that is not a folder for name checks.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	internal class ObjectTypeItem
	{
		private IObjectFactory _factory;
		private ISVNode _parentSVNode;

		public ObjectTypeItem(IObjectFactory factory, ISVNode parentSVNode)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");

			_factory = factory;
			_parentSVNode = parentSVNode;
		}

		public IObjectFactory Factory
		{
			get { return _factory; }
		}

		public ISVNode ParentSVNode
		{
			get { return _parentSVNode; }
		}

		public ISVNode NonFolderParentSVNode
		{
			get
			{
				ISVNode parent = _parentSVNode;
				while (parent != null && parent.IsFolder)
				{
					parent = parent.Parent;
				}
				return parent;
			}
		}
	}
}
