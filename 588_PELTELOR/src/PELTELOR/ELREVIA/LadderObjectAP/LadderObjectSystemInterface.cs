/*
 * Once the host signals that all system instances are available, registers three ladder services
 * with the external service registry and subscribes the analysis controller to primary project
 * switches.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP
{
	using ElreVia.Core;
	using ElreVia.Core.Components;
	using ElreVia.Core.Objects;
	using PELTELOR.ELREVIA.LadderObject.Diff;
	using PELTELOR.ELREVIA.LadderObject;
	using PELTELOR.ELREVIA.LadderObjectAP.LanguageModel;
	using PELTELOR.ELREVIA.LadderObject.Serialization;
    using PELTELOR.ELREVIA.LadderObject.Identification;
    using PELTELOR.ELREVIA.LadderObject.LanguageModel;
    using PELTELOR.ELREVIA.LadderObjectAP.Analysis;
	using PELTELOR.ElreVia.Core.Messages;

	[TypeGuid("{13127BC2-6442-482C-B8CB-6D8036A08063}")]
	[SystemInterface("LadderObjectSystemInterface")]
	public sealed class LadderObjectSystemInterface : ISystemInstanceRequiresInitialization
	{
		internal static readonly IMessageCategory LadderAnalysisMessageCategory = new LadderAnalysisMessageCategory();

		/// <summary>
		/// Runs only after all system instances exist, which the APEnvironment lookups in this
		/// method rely on.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(LadderServicesAP.SymbolInformation);
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(new BreakpointInformationService());
			APEnvironment.LadderObjectExternalServiceRegistry.RegisterExternalService(new LanguageModelBuilderFactory());

			// Subscribes a static handler, so no instance of this class has to stay alive for it
			// to fire.
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += AnalysisController.OnPrimaryProjectSwitched;
		}
	}
}
