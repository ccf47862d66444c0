namespace Lanrovel.Safety.DeviceInformationStrategy
{
	using Lanrovel.Safety.Integration.Adapters;
	using Lanrovel.Safety.Services;
	using Prism.Events;

	/// <summary>
	///     Class describing the common code for i series axis.
	/// </summary>
	/// <seealso cref="DeviceInformationBase" />
	public abstract class DeviceInformationISeries : DeviceInformationBase
	{
		/// <summary>
		///     The device name code
		/// </summary>
		private const int DeviceNameCode = 8193;

		/// <summary>
		///     The device name sub code
		/// </summary>
		private const int DeviceNameSubCode = 0;

		/// <summary>
		///     The serial number index
		/// </summary>
		private const int SerialNumberIndex = 8192;

		/// <summary>
		///     The serial number sub index
		/// </summary>
		private const int SerialNumberSubIndex = 2;

		/// <summary>
		///     The axis type index
		/// </summary>
		private const int AxisTypeIndex = 8196;

		/// <summary>
		///     The axis type sub index
		/// </summary>
		private const int AxisTypeSubIndex = 0;

		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceInformationISeries" /> class.
		/// </summary>
		/// <param name="deviceCommunication"> The <see cref="IDeviceCommunication" />.</param>
		/// <param name="descriptionManager"> The <see cref="IDescriptionManager" />.</param>
		/// <param name="adapterController">The <see cref="IAdapterController" />.</param>
		/// <param name="commonSettings">The <see cref="ICommonSettings" />.</param>
		/// <param name="eventAggregator"> The <see cref="IEventAggregator" />.</param>
		protected DeviceInformationISeries(
			IDeviceCommunication deviceCommunication,
			IDescriptionManager descriptionManager,
			IAdapterController adapterController,
			ICommonSettings commonSettings,
			IEventAggregator eventAggregator)
			: base(deviceCommunication, descriptionManager, adapterController, commonSettings, eventAggregator)
		{ }

		/// <summary>
		///     Gets a value indicating whether SMD has memory module checksum.
		/// </summary>
		/// <value>
		///     <c>true</c> if SMD has memory module checksum; otherwise, <c>false</c>.
		/// </value>
		public override bool HasMemoryModuleChecksum => false;

		/// <summary>
		///     Gets the serial number.
		/// </summary>
		/// <value>
		///     The serial number.
		/// </value>
		public override string SerialNumber => this.ReadSerialNumber(SerialNumberIndex, SerialNumberSubIndex);

		/// <inheritdoc />
		public override string DeviceName => this.ReadDeviceName(DeviceNameCode, DeviceNameSubCode);

		/// <inheritdoc />
		public override string AxisType => this.ReadAxisType(AxisTypeIndex, AxisTypeSubIndex);
	}
}
