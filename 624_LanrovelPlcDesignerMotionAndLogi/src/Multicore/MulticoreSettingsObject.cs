using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
	/// <summary>Multicore settings object</summary>
	[TypeGuid("{6337CCC2-112E-4E56-BFAE-8EF18108FD3A}")]  //Do not use IDE Guid generator
	[StorageVersion("4.1.1.0")]
	public class MulticoreSettingsObject
		: GenericObject2, IObject
	{
		/// <inherited/>
		public Guid Namespace
		{
			// Ties the object to its factory through the factory's namespace GUID.
			get { return MulticoreSettingsObjectFactory.NAMESPACE; }
		}

		public bool CanRename
		{
			// The name is fixed, so CheckName accepting any string has no effect through renaming.
			get { return false; }
		}

		/// <summary>Optional meta object for data serialization</summary>
		[StorageVersion("4.1.1.0")]
		[DefaultSerialization("FastMulticoreSettingsObjectData")]
		public IMetaObject MetaObject
		{
			get; set;
		}

		/// <summary>Gets embedded object</summary>
		/// <value>Returns an array with the embedded objects</value>
		public IEmbeddedObject[] EmbeddedObjects
		{
			// A new empty array on each call, which matches the factory's empty
			// EmbeddedObjectTypes.
			get { return new IEmbeddedObject[0]; }
		}

		/// <inherited/>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		/// <inherited/>
		public bool AcceptsChildObject(Type childObjectType)
		{
			// The object is always a leaf in the tree.
			return false;
		}

		/// <inherited/>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is accepted, so the object can also be created before it is attached
			// to a task configuration.
			if (parentObject == null)
				return true;
			// The factory applies the same parent rule; the two checks must stay in step.
			return parentObject is ITaskConfigObject;
		}

		/// <inherited/>
		public bool CheckName(string stName)
		{
			return true;
		}

		/// <inherited/>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return 0;
		}

		/// <inherited/>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// Empty content means a text search never finds anything in this object.
			return string.Empty;
		}

		/// <inherited/>
		public string GetPositionText(long nPosition)
		{
			return string.Empty;
		}

		/// <inherited/>
		public void HandleRenamed()
		{
			//Do nothing
		}
	}
}
