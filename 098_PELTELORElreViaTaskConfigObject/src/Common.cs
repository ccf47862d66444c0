using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Helpers of the task configuration: where it may stand, its texts, the application it belongs to.
	/// </summary>
	internal abstract class Common
	{
		/// <summary>
		/// A task configuration holds tasks only.
		/// </summary>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return typeof(ITaskObject).IsAssignableFrom(childObjectType);
		}

		/// <summary>
		/// A task configuration stands below an application.
		/// </summary>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is IApplicationObject;
		}

		/// <summary>
		/// 0 for an accepted parent with tasks only below it, -1 otherwise.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (!AcceptsParentObject(parentObject))
				return -1;
			if (childObjects != null)
			{
				foreach (IObject child in childObjects)
				{
					if (child != null && !AcceptsChildObject(child.GetType()))
						return -1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Only a cyclic task runs at an interval that is known when the code is generated.
		/// </summary>
		public static bool HasKnownInterval(TaskConfigObject tco, ITaskObject task)
		{
			return task.KindOf == KindOfTask.Cyclic;
		}

		/// <summary>
		/// The resource text of the key; formatted only where arguments are given.
		/// </summary>
		public static string I18N(string st, params object[] args)
		{
			string stText = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), st);
			if (args == null || args.Length == 0)
				return stText;
			return string.Format(stText, args);
		}

		/// <summary>
		/// The nearest application above the object in the primary project; null where there is none.
		/// </summary>
		public static IApplicationObject FindApplicationObject(Guid objectGuid)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			for (Guid guidParent = mos.ParentObjectGuid; guidParent != Guid.Empty; )
			{
				IMetaObject moParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
				if (moParent.Object is IApplicationObject)
					return (IApplicationObject)moParent.Object;
				guidParent = moParent.ParentObjectGuid;
			}
			return null;
		}
	}
}
