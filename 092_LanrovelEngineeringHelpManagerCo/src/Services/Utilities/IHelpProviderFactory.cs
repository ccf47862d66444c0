/*
 * Builds IHelpProvider instances for devices, parameters and device modules, and keeps a
 * collection of application parameter providers that callers add and remove with Register and
 * UnRegister.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities
{
    [Service]
    public interface IHelpProviderFactory
    {
        Collection<IHelpApplicationParameterProvider> RegisteredHelpApplicationParameterProvider { get; }
        void  Register(IHelpApplicationParameterProvider helpApplicationParameterProvider);
        void UnRegister(IHelpApplicationParameterProvider helpApplicationParameterProvider);

        IHelpProvider GetDeviceHelpProvider(IDevice device);

        IHelpProvider GetDeviceHelpProvider(IDevice device, String keyword);

        /// <summary>
        /// The Int32 and UInt32 overloads differ only by type, so an int argument such as 5 binds
        /// to this topic id overload; pass a uint to reach the error code one.
        /// </summary>
        IHelpProvider GetDeviceHelpProvider(IDevice device, Int32 topicId);

        IHelpProvider GetDeviceHelpProvider(IDevice device, UInt32 errorCode);

        IHelpProvider GetParameterHelpProvider(IParameter parameter);

        IHelpProvider GetDeviceModuleHelpProvider(IDeviceModule deviceModule);

        IHelpProvider GetDeviceModuleHelpProvider(IDeviceModule deviceModule, Int32 topicId);
    }
}
