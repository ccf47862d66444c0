/*
 * Add-in that, at startup, registers a function strategy factory whose predicate accepts only
 * devices whose description identity has the device family "IPC". The description manager is
 * resolved lazily on first access. The add-in offers no controls: the control methods return null
 * and shutdown does nothing.
 */
using System;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Unity;

namespace Lanrovel.AddIn.EASYStarter.DeviceIPC
{
	public class DeviceIPCEASYStarterAddIn : IAddIn
	{
		
		[Dependency]
		[CLSCompliant(false)]
		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				// If nothing has set the dependency yet, InjectServices is asked to fill the
				// [Dependency] properties of this instance.
				if (lxdDescriptionManager == null)
				{
					Engineering.SystemManager.InjectServices(this);
				}
				return lxdDescriptionManager;
			}
			set { lxdDescriptionManager = value; }
		}
		#region IAddIn Members

		public void StartUpAddIn()
		{
			// IsIPC is passed as a delegate, so the device check runs on every strategy request,
			// not once at registration.
			Engineering.SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(
				new Lanrovel.AddIn.EASYStarter.DeviceIPC.FunctionExtensions.FunctionStrategyFactory(IsIPC));
		}	

		public void ShutDownAddIn()
		{
		}

		public Engineering.ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
		{
            return null;

        }

		public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
		{
			return null;
		}

		public void ReleaseAddInControl(IAddInControl addInControl)
		{
		}

		#endregion

		/// <summary>
		/// Any missing link (a context that is not a device, no description, or no identity) yields
		/// false rather than an exception.
		/// </summary>
		private bool IsIPC(object context)
		{
			var device = context as Model.Device.IDevice;
			if (device == null)
			{
				return false;
			}
			var lxd = LxdDescriptionManager.GetLxd(device);
			if (lxd == null)
			{
				return false;
			}
			var identity = lxd.Identity;
		if (identity == null)
			{
				return false;
			}
			// The comparison is exact and case-sensitive, so "ipc" does not match.
			return identity.DeviceFamily == "IPC";
		}

 	
				ILxdDescriptionManager lxdDescriptionManager;
	}
}
