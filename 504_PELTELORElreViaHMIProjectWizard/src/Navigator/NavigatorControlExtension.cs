/*
 * Gives the navigator an extra filter for HMI filters and no extra rendering. Non-HMI filters pass
 * every object. A folder stays only if its node in the view has matching children or the folder
 * was created in that view. Other objects go to the shared HMI filter test.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator {
	[TypeGuid("{7928E647-BE9F-42B8-AC63-091F37753754}")]
	public class NavigatorControlExtension : INavigatorControlExtension {
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control) {
			return new NavigatorControlFilterCallback(FilterCallback);
		}
		
		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control) {
			return null;
		}

		private static bool FilterCallback(INavigatorControl control, IMetaObjectStub mos, object data) {

			string filter = data as string;
			// A missing or non-string filter value counts as "All".
			filter = filter ?? "All";

			if (!HMICommon.IsHMIFilter(filter)) {
				return true;
			}

			if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType)) {
				return FilterFolderInHMIView(control, mos, filter);
			}

			return HMICommon.GetHMIFilterResult(filter, mos);
		}

		private static bool FilterFolderInHMIView(INavigatorControl control, IMetaObjectStub mos, string filter) {
			ISVNode node = APEnvironment.ObjectMgr.GetStructuredView(mos.ProjectHandle, control.StructuredViewGuid).GetNode(mos.ObjectGuid);

			if (node == null) {
				// A folder with no node in this control's structured view is hidden.
				return false;
			}

			if (node.ChildCount == 0) {
				/* Empty folder: shown only if it was created in this view. */
				if (!HMICommon.IsFolderCreatedInView(mos.ObjectGuid, control)) {
					return false;
				}
			} else if (!HMICommon.HasChildsFromFilter(node, filter) &&
			   !HMICommon.IsFolderCreatedInView(mos.ObjectGuid, control)) {
				return false;
			}
			return true;
		}
	}
}
