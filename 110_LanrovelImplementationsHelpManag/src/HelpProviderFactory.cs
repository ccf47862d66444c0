/*
 * Serves as the IHelpProviderFactory service. Each Get method builds a new provider whose
 * constructor does all file and topic lookups at once, so nothing is cached here. The constructor
 * hooks the culture change event so the CHM reader follows the UI language, and StartUp injects
 * this instance's dependencies. It also keeps a list of application parameter providers, which
 * Register and UnRegister change without duplicates or errors on unknown entries.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    [Component]
    internal class HelpProviderFactory : IHelpProviderFactory, IComponent
    {
        /// <summary>
        /// The registered help application parameter providers.
        /// </summary>
        private readonly Collection<IHelpApplicationParameterProvider> helpApplicationParameterProviders = new Collection<IHelpApplicationParameterProvider>();

        public HelpProviderFactory()
        {
            Initialize();
        }
        
        private void Initialize()
        {
            // Subscribed in the constructor, so the handler is active before StartUp runs.
            CultureSettings.LanguageChanged += new EventHandler(HelpManager_LanguageChanged);
        }

        private void HelpManager_LanguageChanged(object sender, EventArgs e)
        {
            // Only the CHM reader is told about the new culture.
            ChmFileReader.Instance.SetCurrentHelpFileCulture();
        }

        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made through it affect the same list
        /// Register and UnRegister use.
        /// </summary>
        public Collection<IHelpApplicationParameterProvider> RegisteredHelpApplicationParameterProvider => this.helpApplicationParameterProviders;

        public void Register(IHelpApplicationParameterProvider helpApplicationParameterProvider)
        {
            // Contains uses the element's equality, so registering the same provider twice keeps
            // one entry.
            if (this.helpApplicationParameterProviders.Contains(helpApplicationParameterProvider))
            {
                return;
            }

            this.helpApplicationParameterProviders.Add(helpApplicationParameterProvider);
        }

        public void UnRegister(IHelpApplicationParameterProvider helpApplicationParameterProvider)
        {
            if (!this.helpApplicationParameterProviders.Contains(helpApplicationParameterProvider))
            {
                return;
            }

            this.helpApplicationParameterProviders.Remove(helpApplicationParameterProvider);
        }

        public IHelpProvider GetDeviceHelpProvider(IDevice device)
        {
            return new DeviceHelpProvider(device);
        }

        public IHelpProvider GetParameterHelpProvider(IParameter parameter)
        {
            return new ParameterHelpProvider(parameter);
        }

        public IHelpProvider GetDeviceModuleHelpProvider(IDeviceModule deviceModule)
        {
            return new DeviceModuleHelpProvider(deviceModule);
        }

        public IHelpProvider GetDeviceHelpProvider(IDevice device, string keyword)
        {
            return new DeviceHelpProvider(device, keyword);
        }

        public IHelpProvider GetDeviceHelpProvider(IDevice device, int topicId)
        {
            return new DeviceHelpProvider(device, topicId);
        }

        /// <summary>
        /// The overloads differ only by int versus uint: GetDeviceHelpProvider(dev, 5) goes to the
        /// topic-id constructor, while 5u goes to the error-code constructor.
        /// </summary>
        public IHelpProvider GetDeviceHelpProvider(IDevice device, uint errorcode)
        {
            return new DeviceHelpProvider(device, errorcode);
        }

        public IHelpProvider GetDeviceModuleHelpProvider(IDeviceModule deviceModule, int topicId)
        {
            return new DeviceModuleHelpProvider(deviceModule, topicId);
        }
    }
}
