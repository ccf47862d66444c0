/*
 * Switches to the configured perspective once the UI is ready and restores the backup perspective
 * when the main form closes. OnAllSystemInstancesAvailable hooks UIReady. OnUIReady calls
 * SetPerspective for the UI-ready case, unsubscribes so it runs only once, and hooks
 * MainFormClosing when the frame supports it. The closing handler calls SetPerspective for
 * shutdown.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>Sets the HMI perspective when the UI is ready and restores the backup perspective when the main form is closing.
	/// </summary>
	[TypeGuid("{E348643B-8BFE-4CE0-AD61-08AEAF8E26DA}")]
	[SystemInterface("PELTELOR.ElreVia.DefaultNavigators.StylesInitialization")]
	public class HMIPerspectiveInitialization : ISystemInstanceRequiresInitialization
	{
		private static HMIPerspectiveInitialization s_Singleton;

		//------------------------------------------------------------------------
		public HMIPerspectiveInitialization()
		{
			// A second construction throws, so Singleton always returns the first instance
			// created.
			if (s_Singleton != null) throw new InvalidOperationException("There must be only one instance of " + typeof(HMIPerspectiveInitialization).Name);
			s_Singleton = this;
		}

		//------------------------------------------------------------------------
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.UIReady += new EngineStateHandler(OnUIReady);
		}
		/// <summary>Sets the perspective and registers for the closing of the main form.
		/// </summary>
		//------------------------------------------------------------------------
		private void OnUIReady()
		{
			HMICommon.SetPerspective(true, false);

			// Removing a new delegate instance works because delegates compare equal by target and
			// method, which makes this handler run only once.
			APEnvironment.Engine.UIReady -= new EngineStateHandler(OnUIReady);

			// A frame that does not implement IFrame16 gets no closing hook, so the backup
			// perspective is not restored on exit.
			if (APEnvironment.Engine.Frame is IFrame16)
			{				
				((IFrame16)APEnvironment.Engine.Frame).MainFormClosing += new EventHandler(OnMainFormClosing);
			}
		}
		//------------------------------------------------------------------------
		private void OnMainFormClosing(object sender, EventArgs e)
		{
			// Shutdown handling is skipped when the frame has no perspective manager, because
			// SetPerspective would otherwise use a null manager.
			if (!(APEnvironment.Engine.Frame is IFrame9 && ((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr != null)) return;
			HMICommon.SetPerspective(false, true);
		}
		//------------------------------------------------------------------------
		internal static HMIPerspectiveInitialization Singleton
		{
			get { return s_Singleton; }
		}
	}
}
