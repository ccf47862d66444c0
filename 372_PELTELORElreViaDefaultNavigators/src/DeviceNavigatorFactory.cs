/*
 * Sets up a left-docked device navigator through the base factory and refreshes its decorations
 * when project or online state changes. The constructor subscribes to project switches, to
 * application and device login and logout, to application state changes and, when a device
 * controller exists, to module status changes. Every handler ends in a call to the base
 * UpdateDecorations. A project switch also moves the ActiveApplicationChanged subscription from
 * the old primary project to the new one, so later active-application changes refresh the project
 * that is now primary.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	[TypeGuid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")]
	public class DeviceNavigatorFactory : AbstractNavigatorFactory
	{
		#region Constructor

		/// <summary>
		/// This Guid must equal the TypeGuid above and GUID_DEVICENAVIGATORFACTORY in
		/// NavigatorViewPerspectiveInitializer, which reopens and keeps this navigator by that
		/// value.
		/// </summary>
		public DeviceNavigatorFactory()
			: base("Device_Name",
			"Device_Description",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico",
			DockingPosition.Left,
			new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"),
			false,
			"Devices",
			new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
			APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
			APEnvironment.OnlineMgr.AfterDeviceLogin += OnAfterDeviceLogin;
			APEnvironment.OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
			APEnvironment.OnlineMgr.ApplicationStateChanged += OnApplicationStateChanged;

			// The device controller can be null, and then module status changes never reach this
			// factory.
			var devCtrl = APEnvironment.DeviceControllerOrNull;
			if (devCtrl != null)
				devCtrl.ModuleStatusChanged += OnDeviceControllerModuleStatusChanged;
		}

		#endregion

		/// <summary>
		/// Unsubscribing the old project before subscribing the new one means only the current
		/// primary project's application changes trigger updates, and either argument may be null.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
				oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
			if (newProject != null)
			{
				newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
				UpdateDecorations(newProject);
			}
		}

		private void OnActiveApplicationChanged(IProject project)
		{
			UpdateDecorations(project);
		}

		private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			// Online events pass -1 as the project handle together with the single object Guid
			// from the event, while the module status handler forwards the event's own handle.
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		private void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		private void OnDeviceControllerModuleStatusChanged(object sender, IModuleStatusEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}
	}
}
