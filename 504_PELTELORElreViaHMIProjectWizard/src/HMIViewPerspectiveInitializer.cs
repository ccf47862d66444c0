/*
 * Decides which HMI navigator views a perspective opens and which ones stay open when the user
 * switches perspectives. Each view is identified by its factory Guid, so the constants below are
 * compared with the FactoryGuid of view infos. InitializePerspective reopens navigators named in
 * the recent-view list, but only for the "HMI" perspective. OpenViews opens three navigators for
 * "HMI" or "HMIOnline". ShouldRemainOpen keeps the four navigator kinds open in every perspective
 * except "HMI_Backup".
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
	[TypeGuid("{0D762EA2-EE52-49DA-BE73-733125DEF5D4}")]
	public class HMIViewPerspectiveInitializer : IPerspectiveInitializer
	{
		#region Guids
		/// <summary>
		/// Each value has to equal the TypeGuid of its navigator factory class; for example, the
		/// visualizations value matches the TypeGuid on HMIVisualizationsNavigatorFactory.
		/// </summary>
		private static readonly Guid GUID_HMIVISUALIZATIONSNAVIGATORFACTORY = new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}");
		private static readonly Guid GUID_HMIFEATURESNAVIGATORFACTORY = new Guid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}");
		private static readonly Guid GUID_HMIDATASOURCESNAVIGATORFACTORY = new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}");
		private static readonly Guid GUID_HMIPROGRAMMINGNAVIGATORFACTORY = new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}");
		#endregion

		#region Methods

		public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
		{
			if (perspective != null && perspective.Name == "HMI")
			{
				// Only the visualizations, features and data-sources navigators are reopened here,
				// not the programming navigator. If a factory appears twice in the list, OpenView
				// is called twice.
				foreach (var info in recentViewInfos)
				{
					if (info.FactoryGuid == GUID_HMIVISUALIZATIONSNAVIGATORFACTORY)
					{
						APEnvironment.Engine.Frame.OpenView(GUID_HMIVISUALIZATIONSNAVIGATORFACTORY, null);
					}
					else if (info.FactoryGuid == GUID_HMIFEATURESNAVIGATORFACTORY)
					{
						APEnvironment.Engine.Frame.OpenView(GUID_HMIFEATURESNAVIGATORFACTORY, null);
					}
					else if (info.FactoryGuid == GUID_HMIDATASOURCESNAVIGATORFACTORY)
					{
						APEnvironment.Engine.Frame.OpenView(GUID_HMIDATASOURCESNAVIGATORFACTORY, null);
					}
				}
			}
		}

		public IEnumerable<IView> OpenViews(IPerspective perspective)
		{
			if (perspective != null)
			{
				if (perspective.Name == "HMI" || perspective.Name == "HMIOnline")
				{
					// This is an iterator, so no view opens until the caller enumerates it. Views
					// then open in this order: features, data sources, visualizations.
					yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIFEATURESNAVIGATORFACTORY, null);
					yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIDATASOURCESNAVIGATORFACTORY, null);
					yield return APEnvironment.Engine.Frame.OpenView(GUID_HMIVISUALIZATIONSNAVIGATORFACTORY, null);
				}
			}
		}

		public bool ShouldRemainOpen(IPerspective perspective, IView view)
		{
			// Under this perspective no view is kept open, whatever its factory.
			if (perspective.Name == "HMI_Backup")
			{
				return false;
			}
			
			// If the frame does not implement IFrame5, or has no info for the view, info stays
			// null and the view is not kept.
			var frame = APEnvironment.Engine.Frame as IFrame5;
			var info = frame?.GetViewInfo(view);
			
			return info != null && (info.FactoryGuid == GUID_HMIVISUALIZATIONSNAVIGATORFACTORY || info.FactoryGuid == GUID_HMIFEATURESNAVIGATORFACTORY || info.FactoryGuid == GUID_HMIDATASOURCESNAVIGATORFACTORY || info.FactoryGuid == GUID_HMIPROGRAMMINGNAVIGATORFACTORY);
		}
		#endregion
	}
}
