/*
 * Identifies a connected device by trying each configured device type in turn against live
 * parameter reads. The device list comes from a signed XML file. Its path is registered with the
 * configuration reader at construction, but the signature check and parsing wait until the first
 * identification. Each DeviceFunction tests its own match; the first match supplies the setting
 * and block sizes for the result, and a shared empty identification is returned when nothing
 * matches. All steps of one identification are collected into a single log entry that is written
 * at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Configuration;
using Lanrovel.Common.Tools.Contracts.Configuration;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Compiled;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Resources;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic
{
    public class DynamicDetector : IDynamicDetector
    {
        private const string DefaultFolder = @"Config";
        private const string FileName = "Ld2.DeviceTypes.xml";

        /// <summary>
        /// Shared result for a failed identification. Its default setting has no device type, so
        /// IsEmpty is true, and both block limits are zero.
        /// </summary>
        private static readonly DeviceIdentification Empty = new(new DeviceSetting(), 0, 0);
        private readonly Lazy<DeviceFunction[]> devices;
        private readonly ILog log;

        public DynamicDetector(
            IConfigurationReader
            <DeviceSettings> configurationReader, ILog log, IConfigValidator configValidator)
            : this(configurationReader, log, configValidator, Path.Combine(DefaultFolder, FileName))
        {
        }

        public DynamicDetector(
            IConfigurationReader
            <DeviceSettings> configurationReader, ILog log, IConfigValidator configValidator, string path)
        {
            this.log = log;

            // A relative path is resolved against the directory of this type's assembly, so the
            // default becomes <assembly directory>/Config/Ld2.DeviceTypes.xml whatever the working
            // directory is; when no directory is available, the path stays relative.
            if (!Path.IsPathRooted(path))
            {
                var assemblyLocation = Path.GetDirectoryName(this.GetType().Assembly.Location) ?? "";

                var parentDir = Path.Combine(assemblyLocation);

                path = Path.Combine(parentDir, path);
            }

            configurationReader.AppendFilePathLocation(path);

            log.Create()
                .Level(LogLevel.Info)
                .Text(this.ToString)
                .Text(TextData.DynamicDetectorConfigFile, path)
                .Write();

            // The signature check and file read happen on first use. Lazy caches a thrown
            // exception in its default mode, so a bad signature or unreadable file makes every
            // later identification fail with the same exception, without the file being read
            // again.
            this.devices = new Lazy<DeviceFunction[]>(
                () =>
                {
                    try
                    {
                        configValidator.CheckSignature(path);
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException(string.Format(TextData.ErrorInvalidSignedDocument, path), ex);
                    }

                    var result = configurationReader.Read().Devices
                        .Select(s => new DeviceFunction(s, log))
                        .ToArray();

                    log.Create()
                        .Level(LogLevel.Debug)
                        .Text(this.ToString)
                        .Text(TextData.DynamicDetectorFoundDevices, result.Length,
                            string.Join(", ", result.Select(f => f.ToString())))
                        .Write();

                    return result;
                });
        }

        #region IDynamicDetector Members

        public async Task<IDeviceIdentification> IdentifyAsync(
            string fingerprint, Func<DrvParameter, Task<ReadSingleResult>> readFunction)
        {
            var logExpression = this.log.Create(nameof(IdentifyAsync))
                .DeferredLevel(LogLevel.Info)
                .Text(this.ToString)
                .Text(TextData.DynamicDetectorIdentification, fingerprint)
                .StartSpan();

            try
            {
                // Device types are tried in the order they appear in the file, so an earlier entry
                // wins when several would match.
                foreach (var device in this.devices.Value)
                {
                    var result = await device.IsDeviceAsync(readFunction).ConfigureAwait(false);

                    logExpression
                        .Text(TextData.DynamicDetectorResult, device, result.IsMatch);

                    if (!result.IsMatch)
                        continue;

                    logExpression.Text(result.ToString());

                    return new DeviceIdentification(device.Settings, result.MaxReadBlockSize, result.MaxWriteBlockSize);
                }

                logExpression
                    .Level(LogLevel.Warn)
                    .Text(TextData.DynamicDetectorIdentificationFailed);

                return Empty;
            }
            finally
            {
                // Writing in finally records the span even when a read throws.
                logExpression.Write();
            }
        }

        #endregion

        public override string ToString()
        {
            return TextData.ToStringDynamicDetector;
        }
    }
}
