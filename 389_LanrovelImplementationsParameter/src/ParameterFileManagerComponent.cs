/*
 * Exports a device's parameter values to parameter-set files and reads and evaluates such files
 * again. The injected services are resolved lazily, the first time a property is read. On export,
 * the list is filtered by the chosen write mode and then by the device's IParameterFileExtension
 * strategy, if it has one. The result is packed into a ParameterSetInfo together with device
 * metadata (PDB-ID, description name, product name and display name), and the chosen writer is
 * then called. Readers and evaluators come from ParameterReaderWriterFactory, keyed by file
 * extension or by format. Write exceptions are traced and swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ParameterFileManager.Contracts;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Microsoft.Practices.Unity;
using DorsaVo;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Implementations.ParameterFileManager.FileFormats;

namespace Lanrovel.Implementations.ParameterFileManager
{
	[Component]
	public class ParameterFileManagerComponent : IParameterFileManager
	{
		/// <summary>
		/// Set once in the constructor; public methods use it for enter, leave and exception
		/// tracing.
		/// </summary>
		private readonly ITracing tracing;
		/// <summary>
		/// These backing fields stay null until a property getter first finds its field empty and
		/// calls SystemManager.InjectServices.
		/// </summary>
		private IDescriptionManager descriptionManager;
		private ILxdDescriptionManager lxdDescriptionManager;
		private IParameterManager parameterManager;
		private IDeviceModuleManager deviceModuleManager;
		private IDeviceManager deviceManager;

		#region constructor

		public ParameterFileManagerComponent()
		{
			// Only tracing is set up here; the services are resolved later, on first property
			// access, not at construction.
			this.tracing = SystemManager.GetTracing(this);
		}

		#endregion

		#region properties
		/// <summary>
		/// Device description manager, used to query for information from LXD-File
		/// This property is injected with an instance of an object that implements 
		/// the IDescriptionManager Interface
		/// </summary>
		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				// InjectServices(this) is expected to fill the [Dependency] properties through
				// their setters; if it leaves this field null, the getter returns null and the
				// caller dereferences it.
				if (this.descriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.descriptionManager;
			}
			set
			{
				this.descriptionManager = value;
			}
		}

		/// <summary>
		/// LXD description manager, used to query for information from LXD-File
		/// This property is injected with an instance of an object that implements 
		/// the ILxdDescriptionManager Interface
		/// </summary>
		/// <value>The LXD manager.</value>
		[Dependency]
		[CLSCompliant(false)]
		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				if (this.lxdDescriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.lxdDescriptionManager;
			}
			set
			{
				this.lxdDescriptionManager = value;
			}
		}

		/// <summary>
		/// Gets or sets the parameter manager.
		/// </summary>
		/// <value>The parameter manager.</value>
		[Dependency]
		public IParameterManager ParameterManager
		{
			get
			{
				if (this.parameterManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.parameterManager;
			}
			set
			{
				this.parameterManager = value;
			}
		}

		/// <summary>
		/// device module manager, used to query for information from LXD-File
		/// This property is injected with an instance of an object that implements 
		/// the IDeviceModuleManager Interface
		/// </summary>
		[Dependency]
		public IDeviceModuleManager DeviceModuleManager
		{
			get
			{
				if (this.deviceModuleManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.deviceModuleManager;
			}
			set
			{
				this.deviceModuleManager = value;
			}
		}

		/// <summary>
		/// device manager, used to query for information from LXD-File
		/// This property is injected with an instance of an object that implements 
		/// the IDeviceManager Interface
		/// </summary>
		[Dependency]
		public IDeviceManager DeviceManager
		{
			get
			{
				if (this.deviceManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.deviceManager;
			}
			set
			{
				this.deviceManager = value;
			}
		}
		#endregion

		#region method

		public string GetPdbId(IDevice device)
		{
			tracing.EnterService(device);
			// The argument check comes after EnterService, so a null call is traced on entry but
			// never on leave.
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			// read PDB-ID from LXD-File
			//
			var pdbId = this.GetPdbIdEntry(device);

			// add Module PDB-ID if device module is known
			//
			var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
			// A null or empty module list returns the device entry unchanged, which may be empty
			// or null.
			if ((null != deviceModules) && (0 < deviceModules.Count()))
			{
				IDeviceModulePdbIdExtension pdbIdExtension;
				LXDDeviceModuleBase lxd;
				foreach (var deviceModule in deviceModules)
				{
					// The strategy is looked up for the device, not for the module, so each
					// iteration gets the same extension; when one exists, it alone supplies every
					// module suffix and the LXD fallback is skipped.
					pdbIdExtension =
						SystemManager.FunctionStrategyManager.
							GetFunctionStrategy<IDeviceModulePdbIdExtension>(
								device);
					if (null != pdbIdExtension)
					{
						pdbId += pdbIdExtension.GetDeviceModulePdbId(deviceModule);
					}
					else
					{
						// Fallback: the module's own LXD supplies the suffix, and a missing LXD,
						// EnclosingLXD, description or PDBID adds nothing.
						lxd = this.LxdDescriptionManager.GetLxd(deviceModule);
						if (null != lxd)
						{
							if ((null != lxd.EnclosingLXD) &&
								(null != lxd.EnclosingLXD.DescriptionInformation) &&
								(false == string.IsNullOrEmpty(lxd.EnclosingLXD.DescriptionInformation.PDBID)))
							{
								pdbId += lxd.EnclosingLXD.DescriptionInformation.PDBID;
							}
						}
					}
				}
			}

			tracing.LeaveService(pdbId);
			return pdbId;
		}

		public AxesDeviceType GetAxesDeviceType(IDevice device)
		{
			tracing.EnterService(device);
			// Stays None when the device has no IParameterFileExtension strategy; the device
			// itself is not null-checked here.
			AxesDeviceType retVal = AxesDeviceType.None;

			var parameterFileExtension = SystemManager.FunctionStrategyManager.
				GetFunctionStrategy<IParameterFileExtension>(device);
			if (null != parameterFileExtension)
			{
				retVal = parameterFileExtension.DeviceType;
			}
			tracing.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Provides the available parameter set writers of this component.
		/// </summary>
		public IEnumerable<IParameterSetWriter> ParameterSetWriters
		{
			get
			{
				// Each read builds new writer instances, in the order Gdc, Csv, Txt, Xml.
				var writers = new List<IParameterSetWriter>()
				{
					new FileFormats.GdcFormat(),
					new FileFormats.CsvFormat(),
					new FileFormats.TxtFormat(),
					new FileFormats.XmlFormat()
				};

				return writers;
			}
		}

		/// <summary>
		/// Searches the parameter set writer with the given supported file format.
		/// </summary>
		/// <param name="format">The file format supported by the searched parameter set writer.</param>
		/// <returns></returns>
		public IParameterSetWriter GetParameterSetWriter(ParameterSetFileFormat format)
		{
			// Each call returns a new writer; any other format, including Lda, which the factory
			// can read, throws NotSupportedException.
			switch (format)
			{
				case ParameterSetFileFormat.Csv: return new FileFormats.CsvFormat();
				case ParameterSetFileFormat.Gdc: return new FileFormats.GdcFormat();
				case ParameterSetFileFormat.Txt: return new FileFormats.TxtFormat();
				case ParameterSetFileFormat.Xml: return new FileFormats.XmlFormat();
				default:
					throw new NotSupportedException(String.Format("The file format '{0}' is not supported to save a parameter set file.", format));
			}
		}

		public void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, IEnumerable<IParameterValue> parameterValues)
		{
			// The short overloads forward with no reference device or values; the ones without a
			// writeMode use AllParams, and this one also uses axis 0.
			this.WriteParameterFile(writer, outputFile, device, null, 0, ParameterSetWriteMode.AllParams, parameterValues, null);
		}

		public void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, int axis, IEnumerable<IParameterValue> parameterValues)
		{
			this.WriteParameterFile(writer, outputFile, device, null, axis, ParameterSetWriteMode.AllParams, parameterValues, null);
		}

		public void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, int axis, ParameterSetWriteMode writeMode, IEnumerable<IParameterValue> parameterValues)
		{
			this.WriteParameterFile(writer, outputFile, device, null, axis, writeMode, parameterValues, null);
		}

		/// <summary>
		/// Writes the parameter file.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="outputFile">The output file.</param>
		/// <param name="device">The device.</param>
		/// <param name="axis">The axis.</param>
		/// <param name="parameterValues">The parameter values.</param>
		/// <param name="parameterValuesRef">The reference parameter values.</param>
		public void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, IDevice deviceRef, int axis, ParameterSetWriteMode writeMode, IEnumerable<IParameterValue> parameterValues, IEnumerable<IParameterValue> parameterValuesRef)
		{
			this.tracing.EnterService(writer, device, axis, writeMode, parameterValues);
			if (null == writer)
			{
				throw new ArgumentNullException("writer");
			}
			if (null == outputFile)
			{
				throw new ArgumentNullException("outputFile");
			}
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}
			if (null == parameterValues)
			{
				throw new ArgumentNullException("parameterValues");
			}

			// A missing LXD, parameter group list or "SafetyObjects" group yields null here, and
			// then no parameter counts as a safety parameter in the filters below.
			var deviceDescription = LxdDescriptionManager.GetLxd(device);
			var safetyObjectGroup = deviceDescription?.ParameterGroupList?.GetParameterGroup("SafetyObjects");

			// AllParams and any unlisted mode keep the list as given. Only Settings mode also
			// filters parameterValuesRef; the other modes leave the reference values unfiltered.
			switch (writeMode)
			{
				case ParameterSetWriteMode.SettingsPlusSafetyParams:
					parameterValues = FilterSettingsPlusSafetyParameterList(parameterValues, safetyObjectGroup);
					break;

				case ParameterSetWriteMode.SettingsNotDefaultValuePlusSafetyParams:
					parameterValues = FilterSettingsDifferentFromFactoryValPlusSafetyParamList(parameterValues, safetyObjectGroup);
					break;

				case ParameterSetWriteMode.NotDefaultValueParams:
					parameterValues = FilterParameterList(parameterValues);
					break;

				case ParameterSetWriteMode.Settings:
					// ToList materialises the filtered result, so the Where predicate runs once
					// rather than each time the writer enumerates.
					parameterValues = parameterValues.Where(parameter => parameter.Parameter.Attributes.IsSetting()).ToList();
					if (parameterValuesRef != null)
						parameterValuesRef = parameterValuesRef.Where(parameter => parameter.Parameter.Attributes.IsSetting()).ToList();
					break;
			}

			var axesDeviceType = AxesDeviceType.None;
			var parameterFileExtension = SystemManager.FunctionStrategyManager.
				GetFunctionStrategy<IParameterFileExtension>(device);
			if (null != parameterFileExtension)
			{
				// The extension sees the list after mode filtering and may replace it entirely,
				// using the axis and the target file.
				parameterValues = parameterFileExtension.GetExportParameterList(axis, parameterValues, outputFile);

				// A positive axis always records DeviceType None; axis 0 or a negative axis
				// records the extension's type. With no extension it stays None.
				if (0 < axis)
				{
					axesDeviceType = AxesDeviceType.None;
				}
				else
				{
					axesDeviceType = parameterFileExtension.DeviceType;
				}
			}

			// Two shapes: without reference values, the Ref fields are left unset. With reference
			// values, each Ref field comes from deviceRef, or is string.Empty when deviceRef is
			// null. Each metadata getter queries the description managers again, so
			// GetPdbId(device) runs once per call here.
			var parameterInfo = (parameterValuesRef == null) ? 
				new ParameterSetInfo
				{
					FileInformation = outputFile,
					ParameterValues = parameterValues,
					DeviceType = axesDeviceType,
					PdbId = GetPdbId(device),
					DescriptionName = GetDescriptionName(device),
					ProductName = GetProductName(device),
					DeviceDisplayName = this.DeviceManager.GetDeviceName(device),
					Device = device,
				} : new ParameterSetInfo
				{
					FileInformation = outputFile,
					ParameterValues = parameterValues,
					ParameterValuesRef = parameterValuesRef,

					DeviceType = axesDeviceType,
					PdbId = GetPdbId(device),
					PdbIdRef = (deviceRef != null) ? GetPdbId(deviceRef) : string.Empty,
					DescriptionName = GetDescriptionName(device),
					DescriptionNameRef = (deviceRef != null) ? GetDescriptionName(deviceRef) : string.Empty,
					ProductName = GetProductName(device),
					ProductNameRef = (deviceRef != null) ? GetProductName(deviceRef) : string.Empty,
					DeviceDisplayName = this.DeviceManager.GetDeviceName(device),
					DeviceDisplayNameRef = (deviceRef != null) ? DeviceManager.GetDeviceName(deviceRef) : string.Empty,
					Device = device,
				};

			// A writer exception is traced and not rethrown, so the method returns normally and
			// LeaveService runs in both cases.
			try
			{
				writer.WriteParameterFile(parameterInfo);
			}
			catch (Exception exc)
			{
				this.tracing.Exception("Error writing Parameter File", exc);
			}
            this.tracing.LeaveService();
		}


		/// <summary>
		/// Reads the parameter file.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns>Information of the parameter file</returns>
		public IParameterFileInfo ReadParameterFile(FileInfo file)
		{
			this.tracing.EnterService(file);
			if (null == file)
			{
				throw new ArgumentNullException("file");
			}
			IParameterFileInfo retVal = null;
			// The factory matches the extension case-insensitively and handles only .gdc and .lda;
			// any other extension makes this method return null.
			IParameterFileReader parameterReader = ParameterReaderWriterFactory.CreateParameterReader(file);
			if (null != parameterReader)
			{
				retVal = parameterReader.ReadParameterFileInfo(file);
			}
			this.tracing.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Reads the parameter file.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="fileFormat">The file format.</param>
		/// <returns>Information of the parameter file</returns>
		public IParameterFileInfo ReadParameterFile(Stream stream, ParameterSetFileFormat fileFormat)
		{
			this.tracing.EnterService(stream);
			if (null == stream)
			{
				throw new ArgumentNullException("stream");
			}
			IParameterFileInfo retVal = null;
			// Only the Gdc format has a stream reader; every other format returns null.
			IParameterStreamReader parameterReader = ParameterReaderWriterFactory.CreateParameterReader(fileFormat);
			if (null != parameterReader)
			{
				retVal = parameterReader.ReadParameterFileInfo(stream, fileFormat);
			}
			this.tracing.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Evaluates the parameter file.
		/// </summary>
		/// <param name="parameterFileInfo">The parameter file info.</param>
		/// <param name="device">The device.</param>
		/// <returns>Gets the Information of the parameter file</returns>
		public IParameterFileDataSet EvaluateParameterFile(IParameterFileInfo parameterFileInfo, IDevice device, bool downloadParametersOnly)
		{
			this.tracing.EnterService(parameterFileInfo, device, downloadParametersOnly);
			// Uses axis 0.
			IParameterFileDataSet retVal = this.EvaluateParameterFile(parameterFileInfo, device, downloadParametersOnly, 0);
			this.tracing.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Evaluates the parameter file.
		/// </summary>
		/// <param name="parameterFileInfo">The parameter file info.</param>
		/// <param name="device">The device.</param>
		/// <param name="downloadParametersOnly">if set to <c>true</c> [download parameters only].</param>
		/// <param name="axis">The axis.</param>
		/// <returns>Information of the parameter file</returns>
		/// <exception cref="System.ArgumentNullException">
		/// parameterFileInfo
		/// or
		/// device
		/// </exception>
		public IParameterFileDataSet EvaluateParameterFile(IParameterFileInfo parameterFileInfo, IDevice device, bool downloadParametersOnly, int axis)
		{
			// The null-conditional lets tracing run before the null check without throwing.
			this.tracing.EnterService(parameterFileInfo?.AxesDeviceType, downloadParametersOnly, axis);
			if (null == parameterFileInfo)
			{
				throw new ArgumentNullException("parameterFileInfo");
			}
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}
			IParameterFileDataSet retVal = null;
			// The evaluator is chosen by the format recorded in the file info, Gdc or Lda; any
			// other format gives a null result.
			IParameterEvaluator parameterEvaluator = ParameterReaderWriterFactory.CreateParameterEvaluator(parameterFileInfo.ParameterSetFileFormat);
			if (null != parameterEvaluator)
			{
				retVal = parameterEvaluator.EvaluateParameters(parameterFileInfo, device, axis, downloadParametersOnly);
			}
			this.tracing.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Writes the service parameter file.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="device">The device.</param>
		/// <param name="parameterValues">The parameter values.</param>
		/// <returns></returns>
		public StreamWriter WriteServiceParameterFile(FileInfo file, IDevice device, IEnumerable<IParameterValue> parameterValues)
		{
			// The axis is fixed at 0, so an existing extension always supplies DeviceType. No
			// write mode filter is applied, and parameterValues is not null-checked before it
			// reaches the extension.
			int axis = 0;
			if (null == file)
			{
				throw new ArgumentNullException("file");
			}
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			var axesDeviceType = AxesDeviceType.None;
			var parameterFileExtension = SystemManager.FunctionStrategyManager.
				GetFunctionStrategy<IParameterFileExtension>(device);
			if (null != parameterFileExtension)
			{
				parameterValues = parameterFileExtension.GetExportParameterList(axis, parameterValues, file);

				if (0 < axis)
				{
					axesDeviceType = AxesDeviceType.None;
				}
				else
				{
					axesDeviceType = parameterFileExtension.DeviceType;
				}
			}

			// Unlike the general writer, this leaves Device and the reference fields unset.
			var parameterInfo = new ParameterSetInfo
			{
				FileInformation = file,
				ParameterValues = parameterValues,
				DeviceType = axesDeviceType,
				PdbId = GetPdbId(device),
				DescriptionName = GetDescriptionName(device),
				ProductName = GetProductName(device),
				DeviceDisplayName = this.DeviceManager.GetDeviceName(device)
			};
			try
			{
				// CSV is used whatever the file's extension. The caller receives the StreamWriter
				// the format returns, or null when writing threw. This method has no enter or
				// leave tracing.
				var parameterSetWriter = new FileFormats.CsvFormat();
				return parameterSetWriter.WriteServiceParameterFile(parameterInfo);
			}
			catch (Exception exc)
			{
				this.tracing.Exception("Error writing Service Parameter File", exc);
			}
			return null;
		}

		#endregion

		#region private methods



		/// <summary>
		/// Keeps downloadable parameters whose value differs from the default or whose default is
		/// not verified. Example: value 5 with a verified default of 5 is dropped; with an
		/// unverified default it is kept.
		/// </summary>
		private static IEnumerable<IParameterValue> FilterParameterList(IEnumerable<IParameterValue> parameterValues)
		{
			var retVal = new List<IParameterValue>();
			foreach (var parameterValue in parameterValues)
			{
				if (parameterValue.Parameter.Attributes.IsDownloadable())
				{
					if((parameterValue.Parameter.DefaultValue.IsVerified == false) ||
						(parameterValue.Compare(parameterValue.Parameter.DefaultValue) != 0))
					{
						retVal.Add(parameterValue);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Keeps the union of downloadable safety parameters and settings, in the input order, with
		/// no default-value check.
		/// </summary>
		private static IEnumerable<IParameterValue> FilterSettingsPlusSafetyParameterList(IEnumerable<IParameterValue> parameterValues, LXDParameterGroup safetyGroup)
		{
			var retVal = new List<IParameterValue>();
			foreach (var parameterValue in parameterValues)
			{
				var parameter = parameterValue.Parameter;

				if (IsDownloadableSafetyParam(safetyGroup, parameterValue.Parameter) || parameter.Attributes.IsSetting())
				{
					retVal.Add(parameterValue);
				}
			}

			return retVal;
		}

		private static bool IsDownloadableSafetyParam(LXDParameterGroup safetyObjects, IParameter parameter)
		{
			// The null-conditional on the next line is redundant after this guard; a parameter
			// whose Id is not an IndexId never counts as a safety parameter.
			if (null == parameter)
			{
				return false;
			}

			// Checking that it is included in the safety group on the LXD.
			var parameterId = parameter?.Id as IndexId;
			if (parameterId == null)
			{
				return false;
			}

			var isSafetyParameter = false;

			if (safetyObjects?.Objects != null)
			{
				// A match needs both Index and SubIndex to equal those of an object in the safety
				// group.
				if (safetyObjects.Objects.Any(safetyObject => safetyObject.Index == parameterId?.Index && safetyObject.SubIndex == parameterId.SubIndex))
				{
					isSafetyParameter = true;
				}
			}

			// And not being ExcludedFromDownload
			return isSafetyParameter && !parameter.Attributes.IsExcludeFromDownload();
		}

        /// <summary>
        /// Safety objects are always kept, even at their default value. Settings are kept only
        /// if they differ from an unverified or unequal default. Other parameters are dropped.
        /// </summary>
        private static IEnumerable<IParameterValue> FilterSettingsDifferentFromFactoryValPlusSafetyParamList(IEnumerable<IParameterValue> parameterValues, LXDParameterGroup safetyGroup)
        {
            var retVal = new List<IParameterValue>();
            foreach (var parameterValue in parameterValues)
            {
                var parameter = parameterValue.Parameter;

                // The safety check comes first, so a safety parameter that is also a setting is
                // kept even at its default value.
                if (IsDownloadableSafetyParam(safetyGroup, parameterValue.Parameter))
				{
					retVal.Add(parameterValue);
				}
                else if (parameter.Attributes.IsSetting())
                {
                    if ((parameter.DefaultValue.IsVerified == false) ||
                        (parameterValue.Compare(parameter.DefaultValue) != 0))
                    {
                        retVal.Add(parameterValue);
                    }
                }
            }

			return retVal;
        }

		private string GetDescriptionName(IDevice device)
		{
			// Returns string.Empty when there is no description; the Name itself may still be
			// null.
			var description = this.DescriptionManager.GetDescription(device);
			if (null == description)
			{
				return string.Empty;
			}
			return description.Name;
		}

		private string GetPdbIdEntry(IDevice device)
		{
			var deviceDescription = LxdDescriptionManager.GetLxd(device);
			if (null == deviceDescription)
			{
				// Returns string.Empty when there is no LXD or no description information;
				// otherwise it returns PDBID unchanged, which may be null.
				return string.Empty;
			}

			var descriptionInfo = deviceDescription.EnclosingLXD.DescriptionInformation;
			if (null == descriptionInfo)
			{
				return string.Empty;
			}

			return descriptionInfo.PDBID;
		}

		private string GetProductName(IDevice device)
		{
			var productName = string.Empty;

			// Starts from the device's product name and appends " / " plus each module's non-empty
			// identity product name. Example: "Drive" with modules "Enc" and "IO" gives "Drive /
			// Enc / IO"; with no description, it starts empty and gives " / Enc / IO".
			var description = this.DescriptionManager.GetDescription(device);
			if (null != description)
			{
				productName = description.ProductName;
			}

			var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
			if ((null != deviceModules) && (0 < deviceModules.Count()))
			{
				foreach (var deviceModule in deviceModules)
				{
					var lxdDeviceModule = this.LxdDescriptionManager.GetLxd(deviceModule);
					if ((null != lxdDeviceModule) && (null != lxdDeviceModule.Identity))
					{
						if (false == string.IsNullOrEmpty(lxdDeviceModule.Identity.ProductName))
						{
							productName = productName + " / " + lxdDeviceModule.Identity.ProductName;
						}
					}
				}
			}

			return productName;
		}

		/// <summary>
		/// Writes the data to clip board.
		/// </summary>
		/// <param name="parameterValue">The parameter value.</param>
		public void WriteDataToClipBoard(IEnumerable<IParameterValue> parameterValue)
		{
			try
			{
				var parameterSetWriter = new FileFormats.CsvFormat();
				// The CSV writer receives a ParameterSetInfo with null FileInformation and null
				// PdbId, DescriptionName and ProductName; any exception is traced and swallowed.
				var parameterInfo = new ParameterSetInfo
				{
					FileInformation = null,
					ParameterValues = parameterValue,
					DeviceType = AxesDeviceType.None,
					PdbId = null,
					DescriptionName = null,
					ProductName = null,
					DeviceDisplayName = string.Empty,
				};
				parameterSetWriter.WriteParameterFile(parameterInfo);
			}
			catch (Exception exc)
			{
				this.tracing.Exception(exc);
			}
		}
		
		#endregion
	}
}
