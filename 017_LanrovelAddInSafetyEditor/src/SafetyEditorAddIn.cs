/*
 * Offers a safety editor panel for devices whose safety options can be parameterised, and keeps
 * one editor control per device. GetControlDescriptions decides whether a device gets the panel
 * and builds a single description that all devices share. GetControl uses that description to
 * return the cached control for a device or to create and cache a new one. ReleaseAddInControl and
 * the project's element-removed event both remove entries from the cache. StartUpAddIn must run
 * first so that the removal event is subscribed.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.SafetyEditor
{
	/// <summary>
	///     Class <see cref="SafetyEditorAddIn" /> is the add-in object for the Safety Editor add-in.
	/// </summary>
	public class SafetyEditorAddIn : IAddIn
	{
		private ISafetyManager safetyManager;
		private IProjectManager projectManager;
		private IAddInControlDescription safetyEditorControlDescription;
		/// <summary>
		/// Keyed by device reference. GetControl adds entries, and ReleaseAddInControl or removal
		/// of the device from the project deletes them.
		/// </summary>
		private readonly Dictionary<IDevice, SafetyEditorAddInControl> addInControls = new Dictionary<IDevice, SafetyEditorAddInControl>();

		/// <summary>
		///     Gets or sets the safety manager service.
		/// </summary>
		/// <value>The safety manager service.</value>
		[Dependency]
		public ISafetyManager SafetyManager
		{
			get
			{
				// Lazy injection: when the field is still null, InjectServices is asked to fill
				// the [Dependency] properties, whose setters store into this field.
				if (safetyManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return safetyManager;
			}
			set
			{
				this.safetyManager = value;
			}
		}

		/// <summary>
		///     Gets or sets the project manager service.
		/// </summary>
		/// <value>The project manager service.</value>
		[Dependency]
		public IProjectManager ProjectManager
		{
			get
			{
				if (projectManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return projectManager;
			}
			set
			{
				this.projectManager = value;
			}
		}

		/// <summary>
		///     Starts the add-in.
		/// </summary>
		public void StartUpAddIn()
		{
			// Without this subscription, cached controls would stay in the dictionary after their
			// device is deleted from the project.
			ProjectManager.ProjectElementsRemoved += ProjectManagerOnProjectElementsRemoved;
		}

		private void ProjectManagerOnProjectElementsRemoved(object sender, Model.ProjectManager.ProjectElementsEventArgs e)
		{
			foreach (var element in e.ProjectElements)
			{
				// Only removed elements that are devices with a cached control matter; every other
				// element is ignored.
				if (element is IDevice device && addInControls.ContainsKey(device))
				{
					addInControls.Remove(device);
				}
			}
		}

		public void ShutDownAddIn()
		{
		}

		public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
		{
			var device = context as IDevice;
			// A context that is not a device gets no panel (null instead of an empty collection).
			if (device == null)
			{
				return null;
			}
			var safetyParameterisationIsSupported = SafetyManager.HasParameterisedSafetyOption(device, HostApplication.Engineering);
			if (!safetyParameterisationIsSupported)
			{
				return null;
			}
			// Built once and reused for every device, so GetControl can recognise it by reference
			// equality.
			if (safetyEditorControlDescription == null)
			{
				var addInManager = SystemManager.GetService<IAddInManager>();
				safetyEditorControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.SafetyEditor", Resources.SafetyEditor, 7000, null);
				safetyEditorControlDescription.CacheMode = CacheMode.Off;
			}
			return new ReadOnlyCollection<IAddInControlDescription>(new[] { safetyEditorControlDescription });
		}

		public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
		{
			// Descriptions that belong to other add-ins are rejected before any device lookup.
			if (controlDescription.AddIn != this)
			{
				return null;
			}
			if (controlDescription == safetyEditorControlDescription)
			{
				var device = context as IDevice;
				if (device == null)
				{
					return null;
				}
				// Repeated requests for the same device return the same control instance rather
				// than building a new editor.
				if (addInControls.ContainsKey(device))
				{
					return addInControls[device];
				}
				var addInControl = new SafetyEditorAddInControl(safetyEditorControlDescription, device);
				addInControls.Add(device, addInControl);

				return addInControl;
			}
			return null;
		}

		public void ReleaseAddInControl(IAddInControl addInControl)
		{
			// Linear search by value, since the caller hands over only the control.
			foreach (var item in addInControls)
			{
				if (item.Value == addInControl)
				{
					addInControls.Remove(item.Key);
					item.Value.Close();
					item.Value.Dispose();
					// The break is required: after Remove, continuing the enumeration would throw
					// because the dictionary changed.
					break;
				}
			}
		}
	}
}
