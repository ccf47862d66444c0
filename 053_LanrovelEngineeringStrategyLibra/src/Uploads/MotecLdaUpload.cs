/*
 * Reports LDA upload as supported for whatever device is assigned. LdaUploadSupported always
 * returns true, and Device is a plain settable property.
 */
using Lanrovel.Engineering.DeviceApplication.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Uploads
{
    [StrategyComponent]
    public class MotecLdaUpload : IExtendedLdaUpload
    {
        #region Ctag IExtendedLdaUpload

        public IDevice Device { get; set; }

        public bool LdaUploadSupported
        {
            get { return true; }
        }

        #endregion
    }
}
