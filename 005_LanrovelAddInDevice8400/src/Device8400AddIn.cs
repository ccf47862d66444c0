// Written for the build: the 8400 add-in is in no part. Its one job is the start-up that joins the part's function
// strategy factory to the program, as the sibling device add-ins (006, 008) do; the 8400 pages (diagnosis, extras,
// BaseLine logbook) wait on pieces no part holds, so it offers no tabs yet.
using System;
using Lanrovel.AddIn.Device8400.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// Add-in of the 8400 devices: registers the 8400 function strategy factory at start-up.
    /// </summary>
    public class Device8400AddIn : IAddIn
    {
        public void StartUpAddIn()
        {
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory(Is8400));
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            return null;
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
        }

        /// <summary>
        /// Whether the context is a device whose description names an 8400 type.
        /// </summary>
        private static bool Is8400(object context)
        {
            IDevice device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            IDeviceDescription description = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device);
            string encodedType = description?.Identity?.EncodedType;
            return !string.IsNullOrEmpty(encodedType) && Utility.Is8400(encodedType);
        }
    }
}
