// Written from its implementer (in no part): the base of the visualization clients that show the visualization on
// another device (RemoteTargetVisualizationClientObject): the object's meta object and its IObject members, as the
// target visualization client holds them; the client's own relations, content text and whether it needs the
// downloaded visualization are its override.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	public abstract class HMIVisualizationClientBase : GenericObject2, IVisualizationClientObject
	{
		protected IMetaObject _metaObject;

		protected HMIVisualizationClientBase()
		{
		}

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		/// <summary>The client needs no unique ids.</summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public virtual Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		public bool CanRename
		{
			get { return true; }
		}

		public void HandleRenamed()
		{
		}

		public string GetPositionText(long nPosition)
		{
			return _metaObject.Name;
		}

		public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public abstract bool AcceptsChildObject(Type childObjectType);

		public abstract bool AcceptsParentObject(IObject parentObject);

		public abstract int CheckRelationships(IObject parentObject, IObject[] childObjects);

		public abstract bool RequiresDownloadedVisualization { get; }
	}
}
