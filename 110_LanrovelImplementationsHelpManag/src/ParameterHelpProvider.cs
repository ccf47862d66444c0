/*
 * Finds the help files and topic for a single parameter. The constructor first resolves the
 * parameter's device and asks the device strategy, picked by the device's encoded type, for the
 * names of the device help file and, for module parameters, the module help file. It then sets the
 * topic in one of two ways: a registered application-parameter provider for that device supplies
 * an application help file and topic, or the topic is read from the parameter itself. The
 * Customization setting decides whether every file lookup uses the PDF reader or the CHM reader.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    using Engineering.HelpManager.Contracts.Services.Utilities;
    using Engineering.Parameter.Contracts;

    /// <summary>
    /// An implementation for a HelpProvider
    /// </summary>
    /// <seealso cref="IHelpProvider" />
    internal class ParameterHelpProvider : IHelpProvider
    {
        #region Fields
        private readonly IParameter parameter;
        private ICustomization customization;
        #endregion

        #region Constructor
        public ParameterHelpProvider(IParameter param)
        {
            // A null parameter leaves every URL null, TopicId at 0 and IsValid false.
            if (param == null) return;
            this.parameter = param;
            this.GetHelpCaller = HelpCaller.ParameterManager;
            this.FindDevice();
            this.FindTopicId();
            // Only the device and application files count toward IsValid. If the device is found
            // but both lookups return empty, IsValid is false even when TopicId or ModuleFileUrl
            // is set.
            this.IsValid = !string.IsNullOrEmpty(this.DeviceFileUrl) || !string.IsNullOrEmpty(this.ApplicationFileUrl);
        }
        #endregion

        #region IHelpProvider

        /// <summary>
        /// Gets or sets the customization service.
        /// </summary>
        /// <value>
        /// The customization service.
        /// </value>
        [Dependency]
        public ICustomization Customization
        {
            get
            {
                // On first read with nothing set, service injection is expected to fill this
                // property through the setter below.
                if (this.customization == null)
                    SystemManager.InjectServices(this);
                return customization;
            }
            set { customization = value; }
        }

        /// <summary>
        /// Gets the Topic ID
        /// </summary>
        public int TopicId { get; private set; }

        /// <summary>
        /// Gets the CHM file path.
        /// </summary>
        /// <value>
        /// The CHM file path.
        /// </value>
        public string ModuleFileUrl { get; private set; }

        /// <summary>
        /// Gets the CHM file path.
        /// </summary>
        /// <value>
        /// The CHM file path.
        /// </value>
        public string DeviceFileUrl { get; private set; }

        /// <summary>
        /// Gets the CHM file path.
        /// </summary>
        /// <value>
        /// The CHM file path.
        /// </value>
        public string ApplicationFileUrl { get; private set; }



        /// <summary>
        /// Gets the CHM file path.
        /// </summary>
        /// <value>
        /// The CHM file path.
        /// </value>
        public string LibFileUrl { get; private set; }

        /// <summary>
        /// Gets the caller of the help.
        /// </summary>
        public HelpCaller GetHelpCaller { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [ok to launch].
        /// </summary>
        public bool IsValid { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Finds the device.
        /// </summary>
        /// <returns></returns>
        private bool FindDevice()
        {
            IDevice device = SystemManager.GetService<IParameterManager>().GetDevice(this.parameter);
            // Without a device, DeviceFileUrl and ModuleFileUrl stay null.
            if (device == null)
                return false;

            string encodedType = HelpUtilities.GetEncodedType(device);
            string hintsHelpFile = HelpManagerStrategyProvider.DeviceChmStrategy(encodedType).GetEncodedTypeForDevice(device, this.parameter);
            // The HelpAsPdf setting picks the reader. The same setting is applied to the module
            // and application files.
            this.DeviceFileUrl = this.Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(hintsHelpFile) : ChmFileReader.Instance.GetHelpFileByEncodedType(hintsHelpFile);
            // ModuleFileUrl is set only for module parameters; for other parameters it stays null.
            if (HelpManagerStrategyProvider.DeviceChmStrategy(encodedType).IsModuleParameter(device, this.parameter))
            {
                hintsHelpFile = HelpManagerStrategyProvider.DeviceChmStrategy(encodedType).GetEncodedTypeForDeviceModule(device, this.parameter);
                this.ModuleFileUrl = this.Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(hintsHelpFile) : ChmFileReader.Instance.GetHelpFileByEncodedType(hintsHelpFile);
            }
            return true;
        }

        /// <summary>
        /// Finds the topic id.
        /// </summary>
        private void FindTopicId()
        {
            string techApplicationId;
            // On success, TopicId has already been set by the provider search, so the else branch
            // runs only when no provider supplied a usable pair.
            if (this.GetHelpApplicationParameterProvider(out techApplicationId))
            {
                this.ApplicationFileUrl = this.Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByTechApplicationId(techApplicationId) : ChmFileReader.Instance.GetHelpFileByTechApplicationId(techApplicationId);
            }
            else
            {
                this.TopicId = HelpUtilities.GetTopicIdFromParameter(this.parameter);
            }
        }

        private bool GetHelpApplicationParameterProvider(out string techApplicationId)
        {
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

            techApplicationId = null;
            // Providers are tried in registration order, and the first one that yields both values
            // wins. A provider that matches but yields an incomplete pair does not stop the
            // search.
            foreach (IHelpApplicationParameterProvider helpApplicationParameterProvider in SystemManager.GetService<IHelpProviderFactory>().RegisteredHelpApplicationParameterProvider)
            {
                // The device is compared by reference with the one the parameter manager returns,
                // and it is fetched again on each pass.
                if (helpApplicationParameterProvider.Device == parameterManager.GetDevice(this.parameter))
                {
                    techApplicationId = helpApplicationParameterProvider.GetTechApplicationId(this.parameter);
                    var topicId = helpApplicationParameterProvider.GetTopicId(this.parameter);
                    // For example, a provider that returns an id with topic 0 is skipped, although
                    // techApplicationId keeps its value.
                    if (techApplicationId != null && topicId > 0)
                    {
                        this.TopicId = topicId;
                        return true;
                    }
                }
            }
            // In this case the caller ignores techApplicationId, and TopicId is left unchanged.
            return false;
        }
        #endregion
    }
}
