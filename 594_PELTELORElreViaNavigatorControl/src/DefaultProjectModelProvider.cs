/*
 * Creates a DefaultProjectModel over the structured view looked up by project handle and view
 * GUID.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	[TypeGuid("{C224C9BC-EF5F-4261-BEB6-9D2280A188F9}")] // don't change GUID!!
	public class DefaultProjectModelProvider : IProjectModelProvider
	{
	
		#region IProjectModelProvider Members
		/// <inheritdoc />
		public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
		{
			IStructuredView structuredView =
				APEnvironment.ObjectMgr.GetStructuredView(projectHandle, structuredViewGuid);
			// The check runs only in debug builds; a null view would make the model constructor
			// throw when it subscribes.
			Debug.Assert(structuredView != null);
			return new DefaultProjectModel(structuredView);
		}
		#endregion
	}
}
