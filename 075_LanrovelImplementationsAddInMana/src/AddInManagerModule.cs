/*
 * Creates the add-in manager while services are collected, registers it as IAddInManager, and
 * later hands it to an optional callback that registers add-ins. AddServices must run before
 * Initialize, otherwise the callback receives null.
 */
using System;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.AddInManagement
{
	public class AddInManagerModule : IEngineeringModule
	{
		private readonly Action<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager> registerAddIns;
		private AddInManager addInManager;

		public AddInManagerModule(Action<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager> registerAddIns = null)
		{
			this.registerAddIns = registerAddIns;
		}

		public void AddServices(EngineeringServicesContainer services)
		{
			this.addInManager = new AddInManager();
			services.Add<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager, AddInManager>(this.addInManager);
		}

		public void Initialize()
		{
			this.registerAddIns?.Invoke(this.addInManager);
		}
	}
}
