/*
 * Retrieves a parameter file from the connected device and turns it into an application
 * description. UploadDescriptionAsDefault reads the file through DeviceFileServices over
 * Connection, writes its bytes into a new temporary subdirectory, opens that copy as an LDP
 * container and has LxdDescriptionManager build the description from it. Connection and the
 * [Dependency] properties must be set before an upload is attempted. IsCompatible returns false,
 * and no fallback upload is offered.
 */
using System;
using System.IO;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using LanrovelLdp = Lanrovel.Engineering.Ldp.LDP;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies
{
    using Device.Contracts.Strategies;

    internal class IdApplcSeries : IApplicationIdentification, IConnectionStrategy
    {
        #region Constants
        /// <summary>
        /// Name the downloaded bytes get on local disk; the device-side path in
        /// GetSoftPlcParameterLdpFilePath ends with the same file name.
        /// </summary>
        private const string SoftPlcParameterLdpFileName = "SoftPlcParameter.ldp";
        #endregion

        #region Dependencies
        // ------------------------------------------------------
        // Dependencies
        // ------------------------------------------------------
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IGciManager GciManager { get; set; }

        [Dependency]
        public IDeviceFileServices DeviceFileServices { get; set; }

        #endregion

        /// <summary>The current connection. Will be initialized when this strategy is called.</summary>
        public IConnection Connection { get; set; }

        #region Private - Functions
        // ------------------------------------------------------
        // Functions
        // ------------------------------------------------------
        private string GetSoftPlcParameterLdpFilePath()
        {
            return "/tmp/SoftPlcParameter/SoftPlcParameter.ldp";
        }

        #endregion

        #region Public - IApplicationIdentification Interface	
        // ------------------------------------------------------
        // IApplicationIdentification Interface: 
		// ------------------------------------------------------
        public Boolean IsCompatible(IApplicationDescription applicationDescription)
        {
            return false;
        }

        public IApplicationDescription UploadDescriptionAsDefault()
        {
            var tracing = SystemManager.GetTracing(this);
            IApplicationDescription result = null;

         
            // A null result and a result with HasError both end the upload with null instead of an
            // exception.
            IResult<byte[]> fileContent = DeviceFileServices.ReadFile( Connection, GetSoftPlcParameterLdpFilePath(), null);
          
            if (null == fileContent || fileContent.HasError)
            {
                return null;
            }

            // A new GUID-named subdirectory per call keeps repeated uploads from writing to the
            // same local file.
            FileInfo fileStreamLdp = new FileInfo(Path.Combine(SystemManager.TemporaryDirectory.CreateSubdirectory(
                Guid.NewGuid().ToString()).FullName, SoftPlcParameterLdpFileName));
           
            // The copy is fully written and closed before the container opens it, so the LDP
            // reader sees the complete bytes.
            using (System.IO.BinaryWriter writer = new BinaryWriter(fileStreamLdp.Open(System.IO.FileMode.Create)))
            {
                writer.Write(
                    fileContent.ResultObject);
                writer.Close();
            }

            var ldpContainer = new LanrovelLdp();
            try
            {
                ldpContainer.Open(fileStreamLdp.FullName, FileAccess.Read);
                result = LxdDescriptionManager.CreateApplicationDescription(ldpContainer, true);
                ldpContainer.Close();
                return result;
            }
            catch (Exception handle)
            {
                // Errors while opening or parsing are traced and not rethrown; result then stays
                // null, or still holds the description if only Close threw.
                tracing.Exception(nameof(UploadDescriptionAsDefault), handle);
            }

            return result;
        }

        public IApplicationDescription UploadDescriptionAsFallback()
        {
            return null;
        }

        /// <summary>
        /// Matches UploadDescriptionAsFallback, which returns null.
        /// </summary>
        public bool SupportsUploadDescriptionAsFallback => false;
        #endregion
    }
}
