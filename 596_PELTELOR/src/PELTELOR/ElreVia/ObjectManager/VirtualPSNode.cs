/*
 * Immutable description of a node that is not part of the tree, holding its guid, type, name,
 * child descriptions, object and property array, each returned exactly as given.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal partial class VirtualPSNode : IVirtualPSNode, IVirtualPSNode2
	{   
        private readonly Guid _objectGuid;
		private readonly Type _objectType;
        private readonly string _stName;
        private readonly IEnumerable<IVirtualPSNode> _childNodes;
        private readonly IObject _object;
        private readonly IObjectProperty[] _properties;

        /// <summary>
        /// Every reference argument must be non-null or ArgumentNullException names it; the guid is
        /// not checked, so Guid.Empty is accepted. Children and properties are stored as given, so
        /// an empty sequence or array is valid, and a lazily built child sequence is only
        /// enumerated when a reader walks ChildNodes.
        /// </summary>
        internal VirtualPSNode(Guid objectGuid, Type objectType, string stName, IEnumerable<IVirtualPSNode> childNodes, IObject obj, IObjectProperty[] properties)
        {
			if (objectType == null)
				throw new ArgumentNullException("objectType");
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (childNodes == null)
				throw new ArgumentNullException("childNodes");
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (properties == null)
				throw new ArgumentNullException("properties");
            _objectGuid = objectGuid;
			_objectType = objectType;
			_stName     = stName;
			_childNodes = childNodes;
			_object     = obj;
			_properties = properties;
        }

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public Type ObjectType
		{
			get { return _objectType; }
		}

		public string Name
		{
			get { return _stName; }
		}

		public IEnumerable<IVirtualPSNode> ChildNodes
		{
			get { return _childNodes; }
		}

		public IObject GetObject()
		{
			return _object;
		}

		public IObjectProperty[] GetProperties()
		{
			return _properties;
		}
	}
}
