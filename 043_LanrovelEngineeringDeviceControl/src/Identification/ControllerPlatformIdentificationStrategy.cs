using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Identification
{
    /// <summary>Base strategy for the identification of ControllerPlatform modules.</summary>
    [StrategyComponent]
    public abstract class ControllerPlatformIdentificationStrategy : IIdentificationWithRefinement
    {
        /// <summary>
        /// Gets or sets the online identification service facade.
        /// </summary>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        /// <summary>
        /// Gets or sets the LXD description manager service.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// A service to access the private module repository.
        /// </summary>
        [Dependency]
        public IPrivateModuleRepository PrivateModuleRepository { get; set; }

        /// <summary>
        /// Gets or sets the device files service.
        /// </summary>
        [Dependency]
        public IDeviceFileServices DeviceFileServices { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public IConnection Connection { get; set; }

        /// <summary>Determines whether this instance is compatible.</summary>
        /// <param name="deviceDescription">The firmware description.</param>
        /// <returns>
        ///  <c>true</c> if the identification strategy is supporting the specific hardware and this device has no firmware uploaded yet; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            return this.IsCompatibleSpecific(deviceDescription);
        }

        /// <summary>Determines whether this instance is compatible.</summary>
        /// <param name="deviceDescription">The firmware description.</param>
        /// <returns>
        ///  <c>true</c> if the identification strategy is supporting the specific hardware and this device has no firmware uploaded yet; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsCompatibleSpecific(IDeviceDescription deviceDescription);

        /// <summary>
        /// Reads the software version.
        /// </summary>
        /// <returns>
        /// Result object contains software version, otherwise error information.
        /// </returns>
        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            // Index 4120 sub 3 holds the version packed into 32 bits: high 16 bits major, low 16
            // bits minor, e.g. 0x00020005 gives 2.5.0.0.
            var newerVersionInfo = this.OnlineIdentification.ReadUInt(this.Connection, new IndexId(4120, 3));
            if (newerVersionInfo.HasError)
            {
                return new Result<IConnection, Version>(this.Connection, null, "Could not read version.");
            }

            var installedFirmware = newerVersionInfo.ResultObject;
            // Masking to 16 bits keeps the value inside Int32 so Convert.ToInt32 cannot overflow.
            var minor = Convert.ToInt32(installedFirmware & 65535);
            var firmwareVersion = new Version(Convert.ToInt32((installedFirmware & 4294901760) >> 16), minor, 0, 0);

            return new Result<IConnection, Version>(this.Connection, firmwareVersion, null);
        }

        /// <summary>
        /// Refine device description.
        /// </summary>
        /// <param name="deviceDescription">The description of the intended device.</param>
        /// <param name="progress">Instance to inform about progress.</param>
        /// <returns>Returns original device description when no refinement or refined device description.</returns>
        public IDeviceDescription RefineDeviceDescription(IDeviceDescription deviceDescription, IProgress<Percentage> progress)
        {
            try
            {
                // Index 4120 sub 2 holds the product code. Every failure path returns the
                // unchanged description, so refinement is optional.
                var productCodeComplete = this.OnlineIdentification.ReadUInt(this.Connection, new IndexId(4120, 2));
                if (productCodeComplete.HasError)
                {
                    return deviceDescription;
                }

                var productCodeMasked = this.GetMaskedProductCode(productCodeComplete.ResultObject);
                // Only codes whose low 10 bits are at least 100 carry a stored package; e.g. 0x464
                // has low bits 100 and is refined, 99 is not.
                if ((productCodeMasked & 1023) < 100)
                {
                    return deviceDescription;
                }

                var lpkFileName = this.GetLpkFileName();
                // A new GUID subfolder per call keeps concurrent refinements from overwriting each
                // other's package file.
                var tempDirectory = new DirectoryInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString()));

                if (!tempDirectory.Exists)
                {
                    tempDirectory.Create();
                    tempDirectory.Refresh();
                }

                // The device path and the local file name come from separate overrides, so derived
                // strategies may change either independently.
                var readResult = this.DeviceFileServices.ReadFile(this.Connection, this.GetLpkFilePath(), progress);
                if (readResult.HasError)
                {
                    return deviceDescription;
                }

                var lpkTempFile = new FileInfo(Path.Combine(tempDirectory.FullName, lpkFileName));
                using (var stream = new BinaryWriter(lpkTempFile.Open(FileMode.Create)))
                {
                    stream.Write(readResult.ResultObject);
                    stream.Close();
                }

                // A package without an .ldp file gives no description; the original is returned
                // then, as on the other paths.
                return this.CreateDeviceDescription(lpkTempFile) ?? deviceDescription;
            }
            catch (Exception ex)
            {
                // Errors are traced and swallowed so identification continues with the unrefined
                // description.
                SystemManager.GetTracing(this).Exception(ex);
            }

            return deviceDescription;
        }

        /// <summary>
        /// Gets masked product code
        /// </summary>
        /// <param name="input">the product code</param>
        /// <returns>masked product code</returns>
        protected virtual uint GetMaskedProductCode(uint input)
        {
            // Identity by default; derived strategies may strip bits before the low 10 bits are
            // checked.
            return input;
        }

        /// <summary>
        /// Gets the external LPK file name.
        /// </summary>
        /// <returns>The file name.</returns>
        protected virtual string GetLpkFileName()
        {
            return "PTADeviceDescription.lpk";
        }

        /// <summary>
        /// Gets the external LPK file path.
        /// </summary>
        /// <returns>The file path.</returns>
        protected virtual string GetLpkFilePath()
        {
            return "PTADeviceDescription.lpk";
        }

        /// <summary>
        /// Creates the device description based on the lpk temp file
        /// </summary>
        /// <param name="lpkTempFile">the lpk file.</param>
        /// <returns>the device description</returns>
        private IDeviceDescription CreateDeviceDescription(FileInfo lpkTempFile)
        {
            // The package is added to the private module repository before its files are searched,
            // so it stays registered even if no .ldp file is found.
            var manifest = this.PrivateModuleRepository.AddPackage(lpkTempFile);

            IDeviceDescription refinedDeviceDescription = null;
            var files = this.PrivateModuleRepository.GetPackageModuleFiles(manifest, packageModule => packageModule.Name.EndsWith(".ldp", StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (files.Any())
            {
                // Only the first .ldp file is used when the package holds several.
                var ldpFile = files.First();
                var ldp = new LDP();
                ldp.Open(ldpFile.FullName, FileAccess.Read);
                refinedDeviceDescription = this.LxdDescriptionManager.CreateDeviceDescription(ldp, DescriptionSource.External);

                // refine device description only if package name is set
                if (!string.IsNullOrEmpty(manifest?.PackageName.Text))
                {
                    refinedDeviceDescription.Name = manifest.PackageName.Text;
                }

                // Closed only after the description has been created from it; an exception between
                // Open and Close leaves it open.
                ldp.Close();
            }

            return refinedDeviceDescription;
        }

        /// <summary>
        /// Constant to identify an product code that was readed from the OnlineIdentification class.
        /// </summary>
        protected const string ProductCodeComplete = "ProductCodeComplete";

        /// <summary>
        /// The splitter character for splitting the argument string
        /// </summary>
        protected static readonly char[] Splitter = { SplitterCharacter };

        /// <summary>
        /// The character for splitting the strings.
        /// </summary>
        protected const char SplitterCharacter = '#';
    }
}
