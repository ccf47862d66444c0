/*
 * Decides which views a perspective opens and keeps. No default views are opened. The "Online"
 * perspective reopens the POUs or device navigator once for each recent view those factories
 * created. On a perspective switch only those two navigators stay open, and nothing stays open
 * from "HMI".
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	[TypeGuid("{C6ECD42D-AD40-4C5C-933E-6B04C78560A6}")]
	public class NavigatorViewPerspectiveInitializer : IPerspectiveInitializer
	{
		/// <summary>
		/// Both Guids must match the ones the POUs and device navigator factories pass to their
		/// base constructors.
		/// </summary>
		private static readonly Guid GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		private static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
		{
			if (perspective != null && perspective.Name == "Online")
			{
				// recentViewInfos must be non-null here, and two matching entries for one factory
				// cause two OpenView calls.
				foreach (IViewInfo viewInfo in recentViewInfos)
				{
					if (viewInfo.FactoryGuid == GUID_POUSNAVIGATORFACTORY)
					{
						APEnvironment.Engine.Frame.OpenView(GUID_POUSNAVIGATORFACTORY, null);
					}
					else if (viewInfo.FactoryGuid == GUID_DEVICENAVIGATORFACTORY)
					{
						APEnvironment.Engine.Frame.OpenView(GUID_DEVICENAVIGATORFACTORY, null);
					}
				}
			}
		}

		public IEnumerable<IView> OpenViews(IPerspective perspective)
		{
			//--prevent default views from opening
			yield break;
		}

		public bool ShouldRemainOpen(IPerspective perspective, IView view)
		{
			// perspective is dereferenced without a null check, unlike in InitializePerspective.
			if (perspective.Name == "HMI")
				return false; //don't hold views in memory view after switch to other perspective

			// If the frame does not implement IFrame5, viewInfo stays null and no view is kept
			// open.
			IViewInfo viewInfo = ((APEnvironment.Engine.Frame as IFrame5) == null ? null : ((IFrame5)APEnvironment.Engine.Frame).GetViewInfo(view));
			return viewInfo != null && (viewInfo.FactoryGuid == GUID_POUSNAVIGATORFACTORY || viewInfo.FactoryGuid == GUID_DEVICENAVIGATORFACTORY);
		}
	}
}
