namespace Lanrovel.Safety.DeviceInformationStrategy
{
	using Lanrovel.Safety.Integration.Adapters;
	using Lanrovel.Safety.Services;
	using Prism.Events;

	/// <summary>
	///     Class representing the i750Advanced.
	/// </summary>
	/// <seealso cref="DeviceInformationBase" />
	public class DeviceInformationi750Advanced : DeviceInformationISeries
	{
		/// <summary>
		///     The axis type index.
		/// </summary>
		private const int AxisTypeIndex = 8196;

		/// <summary>
		///     The axis type sub index.
		/// </summary>
		private const int AxisTypeSubIndex = 0;

		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceInformationi750Advanced" /> class.
		/// </summary>
		/// <param name="deviceCommunication"> The <see cref="IDeviceCommunication" />.</param>
		/// <param name="descriptionManager"> The <see cref="IDescriptionManager" />.</param>
		/// <param name="adapterController">The <see cref="IAdapterController" />.</param>
		/// <param name="commonSettings">The <see cref="ICommonSettings" />.</param>
		/// <param name="eventAggregator"> The <see cref="IEventAggregator" />.</param>
		public DeviceInformationi750Advanced(
			IDeviceCommunication deviceCommunication,
			IDescriptionManager descriptionManager,
			IAdapterController adapterController,
			ICommonSettings commonSettings,
			IEventAggregator eventAggregator)
			: base(deviceCommunication, descriptionManager, adapterController, commonSettings, eventAggregator)
		{ }

		/// <inheritdoc />
		public override string EncodedType => "69075005";

		/// <inheritdoc />
		public override string AxisType => this.ReadAxisType(AxisTypeIndex, AxisTypeSubIndex);
	}
}
