/*
 * Describes a boolean feature setting with the id remote-targetvisualization, which is off by
 * default, grouped under a fixed group-provider GUID, with a localized name and description.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualObject {

    [TypeGuid("{5606D283-D771-41E4-9E30-7B82F6421FA4}")]
    public class RemoteTargetvisuFeatureSettingProvider : IFeatureSettingProvider {
		private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");
		
        #region IFeatureSettingProvider Members

        public string Id {
			get {
				return "remote-targetvisualization";
			}
		}

		public Guid GroupProvider {
			get {
				return GUID_OBJECTTYPESGROUPPROVIDER;
            }
        }

		public string Name {
			get {
				return Strings.FeatureRemoteTargetvisu_Name;
			}
		}

		public string Description {
			get {
				return Strings.FeatureRemoteTargetvisu_Description;
			}
		}

		public bool DefaultValue {
			get {
				return false;
			}
        }

		public FeatureSettingAccess Access {
			get {
				// The default of the FeatureSettingAccess enum, i.e. its member with value zero.
				return default(FeatureSettingAccess);
			}
		}

		/// <summary>
		/// The hooks pass values through unchanged: HookBeforeSet and HookGet return their argument
		/// and HookAfterSet does nothing, so setting or reading the feature triggers no extra
		/// behaviour here.
		/// </summary>
		public bool HookBeforeSet(bool bValue) {
			return bValue;
		}

		public void HookAfterSet(bool bValue) {
		}

		public bool HookGet(bool bValue) {
			return bValue;
		}

		#endregion	
	}
}
