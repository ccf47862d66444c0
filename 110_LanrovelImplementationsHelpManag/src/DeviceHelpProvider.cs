/*
 * Works out which help file and topic belong to a device, choosing the PDF or CHM reader for each
 * lookup from Customization.EasyStarter.HelpAsPdf. Every constructor that gets past its argument
 * checks first calls FindDevice, which stores the device's encoded type and help file. The later
 * lookups read those two fields, so FindDevice must run first. A keyword is then searched in the
 * device file, then in each module file, then in the library file; a topic id is stored as given,
 * and an error code is mapped through the product-line strategy. Rejected arguments leave IsValid
 * false and TopicId 0.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    internal class DeviceHelpProvider : IHelpProvider
    {
        /// <summary>
        /// Reference name looked up in the device help file's dialog map when the error code is 0.
        /// </summary>
        private const string ErrorDialogRefName = "HI_DeviceErrorMainPage";
        private ICustomization customization;
        /// <summary>
        /// Set by FindDevice and read by FindLib and FindError; it stays null if FindDevice never
        /// succeeds.
        /// </summary>
        private string encodedType;

        public DeviceHelpProvider(IDevice dev)
        {
            if (dev == null)
            {
                return;
            }

            GetHelpCaller = HelpCaller.Device;

            IsValid = FindDevice(dev);
        }

        public DeviceHelpProvider(IDevice dev, string keyword)
        {
            if (dev == null || string.IsNullOrEmpty(keyword))
            {
                return;
            }

            GetHelpCaller = HelpCaller.Device;

            IsValid = FindDevice(dev);
            if (!IsValid)
            {
                return;
            }

            // Each step returns at the first nonzero topic id, and a miss can leave TopicId at 0
            // for the next step to overwrite. ModuleFileUrl keeps the file of the last module
            // tried even when FindModule fails.
            if (FindTopicIdFromDevice(keyword))
            {
                return;
            }

            if (FindModule(dev, keyword))
            {
                return;
            }

            FindLib(encodedType, keyword);
        }

        public DeviceHelpProvider(IDevice dev, int topicId)
        {
            // A topic id of 0 is treated like a missing argument, so the provider stays invalid.
            if (dev == null || topicId == 0)
            {
                return;
            }

            GetHelpCaller = HelpCaller.Device;

            IsValid = FindDevice(dev);
            if (!IsValid)
            {
                return;
            }

            TopicId = topicId;
        }

        public DeviceHelpProvider(IDevice dev, uint errorCode)
        {
            if (dev == null)
            {
                return;
            }

            GetHelpCaller = HelpCaller.Device;

            IsValid = FindDevice(dev);
            if (!IsValid)
            {
                return;
            }

            // An error code of 0 selects the error main page from the device help file instead of
            // the strategy mapping.
            if (errorCode == 0)
            {
                FindErrorPage();
                return;
            }

            FindError(dev, errorCode);
        }

        /// <summary>
        /// Resolved from SystemManager on first use and kept in the field afterwards.
        /// </summary>
        private ICustomization Customization => customization ?? (customization = SystemManager.GetService<ICustomization>());

        public int TopicId { get; private set; }

        public string ModuleFileUrl { get; private set; }

        public string DeviceFileUrl { get; private set; }

        public string ApplicationFileUrl { get; private set; }

        public string LibFileUrl { get; private set; }

        public HelpCaller GetHelpCaller { get; private set; }

        public bool IsValid { get; private set; }

        private bool FindDevice(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            encodedType = HelpUtilities.GetEncodedType(device);
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            DeviceFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(encodedType) : ChmFileReader.Instance.GetHelpFileByEncodedType(encodedType);
            return true;
        }

        private bool FindTopicIdFromDevice(string searchWord)
        {
            // A return of 0 counts as not found; TopicId is overwritten either way.
            TopicId = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetTopicIdFromFbMap(DeviceFileUrl, searchWord) : ChmFileReader.Instance.GetTopicIdFromFbMap(DeviceFileUrl, searchWord);
            if (TopicId != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries modules in the order the module manager returns them, and the first whose help
        /// file exists and yields a nonzero topic for the keyword wins. A missing module manager
        /// service gives false.
        /// </summary>
        private bool FindModule(IDevice device, string SearchWord)
        {
            var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            if (deviceModuleManager != null)
            {
                foreach (var modul in deviceModuleManager.GetDeviceModules(device))
                {
                    var encodedTypeModul = HelpUtilities.GetEncodedType(modul);
                    ModuleFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeModul) : ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeModul);
                    if (!string.IsNullOrEmpty(ModuleFileUrl))
                    {
                        TopicId = Customization.EasyStarter.HelpAsPdf
                            ? PdfFileReader.Instance.GetTopicIdFromFbMap(ModuleFileUrl, SearchWord)
                            : ChmFileReader.Instance.GetTopicIdFromFbMap(ModuleFileUrl, SearchWord);

                        if (TopicId != 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void FindLib(string encType, string searchWord)
        {
            // Library help is keyed by the device's encoded type; with no library file, TopicId
            // keeps whatever FindModule left.
            LibFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByDeviceLib(encType) : ChmFileReader.Instance.GetHelpFileByDeviceLib(encType);
            if (string.IsNullOrEmpty(LibFileUrl))
            {
                return;
            }

            TopicId = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetTopicIdFromFbMap(LibFileUrl, searchWord) : ChmFileReader.Instance.GetTopicIdFromFbMap(LibFileUrl, searchWord);
        }

        private void FindError(IDevice device, uint errorCode)
        {
            // encodedType is non-empty because FindDevice succeeded, so the provider returns a
            // non-null strategy, cached per encoded type, so both calls get the same instance. For
            // a 9400 device, 0x012C0005 has category 300, so the first MSI9400 slot's module is
            // used and the topic id is 5.
            var deviceModuleEncTyp = HelpManagerStrategyProvider.DeviceChmStrategy(encodedType).GetEncodedTypeForDeviceModule(device, errorCode);

            var tId = HelpManagerStrategyProvider.DeviceChmStrategy(encodedType).GetTopicIdFromErrorCode(device, errorCode);
            // A null topic id leaves TopicId at 0, and an empty module encoded type is still
            // passed to the file lookup.
            if (tId.HasValue)
            {
                TopicId = tId.Value;
            }

            ModuleFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleEncTyp) : ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleEncTyp);
        }

        private void FindErrorPage()
        {
            // Without a device help file there is no dialog map to search, so TopicId stays 0.
            if (string.IsNullOrEmpty(DeviceFileUrl))
            {
                return;
            }

            var id = ChmFileReader.Instance.GetTopicIdFromDialogMap(DeviceFileUrl, ErrorDialogRefName);
            TopicId = id;
        }
    }
}
