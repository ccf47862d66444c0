/*
 * Opens the views for a perspective and decides for each view whether it stays open;
 * PerspectiveActivatingEventArgs carries a list of these.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPerspectiveInitializer
	{
		IEnumerable<IView> OpenViews (IPerspective perspective);
		bool ShouldRemainOpen (IPerspective perspective, IView view);
	}
}
