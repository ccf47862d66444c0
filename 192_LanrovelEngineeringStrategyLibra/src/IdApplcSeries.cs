/*
 * Builds an application description from the soft-PLC parameter file kept on the drive controller.
 * UploadDescriptionAsDefault reads the file over Connection through DeviceFileServices, writes the
 * bytes to a new temporary folder, opens that copy with LDP and hands it to LxdDescriptionManager.
 * Connection must be assigned before the upload is called. The compatibility check and the
 * fallback upload return false or null, so only the default upload can yield a description.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    internal class IdApplcSeries : IApplicationIdentification
    {
        private const string SoftPlcParameterLdpFileName = "SoftPlcParameter.ldp";

        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IGciManager GciManager { get; set; }

        [Dependency]
        public IDeviceFileServices DeviceFileServices { get; set; }

        #region Implementation of IConnectionStrategy

        public IConnection Connection { get; set; }

        #endregion

        public bool IsCompatible(IApplicationDescription applicationDescription)
        {
            return default;
        }

        public IApplicationDescription UploadDescriptionAsDefault()
        {
            ITracing tracing = SystemManager.GetTracing(this);
            IApplicationDescription applicationDescription = null;

            // Download the *.ldp from drive controller
            IResult<byte[]> result = DeviceFileServices.ReadFile(Connection, GetSoftPlcParameterLdpFilePath(), null);
            // A failed or missing read ends the upload with null, and nothing is traced.
            if (result == null || result.HasError)
            {
                return null;
            }

            // Each call creates a fresh GUID-named subdirectory, so repeated uploads never write
            // into the same local file.
            string fullFileName = Path.Combine(SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString()).FullName, SoftPlcParameterLdpFileName);

            FileInfo fileInfo = new FileInfo(fullFileName);
            using (BinaryWriter writer = new BinaryWriter(fileInfo.Open(FileMode.Create)))
            {
                writer.Write(result.ResultObject);
                writer.Close();
            }

            // Load and decompress the saved file and create a description
            var ldp = new LDP();
            // Exceptions from opening the file or building the description are traced, and the
            // method then returns null. If only ldp.Close throws, the description that was already
            // built is still returned at the end.
            try
            {
                ldp.Open(fileInfo.FullName, FileAccess.Read);
                applicationDescription = LxdDescriptionManager.CreateApplicationDescription(ldp, true);
                ldp.Close();

                return applicationDescription;
            }
            catch (Exception exception)
            {
                tracing.Exception(nameof(UploadDescriptionAsDefault), exception);
            }

            return applicationDescription;
        }

        public IApplicationDescription UploadDescriptionAsFallback()
        {
            return null;
        }

        public bool SupportsUploadDescriptionAsFallback
        {
            get { return default; }
        }

        private string GetSoftPlcParameterLdpFilePath()
        {
            // This is the path of the file on the device, built from the same name that is used
            // for the local copy.
            return string.Format($"/tmp/SoftPlcParameter/{SoftPlcParameterLdpFileName}");
        }

    }
}
