/*
 * Checks whether a visual manager may be placed under a parent object and whether an existing
 * placement is valid. A parent qualifies only if it implements the application-object interface,
 * which is tested by passing the interface's full name. When adding, the parent must so far hold
 * no sub-object whose type implements IVisualManagerObject; when checking, it must hold exactly
 * one. Any child type is accepted.
 */
namespace PELTELOR.ElreVia.VisualObject {
	//#####################################################################################################

	#region using

	using System;
	using System.Diagnostics;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Utilities;

	#endregion using

	//#####################################################################################################

	internal abstract class ManagerCommon {
		#region OfflineObjectActions

		/// <summary>
		/// Returns true for every type, including null; no child filtering happens here.
		/// </summary>
		public static bool AcceptsChildObject(Type childObjectType) {
			return true;
		}

		public static bool AcceptsParentObject(IObject parentObject) {
			// A null parent is rejected before the interface check; "< 1" makes a parent that
			// already has a visual manager refuse a second one.
			return parentObject != null && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ApplicationObject.IApplicationObject).FullName) && GetVisualManagerCount(parentObject) < 1;
		}

		/// <summary>
		/// Returns 0 only for an application-object parent with exactly one visual manager; a null
		/// parent, a parent of another kind, or zero or two managers gives -1; childObjects is
		/// never read.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects) {
			if (parentObject != null) {
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ApplicationObject.IApplicationObject).FullName) && GetVisualManagerCount(parentObject) == 1)
					return 0;
				else
					return -1;
			}
			return -1;
		}

		private static int GetVisualManagerCount(IObject parentObject) {
			Debug.Assert(parentObject != null);
			Debug.Assert(parentObject.MetaObject != null);
			// Counts sub-objects whose stub type implements IVisualManagerObject, e.g. a parent
			// holding one visual manager and two other objects yields 1; a null guid array yields
			// 0.
			Guid[] guids = parentObject.MetaObject.SubObjectGuids;
			Int32 nCount = 0;
            if (guids != null) {
                foreach (Guid guid in guids) {
                    IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guid);
                    Debug.Assert(metaobject != null);
                    if (ReflectionHelper.CheckImplementsInterface(metaobject.ObjectType, typeof(IVisualManagerObject).FullName)) {
                        ++nCount;
                    }
                }
            }
            return nCount;
		}

		#endregion OfflineObjectActions
	}
	//#####################################################################################################
}
