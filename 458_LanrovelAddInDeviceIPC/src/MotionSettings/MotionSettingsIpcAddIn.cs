/*
 * Offers one motion-settings tab, and only for devices whose LXD identity names the "IPC" device
 * family. GetControlDescriptions creates the single control description lazily, then builds a
 * throwaway MotionSettingsAddInControl to decide whether the tab is offered at all. GetControl
 * builds the real control for that same description, and ReleaseAddInControl disposes it. Both
 * service properties inject services into this instance on first read when their field is still
 * null.
 */
namespace Lanrovel.AddIn.DeviceIPC.MotionSettings
{
	using Microsoft.Practices.Unity;

	using Lanrovel.Engineering;
	using Lanrovel.Engineering.AddInManagement.Contracts.Model;
	using Lanrovel.Engineering.AddInManagement.Contracts.Services;
	using Lanrovel.Engineering.Device.Contracts.Services;
	using DorsaVo;
	using Lanrovel.GUI.HelpManager;
	using Lanrovel.Model.Device;

	/// <summary>
	/// Motion settings IPC add-in.
	/// </summary>
	public class MotionSettingsIpcAddIn : IAddIn
	{
		/// <summary>
		/// Created on the first IPC request and reused, because GetControl recognises its own tab
		/// by comparing references against this field.
		/// </summary>
		private IAddInControlDescription motionParameterListControlDescription;
		private IDescriptionManager descriptionManager;
		private ILxdDescriptionManager lxdDescriptionManager;

		/// <summary>
		/// Description manager.
		/// </summary>
		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				// Injection is asked for only while the field is null; the field is returned as it
				// stands afterwards.
				if(null == this.descriptionManager)
				{
					SystemManager.InjectServices(this);
				}

				return this.descriptionManager;
			}

			set
			{
				this.descriptionManager = value;
			}
		}

		/// <summary>
		/// LXD description manager.
		/// </summary>
		[Dependency]
		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				if(null == this.lxdDescriptionManager)
				{
					SystemManager.InjectServices(this);
				}

				return this.lxdDescriptionManager;
			}

			set
			{
				this.lxdDescriptionManager = value;
			}
		}

		/// <summary>
		/// Start up addin.
		/// </summary>
		public void StartUpAddIn()
		{
			// Not needed
		}

		/// <summary>
		/// Shout down addin.
		/// </summary>
		public void ShutDownAddIn()
		{
			// Not needed
		}

		/// <summary>
		/// AddInControl and AddInControlDescription are rated to each other.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <returns>List of AddInControlDescription.</returns>
		public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
		{
			if(this.IsIpc(context))
			{
				if(null == this.motionParameterListControlDescription)
				{
					IAddInManager addinManager = SystemManager.GetService<IAddInManager>();
					this.motionParameterListControlDescription = addinManager.CreateAddInControlDescription(this, "Lanrovel.MotionSettings", StringResources.TabPageNameSettings, 2000, null);
				}

				ReadOnlyCollection<IAddInControlDescription> addinControlDescriptions = new ReadOnlyCollection<IAddInControlDescription>(new[] {this.motionParameterListControlDescription });
				
				IDevice device = context as IDevice;
				IAddInControlDescription addInControlDescription = null;
				
				// The list holds just the one description wrapped above, so the loop simply takes
				// that element.
				foreach(IAddInControlDescription controlDescriptions in addinControlDescriptions)
				{
					addInControlDescription = controlDescriptions;
					break;
				}
				
	            // A throwaway control is built only to test for parameters, and it is disposed
	            // afterwards.
	            var addInControl = new MotionSettingsAddInControl();
	            // The tab is hidden only when initialization succeeds but yields no application
	            // parameters. For example, Initialize returning true and HasApplicationParameters
	            // returning false give hideTab true, so null is returned. If Initialize fails,
	            // hideTab is false and the description list is still returned.
	            bool hideTab = addInControl.Initialize(addInControlDescription, device) && !addInControl.HasApplicationParameters();
	            addInControl.Dispose();
	            if(hideTab)
				{
					return null;
				}
				
				return addinControlDescriptions;
			}

			return null;
		}

		/// <summary>
		/// Create AddInControl.
		/// </summary>
		/// <param name="controlDescription">Control description.</param>
		/// <param name="context">Context.</param>
		/// <returns>AddIn control.</returns>
		public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
		{
			// A null description, or one created by another add-in, is rejected before the device
			// is looked at.
			if((null == controlDescription) || (controlDescription.AddIn != this))
			{
				return null;
			}

			if(controlDescription == this.motionParameterListControlDescription)
			{
				IDevice device = context as IDevice;
				
				// A non-IPC device, or a failed Initialize, falls through to the null result.
				if(this.IsIpc(device))
				{
					var addInControl = new MotionSettingsAddInControl();
					if(addInControl.Initialize(controlDescription, device))
					{
						return addInControl;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Release AddInControl.
		/// </summary>
		/// <param name="addInControl">AddIn control.</param>
		public void ReleaseAddInControl(IAddInControl addInControl)
		{
			var control = addInControl as MotionSettingsAddInControl;
			if(null != control)
			{
				control.Dispose();
			}
		}
		
		/// <summary>
		/// Returns false as soon as any link in the chain of device, LXD description and identity
		/// is null.
		/// </summary>
		private bool IsIpc(object context)
		{
			IDevice device = context as IDevice;
			if(null == device)
			{
				return false;
			}

			LXDDevice lxdDevice = this.LxdDescriptionManager.GetLxd(device);
			if(null == lxdDevice)
			{
				return false;
			}

			LXDIdentity identity = lxdDevice.Identity;
			if(null == identity)
			{
				return false;
			}

			// Exact, case-sensitive string comparison, so a family value such as "ipc" does not
			// match.
			return identity.DeviceFamily == "IPC";
		}
	}
}
