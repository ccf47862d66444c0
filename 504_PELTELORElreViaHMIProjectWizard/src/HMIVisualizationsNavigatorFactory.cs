/*
 * Registers the visualizations navigator factory and carries the HMI perspective choice over when
 * the primary project is closed and another one becomes primary. The constructor subscribes to two
 * engine events. OnProjectClosing records whether the closing primary project used the HMI
 * perspective and applies it. OnPrimaryProjectSwitched then compares that recorded value with the
 * current option, forces a perspective update if the two differ, and clears the record. The two
 * handlers share only _oldProjectUsedHMIPerspective.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.HMIProjectWizard.Navigator;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
	[TypeGuid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}")]
	public class HMIVisualizationsNavigatorFactory : AbstractHMINavigatorFactory
	{
		/// <summary>
		/// The Guid passed to the base has to match this class's TypeGuid, which the perspective
		/// initializer and view command also use.
		/// </summary>
		public HMIVisualizationsNavigatorFactory() : base(
			Strings.HMIVisualizations_Name, Strings.HMIVisualizations_Description,
			HMICommon.ICON_HMI_SMALL, HMICommon.ICON_HMI_LARGE,
			DockingPosition.Left | DockingPosition.Float,
			new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}"),
			false, "HMIVisualizations", new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
		}

		/// <summary>
		/// Null means no primary project was closed since the last switch. The field is set in
		/// OnProjectClosing and reset to null after each switch to a non-null project.
		/// </summary>
		private bool? _oldProjectUsedHMIPerspective;
		
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (newProject != null)
			{
				// Example: the old project used the HMI perspective (true) and the option is now
				// false, so the update is forced. With no recorded value, the result is false.
				var forceUpdatePerspectiveAlways = _oldProjectUsedHMIPerspective.HasValue && _oldProjectUsedHMIPerspective.Value != OptionHelper.UseHmiPerspective;
				
				HMICommon.SetPerspective(false, false, forceUpdatePerspectiveAlways);
				
				_oldProjectUsedHMIPerspective = null;
				
				UpdateDecorations(newProject);
			}
		}

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			// Only a close that has no exception and concerns the current primary project is
			// recorded.
			if (e.Exception == null && APEnvironment.Engine.Projects.PrimaryProject != null && e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				// ProjectClosing: update perspective settings during project-closing (not only project-switch) when primary-project was changed
				_oldProjectUsedHMIPerspective = OptionHelper.IsProjectUsingHMIPerspective(e.ProjectHandle);
				HMICommon.UpdatePerspective(_oldProjectUsedHMIPerspective.Value);
			}
		}
	}
}
