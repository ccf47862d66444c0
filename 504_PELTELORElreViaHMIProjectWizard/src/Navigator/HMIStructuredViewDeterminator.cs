/*
 * Picks a structured view for a root object type: global text list and global image pool objects
 * go to the HMI features view, and other types get no suggestion.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator {
	[TypeGuid("{F4701BBB-6369-452F-B7EC-CE346E2A2B4E}")]
	public class HMIStructuredViewDeterminator : IStructuredViewDeterminationProvider {

		#region IStructuredViewDeterminationProvider Members

		public Guid? GetStructuredViewForRootObjectType(Type rootObjectType) {
			if (OptionHelper.UseHmiPerspective && !HMICommon.POUsActive) {
				if (typeof(IGlobalTextListObject).IsAssignableFrom(rootObjectType) ||
					typeof(IGlobalImagePoolObject).IsAssignableFrom(rootObjectType)) {
					return HMIFeaturesNavigatorFactory.HMIFeaturesSV_Guid;
				}
			}
			// Null also results when the HMI perspective is off or the POU list is active.
			return null;
		}

		#endregion
	}
}
