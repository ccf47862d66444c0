using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject
{
	abstract class TargetClientCommon
	{
		/// <summary>
		/// Checks if this instance accepts a new child object (embedded object) of the given type.
		/// </summary>
		public static bool AcceptsChildObject(System.Type childObjectType)
		{
			return true;
		}

		/// <summary>
		/// Checks if this instance accepts being a child object of the given object.
		/// </summary>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			// Conditions are evaluated left to right, so the count, which asserts a meta object,
			// runs only after the capability checks pass.
			return parentObject != null &&
				parentObject is IVisualManagerObject &&
				SupportsTargetVisu((IVisualManagerObject)parentObject) &&
				SupportsVisualizationInPlc((IVisualManagerObject)parentObject) &&
				GetTargetVisualizationCount(parentObject) < 1 &&
				ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IVisualManagerObject).FullName);
		}

		/// <summary>
		/// This function checks the relationships between the given parent object and the given object
		/// tuple that represents a child object.
		/// </summary>
		/// <param name="parentObject">The parent object to check.</param>
		/// <param name="childObjects">The childs of the given parent object: field has only 2 or 0 entries (<see langword="null"/> for embedded objects)</param>
		/// <returns>
		/// 0 parentObject is OK,
		/// -1 parentObject not acceptable
		/// </returns>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (parentObject != null &&
				parentObject is IVisualManagerObject &&
				SupportsTargetVisu((IVisualManagerObject)parentObject) &&
				SupportsVisualizationInPlc((IVisualManagerObject)parentObject))
			{
				// The parent must also implement the interface by its full name, not only pass the
				// type test above.
				if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IVisualManagerObject).FullName))
				{
					return -1;
				}
				return 0;
			}

			return -1;
		}

		public static bool InsertByDefault(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.TargetVisualizationInsertByDefault.DefaultValue;
			}

			return ts.TargetVisualizationInsertByDefault;
		}


		public static bool SupportsTargetVisu(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.TargetVisualization.DefaultValue;
			}

			// Optional support counts as support, so the object can be added either way.
			return ts.SupportsTargetVisualization ||
				ts.SupportsTargetVisualizationOptionally;
		}

		public static bool SupportsVisualizationInPlc(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.VisualizationInPlc.DefaultValue;
			}

			return ts.SupportsVisualizationInPlc;
		}


		private static VisualizationTargetsettings GetTargetsettingsHelper(IVisualManagerObject parent)
		{
			if (parent == null || parent.MetaObject == null)
			{
				return null;
			}

			return new VisualizationTargetsettings(parent.MetaObject);
		}

		public static int GetTargetVisualizationCount(IObject parentObject)
		{
			Debug.Assert(parentObject != null);
			// Both must be set; in release builds a null parent or meta object throws on the next
			// line.
			Debug.Assert(parentObject.MetaObject != null);

			System.Guid[] guids = parentObject.MetaObject.SubObjectGuids;

			int nResult = 0;

			// check if already a target visu exists (only one allowed)
			if (guids != null)
			{
				foreach (System.Guid guidChild in guids)
				{
					IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidChild);
					Debug.Assert(childStub != null);

					// Children are matched by interface name on their stub type, so no child
					// object has to be loaded.
					if (ReflectionHelper.CheckImplementsInterface(childStub.ObjectType, typeof(ITargetVisualizationObject).FullName))
					{
						++nResult;
					}
				}
			}
			return nResult;
		}
	}	// class TargetClientCommon
}
