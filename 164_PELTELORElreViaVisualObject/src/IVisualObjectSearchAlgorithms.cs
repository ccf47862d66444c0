using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface to find visualization objects
    /// </summary>
    /// <deprecated Project="ElreVia Visualization" Date="2007-12-18">Version 2.2; Removed in Version 2.4; The VisuManagerContainer controls the search path</deprecated>
    [ReleasedInterface]
	public interface IVisualObjectSearchAlgorithms
	{
		/// <deprecated Project="ElreVia Visualization" Date="2007-12-18">Version 2.2; Removed in Version 2.4; Use IVisualObjectSearchAlgorithms2::FindVisualization instead</deprecated>
		/// <summary>
		/// Find the visualization object at given path.
		/// </summary>
		/// <param name="stPath">pathname of visualization in format [\\[app_path/]app_name]{:: item}</param>
		/// <param name="iProjectHandle">project handle of the specified visualization</param>
		/// <param name="gdObject">guid of the specified visualization</param>
		/// <returns>true if visualization found</returns>
        [Obsolete("This Method is obsolete; use IVisualObjectSearchAlgorithms2.FindVisualization instead")]
        bool FindVisualization(string stPath, out int iProjectHandle, out Guid gdObject);

		/// <summary>
		/// Gets a pathname for the visu based on the visumanager and the visu name
		/// </summary>
		/// <param name="iProjectHandle">project handle of visu object</param>
		/// <param name="gdVisualization">guid of visu</param>
		/// <returns>string containing the absolute pathname or string.Empty if the path could not be determined</returns>
        [Obsolete("This Method is obsolete; use IVisualObjectSearchAlgorithms2.GetVisualizationPathWithContext instead")]
        string GetVisualizationPath(int iProjectHandle, Guid gdVisualization);

		/// <summary>
		/// Gets a pathname for the visu based on the visumanager and the visu name
		/// </summary>
		/// <param name="iProjectHandle">project handle of visu object</param>
		/// <param name="gdVisualization">guid of visu</param>
		/// <param name="iProjectHandleApp">project handle of application</param>
		/// <param name="gdApp">doc guid of application</param>
		/// <returns>string containing the relative or absolute pathname or string.Empty if the path could not be determined</returns>
        [Obsolete("This Method is obsolete; use IVisualObjectSearchAlgorithms2.GetVisualizationPathWithContext instead")]
        string GetVisualizationPath(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp);

		/// <summary>
		/// Gets the displayname of the visu library
		/// </summary>
		/// <param name="iProjectHandle">projecthandle of project</param>
		/// <returns>displayname of project as string</returns>
		string GetLibraryDisplayName(int iProjectHandle);
    }

    /// <exclude/>
    /// <summary>
    /// Interface to find visualization objects
    /// </summary>
    [ReleasedInterface]
	public interface IVisualObjectSearchAlgorithms2 : IVisualObjectSearchAlgorithms
	{
		/// <summary>
		/// Find the visualization object at given path
		/// </summary>
		/// <param name="stPath">path given as property path in the project tree starting on application level</param>
		/// <param name="iSearchingProjectHandle">projecthandle of visualization that searches other visualization</param>
		/// <param name="gdSearchingApplication">guid from application under which visualization that searches other visualization belongs</param>
		/// <param name="iProjectHandle">projecthandle of found visualization</param>
		/// <param name="gdObject">found visualization</param>
		/// <returns>true if visualization found</returns>
		bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject);

		/// <summary>
		/// Find the visualization object at given path
		/// </summary>
		/// <param name="stPath">path given as property path in the project tree starting on application level</param>
		/// <param name="iSearchingProjectHandle">projecthandle of visualization that searches other visualization</param>
		/// <param name="iProjectHandle">projecthandle of found visualization</param>
		/// <param name="gdObject">found visualization</param>
		/// <returns>true if visualization found</returns>
		bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject);

		/// <summary>
		/// Gets a pathname for the visu based on the visumanager and the visu name
		/// </summary>
		/// <param name="iProjectHandle">projecthandle of project, in which visualization is defined</param>
		/// <param name="gdVisualization">guid of visualization, for which path is requested for</param>
		/// <param name="iProjectHandleApp">projecthandle of application, under which visualization is defined</param>
		/// <param name="gdApp">guid of application, under which visualization is defined</param>
		/// <returns>Path of visualization as property path in the project tree or string.Empty if no path can be found for visu</returns>
		string GetVisualizationPathWithContext(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp);
	}

	/// <exclude/>
	/// <summary>
	/// Interface to find visualization objects
	/// </summary>
    [ReleasedInterface]
	public interface IVisualObjectSearchAlgorithms3 : IVisualObjectSearchAlgorithms2
	{
		/// <summary>
		/// Gets a property path to a visualization or to any other object, given its project handle, guid and path context
		/// </summary>
		/// <param name="iProjectHandle">projecthandle of project, in which visualization is defined</param>
		/// <param name="gdObject">guid of visualization or any other object, for which path is requested for</param>
		/// <param name="iProjectHandleApp">projecthandle of application, under which object is defined</param>
		/// <param name="gdApp">guid of application, under which object is defined</param>
		/// <returns>Path of visualization or any other object as property path in the project tree or string.Empty if no path can be found for object</returns>
		string GetObjectPathWithContext(int iProjectHandle, Guid gdObject, int iProjectHandleApp, Guid gdApp);
	}

	/// <exclude/>
	/// <summary>
	/// Interface to find visualization objects
	/// </summary>
    [ReleasedInterface]
	public interface IVisualObjectSearchAlgorithms4 : IVisualObjectSearchAlgorithms3
	{
		/// <summary>
		/// Find the visualization object at given path
		/// </summary>
		/// <param name="stPath">path given as property path in the project tree starting on application level</param>
		/// <param name="nProjectHandle">projecthandle of visualization object that searches other visualization object</param>
		/// <param name="gdSearchingApplication">guid from application for which visualization object that searches other visualization object belongs</param>
		/// <returns>stub of found visualization or null if not found</returns>
		IMetaObjectStub FindObject(string stPath, int nProjectHandle, Guid gdSearchingApplication);
	}
}
