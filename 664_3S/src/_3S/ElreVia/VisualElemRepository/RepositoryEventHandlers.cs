#region Using directives
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Repository element delegates
	/// <summary>Handler for events concerning a repository element.</summary>
	[ReleasedDelegate]
	public delegate void RepositoryElementEventHandler(object sender, RepositoryElementEventArgs e);

	/// <summary>Handler for the event that is fired before a repository element is installed.</summary>
	[ReleasedDelegate]
	public delegate void RepositoryElementInstallingEventHandler(object sender, RepositoryElementInstallingEventArgs e);

	/// <summary>Handler for the event that is fired before a repository element is uninstalled.</summary>
	[ReleasedDelegate]
	public delegate void RepositoryElementUninstallingEventHandler(object sender, RepositoryElementUninstallingEventArgs e);
	#endregion

	#region Repository source delegates
	/// <summary>Handler for the event that is fired before a repository source is added.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceAddingEventHandler(object sender, RepositorySourceAddingEventArgs e);

	/// <summary>Handler for events concerning a repository source.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceEventHandler(object sender, RepositorySourceEventArgs e);

	/// <summary>Handler for the event that is fired after a repository source was moved.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceMovedEventHandler(object sender, RepositorySourceMovedEventArgs e);

	/// <summary>Handler for the event that is fired before a repository source is moved.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceMovingEventHandler(object sender, RepositorySourceMovingEventArgs e);

	/// <summary>Handler for the event that is fired before a repository source is removed.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceRemovingEventHandler(object sender, RepositorySourceRemovingEventArgs e);

	/// <summary>Handler for the event that is fired after a repository source was updated.</summary>
	[ReleasedDelegate]
	public delegate void RepositorySourceUpdatedEventHandler(object sender, RepositorySourceUpdatedEventArgs e);
	#endregion

	#region Visualization profile and extension delegates
	/// <summary>Handler for the event that is fired after the visualization extensions were changed.</summary>
	[ReleasedDelegate]
	public delegate void VisualizationExtensionsChangedEventHandler(object sender, VisualizationExtensionsChangedEventArgs e);

	/// <summary>Handler for the event that is fired before the visualization extensions are changed.</summary>
	[ReleasedDelegate]
	public delegate void VisualizationExtensionsChangingEventHandler(object sender, VisualizationExtensionsChangingEventArgs e);

	/// <summary>Handler for the event that is fired after a visualization profile was changed.</summary>
	[ReleasedDelegate]
	public delegate void VisualizationProfileChangedEventHandler(object sender, VisualizationProfileChangedEventArgs e);

	/// <summary>Handler for the event that is fired before a visualization profile is changed.</summary>
	[ReleasedDelegate]
	public delegate void VisualizationProfileChangingEventHandler(object sender, VisualizationProfileChangingEventArgs e);

	/// <summary>Handler for events concerning a visualization profile.</summary>
	[ReleasedDelegate]
	public delegate void VisualizationProfileEventHandler(object sender, VisualizationProfileEventArgs e);
	#endregion
}
