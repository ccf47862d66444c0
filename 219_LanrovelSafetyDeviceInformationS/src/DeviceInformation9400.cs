namespace Lanrovel.Safety.DeviceInformationStrategy
{
	using Lanrovel.Safety.Integration.Adapters;
	using Lanrovel.Safety.Services;
	using Lanrovel.Safety.Strategies;
	using Prism.Events;

	/// <summary>
	///     Class representing the 9400 product family.
	/// </summary>
	/// <seealso cref="DeviceInformationBase" />
	public class DeviceInformation9400 : DeviceInformationBase
	{
		/// <summary>
		///     The device name code
		/// </summary>
		private const int DeviceNameCode = 199;

		/// <summary>
		///     The device name sub code
		/// </summary>
		private const int DeviceNameSubCode = 0;

		/// <summary>
		///     The serial number code
		/// </summary>
		private const int SerialNumber9400Code = 204;

		/// <summary>
		///     The serial number sub code
		/// </summary>
		private const int SerialNumber9400SubCode = 7;

		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceInformation9400" /> class.
		/// </summary>
		/// <param name="deviceCommunication"> The <see cref="IDeviceCommunication" />.</param>
		/// <param name="descriptionManager"> The <see cref="IDescriptionManager" />.</param>
		/// <param name="adapterController">The <see cref="IAdapterController" />.</param>
		/// <param name="commonSettings">The <see cref="ICommonSettings" />.</param>
		/// <param name="eventAggregator"> The <see cref="IEventAggregator" />.</param>
		public DeviceInformation9400(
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
		public override bool HasMemoryModuleChecksum => true;

		/// <inheritdoc />
		public override string EncodedType => "E94";

		/// <summary>
		///     Gets the serial number.
		/// </summary>
		/// <value>
		///     The serial number.
		/// </value>
		public override string SerialNumber => this.ReadSerialNumber(SerialNumber9400Code, SerialNumber9400SubCode);

		/// <inheritdoc />
		public override string DeviceName => this.ReadDeviceName(DeviceNameCode, DeviceNameSubCode);

		/// <inheritdoc />
		public override string AxisType => "-";
	}
}
