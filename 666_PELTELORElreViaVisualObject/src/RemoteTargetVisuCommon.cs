using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualObject
{
	static class RemoteTargetVisuCommon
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
			// All four conditions must hold; a parent that is not a visual manager is refused
			// before any cast.
			if (parentObject != null &&
				parentObject is IVisualManagerObject &&
				SupportsVisualizationInPlc((IVisualManagerObject)parentObject) &&
				RemoteTargetVisuClientAllowed((IVisualManagerObject)parentObject))
			{
				return true;
			}

			return false;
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
				SupportsVisualizationInPlc((IVisualManagerObject)parentObject) &&
				RemoteTargetVisuClientAllowed((IVisualManagerObject)parentObject))
			{
				return 0;
			}

			return -1;
		}

		/// <summary>
		/// Without readable target settings the default of the local setting is used, so a parent
		/// with no meta object still gets an answer.
		/// </summary>
		public static bool SupportsVisualizationInPlc(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.VisualizationInPlc.DefaultValue;
			}

			return ts.SupportsVisualizationInPlc;
		}

		public static bool SupportsHMIClientVisualization(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.SupportsHMIClient.DefaultValue;
			}

			return ts.SupportsHMIClientVisualization;
		}

		private static bool SupportsRemoteTargetVisualization(IVisualManagerObject parent)
		{
			VisualizationTargetsettings ts = GetTargetsettingsHelper(parent);

			if (ts == null)
			{
				return (bool)(object)LocalTargetSettings.RemoteTargetVisualization.DefaultValue;
			}

			return ts.SupportsRemoteTargetVisualization;
		}

		private static bool RemoteTargetVisuClientAllowed(IVisualManagerObject parent)
		{
			// Remote target visualization must be supported first; without it nothing else allows
			// the client.
			if (!SupportsRemoteTargetVisualization(parent))
			{
				return false;
			}

			// When the target itself indicates HMI client support, the feature setting is not
			// consulted.
			if (SupportsHMIClientVisualization(parent))
			{
				// support is indicated in the target
				return true;
			}

			IFeatureSettingsManager options = APEnvironment.FeatureSettingsMgrOrNull;

			// If no feature settings manager exists the client is allowed; otherwise the feature
			// setting decides, with false as its default.
			return (options == null) || options.GetFeatureSettingValue("create-object", "remote-targetvisualization", false);
		}

		private static VisualizationTargetsettings GetTargetsettingsHelper(IVisualManagerObject parent)
		{
			// Returns null so callers fall back to default values instead of reading settings from
			// a missing meta object.
			if (parent == null || parent.MetaObject == null)
			{
				return null;
			}

			return new VisualizationTargetsettings(parent.MetaObject);
		}
	}
}
