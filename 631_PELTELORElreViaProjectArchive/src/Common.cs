/*
 * Shared constants and helpers for the archive commands: type GUIDs, the checked, unchecked and
 * indeterminate images built from icon resources, a count helper, and a switch that reads whether
 * advanced settings are enabled.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Options;

using PELTELOR.ElreVia.ProjectArchive.Properties;
#endregion

namespace PELTELOR.ElreVia.ProjectArchive {

	//
	//=== COMMON TYPE GUIDS AND OTHER CONSTANTS =====================================
	//

	internal static class Common {

		internal static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");

		//=== External persistence GUID (stored in project)
		internal static readonly Guid GUID_PERSISTENCE = new Guid("{0A0C8E65-2576-4a67-AE16-E945C4B9DD75}");

		/// <summary>
		/// Each icon resource is converted to a bitmap once, when the class is first used, and the
		/// bitmap is shared from then on.
		/// </summary>
		internal static readonly Image IMAGE_CHECKED = System.Drawing.Bitmap.FromHicon(Resources.Checked.Handle);
		internal static readonly Image IMAGE_UNCHECKED = System.Drawing.Bitmap.FromHicon(Resources.Unchecked.Handle);
		internal static readonly Image IMAGE_INDETERMINATE = System.Drawing.Bitmap.FromHicon(Resources.Indeterminate.Handle);

		/// <summary>
		/// Takes Count directly when the sequence is an ICollection and otherwise enumerates it
		/// once; a null sequence counts as 0.
		/// </summary>
		internal static int EnumerableCount<T>(IEnumerable<T> enumerable) {
			var collection = enumerable as ICollection<T>;
			if(collection != null) {
				return collection.Count;
			}
			var result = 0;
			if(enumerable != null) {
				foreach(var item in enumerable) {
					++result;
				}
			}
			return result;
		}

		public static bool EnableAdvancedSettings {
			get {
				var featureSettingsManager = APEnvironment.FeatureSettingsMgrOrNull;
				// False when no feature settings manager is available; false is also passed as the
				// default value for the lookup.
				return featureSettingsManager != null && featureSettingsManager.GetFeatureSettingValue("project-archive", "enable-advanced-settings", false);
			}
		}
	}
}
