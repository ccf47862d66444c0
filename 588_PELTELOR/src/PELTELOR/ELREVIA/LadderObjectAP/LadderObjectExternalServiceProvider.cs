/*
 * Registers three ladder-object services (symbol information, breakpoint information and a
 * language model builder factory) with the environment's external service registry when its
 * initialization callback runs.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ELREVIA.LadderObjectAP.LanguageModel;

namespace PELTELOR.ELREVIA.LadderObjectAP {
	[TypeGuid("{13127BC2-6442-482C-B8CB-6D8036A08063}")]
	[SystemInterface("LadderObjectExternalServiceProvider")]
	public sealed class LadderObjectExternalServiceProvider : ISystemInstanceRequiresInitialization {

		#region ISystemInstanceRequiresInitialization Members
		public void OnAllSystemInstancesAvailable() {
			// Each service is newly constructed here and passed straight to the shared registry,
			// and the provider keeps no reference to any of them.
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(new SymbolInformationService());
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(new BreakpointInformationService());
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(new LanguageModelBuilderFactory());
		}
		#endregion ISystemInstanceRequiresInitialization Members
	}
}
