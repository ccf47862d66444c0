namespace Lanrovel.Safety.DeviceInformationStrategy
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Timers;
	using Lanrovel.Safety.DeviceInformationStrategy.Properties;
	using Lanrovel.Safety.Events;
	using Lanrovel.Safety.Integration.Adapters;
	using Lanrovel.Safety.Model;
	using Lanrovel.Safety.Services;
	using Lanrovel.Safety.Strategies;
	using Prism.Events;
	using Timer = System.Timers.Timer;

	/// <summary>
	///     Class describing the common code for all device information strategies.
	/// </summary>
	/// <seealso cref="IDeviceInformation" />
	public abstract class DeviceInformationBase : IDeviceInformation, IDeviceStrategy
	{
		/// <summary>
		///     The checksum strategy name
		/// </summary>
		private const string ChecksumStrategy = "ChecksumReader";

		/// <summary>
		///     The memory module checksum property
		/// </summary>
		private const string ChecksumMemoryModuleProperty = "MemoryModuleCRC";

		/// <summary>
		///     The safety module checksum property
		/// </summary>
		private const string ChecksumSafetyModuleProperty = "SafetyModuleCRC";

		/// <summary>
		///     The device communication
		/// </summary>
		private readonly IDeviceCommunication _deviceCommunication;

		/// <summary>
		///     The description manager
		/// </summary>
		private readonly IDescriptionManager _descriptionManager;

		/// <summary>
		///     The adapter controller
		/// </summary>
		internal IAdapterController _adapterController;

		/// <summary>
		///     The safety module checksum parameter
		/// </summary>
		private ChecksumParameter safetyModuleChecksumParameter;

		/// <summary>
		///     The memory module checksum parameter
		/// </summary>
		private ChecksumParameter memoryModuleChecksumParameter;

		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceInformationBase" /> class.
		/// </summary>
		/// <param name="deviceCommunication">The <see cref="IDeviceCommunication" />.</param>
		/// <param name="descriptionManager">The <see cref="IDescriptionManager" />.</param>
		/// <param name="adapterController">The <see cref="IAdapterController" />.</param>
		/// <param name="commonSettings">The <see cref="ICommonSettings" />.</param>
		/// <param name="eventAggregator">The <see cref="IEventAggregator" />.</param>
		protected DeviceInformationBase(
			IDeviceCommunication deviceCommunication,
			IDescriptionManager descriptionManager,
			IAdapterController adapterController,
			ICommonSettings commonSettings,
			IEventAggregator eventAggregator)
		{
			this.CommonSettings = commonSettings;
			this._deviceCommunication = deviceCommunication;
			this._descriptionManager = descriptionManager;
			this._adapterController = adapterController;

			// This repeats the assignment above and has no further effect.
			this._deviceCommunication = deviceCommunication;

			// This event is the only thing that clears a cached checksum early. Without an
			// aggregator, values expire only through the one-second timer.
			eventAggregator?.GetEvent<ConnectionStateChangedEvent>()?.Subscribe(this.ConnectionStateChanged);
		}

		/// <summary>
		///     Gets the common settings.
		/// </summary>
		/// <value>
		///     The common settings.
		/// </value>
		protected ICommonSettings CommonSettings { get; }

		/// <summary>
		///     Gets the engineering device.
		/// </summary>
		/// <value>
		///     The engineering device.
		/// </value>
		protected object EngineeringDevice => this.CommonSettings.DeviceInformation.EngineeringDevice;

		/// <summary>
		///     Gets a value indicating whether SMD has memory module checksum.
		/// </summary>
		/// <value>
		///     <c>true</c> if SMD has memory module checksum; otherwise, <c>false</c>.
		/// </value>
		public abstract bool HasMemoryModuleChecksum { get; }

		/// <inheritdoc />
		public abstract string EncodedType { get; }

		/// <summary>
		///     Gets the safety module checksum.
		/// </summary>
		/// <value>
		///     The safety module checksum.
		/// </value>
		public string SafetyModuleChecksum
		{
			get
			{
				var checksumText = string.Empty;

				// The descriptions are read again as long as either parameter is still null. If
				// the description manager or the "ChecksumReader" strategy is missing, they are
				// looked up on every call.
				if (this.safetyModuleChecksumParameter == null || this.memoryModuleChecksumParameter == null)
				{
					this.ReadChecksumParameterDescriptions();
				}

				if (this.safetyModuleChecksumParameter != null &&
					this.safetyModuleChecksumParameter.IsDefined)
				{
					if (this._deviceCommunication != null &&
						this._deviceCommunication.ConnectionState == ConnectionState.Online)
					{
						// While online, a cached value is returned without a device read. It stays
						// for about one second after it is set, then the timer clears it. A
						// connection state change also clears it.
						var cachedValue = this.safetyModuleChecksumParameter.ChecksumValue;

						if (cachedValue != null)
						{
							return cachedValue;
						}

						var communicationResult = this._deviceCommunication.ReadParameter(
							this.safetyModuleChecksumParameter.Address,
							this.safetyModuleChecksumParameter.Subaddress);

						if (communicationResult != null &&
							communicationResult.Success &&
							communicationResult.Data != null)
						{
							// Convert.ToUInt32 throws when Data cannot be converted, for example a
							// negative value or text that is not a number. The exception is not
							// caught here.
							var checksum = Convert.ToUInt32(communicationResult.Data, CultureInfo.InvariantCulture);
							checksumText = new Checksum(checksum).ToString();
							// Nothing is cached on a failed read, so the next call tries the
							// device again instead of repeating the error for a second.
							this.safetyModuleChecksumParameter.ChecksumValue = checksumText;
						}
					}
					else if (this.DeviceCommunication != null &&
							this.DeviceCommunication.ConnectionState == ConnectionState.Offline)
					{
						if (this.AdapterController != null)
						{
							var adapter = this.AdapterController.GetAdapter<IHostAdapter>();

							if (adapter != null)
							{
								checksumText = adapter.GetChecksum(this.EngineeringDevice);
							}
						}

						if (string.IsNullOrEmpty(checksumText))
						{
							checksumText = Resource.OfflineText;
						}
					}
				}

				// This fallback is reached when the parameter is not defined, the read fails, or
				// the connection is neither Online nor Offline.
				if (string.IsNullOrEmpty(checksumText))
				{
					checksumText = Resource.ReadErrorText;
				}

				return checksumText;
			}
		}

		/// <summary>
		///     Gets the memory module checksum.
		/// </summary>
		/// <value>
		///     The memory module checksum.
		/// </value>
		public string MemoryModuleChecksum
		{
			get
			{
				var checksumText = string.Empty;

				// Same lazy lookup as in SafetyModuleChecksum. Both parameters are loaded
				// together, so either getter fills in the other.
				if (this.safetyModuleChecksumParameter == null || this.memoryModuleChecksumParameter == null)
				{
					this.ReadChecksumParameterDescriptions();
				}

				if (this.memoryModuleChecksumParameter != null &&
					this.memoryModuleChecksumParameter.IsDefined)
				{
					if (this._deviceCommunication != null &&
						this._deviceCommunication.ConnectionState == ConnectionState.Online)
					{
						var cachedValue = this.memoryModuleChecksumParameter.ChecksumValue;

						if (cachedValue != null)
						{
							return cachedValue;
						}

						var communicationResult = this._deviceCommunication.ReadParameter(
							this.memoryModuleChecksumParameter.Address,
							this.memoryModuleChecksumParameter.Subaddress);

						if (communicationResult != null &&
							communicationResult.Success &&
							communicationResult.Data != null)
						{
							var checksum = Convert.ToUInt32(communicationResult.Data, CultureInfo.InvariantCulture);
							checksumText = new Checksum(checksum).ToString();
							this.memoryModuleChecksumParameter.ChecksumValue = checksumText;
						}
					}
					else if (this.DeviceCommunication != null &&
							this.DeviceCommunication.ConnectionState == ConnectionState.Offline)
					{
						if (this.AdapterController != null)
						{
							var adapter = this.AdapterController.GetAdapter<IHostAdapter>();

							if (adapter != null)
							{
								// The offline path uses GetChecksum2, while the safety module uses
								// GetChecksum. These two calls must stay paired with their
								// properties.
								checksumText = adapter.GetChecksum2(this.EngineeringDevice);
							}
						}

						if (string.IsNullOrEmpty(checksumText))
						{
							checksumText = Resource.OfflineText;
						}
					}
				}

				if (string.IsNullOrEmpty(checksumText))
				{
					checksumText = Resource.ReadErrorText;
				}

				return checksumText;
			}
		}

		/// <inheritdoc />
		public abstract string SerialNumber { get; }

		/// <inheritdoc />
		public abstract string DeviceName { get; }

		/// <inheritdoc />
		public abstract string AxisType { get; }

		/// <summary>
		///     Reads the serial number from the device.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="subCode">The sub code.</param>
		/// <returns>
		///     Serial number of device or error text.
		/// </returns>
		protected string ReadSerialNumber(int code, int subCode)
		{
			var serial = string.Empty;

			if (this.DeviceCommunication != null &&
				this.DeviceCommunication.ConnectionState == ConnectionState.Online)
			{
				var communicationResult = this.DeviceCommunication.ReadParameter(code, subCode);

				if (communicationResult != null && communicationResult.Success && communicationResult.Data != null)
				{
					serial = communicationResult.Data.ToString();
				}
				else if (string.IsNullOrEmpty(serial))
				{
					serial = Resource.ReadErrorText;
				}
			}
			else if (this.DeviceCommunication != null &&
					 this.DeviceCommunication.ConnectionState == ConnectionState.Offline)
			{
				if (this.AdapterController != null)
				{
					var adapter = this.AdapterController.GetAdapter<IHostAdapter>();

					if (adapter != null)
					{
						serial = adapter.GetSerialNumber(this.EngineeringDevice);
					}
				}

				if (string.IsNullOrEmpty(serial))
				{
					serial = Resource.OfflineText;
				}
			}
			else
			{
				serial = Resource.ReadErrorText;
			}

			return serial;
		}

		/// <summary>
		///     Reads the device name from the device.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="subCode">The sub code.</param>
		/// <returns>
		///     The device name text or error text.
		/// </returns>
		protected string ReadDeviceName(int code, int subCode)
		{
			var deviceName = string.Empty;

			if (this.DeviceCommunication != null &&
				this.DeviceCommunication.ConnectionState == ConnectionState.Online)
			{
				var communicationResult = this.DeviceCommunication.ReadParameter(code, subCode);

				if (communicationResult != null && communicationResult.Success && communicationResult.Data != null)
				{
					deviceName = communicationResult.Data.ToString();
				}
			}
			else if (this.DeviceCommunication != null &&
					this.DeviceCommunication.ConnectionState == ConnectionState.Offline)
			{
				if (this.AdapterController != null)
				{
					var adapter = this.AdapterController.GetAdapter<IHostAdapter>();

					if (adapter != null)
					{
						deviceName = adapter.GetDeviceName(this.EngineeringDevice);
					}
				}

				if (string.IsNullOrEmpty(deviceName))
				{
					deviceName = Resource.OfflineText;
				}
			}

			// This covers an online read that failed or returned empty text, and a connection that
			// is neither Online nor Offline.
			if (string.IsNullOrEmpty(deviceName))
			{
				deviceName = Resource.ReadErrorText;
			}

			return deviceName;
		}

		/// <summary>
		///     Reads the checksum parameter definitions from description manager if they do not exist in the read cache.
		/// </summary>
		private void ReadChecksumParameterDescriptions()
		{
			// The pattern is true only when the manager is non-null and has a non-null
			// SafetyOptionDescription. In every other case both parameters stay null.
			if (this._descriptionManager is not { SafetyOptionDescription: not null })
			{
				return;
			}

			var safetyOptionDescriptions = this._descriptionManager.SafetyOptionDescription;

			var safetyOptionStrategy = safetyOptionDescriptions.GetStrategy(ChecksumStrategy);

			if (safetyOptionStrategy == null)
			{
				return;
			}

			// The memory module parameter is read even for families whose HasMemoryModuleChecksum
			// is false. Whether the getter reports a value depends only on the description text.
			this.memoryModuleChecksumParameter = ReadProperty(safetyOptionStrategy, ChecksumMemoryModuleProperty);
			this.safetyModuleChecksumParameter = ReadProperty(safetyOptionStrategy, ChecksumSafetyModuleProperty);
		}


		/// <summary>
		///     Reads the property.
		/// </summary>
		/// <param name="safetyOptionStrategy">The safety option strategy.</param>
		/// <param name="property">The property.</param>
		/// <returns>
		///     <see cref="ChecksumParameter" />
		/// </returns>
		private static ChecksumParameter ReadProperty(
			ISafetyOptionStrategy safetyOptionStrategy,
			string property)
		{
			var parameterText = safetyOptionStrategy.GetProperty(property);

			// A missing property, a wrong format or an unparsable number all give IsDefined =
			// false with address 0:0. The getters check IsDefined before they use the address, so
			// 0:0 is never read from the device.
			if (string.IsNullOrEmpty(parameterText))
			{
				return new ChecksumParameter(false, 0, 0);
			}

			// C<index>:<subindex> -> C2000:15
			if (parameterText.StartsWith("C", StringComparison.Ordinal))
			{
				var checkChecksumFormat = @"C\d+:\d+";

				if (!Regex.IsMatch(parameterText, checkChecksumFormat))
				{
					return new ChecksumParameter(false, 0, 0);
				}

				// The first ':' splits index from sub-index. The regex guarantees at least one
				// digit on each side, so neither substring length can be negative.
				var indexText =
					parameterText.Substring(1, parameterText.IndexOf(":", StringComparison.Ordinal) - 1);
				var subIndexText = parameterText.Substring(
					parameterText.IndexOf(":", StringComparison.Ordinal) + 1,
					parameterText.Length - parameterText.IndexOf(":", StringComparison.Ordinal) - 1);

				// Values outside the int range fail TryParse. They come back as not defined
				// instead of throwing.
				if (!int.TryParse(indexText, out var index) ||
					!int.TryParse(subIndexText, out var subIndex))
				{
					return new ChecksumParameter(false, 0, 0);
				}

				return new ChecksumParameter(true, index, subIndex);
			}

			if (parameterText.StartsWith("I0x", StringComparison.Ordinal))
			{
				var checkChecksumFormat = @"I0x[0-9a-fA-F]+:\d+";

				if (!Regex.IsMatch(parameterText, checkChecksumFormat))
				{
					return new ChecksumParameter(false, 0, 0);
				}

				var indexText =
					parameterText.Substring(3, parameterText.IndexOf(":", StringComparison.Ordinal) - 3);
				var subIndexText = parameterText.Substring(
					parameterText.IndexOf(":", StringComparison.Ordinal) + 1,
					parameterText.Length - parameterText.IndexOf(":", StringComparison.Ordinal) - 1);

				if (!int.TryParse(
						indexText,
						NumberStyles.AllowHexSpecifier,
						CultureInfo.InvariantCulture,
						out var index)
					|| !int.TryParse(subIndexText, out var subIndex))
				{
					return new ChecksumParameter(false, 0, 0);
				}

				return new ChecksumParameter(true, index, subIndex);
			}

			return new ChecksumParameter(false, 0, 0);
		}

		/// <summary>
		///     Class representing a checksum parameter.
		/// </summary>
		private class ChecksumParameter
		{
			/// <summary>
			///     The lock object guarding the cached values
			/// </summary>
			private static readonly object LockObject = new object();

			/// <summary>
			///     The checksum value
			/// </summary>
			private string checksumValue;

			/// <summary>
			///     The checksum timer
			/// </summary>
			private readonly Timer checksumTimer = new(1000);

			/// <summary>
			///     Initializes a new instance of the <see cref="ChecksumParameter" /> class.
			/// </summary>
			/// <param name="isDefined">
			///     if set to <c>true</c> [is defined].
			/// </param>
			/// <param name="address">The address.</param>
			/// <param name="subaddress">The subaddress.</param>
			public ChecksumParameter(
				bool isDefined,
				int address,
				int subaddress)
			{
				this.Address = address;
				this.Subaddress = subaddress;
				this.IsDefined = isDefined;

				// Clear cached values after timeout
				this.checksumTimer.Elapsed += (sender, args) =>
					{
						// LockObject is static, so all ChecksumParameter instances share one lock.
						// The getter reads without taking it.
						lock (LockObject)
						{
							this.checksumValue = null;
							this.checksumTimer.Enabled = false;
						}
					};
			}

			/// <summary>
			///     Gets the address.
			/// </summary>
			/// <value>
			///     The address.
			/// </value>
			public int Address { get; }

			/// <summary>
			///     Gets the subaddress.
			/// </summary>
			/// <value>
			///     The subaddress.
			/// </value>
			public int Subaddress { get; }

			/// <summary>
			///     Gets a value indicating whether this <see cref="ChecksumParameter" /> is defined.
			/// </summary>
			/// <value>
			///     <c>true</c> if defined; otherwise, <c>false</c>.
			/// </value>
			public bool IsDefined { get; }

			/// <summary>
			///     Gets or sets the checksum value.
			/// </summary>
			/// <value>
			///     The checksum value.
			/// </value>
			public string ChecksumValue
			{
				get
				{
					return this.checksumValue;
				}
				set
				{
					// Every set restarts the timer, null included. Clearing the value through this
					// setter therefore still arms a tick, which does nothing more than set null
					// again.
					lock (LockObject)
					{
						this.checksumValue = value;
						this.checksumTimer.Enabled = true;
					}
				}
			}
		}

		#region IDeviceStrategy

		/// <inheritdoc />
		public event EventHandler DeviceConnectionStateChanged;

		/// <summary>
		///     Gets the device communication.
		/// </summary>
		/// <value>
		///     The device communication.
		/// </value>
		protected IDeviceCommunication DeviceCommunication => this._deviceCommunication;

		/// <summary>
		///     Gets the adapter controller.
		/// </summary>
		/// <value>
		///     The adapter controller.
		/// </value>
		protected IAdapterController AdapterController => this._adapterController;

		/// <summary>
		///     Called when [connection state changed].
		/// </summary>
		/// <param name="connectionState">
		///     State of the connection.
		/// </param>
		private void ConnectionStateChanged(ConnectionState connectionState)
		{
			// A cached checksum from the previous connection is cleared so the next read goes to
			// the device or the project data. Subscribers are notified only after the clear, so
			// any value they re-read is fresh.
			if (this.safetyModuleChecksumParameter != null)
			{
				this.safetyModuleChecksumParameter.ChecksumValue = null;
			}

			if (this.memoryModuleChecksumParameter != null)
			{
				this.memoryModuleChecksumParameter.ChecksumValue = null;
			}

			this.DeviceConnectionStateChanged?.Invoke(this, new EventArgs());
		}

		#endregion

		/// <summary>
		///     Reads the axis type from the device.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="subCode">The sub code.</param>
		/// <returns>
		///     The axis type or error text.
		/// </returns>
		protected string ReadAxisType(int code, int subCode)
		{
			// Only online reads reach the selection-text lookup. 8196:0 is the select list whose
			// text describes the numeric value. If there is no adapter controller or host adapter,
			// the result is an empty string, not error text.
			ushort axisType = 0;

			if (this.DeviceCommunication != null &&
				this.DeviceCommunication.ConnectionState == ConnectionState.Online)
			{
				var communicationResult = this.DeviceCommunication.ReadParameter(code, subCode);

				if (communicationResult != null && communicationResult.Success && communicationResult.Data != null)
				{
					// ToUInt16 throws for values outside 0 to 65535. The exception is not caught
					// here.
					axisType = Convert.ToUInt16(communicationResult.Data, CultureInfo.InvariantCulture);
				}
				else
				{
					return Resource.ReadErrorText;
				}

				if (this.AdapterController != null)
				{
					var adapter = this.AdapterController.GetAdapter<IHostAdapter>();

					// 8196 = Axis type
					// Sub = 0
					if (adapter != null)
					{
						return adapter.GetSelectText(8196, 0, axisType);
					}
				}
			}
			else if (this.DeviceCommunication != null &&
					this.DeviceCommunication.ConnectionState == ConnectionState.Offline)
			{
				return Resource.OfflineText;
			}
			else
			{
				return Resource.ReadErrorText;
			}

			return string.Empty;
		}
	}
}
