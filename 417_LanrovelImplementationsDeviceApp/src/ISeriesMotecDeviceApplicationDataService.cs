using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Iodd.Abstractions;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplication
{
	/// <summary>
	/// Contains services for devices with motec base hardware
	/// </summary>
	[Component]
	// ReSharper disable once InconsistentNaming
	internal class ISeriesMotecDeviceApplicationDataService : IISeriesMotecDeviceApplicationDataService, IComponent
	{
		#region IComponent Members

		private ITracing tracing;

		/// <summary>
		/// This method is called once after the component is created.
		/// </summary>
		public void StartUp()
		{
			// Before the system manager is initialised, services cannot be injected yet and
			// InjectServices must be called later; tracing is requested in either case.
			if (SystemManager.IsInitialized)
			{
				// if the system manager is already initialized we can inject the services automatically
				// otherwise we have to call the InjectServices() method later
				SystemManager.InjectServices(this);
			}

			tracing = SystemManager.GetTracing(this);
		}

		#endregion IComponent Members

		#region IInstallerDataService Members

		#region LZRHardwareSetPresetFile

		/// <summary>
		/// Reads a /I/ file and returns an <see cref="IParameterSetFile"/> object.
		/// </summary>
		/// <param name="stream">
		/// The stream to read from.
		/// It remains valid after leaving the method.
		/// </param>
		/// <returns>
		/// A <see cref="IParameterSetFile"/> object.
		/// </returns>
		public IParameterSetFile ReadParameterSetFile(Stream stream)
		{
			this.tracing?.EnterService(stream);

			var result = ism.ParameterSetFile.ParameterSetFile.Read(stream);

			this.tracing?.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Writes a /I/ parameter set file with the specified device and parameter values.
		/// </summary>
		/// <param name="device">The <see cref="IDevice"/>.</param>
		/// <param name="stream">
		/// The stream to write to.
		/// It remains valid after leaving the method.
		/// </param>
		/// <param name="parameterValues">The set of <see cref="IParameterValue"/>.</param>
		/// <param name="safetyParameterSetCrc">The CRC of the safety parameter set (optional).</param>
		/// <param name="safetyParameterSetFile">
		/// The safety data <see cref="IParameterSetFile"/> (optional, read from stream if not provided explicitly)
		/// </param>
		/// <returns>
		/// A <see cref="IParameterSetFile"/> object.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">The <paramref name="device"/> is null.</exception>
		/// <exception cref="System.ArgumentNullException">The <paramref name="stream"/> is null.</exception>
		/// <exception cref="System.ArgumentNullException">The <paramref name="parameterValues"/> is null.</exception>
		public IParameterSetFile WriteParameterSetFile(
			IDevice device,
			Stream stream,
			IEnumerable<IParameterValue> parameterValues,
			uint? safetyParameterSetCrc = null,
			IParameterSetFile safetyParameterSetFile = null)
		{
			this.tracing?.EnterService(device, stream, parameterValues, safetyParameterSetCrc, safetyParameterSetFile);

			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}

			if (parameterValues == null)
			{
				throw new ArgumentNullException(nameof(parameterValues));
			}

			IParameterValue safetyCrcParameterValue = null;
			if (safetyParameterSetCrc.HasValue)
			{
				safetyCrcParameterValue = GetSafetyCrcParameterValue(device, safetyParameterSetCrc.Value);
			}

			var result = ism.ParameterSetFile.ParameterSetFile.Write(
				device,
				stream,
				parameterValues,
				safetyCrcParameterValue,
				safetyParameterSetFile);

			this.tracing?.LeaveService(result);

			return result;
		}

		#endregion Installer Preset

		#region Io-Link Datafile (Io-Link.ism)

		/// <summary>
		/// Reads a IoLink.ism file and returns an <see cref="Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile.IIoLinkDataFile"/>
		/// object.
		/// </summary>
		/// <param name="stream">
		/// The stream to read from.
		/// It remains valid after leaving the method.
		/// </param>
		/// <returns>
		/// A <see cref="Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile.IIoLinkDataFile"/> object.
		/// </returns>
		public Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile.IIoLinkDataFile ReadIoLinkDataFile(
			Stream stream)
		{
			this.tracing?.EnterService(stream);

			var result = Implementations.DeviceApplication.ism.IoLinkDataFile.IoLinkDataFile.Read(stream);

			this.tracing?.LeaveService(result);

			return result;
		}

		#endregion Io-Link Datafile (Io-Link.ism)

		#region Value Conversion

		/// <summary>
		/// Gets value object by <paramref name="valueBytes"/> of <paramref name="parameter"/>
		/// </summary>
		/// <param name="parameter">
		/// The parameter.
		/// </param>
		/// <param name="valueBytes">
		/// Associated value bytes
		/// </param>
		/// <exception cref="InvalidDataException">
		/// The <see cref="ItemDataType"/>  <paramref name="parameter"/> is not supported.
		/// </exception>
		/// <returns>
		/// The value object.
		/// </returns>
		public object GetValueObject(IParameter parameter, byte[] valueBytes)
		{
			this.tracing?.EnterService(parameter, valueBytes);

			object result;

			switch (parameter.ItemDataType)
			{
				case ItemDataType.Bool:
				{
					// Every numeric case reads from offset 0 and needs at least the type's size in
					// bytes; shorter arrays throw ArgumentException from BitConverter. Byte order
					// follows the machine.
					result = BitConverter.ToBoolean(valueBytes, 0);
					break;
				}

				case ItemDataType.Byte:
				{
					result = valueBytes[0];
					break;
				}

				case ItemDataType.SByte:
				{
					// unchecked reinterprets the byte as a signed value, so 0xFF gives -1 instead
					// of an overflow.
					result = unchecked((sbyte)valueBytes[0]);
					break;
				}

				case ItemDataType.Int16:
				{
					result = BitConverter.ToInt16(valueBytes, 0);
					break;
				}

				case ItemDataType.UInt16:
				{
					result = BitConverter.ToUInt16(valueBytes, 0);
					break;
				}

				case ItemDataType.Int32:
				{
					result = BitConverter.ToInt32(valueBytes, 0);
					break;
				}

				case ItemDataType.UInt32:
				{
					result = BitConverter.ToUInt32(valueBytes, 0);
					break;
				}

				case ItemDataType.Int64:
				{
					result = BitConverter.ToInt64(valueBytes, 0);
					break;
				}

				case ItemDataType.UInt64:
				{
					result = BitConverter.ToUInt64(valueBytes, 0);
					break;
				}

				case ItemDataType.Float:
				{
					result = BitConverter.ToSingle(valueBytes, 0);
					break;
				}

				case ItemDataType.Double:
				{
					result = BitConverter.ToDouble(valueBytes, 0);
					break;
				}

				case ItemDataType.Array:
				{
					// The caller's array is returned as is, not copied.
					result = valueBytes;
					break;
				}

				case ItemDataType.String:
				{
					// The bytes are decoded as ISO-8859-1, the encoding the parameter set file
					// uses.
					var str = ism.ParameterSetFile.ParameterSetFile.EncodingIso88591.GetString(valueBytes);
					// cut off after the \0 terminator
					var cutPos = str.IndexOf('\0');
					// Fixed-size string fields are padded after a \0 terminator, so only the text
					// before the first \0 is kept. Without a terminator the whole buffer is used.
					result = cutPos >= 0 ? str.Substring(0, cutPos) : str;
					break;
				}

				default:
				{
					throw new InvalidDataException(
						String.Format(
							CultureInfo.InvariantCulture,
							"Cannot convert value bytes of parameter {0}",
							parameter));
				}
			}

			this.tracing?.LeaveService(result);

			return result;
		}

		#endregion Value Conversion

		/// <summary>
		/// Checks if the io_link_data_file and the user_data_file are consistent.
		/// </summary>
		/// <param name="device">
		/// A device.
		/// </param>
		/// <param name="ioLinkDataFile">
		/// The io_link_data_file.
		/// </param>
		/// <param name="userDataFile">
		/// The user_data_file.
		/// </param>
		/// <returns>
		/// <c>false</c> if there are errors. otherwise <c>true</c>
		/// </returns>
		public bool IoLinkDataFileIsConsistentWithUserDataFile(
			IDevice device,
			IIoLinkDataFile ioLinkDataFile,
			IParameterSetFile userDataFile)
		{
			this.tracing?.EnterService(ioLinkDataFile, userDataFile);

			// ReSharper disable PossibleNullReferenceException
			if (ioLinkDataFile == null)
			{
				this.tracing?.LeaveService(true);
				return true;
			}
			// ReSharper restore PossibleNullReferenceException

			var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);

			if (functionStrategy == null)
			{
				this.tracing?.LeaveService(false);
				return false;
			}

			var deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			if (deviceCapabilities == null)
			{
				this.tracing?.LeaveService(false);
				return false;
			}

			var result = true;

			try
			{
				// Terminals are numbered from 1 up to CountOfTerminals inclusive. The port
				// configuration dictionary is keyed the same way, so a missing entry for any
				// terminal makes the files inconsistent.
				for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
				{
					var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);

					if (terminalCapabilities == null)
					{
						result = false;
						break;
					}

					var terminalFunctionSelectionAddress = terminalCapabilities.TerminalFunctionSelectionAddress;

					if (null == terminalFunctionSelectionAddress)
					{
						result = false;
						break;
					}

					var userDataFileValueBytes = userDataFile.GetParameterDataBytes(terminalFunctionSelectionAddress);

					if (userDataFileValueBytes == null || userDataFileValueBytes.Length == 0)
					{
						result = false;
						break;
					}

					var terminalFunctionValue = GetUIntValue(userDataFileValueBytes);

					IPortConfiguration ioLinkDataPortConfiguration;
					if (!ioLinkDataFile.PortConfigurations.TryGetValue(terminalNumber, out ioLinkDataPortConfiguration))
					{
						result = false;
						break;
					}

					// Function selection values 3, 18 and 34 are the ones that need an IO-Link
					// port mode here; every other value must not be in IO-Link mode.
					switch (terminalFunctionValue)
					{
						case 3U:
						case 18U:
						case 34U:
						{
							if (ioLinkDataPortConfiguration.PortMode != PortModeIoLinkManual
								&& ioLinkDataPortConfiguration.PortMode != PortModeIoLinkAutostart)
							{
								result = false;
								// This break leaves only the switch; the break after the switch
								// ends the terminal loop with result false.
								break;
							}

							if (PortConfigurationIsConsistent(
								terminalCapabilities,
								ioLinkDataPortConfiguration,
								userDataFile))
							{
								// This continue moves on to the next terminal. The break
								// statements inside the switch only leave the switch, and the
								// break after it then stops the loop with result false.
								continue;
							}

							result = false;
							break;
						}
						default:
						{
							if (ioLinkDataPortConfiguration.PortMode == PortModeIoLinkManual
								|| ioLinkDataPortConfiguration.PortMode == PortModeIoLinkAutostart)
							{
								result = false;
								break;
							}

							continue;
						}
					}

					// Reached only when a case in the switch has set result to false.
					break;
				}
			}
			catch
			{
				// A malformed parameter length makes GetUIntValue throw; that is caught here and
				// reported as an inconsistency rather than passed to the caller.
				result = false;
			}

			this.tracing?.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Determines the UserData dirty flag.
		/// </summary>
		/// <param name="device">
		/// The device.
		/// </param>
		/// <param name="applicationDataFile">
		/// The application Data File.
		/// </param>
		/// <param name="ioLinkParameterFileDataSet">
		/// The io Link Parameter File Data Set.
		/// </param>
		/// <param name="ioLinkDeviceDescriptionSet">
		/// The io Link Device Description Set.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="device"/> is null.
		/// or
		/// The <paramref name="applicationDataFile"/> is null.
		/// </exception>
		/// <returns>
		/// The UserData dirty flag.
		/// </returns>
		public bool IoLinkDataFileIsMissingOrDirty(
			IDevice device,
			IApplicationDataFile applicationDataFile,
			out SortedDictionary<int, IoLinkParameterFileData> ioLinkParameterFileDataSet,
			out SortedDictionary<int, IoLinkDeviceDescription> ioLinkDeviceDescriptionSet)
		{
			this.tracing?.EnterService(device, applicationDataFile);

			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			if (applicationDataFile == null)
			{
				throw new ArgumentNullException(nameof(applicationDataFile));
			}

			ioLinkParameterFileDataSet = new SortedDictionary<int, IoLinkParameterFileData>();
			ioLinkDeviceDescriptionSet = new SortedDictionary<int, IoLinkDeviceDescription>();

			var hashesAreDifferent = false;

			try
			{
				IIoLinkInfoFile ioLinkInfoFile;
				// ioLinkDataParameterFileSet may be null if no io-link ports are configured
				if (!ExtractAndReadIoLinkFolderFiles(
					applicationDataFile,
					out ioLinkParameterFileDataSet,
					out ioLinkDeviceDescriptionSet,
					out ioLinkInfoFile))
				{
					this.tracing?.LeaveService(true);
					return true;
				}

				IIoLinkDataFile ioLinkDataFile = null;
				var file = GetFile(
					applicationDataFile,
					FileType.LoadFile,
					"IO_LINK_DATA");
				if (file != null)
				{
					using (var stream = file.OpenRead())
					{
						// ReSharper disable once AssignNullToNotNullAttribute
						ioLinkDataFile = ReadIoLinkDataFile(stream);
					}
				}

				if (ioLinkDataFile == null)
				{
					this.tracing?.LeaveService(true);
					return true;
				}

				IParameterSetFile userDataFile = null;
				file = GetFile(
					applicationDataFile,
					FileType.LoadFile,
					"USER_DATA");
				if (file != null)
				{
					using (var stream = file.OpenRead())
					{
						// ReSharper disable once AssignNullToNotNullAttribute
						userDataFile = ReadParameterSetFile(stream);
					}
				}

				if (userDataFile == null)
				{
					this.tracing?.LeaveService(true);
					return true;
				}

				if (!IoLinkDataFileIsConsistentWithUserDataFile(device, ioLinkDataFile, userDataFile))
				{
					this.tracing?.LeaveService(true);
					return true;
				}

				var ioLinkParameterFileManager =
					SystemManager.GetService<IIoLinkParameterFileManager>();

				if (ioLinkParameterFileManager == null)
				{
					this.tracing?.LeaveService(true);
					return true;
				}

				// This can be null when the IoLink folder is absent; then only the presence and
				// consistency checks above decide the result.
				if (ioLinkParameterFileDataSet != null)
				{
					foreach (var key in ioLinkParameterFileDataSet.Keys)
					{
						var parameterizationIsActivated = IoLinkAndDataStorageActivated(
							device,
							userDataFile,
							key);

						if (!parameterizationIsActivated)
						{
							continue;
						}

						uint parameterizationCrc;
						// A port with data storage active but no stored CRC cannot be compared, so
						// the data counts as missing or dirty.
						if (ioLinkInfoFile?.ParameterizationCrc == null
							|| !ioLinkInfoFile.ParameterizationCrc.TryGetValue(key, out parameterizationCrc))
						{
							this.tracing?.LeaveService(true);
							return true;
						}

						IoLinkParameterFileData ioLinkParameterFileData;
						if (ioLinkParameterFileDataSet == null
							|| !ioLinkParameterFileDataSet.TryGetValue(key, out ioLinkParameterFileData)
							|| ioLinkParameterFileData?.ParameterValues == null)
						{
							this.tracing?.LeaveService(true);
							return true;
						}

						IoLinkDeviceDescription ioLinkDeviceDescription;
						if (ioLinkDeviceDescriptionSet == null
							|| !ioLinkDeviceDescriptionSet.TryGetValue(key, out ioLinkDeviceDescription)
							|| ioLinkDeviceDescription == null)
						{
							this.tracing?.LeaveService(true);
							return true;
						}

						// Only read-write values go into the rebuilt parameter file. This
						// filtering must match the rules used when the stored CRC was produced, or
						// the CRCs will never agree.
						var writableParameterValues = FilterWritable(ioLinkParameterFileData.ParameterValues.ToList());

						var ioLinkParameterSetFileBytes = ioLinkParameterFileManager.GetParameterFile(
							device,
							key,
							ioLinkDeviceDescription,
							writableParameterValues);

						var calculatedCrc =
							CalculateCrc(ioLinkParameterSetFileBytes);

						// The parameter file is rebuilt from the current values and its CRC is
						// compared with the one in IoLink.info. Any port that differs marks the
						// whole set dirty.
						if (calculatedCrc == parameterizationCrc)
						{
							continue;
						}

						hashesAreDifferent = true;
						break;
					}
				}
			}
			catch
			{
				// Any exception while reading or comparing counts as dirty, so a damaged archive
				// leads to a rewrite rather than being trusted as current.
				hashesAreDifferent = true;
			}

			this.tracing?.LeaveService(hashesAreDifferent);

			return hashesAreDifferent;
		}

		/// <summary>
		/// Calculates the CRC of specified bytes.
		/// </summary>
		/// <param name="byteArray">
		/// The bytes.
		/// </param>
		/// <returns>
		/// The CRC.
		/// </returns>
		public uint CalculateCrc(byte[] byteArray)
		{
			this.tracing?.EnterService(byteArray);

			// The CRC starts at UInt32.MaxValue and is fed one byte at a time, with each result
			// passed in as the next starting value. An empty array returns UInt32.MaxValue.
			var crc = UInt32.MaxValue;
			foreach (var byteValue in byteArray)
			{
				crc = DorsaVo.Checksum.GetCRCChecksum(new[] { byteValue }, crc);
			}

			this.tracing?.LeaveService(crc);

			return crc;
		}

		/// <summary>
		/// Reads a IoLink.info file and returns an <see cref="IIoLinkInfoFile"/>
		/// object.
		/// </summary>
		/// <param name="stream">
		/// The stream to read from.
		/// It remains valid after leaving the method.
		/// </param>
		/// <returns>
		/// A <see cref="IIoLinkInfoFile"/> object.
		/// </returns>
		public IIoLinkInfoFile ReadIoLinkInfoFile(Stream stream)
		{
			this.tracing?.EnterService(stream);

			var result = ism.IoLinkInfoFile.Read(stream);

			this.tracing?.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Writes a IoLink.info file with the specified device and parameter values.
		/// </summary>
		/// <param name="stream">The stream to write to.
		/// It remains valid after leaving the method.
		/// </param>
		/// <param name="parameterizationCrc">The a dictionary of CRCs for each Io-Link port.</param>
		/// <returns>
		/// A <see cref="IIoLinkInfoFile"/> object.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// The stream is null.
		/// or
		/// The parameterizationCrc is null.
		/// </exception>
		public IIoLinkInfoFile WriteIoLinkInfoFile(Stream stream, IDictionary<int, uint> parameterizationCrc)
		{
			this.tracing?.EnterService(stream, parameterizationCrc);

			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}

			if (parameterizationCrc == null)
			{
				throw new ArgumentNullException(nameof(parameterizationCrc));
			}

			var result = ism.IoLinkInfoFile.Write(stream, parameterizationCrc);

			this.tracing?.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Checks the associated IoLinkDataElement. If there is none, a new one is created.
		/// </summary>
		/// <param name="device">The <see cref="IDevice"/>.</param>
		/// <param name="terminalFunction">The function of the terminal. </param>
		/// <returns>
		/// The associated <see cref="IoLinkDataElement"/>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">The <paramref name="device"/> is null.</exception>
		/// <exception cref="System.ArgumentNullException">The <paramref name="terminalFunction"/> is null.</exception>
		public IoLinkDataElement CheckAssociatedIoLinkDataElement(
			IDevice device,
			TerminalFunction terminalFunction)
		{
			this.tracing?.EnterService(device, terminalFunction);

			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			if (terminalFunction == null)
			{
				throw new ArgumentNullException(nameof(terminalFunction));
			}

			var dataElement = SystemManager.GetService<IProjectManager>()?.GetDataElement<IoLinkDataElement>(device);
			// ReSharper disable once PossibleNullReferenceException
			if (dataElement == null)
			{
				this.tracing?.LeaveService(null);
				return null;
			}

			// A terminal function that does not use IO-Link must not keep stored IO-Link data, so
			// any stored data for that terminal is removed.
			if (!terminalFunction.UsesIoLink)
			{
				// remove the data element because the terminal function does not support io link
				dataElement.RemoveData(terminalFunction.TerminalNumber);
				this.tracing?.LeaveService(dataElement);
				return dataElement;
			}

			var ioLinkParameterFileData = dataElement.GetIoLinkParameterFileData(terminalFunction.TerminalNumber);

			if (ioLinkParameterFileData == null || ioLinkParameterFileData.Length == 0)
			{
				this.tracing?.LeaveService(dataElement);
				return dataElement;
			}

			// Stored data whose vendor ID or device ID differs from the newly selected terminal
			// function belongs to another device and is removed.
			if (!IoLinkParameterFileIsValid(terminalFunction, ioLinkParameterFileData))
			{
				dataElement.RemoveData(terminalFunction.TerminalNumber);
			}

			this.tracing?.LeaveService(dataElement);
			return dataElement;
		}

		/// <summary>
		/// Extracts all Iodd zip archives which are stored in the source directory of the given
		/// <see cref="IDeviceApplicationPreview"/>.
		/// </summary>
		/// <param name="deviceApplicationPreview">
		/// The device application preview.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="deviceApplicationPreview"/> is null or not of type <see cref="DeviceApplicationPreview"/>.
		/// </exception>
		/// <returns>
		/// A dictionary indicating the Ioddentifiers with the zip-archive fileinfos.
		/// May be null.
		/// </returns>
		public IDictionary<IoddIdentifier, FileInfo> ExtractIoddZipArchives(
			IDeviceApplicationPreview deviceApplicationPreview)
		{
			this.tracing?.EnterService(deviceApplicationPreview);

			var preview = deviceApplicationPreview as DeviceApplicationPreview;
			if (preview == null)
			{
				throw new ArgumentNullException(nameof(deviceApplicationPreview));
			}

			// collect all fileNames in the IoLink folder
			var fileNames = preview.GetNamesOfFilesInIoLinkFolder();
			if (fileNames == null || fileNames.Count == 0)
			{
				this.tracing?.LeaveService(null);
				return null;
			}

			var listWithIoLinkDeviceZipArchives = new List<string>();

			// reduce filenames to that those who are storing IoDD files
			foreach (var fileName in fileNames)
			{
				if (IsValidFileNameOfIoddZipArchive(fileName))
				{
					listWithIoLinkDeviceZipArchives.Add(fileName);
				}
			}

			// return if there are no IoDD files
			if (listWithIoLinkDeviceZipArchives.Count == 0)
			{
				this.tracing?.LeaveService(null);
				return null;
			}

			// get the service to extract the IoDD
			var ioLinkDeviceDescriptionManager =
				SystemManager.GetService<IIoLinkDeviceDescriptionManager>();

			if (ioLinkDeviceDescriptionManager == null)
			{
				this.tracing?.LeaveService(null);
				return null;
			}

			// extract Ioddentifiers from all files stored in the Io-Link folder
			var listOfIoLinkIoddEntryPaths = new Dictionary<IoddIdentifier, FileInfo>();
			// ReSharper disable once PossibleNullReferenceException
			foreach (var fileName in listWithIoLinkDeviceZipArchives)
			{
				try
				{
					var zipArchiveFileInfo = preview.GetFileFromIoLinkFolder(fileName);
					
					if (zipArchiveFileInfo == null || !zipArchiveFileInfo.Exists)
					{
						continue;
					}

					var ioLinkDeviceDescription =
						ioLinkDeviceDescriptionManager.ReadFromZipArchive(zipArchiveFileInfo);

					if (ioLinkDeviceDescription == null)
					{
						continue;
					}
					
					// map the identifier to the zip archive
					listOfIoLinkIoddEntryPaths[ioLinkDeviceDescription.Identifier] = zipArchiveFileInfo;
				}
				catch
				{
					// next file ( if there are any left )
				}
			}

			this.tracing?.LeaveService(listOfIoLinkIoddEntryPaths);
			return listOfIoLinkIoddEntryPaths;
		}

		#endregion IInstallerDataService Members

		#region Public Internal Methods

		internal static bool IsValidFileNameOfIoddZipArchive(string candidate)
		{
			if (candidate == null)
			{
				return false;
			}

			// check standard naming
			return candidate.StartsWith("IODD") && candidate.EndsWith(".zip");
		}

		#endregion Public Internal Methods

		#region Private Methods


		private static bool IoLinkParameterFileIsValid(TerminalFunction terminalFunction, byte[] byteArray)
		{
			try
			{
				var ioLinkParameterFileManager =
					SystemManager.GetService<IIoLinkParameterFileManager>();

				if (ioLinkParameterFileManager == null)
				{
					return false;
				}

				// ReSharper disable once RedundantAssignment
				IoLinkParameterFileData ioLinkParameterFileData = null;

				using (var memoryStream = new MemoryStream(byteArray))
				{
					ioLinkParameterFileData = ioLinkParameterFileManager.ReadParameterFileIdentificationData(memoryStream);
				}

				if (ioLinkParameterFileData == null)
				{
					return false;
				}

				// ReSharper disable once PossibleNullReferenceException
				if (terminalFunction == null || !terminalFunction.UsesIoLink)
				{
					return false;
				}

				if (terminalFunction.VendorId != ioLinkParameterFileData.VendorId
					|| terminalFunction.DeviceId != ioLinkParameterFileData.DeviceId)
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		private static IParameterValue GetSafetyCrcParameterValue(IDevice device, uint safetyParameterSetCrc)
		{
			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

#pragma warning disable CS0618
			var safetyCheckSumParameter = indexParameterManager?.GetIndexParameter(
				device,
				0x2114,
				0x02);
#pragma warning restore CS0618

			if (safetyCheckSumParameter != null)
			{
				return indexParameterManager.CreateParameterValue(safetyCheckSumParameter, null, safetyParameterSetCrc);
			}
			else
			{
				return null;
			}
		}

		private static bool PortConfigurationIsConsistent(
			ITerminalCapabilities terminalCapabilities,
			IPortConfiguration ioLinkDataPortConfiguration,
			IParameterSetFile parameterSetFile)
		{
			var valMethodAddress = terminalCapabilities.ValidationMethodAddress;
			var valMethodValue = GetUIntValue(parameterSetFile.GetParameterDataBytes(valMethodAddress));

			// Validation method 0 must pair with ValidationAndBackup 0 in autostart mode; method 1
			// needs the checks below, and any larger value is rejected after the method-1 block.
			if (valMethodValue == 0U)
			{
				return ioLinkDataPortConfiguration.ValidationAndBackup == 0
					&& PortModeIoLinkAutostart == ioLinkDataPortConfiguration.PortMode;
			}

			if (valMethodValue == 1U)
			{
				if (PortModeIoLinkManual != ioLinkDataPortConfiguration.PortMode
					&& PortModeIoLinkAutostart != ioLinkDataPortConfiguration.PortMode)
				{
					return false;
				}

				var backupMethodAddress = terminalCapabilities.BackupMethodAddress;
				var backupMethodValue = GetUIntValue(parameterSetFile.GetParameterDataBytes(backupMethodAddress));

				// Backup method 0, 1 or 2 must match ValidationAndBackup 2, 3 or 4. Any other
				// backup value skips this check and is not rejected.
				switch (backupMethodValue)
				{
					case 0U:
					{
						if (ioLinkDataPortConfiguration.ValidationAndBackup != 2)
						{
							return false;
						}

						break;
					}

					case 1U:
					{
						if (ioLinkDataPortConfiguration.ValidationAndBackup != 3)
						{
							return false;
						}

						break;
					}

					case 2U:
					{
						if (ioLinkDataPortConfiguration.ValidationAndBackup != 4)
						{
							return false;
						}

						break;
					}
				}

				var configuredVendorIdAddress = terminalCapabilities.ConfiguredVendorIdAddress;
				var configuredVendorIdValue =
					GetUIntValue(parameterSetFile.GetParameterDataBytes(configuredVendorIdAddress));

				if (Convert.ToUInt32(ioLinkDataPortConfiguration.VendorId) != configuredVendorIdValue)
				{
					return false;
				}

				var configuredDeviceIdAddress = terminalCapabilities.ConfiguredDeviceIdAddress;
				var configuredDeviceIdValue =
					GetUIntValue(parameterSetFile.GetParameterDataBytes(configuredDeviceIdAddress));

				if (Convert.ToUInt32(ioLinkDataPortConfiguration.DeviceId) != configuredDeviceIdValue)
				{
					return false;
				}

				var portCycleTimeAddress = terminalCapabilities.PortCycleTimeAddress;
				var portCycleTimeValue = GetUIntValue(parameterSetFile.GetParameterDataBytes(portCycleTimeAddress));

				try
				{
					// The stored cycle time is in tenths of a millisecond and is converted to the
					// coded form used by the IO-Link data file before comparing.
					var codedCycleTime = ioLinkDataPortConfiguration.GetCodedCycleTimeFromTenthsOfMilliSeconds(
						portCycleTimeValue);

					// tolerance (delta) = 1
					if (Math.Abs(ioLinkDataPortConfiguration.CodedCycleTime - codedCycleTime) > 1)
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}

			if (valMethodValue > 1U)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Only 1-, 2- and 4-byte values are accepted and are read with BitConverter, so byte order
		/// follows the machine. Any other length, including 0, throws InvalidDataException, and a
		/// null array throws NullReferenceException.
		/// </summary>
		private static uint GetUIntValue(byte[] byteArray)
		{
			switch (byteArray.Length)
			{
				case 1:
				{
					return Convert.ToUInt32(byteArray[0]);
				}

				case 2:
				{
					return Convert.ToUInt32(BitConverter.ToUInt16(byteArray, 0));
				}

				case 4:
				{
					return BitConverter.ToUInt32(byteArray, 0);
				}

				default:
				{
					throw new InvalidDataException(nameof(byteArray));
				}
			}
		}

		private static AbstractFile GetFile(IApplicationDataFile applicationDataFile, FileType fileType, string fileName)
		{
			if (applicationDataFile == null || String.IsNullOrEmpty(fileName))
			{
				return null;
			}

			if (fileType == FileType.IoLinkFile)
			{
				foreach (var file in applicationDataFile.IoLinkDataAbstractFiles)
				{
					// Names are compared with ordinal, case-sensitive equality, and the first
					// match is returned.
					if (file.Name.Equals(fileName))
					{
						return file;
					}
				}
			}
			else if (fileType == FileType.LoadFile)
			{
				foreach (var file in applicationDataFile.ApplicationDataAbstractFiles)
				{
					if (file.Name.Equals(fileName))
					{
						return file;
					}
				}
			}
			else if (fileType == FileType.SafetyFile)
			{
				// For safety files the dictionary maps each file to its name, so the value is
				// compared and the key is returned.
				foreach (var kvp in applicationDataFile.SafetyDataAbstractFiles)
				{
					if (kvp.Value.Equals(fileName))
					{
						return kvp.Key;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Filters the given parameter values (set of <see cref="IoLinkParameterValue"/>) by
		/// AccessRights == rw.
		/// </summary>
		/// <param name="parameterValues">The parameter values</param>
		/// <returns>List of <see cref="IoLinkParameterValue"/></returns>
		private static IList<IoLinkParameterValue> FilterWritable(
			IList<IoLinkParameterValue> parameterValues)
		{
			return parameterValues
				.Where(parameterValue => parameterValue?.Parameter != null
				&& parameterValue.Parameter.AccessRights == Iodd.Abstractions.VariableDescription.AccessRights.ReadWrite)
				.ToList();
		}

		/// <summary>
		/// Extract the needed file content from the temporary extracted IoLink folder.
		/// </summary>
		/// <param name="applicationDataFile">
		/// The <see cref="IApplicationDataFile"/>
		/// </param>
		/// <param name="ioLinkParameterFileDataSet">
		/// Out set of extracted io-link parameter file data
		/// </param>
		/// <param name="ioLinkDeviceDescriptionSet">
		/// Out io-link device description set.
		/// </param>
		/// <param name="ioLinkInfoFile">
		/// Out io-link info file
		/// </param>
		/// <returns>
		/// True if successful
		/// </returns>
		private static bool ExtractAndReadIoLinkFolderFiles(
			IApplicationDataFile applicationDataFile,
			out SortedDictionary<int, IoLinkParameterFileData> ioLinkParameterFileDataSet,
			out SortedDictionary<int, IoLinkDeviceDescription> ioLinkDeviceDescriptionSet,
			out IIoLinkInfoFile ioLinkInfoFile)
		{
			ioLinkParameterFileDataSet = null;
			ioLinkDeviceDescriptionSet = null;
			ioLinkInfoFile = null;

			// No IoLink folder content means no IO-Link ports are configured. This is reported as
			// success with all out values left null, and the caller must accept null sets.
			if (applicationDataFile?.IoLinkDataAbstractFiles == null)
			{
				return true;
			}

			SortedDictionary<int, FileSystemItem> ioLinkParameterFiles;
			List<FileSystemItem> ioLinkDescriptionFileArchiveList;

			var tempDirectory = ExtractIoLinkFolderContent(
				applicationDataFile.IoLinkDataAbstractFiles,
				out ioLinkParameterFiles,
				out ioLinkDescriptionFileArchiveList);

			try
			{
				// Parameter files with no device description archives cannot be interpreted, so
				// they count as a failure. No parameter files at all is treated as a normal case.
				if (ioLinkParameterFiles != null && 0 < ioLinkParameterFiles.Count)
				{
					if (ioLinkDescriptionFileArchiveList == null
						|| ioLinkDescriptionFileArchiveList.Count == 0)
					{
						return false;
					}

					ReadExtractedIoLinkFiles(
						ioLinkParameterFiles,
						ioLinkDescriptionFileArchiveList,
						out ioLinkParameterFileDataSet,
						out ioLinkDeviceDescriptionSet);
				}
			}
			catch
			{
				return false;
			}
			finally
			{
				if (tempDirectory != null)
				{
					// The extracted copies are only needed while the parameter files and archives
					// are read, so the temporary folder is removed even when reading fails.
					tempDirectory.Delete();
				}
			}

			try
			{
				// The IoLink.info file is read through the registered service rather than this
				// instance, because this method is static and has no access to this.
				var ioLinkDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
				var file = GetFile(
					applicationDataFile,
					FileType.IoLinkFile,
					"IoLink.info");
				// ReSharper disable once PossibleNullReferenceException
				if (file != null)
				{
					using (var stream = file.OpenRead())
					{
						// ReSharper disable once AssignNullToNotNullAttribute
						ioLinkInfoFile = ioLinkDataService.ReadIoLinkInfoFile(stream);
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads the extracted io-link files into a dictionary
		/// </summary>
		/// <param name="ioLinkParameterFiles">
		/// The io-link parameter files, dictionary &lt;terminal number, file system object&gt;
		/// </param>
		/// <param name="ioLinkDescriptionFileArchiveList">
		/// List of io-link device descriptions
		/// </param>
		/// <param name="ioLinkParameterFileDataSet">
		/// Dictionary &lt;terminal number, io-link parameter file data&gt;
		/// </param>
		/// <param name="ioLinkDeviceDescriptionSet">
		/// Dictionary &lt;terminal number, io-link device description&gt;
		/// </param>
		private static void ReadExtractedIoLinkFiles(
			SortedDictionary<int, FileSystemItem> ioLinkParameterFiles,
			List<FileSystemItem> ioLinkDescriptionFileArchiveList,
			out SortedDictionary<int, IoLinkParameterFileData> ioLinkParameterFileDataSet,
			out SortedDictionary<int, IoLinkDeviceDescription> ioLinkDeviceDescriptionSet)
		{
			ioLinkParameterFileDataSet = new SortedDictionary<int, IoLinkParameterFileData>();
			ioLinkDeviceDescriptionSet = new SortedDictionary<int, IoLinkDeviceDescription>();

			if (ioLinkParameterFiles == null)
			{
				return;
			}

			if (ioLinkDescriptionFileArchiveList == null)
			{
				return;
			}

			var ioLinkDeviceDescriptions = new List<IoLinkDeviceDescription>();
			var ioLinkDeviceDescriptionManager =
				SystemManager.GetService<IIoLinkDeviceDescriptionManager>();

			if (ioLinkDeviceDescriptionManager == null)
			{
				return;
			}

			foreach (var fileSystemItem in ioLinkDescriptionFileArchiveList)
			{
				try
				{
					var ioLinkDeviceDescription = ioLinkDeviceDescriptionManager.ReadFromZipArchive(
						new FileInfo(fileSystemItem.FullName));
					// ReadFromZipArchive may return null and the null is still added; the matching
					// loop would then throw on it when it reads Identifier.
					ioLinkDeviceDescriptions.Add(ioLinkDeviceDescription);
				}
				catch
				{
					// next file
				}
			}

			if (ioLinkDeviceDescriptions.Count == 0)
			{
				return;
			}

			var ioLinkParameterFileManager =
				SystemManager.GetService<IIoLinkParameterFileManager>();

			if (ioLinkParameterFileManager == null)
			{
				return;
			}

			foreach (var terminalNumber in ioLinkParameterFiles.Keys)
			{
				var ioLinkParameterFile = ioLinkParameterFiles[terminalNumber];
				// ReSharper disable once PossibleNullReferenceException
				if (ioLinkParameterFile != null)
				{
					var identificationData = ioLinkParameterFileManager.ReadParameterFileIdentificationData(
						ioLinkParameterFile.FullName);

					if (identificationData != null)
					{
						foreach (var ioLinkDeviceDescription in ioLinkDeviceDescriptions)
						{
							// A parameter file is matched to a description by vendor ID, device ID
							// and revision; the first archive that matches wins, and ports without
							// a match get no entry.
							if (ioLinkDeviceDescription.Identifier.VendorId == identificationData.VendorId
								&& ioLinkDeviceDescription.Identifier.DeviceId == identificationData.DeviceId
								&& ioLinkDeviceDescription.Identifier.Revision == identificationData.ProfileRevision)
							{
								// I/O-Link parameter file match to device description
								ioLinkDeviceDescriptionSet.Add(terminalNumber, ioLinkDeviceDescription);
								break;
							}
						}
					}
				}
			}

			foreach (var terminalNumber in ioLinkParameterFiles.Keys)
			{
				IoLinkDeviceDescription ioLinkDeviceDescription;

				if (!ioLinkDeviceDescriptionSet.TryGetValue(
					terminalNumber,
					out ioLinkDeviceDescription))
				{
					continue;
				}

				var ioLinkParameterFile = ioLinkParameterFiles[terminalNumber];
				if (ioLinkParameterFile == null)
				{
					continue;
				}

				// Only terminals that have a matched description are read in full, because
				// ReadParameterFile needs that description to interpret the values.
				var ioLinkParameterFileData = ioLinkParameterFileManager.ReadParameterFile(
						ioLinkParameterFile.FullName,
						ioLinkDeviceDescription);

				if (ioLinkParameterFileData != null)
				{
					ioLinkParameterFileDataSet.Add(terminalNumber, ioLinkParameterFileData);
				}
			}
		}

		/// <summary>
		/// Extracts the IoLink folder content
		/// </summary>
		/// <param name="ioLinkDataAbstractFiles">
		/// The io link data abstract files
		/// </param>
		/// <param name="ioLinkParameterFiles">
		/// The io link parameter files
		/// </param>
		/// <param name="ioLinkDescriptionFileArchives">
		/// The io link description file archives
		/// </param>
		/// <returns>
		/// The <see cref="DiskFolder"/>
		/// </returns>
		private static DiskFolder ExtractIoLinkFolderContent(
			Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ioLinkDataAbstractFiles,
			out SortedDictionary<int, FileSystemItem> ioLinkParameterFiles,
			out List<FileSystemItem> ioLinkDescriptionFileArchives)
		{
			ioLinkParameterFiles = new SortedDictionary<int, FileSystemItem>();
			ioLinkDescriptionFileArchives = new List<FileSystemItem>();

			DiskFolder tempDirectory = null;

			try
			{
				tempDirectory = new DiskFolder(
					SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString()).FullName);
			}
			catch
			{
				// Creating the temporary folder failed; the maps are emptied and a null folder is
				// returned, so the caller has nothing to delete.
				ioLinkParameterFiles.Clear();
				ioLinkDescriptionFileArchives.Clear();
			}

			if (ioLinkDataAbstractFiles == null)
			{
				return tempDirectory;
			}

			foreach (var abstractFile in ioLinkDataAbstractFiles)
			{
				try
				{
					// CopyTo is called with a null target when the temporary folder could not be
					// created; the exception that follows is swallowed, so the maps stay empty.
					var fileSystemItem = abstractFile.CopyTo(tempDirectory, true);

					if (fileSystemItem.Name.EndsWith(IoLinkParameterFileData.IoLinkParameterValueSetFileExtension))
					{
						// ioLinkParameterFile
						var terminalNumber = GetTerminalNumberFromFileName(fileSystemItem.Name);

						// only single port files are valid
						if (1 <= terminalNumber)
						{
							// Add throws on a second file for the same terminal number; the catch
							// below then skips that file, so the first file seen for a port is the
							// one kept.
							ioLinkParameterFiles.Add(
								terminalNumber,
								fileSystemItem);
						}
					}
					else if (IsValidFileNameOfIoddZipArchive(abstractFile.Name))
					{
						// io-link device description zip archive
						ioLinkDescriptionFileArchives.Add(fileSystemItem);
					}
				}
				catch
				{
					continue;
				}
			}

			return tempDirectory;
		}

		/// <summary>
		/// Extracts the terminal number from file name the certification files
		/// </summary>
		/// <param name="fileName">
		/// The file name
		/// </param>
		/// <returns>
		/// The terminal number
		/// </returns>
		private static int GetTerminalNumberFromFileName(string fileName)
		{
			if (string.IsNullOrEmpty(fileName)
				|| !PortIolParValSetRegex.IsMatch(fileName))
			{
				return -1;
			}

			var indexOfParValSet = fileName.IndexOf(".", StringComparison.InvariantCulture);

			// IndexOf returns -1 when there is no dot, and a dot at or before the end of the
			// prefix leaves no digits to parse; both cases come out as -1.
			if (FilePrefix.Length >= indexOfParValSet)
			{
				return -1;
			}

			int terminalNumber;
			// Parses the text between the prefix and the first dot, so "Port3.<ext>" gives 3. A
			// name whose digits are not directly after the prefix fails to parse and yields -1.
			var isNumber = Int32.TryParse(
				fileName.Substring(
					FilePrefix.Length,
					indexOfParValSet - FilePrefix.Length),
				out terminalNumber);

			if (!isNumber)
			{
				return -1;
			}

			return terminalNumber;
		}

		/// <summary>
		/// Gets information whether the Io-Link Data Storage mode of the specified device terminal is activated.
		/// </summary>
		/// <param name="device">A device.</param>
		/// <param name="userDataFile">The user_data_file.</param>
		/// <param name="terminalNumber">The terminal number the terminal.</param>
		/// <returns>True if Data Storage is enabled.</returns>
		private static bool IoLinkAndDataStorageActivated(
			IDevice device,
			IParameterSetFile userDataFile,
			int terminalNumber)
		{
			var functionStrategy =
				SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			var deviceCapabilities = functionStrategy?.GetDeviceCapabilities(device);

			if (deviceCapabilities == null)
			{
				return false;
			}

			var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
		
			// A missing terminal or missing function selection address means data storage is
			// treated as inactive, and the port is skipped in the CRC comparison.
			if (null == terminalCapabilities?.TerminalFunctionSelectionAddress)
			{
				return false;
			}

			var functionSelectionValue =
				userDataFile.GetParameterDataBytes(terminalCapabilities.TerminalFunctionSelectionAddress);

			if (functionSelectionValue == null)
			{
				return false;
			}

			var backupMethodValue = userDataFile.GetParameterDataBytes(terminalCapabilities.BackupMethodAddress);

			if (backupMethodValue == null)
			{
				return false;
			}

			try
			{
				var functionSelection = Convert.ToInt32(GetUIntValue(functionSelectionValue));
				if (!functionStrategy.FunctionSelectionUsesIoLink(device, terminalNumber, functionSelection))
				{
					return false;
				}

				var backupMethod = Convert.ToInt32(GetUIntValue(backupMethodValue));

				return functionStrategy.DataStorageIsEnabled(device, terminalNumber, backupMethod);
			}
			catch
			{
				return false;
			}
		}

		#endregion Private Methods

		#region Private Fields

		private const int PortModeIoLinkManual = 1;
		private const int PortModeIoLinkAutostart = 2;

		private const string FilePrefix = "Port";
		/// <summary>
		/// The pattern has no anchors, so IsMatch succeeds wherever
		/// "Port&lt;digits&gt;&lt;extension&gt;" appears in the name; the extension text is used as
		/// regex syntax, so any dot in it matches any character.
		/// </summary>
		private static readonly Regex PortIolParValSetRegex = new Regex(FilePrefix + "(\\d)+" + IoLinkParameterFileData.IoLinkParameterValueSetFileExtension);

		#endregion Private Fields
	}
}
