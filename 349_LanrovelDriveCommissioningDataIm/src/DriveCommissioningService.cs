using DcdDocument;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.DriveCommissioningData.Implementations
{
    /// <summary>
    /// Implementation of the service to create and evaluate dcd-files
    /// </summary>
    [Component]
    public class DriveCommissioningService : IDriveCommissioningDataService, IComponent
    {
        private ITracing tracing;

        /// <summary>
        /// Format versions this service accepts. Version equality compares every component, so a
        /// file reporting 1.0 matches, but one reporting 1.0.0 does not, because its Build is 0
        /// rather than undefined.
        /// </summary>
        private static readonly List<Version> SupportedFormats = new List<Version> { new Version(1, 0) };

        #region Starup

        public void StartUp()
        {
            // Services are injected only once the system manager is ready. Tracing may therefore
            // be null, which is why every call uses ?. on it.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            // Tracing is requested even when injection was skipped.
            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Import

        /// <summary>
        /// Import of DCD file is supported for device
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>Availability</returns>
        public bool ImportSupported(IDevice device)
        {
            tracing?.EnterService(new object[] { device });
            var customization = SystemManager.GetService<ICustomization>();
            // The global customization switch is checked before any device strategy is asked. If
            // the customization service is absent, import counts as unsupported.
            if (customization == null || !customization.EasyStarter.IsDcdImportSupported)
            {
                tracing?.LeaveService(false);
                return false;
            }

            var strategy = StrategyFactory.GetStrategy(device);
            if (strategy == null)
            {
                tracing?.LeaveService(false);
                return false;
            }

            bool isSupported;
            // A strategy that throws is reported as not supporting import, so callers only ever
            // see true or false.
            try
            {
                isSupported = strategy.ImportSupported(device);
            }
            catch
            {
                isSupported = false;
            }

            tracing?.LeaveService(isSupported);
            return isSupported;

        }

        /// <summary>
        /// Status of device supports delta-comissioning
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>Result of check</returns>
        public IResult<bool> DeviceStatusAllowsImport(IDevice device)
        {
            tracing?.EnterService(new object[] { device });
            var strategy = StrategyFactory.GetStrategy(device);
            // Without a strategy the caller gets false with a reason text, not null.
            IResult<bool> result = new Result<bool>(false, "not implemented");
            if (strategy == null)
            {
                tracing?.LeaveService(result);
                return result;
            }
            try
            {
                result = strategy.DeviceStatusAllowsImport(device);
            }
            catch (Exception e)
            {
                // Exceptions become a false result carrying the exception message.
                result = new Result<bool>(false, e.Message);
            }
            tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Check if the format of the passed file path is supported by this platform
        /// </summary>
        /// <param name="filePath">Path of the file</param>
        /// <returns>null if the format cannot be checked, else true or false</returns>
        public bool? FormatSupported(string filePath)
        {
            tracing?.EnterService(new object[] { filePath });
            bool? isSupported;
            try
            {
                var reader = new DcdReader();
                var version = reader.ReadFormat(filePath);

                // An unreadable file returns null rather than false. This separates "cannot tell"
                // from "known but unsupported version".
                isSupported = SupportedFormats.Contains(version);
            }
            catch
            {
                isSupported = null;
            }

            tracing?.LeaveService(isSupported);
            return isSupported;
        }

        /// <summary>
        /// Read the content of the passed dcd file
        /// </summary>
        /// <param name="filePath">Path of the file</param>
        /// <param name="readerOptions">reader options</param>
        /// <returns>The content of the dcd file</returns>
        public Dcd Read(string filePath, ReaderOptions readerOptions = null)
        {
            tracing?.EnterService(new object[] { filePath });
            // An empty path is rejected the same way as a null one.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            var reader = new DcdReader();
            // Without options, the reader uses a fresh default ReaderOptions.
            var result = reader.Read(filePath, readerOptions ?? new ReaderOptions());
            tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Check if the passed content is acceptable for the passed device
        /// </summary>
        /// <param name="device">Device for the pararameterization</param>
        /// <param name="dcd">Content of the dcd file</param>
        /// <returns>True if the device type matches the device type in the passed content</returns>
        public bool IsCompatible(IDevice device, Dcd dcd)
        {
            tracing?.EnterService(new object[] { device, dcd });
            var strategy = StrategyFactory.GetStrategy(device);
            if (strategy == null)
            {
                tracing?.LeaveService(false);
                return false;
            }

            bool isCompatible;
            try
            {
                // Strategy failures count as incompatible rather than propagating.
                isCompatible = strategy.IsCompatible(device, dcd);
            }
            catch
            {
                isCompatible = false;
            }

            tracing?.LeaveService(isCompatible);
            return isCompatible;
        }

        /// <summary>
        /// Search in the motor catalogue for the motor to be configured
        /// </summary>
        /// <param name="dcd">Content of the dcd file</param>
        /// <returns>list of matching motors</returns>
        public IList<IMotorDescriptionIndexEntry> SearchMotor(Dcd dcd)
        {
            tracing?.EnterService(new object[] { dcd });
            var descriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
            // Null here means the catalogue service is unavailable, which is different from an
            // empty search result.
            if (descriptionManager == null)
            {
                tracing?.LeaveService(null);
                return null;
            }

            IList<IMotorDescriptionIndexEntry> result;
            try
            {
                var operatingPoint = dcd?.DriveSolution?.Motor?.OperatingPoint;
                // Voltage, frequency and the C86 code are all required for the catalogue search.
                // If any is absent, the throw is caught below and the caller gets null, not an
                // exception.
                if (operatingPoint == null || !operatingPoint.VoltageValue.HasValue || !operatingPoint.FrequencyValue.HasValue || !operatingPoint.C86CodeValue.HasValue)
                {
                    throw new ArgumentNullException(nameof(dcd));
                }

                CircuitConfiguration circuitConfiguration;
                // Any circuit other than delta or star is searched as None.
                switch (operatingPoint.Circuit)
                {
                    case OperatingPoint.CircuitValue.delta:
                        circuitConfiguration = CircuitConfiguration.Delta;
                        break;
                    case OperatingPoint.CircuitValue.star:
                        circuitConfiguration = CircuitConfiguration.Star;
                        break;
                    default:
                        circuitConfiguration = CircuitConfiguration.None;
                        break;
                }

                result = descriptionManager.SearchLanrovelMotor(operatingPoint.C86CodeValue.Value,
                                                             operatingPoint.VoltageValue.Value,
                                                             operatingPoint.FrequencyValue.Value,
                                                             circuitConfiguration);

            }
            catch
            {
                result = null;
            }

            tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Search in the encoder catalogue for the encoder to be configured
        /// </summary>
        /// <param name="typeName">The name of the encoder type in the dcd file</param>
        /// <returns>list of matching encoders</returns>
        public IList<IEncoderDescription> SearchEncoder(string typeName)
        {
            tracing?.EnterService(new object[] { typeName });
            // An empty name is rejected because StartsWith with an empty prefix would match every
            // encoder.
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException(nameof(typeName));
            }

            var descriptionManager = SystemManager.GetService<IEncoderDescriptionManager>();
            if (descriptionManager == null)
            {
                tracing?.LeaveService(null);
                return null;
            }

            // Callers get null only when the manager is missing. A failed search gives an empty or
            // partial list.
            var result = new List<IEncoderDescription>();
            try
            {
                // The index is loaded before EncoderDescriptions is enumerated so the list
                // reflects the catalogue.
                descriptionManager.LoadDescriptionIndex();
                foreach (var encoderDescription in descriptionManager.EncoderDescriptions)
                {
                    // Prefix match, case-sensitive: a type name of "AB" also returns "AB12" and
                    // "ABX".
                    if (encoderDescription.EncoderId.StartsWith(typeName))
                    {
                        result.Add(encoderDescription);
                    }
                }
            }
            catch
            {
                // ignore exceptions -> return empty list
            }

            tracing?.LeaveService(result);
            return result;
        }


        /// <summary>
        /// Write the parameterized attributes of the passed content into the device
        /// </summary>
        /// <param name="device">The device to be parameterized</param>
        /// <param name="dcd">Contents of the dcd file</param>
        /// <param name="motorDescriptionIndexEntry">Motor catalog entry</param>
        /// <param name="importOptions">Import options</param>
        /// <param name="report">report to be used</param>
        public void Import(IDevice device, Dcd dcd, IMotorDescriptionIndexEntry motorDescriptionIndexEntry, ImportOptions importOptions, IRtfReport report)
        {
            tracing?.EnterService(new object[] { device, dcd, report });
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (dcd == null)
            {
                throw new ArgumentNullException(nameof(dcd));
            }

            if (motorDescriptionIndexEntry == null)
            {
                throw new ArgumentNullException(nameof(motorDescriptionIndexEntry));
            }

            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            if (importOptions == null)
            {
                // A missing options object is replaced by a default built with true, so strategies
                // never receive null options.
                importOptions = new ImportOptions(true);
            }

            // Devices without a strategy are left untouched and nothing is written to the report.
            var strategy = StrategyFactory.GetStrategy(device);
            if (strategy == null)
            {
                tracing?.LeaveService();
                return;
            }

            // Any exception from the strategy or the report is not propagated. In that case the
            // report result is set to Error and a closing error line is written where possible.
            try
            {
                strategy.Import(device, dcd, motorDescriptionIndexEntry, importOptions, report);

                // The strategy records its outcome in the report. Unknown means it never set a
                // result, and that is treated as success.
                switch (report.UseCaseResult)
                {
                    case UseCaseResult.Ok:
                    case UseCaseResult.Unknown:
                        // Unknown is promoted to Ok so callers reading the report afterwards see a
                        // definite result.
                        report.SetUseCaseResult(UseCaseResult.Ok);
                        report.ReportRtfLine("\\par\\par {0}", Resources.ParameterizationFinishedSuccessfully);
                        break;

                    case UseCaseResult.Error:
                        report.ReportRtfLine("\\par\\par {0}", Resources.ParameterizationFinishedWithErrors);
                        break;

                    case UseCaseResult.Aborted:
                        report.ReportRtfLine("\\par\\par {0}", Resources.ParameterizationAborted);
                        break;

                    // Any other result value still gets a closing line, so every completed import
                    // ends the report with a status sentence.
                    default:
                        report.ReportRtfLine("\\par\\par {0}", Resources.ParameterizationFinished);
                        break;
                }
            }
            catch
            {
                // mark the import as failed, so a partial import is not taken as success
                try
                {
                    report.SetUseCaseResult(UseCaseResult.Error);
                    report.ReportRtfLine("\\par\\par {0}", Resources.ParameterizationFinishedWithErrors);
                }
                catch
                {
                    // the report itself cannot be written
                }
            }

            tracing?.LeaveService();
        }

        #endregion

    }
}
