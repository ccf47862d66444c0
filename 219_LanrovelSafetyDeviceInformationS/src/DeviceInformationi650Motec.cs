namespace Lanrovel.Safety.DeviceInformationStrategy
{
	using Lanrovel.Safety.Integration.Adapters;
	using Lanrovel.Safety.Services;
	using Prism.Events;

	/// <summary>
	///     Class representing the i650Motec
	/// </summary>
	/// <seealso cref="DeviceInformationBase" />
	public class DeviceInformationi650Motec : DeviceInformationISeries
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceInformationi650Motec" /> class.
		/// </summary>
		/// <param name="deviceCommunication"> The <see cref="IDeviceCommunication" />.</param>
		/// <param name="descriptionManager"> The <see cref="IDescriptionManager" />.</param>
		/// <param name="adapterController">The <see cref="IAdapterController" />.</param>
		/// <param name="commonSettings">The <see cref="ICommonSettings" />.</param>
		/// <param name="eventAggregator"> The <see cref="IEventAggregator" />.</param>
		public DeviceInformationi650Motec(
			IDeviceCommunication deviceCommunication,
			IDescriptionManager descriptionManager,
			IAdapterController adapterController,
			ICommonSettings commonSettings,
			IEventAggregator eventAggregator)
			: base(deviceCommunication, descriptionManager, adapterController, commonSettings, eventAggregator)
		{ }

		/// <inheritdoc />
		public override string EncodedType => "IOFW68";

		/// <inheritdoc />
		public override string AxisType => "-";
	}
}
