using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// <see cref="IProjectModelProvider"/> that creates a combined project model
	/// </summary>
	[TypeGuid("{946F754D-85B8-4999-8901-BCBEAA61E889}")]
	public class CombinedProjectModelProvider : IProjectModelProvider
	{
		/// <summary>
		/// The control and structured view Guid are ignored; only the project handle shapes the
		/// model.
		/// </summary>
		public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
		{
			return new CombinedProjectModel(projectHandle);
		}
	}
}
