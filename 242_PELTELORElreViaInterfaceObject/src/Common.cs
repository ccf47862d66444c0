/*
 * Static rules for where an interface object may sit in the object tree. AcceptsParentObject and
 * CheckRelationships both use ReflectionHelper to test the parent against the application and PLC
 * logic interfaces, but they do not agree: the first accepts only an application parent, while the
 * second also accepts a PLC logic parent. Creating a new object also requires the extended
 * programming feature setting. The abstract class with a protected constructor is used only
 * through its static members.
 */
namespace PELTELOR.ElreVia.InterfaceObject
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Visualization;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Options;

	internal abstract class Common
	{
		#region Construction

		protected Common ()
		{}
		
		#endregion
		
		#region Misc

		/// <summary>
		/// Accepts every child type; the argument is never inspected.
		/// </summary>
		public static bool AcceptsChildObject (
			Type childObjectType)
		{
			return true;
		}

		public static bool AcceptsParentObject (
			IObject			parentObject,
			bool			bObjectIsAlreadyExisting)
		{
			// Only new objects are gated by the feature setting; objects that already exist skip
			// this check.
			if (!bObjectIsAlreadyExisting && !SupportsExtendedProgrammingFeatures)
				return false;
			
			// With a parent, only an application parent is accepted; PLC logic and any other
			// parent give false. A null parent is accepted.
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface (parentObject, typeof (IApplicationObject).FullName))
					return true;
				else if (ReflectionHelper.CheckImplementsInterface (parentObject, typeof (IPlcLogicObject).FullName))
					return false;
				else
					return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Returns 0 for a null, application or PLC logic parent and -1 for anything else; the
		/// children are never examined.
		/// </summary>
		public static int CheckRelationships (
			IObject parentObject,
			IObject[] childObjects)
		{
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface (parentObject, typeof (IApplicationObject).FullName))
					return 0;
				else if (ReflectionHelper.CheckImplementsInterface (parentObject, typeof (IPlcLogicObject).FullName))
					return 0;
			}
			else
			{
				return 0;
			}
				
			return -1;
		}
		
		#endregion

		#region Helper Methods

		private static bool SupportsExtendedProgrammingFeatures
		{
			get
			{
				IFeatureSettingsManager featureSettingsMgrOrNull = APEnvironment.FeatureSettingsMgrOrNull;

				// True when no feature settings manager is available, or when the setting is on,
				// defaulting to true if unset.
				return (featureSettingsMgrOrNull == null)
					|| (featureSettingsMgrOrNull.GetFeatureSettingValue (
						"language-model", "support-extended-programming-features", true));
			}
		}
		#endregion
	}
}
