/*
 * Creates one HMIViewsProjectModel per request from the given project's structured view. That
 * model stays subscribed to the view's events until it is disposed.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	[TypeGuid("{707AF1F1-B714-4F65-A3D1-A1C3C3710343}")]
	public class HMIViewsProjectModelProvider : IProjectModelProvider
	{
		public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
		{
			IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(projectHandle, structuredViewGuid);
			return new HMIViewsProjectModel(structuredView);
		}
	}
}
