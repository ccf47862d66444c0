/*
 * Reads LDA application files through the device application services and evaluates their stored
 * values against a device's parameters. ReadParameterFileInfo takes header data from a preview,
 * then opens the full application and copies its parameter values into a ParameterFileInfoLda.
 * EvaluateParameters turns those values into parameter ids and lets an optional device extension
 * choose the entries for an axis. It then sorts the results into the valid, invalid and unknown
 * lists of a single parameter set numbered 1. If the preview cannot be opened, this is logged
 * through the tracing instance created in the constructor.
 */
namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering;
    using Engineering.DeviceApplication.Contracts.Model;
    using Engineering.DeviceApplication.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.ParameterFileManager.Contracts.FunctionExtensions;
    using Engineering.ParameterFileManager.Contracts.Model;
    using Engineering.ParameterFileManager.Contracts.Services;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Threading;
    using Model.Device;

    /// <summary>
    /// Lda format (LANROVEL Drive Application File).
    /// </summary>
    internal class LdaFormat : IParameterFileReader, IParameterEvaluator
    {
        /// <summary>
        /// Used only to log a preview that cannot be opened.
        /// </summary>
        private readonly ITracing tracing;

        public LdaFormat()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Reads the parameter file information.
        /// </summary>
        /// <param name="file">Lda file to read parameter information from.</param>
        /// <returns>
        /// LDA file information.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter file is null.</exception>
        /// <exception cref="FileNotFoundException">Parameter file was not found.</exception>
        public IParameterFileInfo ReadParameterFileInfo(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            if (!file.Exists)
            {
                throw new FileNotFoundException(@"File " + file.Name + @" does not exist.");
            }

            var deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>();
            // The preview supplies the header fields. A null preview is logged and returns null
            // instead of throwing, so callers must handle a null result.
            IDeviceApplicationPreview deviceApplicationPreview = deviceApplicationManager.OpenPreview(file);
            if (deviceApplicationPreview == null)
            {
                this.tracing.Error("Cannot open LDA file '" + file.FullName + @"'.");
                return null;
            }

            // LDA files do not set PdbName, LoadLanrovelDefaultSetting or SaveUserSetting; the two
            // flags stay null.
            var fileInfo = new ParameterFileInfoLda()
            {
                ParameterSetFileFormat = ParameterSetFileFormat.LanrovelDrivesApplication,
                File = file,
                PdbId = deviceApplicationPreview.PdbId,
                EncodedType = deviceApplicationPreview.EncodedType,
                Name = deviceApplicationPreview.Name,
                DeviceDescription = deviceApplicationPreview.DeviceDescription
            };

            var deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
            // The file is opened a second time, in full, to reach its parameter set. The values
            // are copied into a list, so ParameterValueCount can use Count.
            IDeviceApplication deviceApplication = deviceApplicationBuilder.Open(file);
            var parameterValues = deviceApplicationBuilder.ParametersetBuilder.GetParameterValues(deviceApplication.Parameterset)
                .ToList();
            fileInfo.DeviceApplication = deviceApplication;
            fileInfo.ParameterValues = parameterValues;
            // Here the extension is chosen from the preview rather than from a device. Without
            // one, the axes type is Undefined.
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterFileExtension>(deviceApplicationPreview);
            if (extension != null)
            {
                fileInfo.AxesDeviceType = extension.DeviceType;
            }
            else
            {
                fileInfo.AxesDeviceType = AxesDeviceType.Undefined;
            }

            return fileInfo;
        }

        /// <summary>
        /// Evaluates the parameters.
        /// </summary>
        /// <param name="parameterFileInfo">The parameter set information.</param>
        /// <param name="device">The device.</param>
        /// <param name="axis">The axis number.</param>
        /// <param name="downloadParametersOnly">true, if only downloadable parameters are evaluated.</param>
        /// <returns>
        /// See description.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter value is null.</exception>
        public IParameterFileDataSet EvaluateParameters(IParameterFileInfo parameterFileInfo, IDevice device, int axis, bool downloadParametersOnly)
        {
            if (parameterFileInfo == null)
            {
                throw new ArgumentNullException(nameof(parameterFileInfo));
            }

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var dataSet = new ParameterFileDataSet(parameterFileInfo, device);
            // Info produced by another reader gives null here, and the method then returns null
            // rather than throwing.
            var ldaInfo = dataSet.ParameterFileInfo as ParameterFileInfoLda;

            if (ldaInfo == null)
            {
                return null;
            }

            var parameterManager = SystemManager.GetService<IParameterManager>();
            var importParameterList = new Dictionary<ParameterId, object>();
            foreach (ParameterValue parameterValue in ldaInfo.ParameterValues)
            {
                ParameterId parameterId;
                // The address type of the parameter set decides, for every value, whether Address
                // and SubAddress form a CodeId or an IndexId. Dictionary.Add throws
                // ArgumentException if two values map to the same id.
                if (ldaInfo.DeviceApplication.Parameterset.AddressType == AddressType.Code)
                {
                    parameterId = new CodeId(parameterValue.Address, parameterValue.SubAddress);
                }
                else
                {
                    parameterId = new IndexId(parameterValue.Address, parameterValue.SubAddress);
                }

                importParameterList.Add(parameterId, parameterValue);
            }

            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterFileExtension>(dataSet.Device);
            if (extension != null)
            {
                // When present, the extension may replace the list with the entries it chooses for
                // the axis.
                importParameterList = extension.GetImportParameterList(axis, importParameterList);
            }

            var paramValues = new List<IParameterValue>();
            var validParameterValues = new List<IParameterValue>();
            var invalidParameterValues = new List<IParameterValue>();
            var unknownParameterValues = new Dictionary<ParameterId, object>();

            foreach (var keyValue in importParameterList)
            {
                var parameterId = keyValue.Key;
                // Entries that are not ParameterValue objects, or whose Value is null, are skipped
                // and appear in no list. Parameters unknown to the device are kept in the unknown
                // list instead.
                var parameterValue = keyValue.Value as ParameterValue;

                if (parameterValue?.Value == null)
                {
                    continue;
                }

                var parameter = parameterManager.GetParameter(dataSet.Device, parameterId);
                if (parameter == null)
                {
                    // parameter missing
                    unknownParameterValues.Add(parameterId, parameterValue.Value);
                    continue;
                }

                if (downloadParametersOnly && !parameter.Attributes.IsDownloadable())
                {
                    continue;
                }

                // parameter exists and download of parameter allowed is
                IParameterValue createParameter = null;

                // Only convertibility is checked: the value's text must convert to the parameter's
                // ValueDataType, but the original object is passed on, not the converted one. A
                // failed check leaves createParameter null, and the value is filed as unknown.
                if (CheckType(parameterValue.Value.ToString(), parameter.ValueDataType))
                {
                    // Values that target the software use the two-argument overload. All others
                    // pass null as the second argument and the value as the third.
                    if (parameterValue.Target == ParameterValueTarget.Software)
                    {
                        createParameter = parameterManager.CreateParameterValue(parameter, parameterValue.Value);
                    }
                    else
                    {
                        createParameter = parameterManager.CreateParameterValue(parameter, null, parameterValue.Value);
                    }
                }

                if (createParameter == null)
                {
                    unknownParameterValues.Add(parameterId, parameterValue.Value);
                }
                else if (createParameter.IsValid)
                {
                    paramValues.Add(createParameter);
                    validParameterValues.Add(createParameter);
                }
                else
                {
                    paramValues.Add(createParameter);
                    invalidParameterValues.Add(createParameter);
                }
            }

            // AllImportedParameters is not assigned for LDA sets.
            var set = new ParameterSet(1)
            {
                ParameterValues = new ReadOnlyCollection<IParameterValue>(paramValues),
                ValidParameterValues = new ReadOnlyCollection<IParameterValue>(validParameterValues),
                InvalidParameterValues = new ReadOnlyCollection<IParameterValue>(invalidParameterValues),
                UnknownParameterValues = unknownParameterValues
            };

            dataSet.Add(set);

            return dataSet;
        }

        /// <summary>
        /// Returns false for the four exception types that Convert.ChangeType raises on bad input,
        /// e.g. "abc" to int is a FormatException and "300" to byte an OverflowException. Any other
        /// exception propagates to the caller.
        /// </summary>
        private bool CheckType(string value, Type type)
        {
            try
            {
                Convert.ChangeType(value, type);
                return true;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
        }
    }
}
