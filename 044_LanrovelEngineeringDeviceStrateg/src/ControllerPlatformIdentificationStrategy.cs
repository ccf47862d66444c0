using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Base for controller identification that can also refine the description from a package read
    /// off the device; derived classes decide compatibility, the product code mask and the package
    /// file names.
    /// </summary>
    public abstract class ControllerPlatformIdentificationStrategy : IIdentificationWithRefinement
    {
        /// <summary>
        /// SplitterCharacter is declared after Splitter but is a const, so the array initializer
        /// already sees '#'.
        /// </summary>
        protected const string ProductCodeComplete = "ProductCodeComplete";
        protected static readonly char[] Splitter = { SplitterCharacter };
        protected const char SplitterCharacter = '#';

        #region properties

        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IPrivateModuleRepository PrivateModuleRepository { get; set; }

        [Dependency]
        public IDeviceFileServices DeviceFileServices { get; set; }

        #endregion

        #region IIdentification

        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            return IsCompatibleSpecific(deviceDescription);
        }

        protected abstract bool IsCompatibleSpecific(IDeviceDescription deviceDescription);

        public IConnection Connection { get; set; }

        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            // A failed read yields a result with a null version and a message, never an exception.
            IResult<ParameterId, uint> result = OnlineIdentification.ReadUInt(Connection,
                new IndexId(0x1018, 0x03));

            if (result.HasError)
            {
                return new Result<IConnection, Version>(Connection, null, "Could not read version.");
            }

            uint versionBeforeParsing = result.ResultObject;
            int minor = Convert.ToInt32(versionBeforeParsing & 0xFFFF);
            // Object 0x1018 sub 3 packs the version as high word major, low word minor. Example:
            // 0x00030002 gives 3.2.0.0.
            Version produktVersion = new Version(Convert.ToInt32((versionBeforeParsing & 0xFFFF0000) >> 16), minor, 0, 0);

            return new Result<IConnection, Version>(Connection, produktVersion, null);
        }

        /// <summary>
        /// Override to strip bits from the product code before the refinement threshold check in
        /// RefineDeviceDescription.
        /// </summary>
        protected virtual uint GetMaskedProductCode(uint input)
        {
            //default is no mask for product code
            return input;
        }

        #endregion

        #region IDeviceDescriptionRefinementStrategy
        /// <summary>
        /// Reads the lpk from the device (if applicable) and generates an IDeviceDescription out of the LPK. If this is not applicable or an error occurs, the unchanged original DeviceDescription is returned.
        /// </summary>
        /// <param name="deviceDescription">IDeviceDescription coming from DAP</param>
        /// <param name="progress">Provides the progress for the LPK-File reading from the instrument</param>
        /// <returns>Refined DeviceDescription or the unchanged original</returns>
        public IDeviceDescription RefineDeviceDescription(IDeviceDescription deviceDescription, IProgress<Percentage> progress)
        {
            try
            {
                IResult<ParameterId, uint> result = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 0x02));

                if (result.HasError)
                {
                    return deviceDescription;
                }
                // Only the low 10 bits of the (optionally masked) product code decide whether a
                // package is expected; values below 100 keep the original description. Example:
                // 0x0465 & 0x3FF = 0x065 = 101, so refinement is attempted.
                if ((GetMaskedProductCode(result.ResultObject) & 0x3FF) < 100)
                {
                    return deviceDescription;
                }

                string lpkTempFileName = GetLpkFileName();
                // Each call writes into its own fresh GUID-named folder, so concurrent or repeated
                // refinements never share a package file.
                DirectoryInfo dir = new DirectoryInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString()));
                if (!dir.Exists)
                {
                    dir.Create();
                    dir.Refresh();
                }
                var lpkResult = DeviceFileServices.ReadFile(Connection, GetLpkFilePath(), progress);
                if (lpkResult.HasError)
                {
                    return deviceDescription;
                }

                FileInfo lpkFile = new FileInfo(Path.Combine(dir.FullName, lpkTempFileName));
                // FileMode.Create truncates any existing file of the same name before the bytes
                // are written.
                using (BinaryWriter bw = new BinaryWriter(lpkFile.Open(FileMode.Create)))
                {
                    bw.Write(lpkResult.ResultObject);
                    bw.Close();
                }

                // Can return null when the package holds no .ldp module; callers then receive
                // the original description.
                return CreateDeviceDescription(lpkFile) ?? deviceDescription;
            }
            catch (Exception ex)
            {
                // If no Exception should happen in the first iteration of the integrated repository we are good.
                // However, if there is a exception, the Project cannot be identified, thus the Identification is canceled, 
                // therefore this Exception cannot go out of this Method.
                SystemManager.GetTracing(this).Exception(ex);
            }

            // Reached only after an exception, so identification continues with the unrefined
            // description instead of failing.
            return deviceDescription;
        }

        protected virtual string GetLpkFileName()
        {
            return "PTADeviceDescription.lpk";
        }

        protected virtual string GetLpkFilePath()
        {
            return "PTADeviceDescription.lpk";
        }
        /// <summary>
        /// Reads the most recently version of the Lpk with the regard to the private PackageRepository
        /// </summary>
        /// <param name="lpkTempFile"></param>
        /// <returns></returns>
        private IDeviceDescription CreateDeviceDescription(FileInfo lpkTempFile)
        {
            // Adding the package to the private repository happens before the .ldp lookup, so it
            // stays registered even when no description is produced.
            PackageManifest packageManifestLatest = PrivateModuleRepository.AddPackage(lpkTempFile);
            IDeviceDescription deviceDescription = null;
            var ldpFiles = PrivateModuleRepository.GetPackageModuleFiles(packageManifestLatest, module => module.Name.EndsWith(".ldp", StringComparison.OrdinalIgnoreCase)).ToList();

            if (ldpFiles.Any())
            {
                // With several .ldp modules only the first one returned is used.
                FileInfo ldpFileInfo = ldpFiles.First();
                LDP ldp = new LDP();
                ldp.Open(ldpFileInfo.FullName, FileAccess.Read);
                deviceDescription = LxdDescriptionManager.CreateDeviceDescription(ldp, DescriptionSource.IntegratedRepository);
                // The package name overrides the description name only when it is non-empty.
                if (!string.IsNullOrEmpty(packageManifestLatest?.PackageName.Text))
                {
                    deviceDescription.Name = packageManifestLatest.PackageName.Text;
                }
                ldp.Close();
            }

            return deviceDescription;
        }

        #endregion
    }
}
