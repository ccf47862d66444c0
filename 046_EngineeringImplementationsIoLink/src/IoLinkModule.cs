namespace Engineering.Implementations.IoLink
{
	using global::Lanrovel.Engineering;
	using global::Lanrovel.Engineering.IoLink.Contracts.Services;

	/// <summary>
	/// Represents the module for registering the IoLink services
	/// </summary>
	public class IoLinkModule : IEngineeringModule
	{
		/// <summary>
		/// Adds services to the container.
		/// </summary>
		/// <param name="services">The services</param>
		public void AddServices(EngineeringServicesContainer services)
		{
			// Each contract is mapped to its implementation. Add returns the container, so the
			// registrations can be chained in a single expression.
			services.Add<IIoLinkConfigurationManager, IoLinkConfigurationManager>()
				.Add<IIoLinkDeviceDescriptionManager, IoLinkDeviceDescriptionManager>()
				.Add<IIoLinkMappingObserver, IoLinkMappingObserver>()
				.Add<IIoLinkMenuManager, IoLinkMenuManager>()
				.Add<IIoLinkParameterCommunication2, IoLinkParameterCommunication2>()
				.Add<IIoLinkParameterFileManager, IoLinkParameterFileManager>()
				.Add<IIoLinkParameterManager, IoLinkParameterManager>()
				.Add<ITerminalFunctionIdentification, TerminalFunctionIdentification>();
		}

		/// <summary>
		/// Initializes the module.
		/// </summary>
		public void Initialize()
		{
		}
	}
}
