/*
 * Contracts of the project diff view, versioned by inheritance. A view creates compare-project
 * handles, shows two projects or two objects, reports pending acceptances and applies them. Later
 * versions add the current embedded viewer, a non-exclusive object display with silent apply,
 * overloads that take ProjectDiffOptions in place of the ignore booleans, and events for saved
 * changes.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;


namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffView : IView
	{
		/// <summary>
		/// The two booleans fill ICompareProject.CloseProject and DeleteProject, which govern
		/// cleanup when the diff ends.
		/// </summary>
		ICompareProject CreateCompareProject(int nProjectHandle, String stLabel, Boolean bCloseProject, Boolean bDeleteProject);

		void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject,
			Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties);

		void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties, bool bOpposeChanges,
			String stLeftLabel, String stRightLabel);

		bool IsDirty();

		void ApplyAcceptions();
	}

	[ReleasedInterface]
	public interface IDiffView2 : IDiffView, IView
	{
		IEmbeddedDiffViewer CurrentEmbeddedDiffViewer { get; }
	}

	[ReleasedInterface]
	public interface IDiffView3 : IDiffView2, IDiffView, IView
	{
		void DisplayTwoObjectsNonExclusive(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties, bool bOpposeChanges,
			String stLeftLabel, String stRightLabel);

		void ApplyAcceptionsSilently();
	}

	[ReleasedInterface]
	public interface IDiffView4 : IDiffView3, IDiffView2, IDiffView, IView
	{
		/// <summary>
		/// ProjectDiffOptions bundles the ignore switches with further options and callbacks.
		/// </summary>
		void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject,
			ProjectDiffOptions options);

		void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, ProjectDiffOptions options, String stLeftLabel, String stRightLabel);
	}

	[ReleasedInterface]
	public interface IDiffView5 : IDiffView4, IDiffView3, IDiffView2, IDiffView, IView
	{
		event ObjectChangesSavedEventHandler ObjectChangesSaved;
		event AllChangesSavedEventHandler AllChangesSaved;
	}
}
