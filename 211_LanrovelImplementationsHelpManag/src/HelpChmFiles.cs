/*
 * Opens context-sensitive help in compiled HTML Help (CHM) files through
 * System.Windows.Forms.Help, and hands most requests to a HelpPDFFiles instance instead when the
 * customization's EasyStarter.HelpAsPdf flag is set. File locations and topic ids come from the
 * ChmFileReader and PdfFileReader singletons. They are keyed by product name, encoded device or
 * module type, device lib, technology application id or dialog reference name. Most CHM paths
 * first open the main help file through ShowMainHelpForIndex, then open a more specific file at
 * its default topic, and jump to a positive topic id with a second call. The main and product file
 * locations and their found flags are cached in instance state filled by the ProductName setter
 * and the ...Exists methods. Every help window uses one hidden Form as parent, which is rebuilt
 * after a language change.
 */
namespace Lanrovel.Implementations.HelpManager
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.HelpManager.Contracts.Model;
    using Lanrovel.Engineering.HelpManager.Contracts.Services;
    using Lanrovel.Implementations.HelpManager.FileReading;
    using Lanrovel.Implementations.HelpManager.Properties;

    using Microsoft.Practices.Unity;

    [Component]
    public class HelpChmFiles : IHelpChmFiles, IComponent
    {
        #region Fields

        /// <summary>
        /// Backing field of Customization; its EasyStarter.HelpAsPdf flag is read at the start of
        /// nearly every public method to choose between PDF and CHM handling.
        /// </summary>
        private ICustomization customization;

        /// <summary>
        /// Last non-empty product name given to the ProductName setter; an empty or null value
        /// never overwrites it, so it stays null only until a first real name arrives.
        /// </summary>
        private string ProductNameForHelp;

        #endregion

        #region Members

        /// <summary>
        /// Hidden parent window for the Help.ShowHelp calls; created on demand by HelpControl, then
        /// closed, disposed and cleared on a language change so the next call builds a fresh one.
        /// </summary>
        protected Form SingleHelpControl { get; set; }

        /// <summary>
        /// Key handed to ChmFileReader.GetHelpFileNameBySoftwareProduct to find the main help file,
        /// looked up the same way as a product name.
        /// </summary>
        protected static string MainHelpIdentificationString { get; } = "Help";

        /// <summary>
        /// Module key used to locate the common tools help file for UserInterfaceHelp requests and
        /// for dialogs without an additional name.
        /// </summary>
        protected static string CommonToolsHelpIdentificationString { get; } = "Common_Tools";

        /// <summary>
        /// Product help file location as returned by the reader; filled by the ProductName setter
        /// or ProductHelpFileExists and used wherever IsProductHelpFound is true.
        /// </summary>
        protected string ProductHelpNameUrl { get; set; }

        /// <summary>
        /// Main help file location, written only by MainHelpFileExists; CHM paths read it after
        /// ShowMainHelpForIndex or IsMainHelpMissing has run, since those call MainHelpFileExists
        /// while it is still unknown.
        /// </summary>
        protected string MainHelpNameUrl { get; set; }

        /// <summary>
        /// Caches a positive main help lookup; once true, MainHelpFileExists and IsMainHelpMissing
        /// no longer ask the reader.
        /// </summary>
        protected bool IsMainHelpFound { get; set; }

        /// <summary>
        /// Set from the product lookup; it goes back to false whenever an empty product name is
        /// assigned, even though the old name and location are kept.
        /// </summary>
        protected bool IsProductHelpFound { get; set; }

        /// <summary>
        /// Backing store for HelpPDFFilesInstance; read through that property, which creates the
        /// handler on first access.
        /// </summary>
        protected HelpPDFFiles HelpPdfFiles { get; set; }

        /// <summary>
        /// Read only by ShowHelp(IHelpProvider): when set, a dialog or control request carrying no
        /// device, module or application file shows product help instead of trying parameter help.
        /// </summary>
        protected bool UsesParameterHints { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Subscribes to language changes at construction; the ICustomization dependency is not
        /// filled here but by StartUp or by the first read of Customization.
        /// </summary>
        public HelpChmFiles()
        {
            IsProductHelpFound = false;
            this.Initialize();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Unity property injection target. When the field is still null on read, the getter first
        /// asks SystemManager.InjectServices to inject this instance and then returns whatever the
        /// field holds.
        /// </summary>
        [Dependency]
        public ICustomization Customization
        {
            get
            {
                if (this.customization == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.customization;
            }
            set
            {
                this.customization = value;
            }
        }

        /// <summary>
        /// Requests injection explicitly, the same call that the Customization getter makes lazily.
        /// </summary>
        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the product for which help should be retrieved.
        /// </summary>
        protected string ProductName
        {
            get
            {
                return this.ProductNameForHelp;
            }

            // Only a non-empty name updates the stored name and looks up its help file; null or
            // empty just clears IsProductHelpFound. Example: set a name whose file the reader
            // resolves, then set an empty string. ProductName still returns the first name and
            // ProductHelpNameUrl still holds its file, but IsProductHelpFound stays false until
            // ProductHelpFileExists looks the name up again.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.ProductNameForHelp = value;
                    this.ProductHelpNameUrl = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(value);
                    this.IsProductHelpFound = !string.IsNullOrEmpty(this.ProductHelpNameUrl);
                }
                else
                {
                    this.IsProductHelpFound = false;
                }
            }
        }

        #endregion

        #region Methods

        public void SetProductUsesParameterHintFeature(bool usesParameterHint)
        {
            this.UsesParameterHints = usesParameterHint;
        }

        /// <summary>
        /// Returns the last non-empty name that was set, or null if none was ever set.
        /// </summary>
        public string GetProductNameForHelp()
        {
            return this.ProductName;
        }

        public bool GetProductUsesParameterHintFeature()
        {
            return this.UsesParameterHints;
        }

        /// <summary>
        /// Creates the PDF handler on first use and reuses it afterwards, so the product name
        /// passed through SetProductNameForHelp stays available to later PDF calls.
        /// </summary>
        protected HelpPDFFiles HelpPDFFilesInstance => this.HelpPdfFiles ?? (this.HelpPdfFiles = new HelpPDFFiles());

        /// <summary>
        /// The CHM lookup through ProductName runs in both modes. The PDF handler is told the name
        /// only while HelpAsPdf is set, so a later switch to PDF mode leaves the handler with
        /// whatever name it last received.
        /// </summary>
        public void SetProductNameForHelp(string productName)
        {
            this.ProductName = productName;
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                this.HelpPDFFilesInstance.SetProductNameForHelp(productName);
            }
        }

        /// <summary>
        /// In CHM mode a found main file is cached, but a miss is not. Each call made while the
        /// file is absent asks the reader again, so a file that appears later is picked up.
        /// </summary>
        public bool MainHelpFileExists()
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.MainHelpPDFFileExists();
            }

            if (this.IsMainHelpFound)
            {
                return true;
            }

            var file = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(MainHelpIdentificationString);
            if (!string.IsNullOrEmpty(file))
            {
                this.IsMainHelpFound = true;
                this.MainHelpNameUrl = file;
            }

            return this.IsMainHelpFound;
        }

        /// <summary>
        /// Same caching as MainHelpFileExists, keyed on the current ProductName; when no name was
        /// ever set, the reader is asked with null.
        /// </summary>
        public bool ProductHelpFileExists()
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ProductHelpPDFFileExists();
            }

            if (this.IsProductHelpFound)
            {
                return true;
            }

            var file = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(this.ProductName);
            if (!string.IsNullOrEmpty(file))
            {
                this.IsProductHelpFound = true;
                this.ProductHelpNameUrl = file;
            }

            return this.IsProductHelpFound;
        }

        /// <summary>
        /// Answers whether help exists at a precision level. In PDF mode the PDF handler answers
        /// only ProductHelp and MainHelp; other levels fall through to the provider checks. In CHM
        /// mode MainHelp re-queries the main file, while ProductHelp relies on the cached flag
        /// alone. Example: precision Lib with a valid provider that has only DeviceFileUrl set
        /// returns true from the last check.
        /// </summary>
        public bool HelpFileExists(IHelpProvider helpProvider, HelpFileSearchPrecision helpFileSearchPrecision)
        {
            //search main file
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                //get main of product help for index
                if (helpFileSearchPrecision == HelpFileSearchPrecision.ProductHelp)
                {
                    return this.HelpPDFFilesInstance.ProductHelpPDFFileExists();
                }

                if (helpFileSearchPrecision == HelpFileSearchPrecision.MainHelp)
                {
                    return this.HelpPDFFilesInstance.MainHelpPDFFileExists();
                }
            }
            else
            {
                //if help file search precision main help was found
                if (this.MainHelpFileExists() && (helpFileSearchPrecision == HelpFileSearchPrecision.MainHelp))
                {
                    return true;
                }

                //Search product help file if it was showed
                if (this.IsProductHelpFound && (helpFileSearchPrecision == HelpFileSearchPrecision.ProductHelp))
                {
                    return true;
                }
            }

            // Each provider check below needs a valid provider; an invalid one answers false for
            // any precision not settled above.
            if (!helpProvider.IsValid)
            {
                return false;
            }

            // A dialog or control provider with an application file is accepted at any precision
            // that reaches this point.
            if (helpProvider.GetHelpCaller == HelpCaller.DialogOrControl && !string.IsNullOrEmpty(helpProvider.ApplicationFileUrl))
            {
                return true;
            }

            //device
            if (helpFileSearchPrecision == HelpFileSearchPrecision.Device && !string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
            {
                return true;
            }

            //module lib && device
            if (helpFileSearchPrecision == HelpFileSearchPrecision.Lib)
            {
                // Lib precision accepts either a module or a device file.
                if (!string.IsNullOrEmpty(helpProvider.ModuleFileUrl) || !string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the main file twice, first on its table of contents and then on its default topic.
        /// When the file is missing, IsMainHelpMissing has already shown a message box and false is
        /// returned.
        /// </summary>
        public bool ShowMainHelp()
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowMainHelp();
            }

            if (this.IsMainHelpMissing())
            {
                return false;
            }

            Help.ShowHelp(this.HelpControl, this.MainHelpNameUrl, HelpNavigator.TableOfContents);
            Help.ShowHelp(this.HelpControl, this.MainHelpNameUrl, HelpNavigator.Topic);
            return true;
        }

        /// <summary>
        /// Opens the main help, then a product-specific page: the cached product file if found,
        /// otherwise the topic id the main file's map holds for the product name. When the main
        /// file is missing it returns true, and the message box is the only visible result. It
        /// returns false when neither a product file nor a positive topic id exists, with the main
        /// help left open.
        /// </summary>
        public bool ShowProductHelp()
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowProductHelp();
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            if (this.IsProductHelpFound)
            {
                Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
                return true;
            }

            // Only a positive id is used; zero or a negative value leaves just the main help shown
            // and leads to false.
            var topicId = ChmFileReader.Instance.GetTopicIdFromFbMap(this.MainHelpNameUrl, this.ProductName);

            if (topicId > 0)
            {
                // Topic ids are formatted with the invariant culture, so the text handed to
                // Help.ShowHelp does not depend on the current UI culture.
                Help.ShowHelp(
                              this.HelpControl,
                              this.MainHelpNameUrl,
                              HelpNavigator.TopicId,
                              topicId.ToString(CultureInfo.InvariantCulture).Trim());
                return true;
            }

            return false;
        }

        /// <summary>
        /// PDF mode ignores the keyword and shows the main PDF. In CHM mode the keyword must not be
        /// null, since Trim is called on it, and it is looked up in the main file's index after the
        /// main help opens.
        /// </summary>
        public bool ShowIndexHelp(string keyword)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowMainHelp();
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            Help.ShowHelp(this.HelpControl, this.MainHelpNameUrl, HelpNavigator.Index, keyword.Trim());
            return true;
        }

        /// <summary>
        /// Shows a help file chosen by name and returns true only when the reader resolves that
        /// name. Otherwise product help or the product's topic in the main file is shown, and false
        /// is returned even though a fallback page may be open.
        /// </summary>
        public bool ShowSimpleHelp(string helpFile)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowSimpleHelp(helpFile);
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            // The reader maps the given help file name to a file location; an empty result sends
            // control into the fallbacks below.
            var helpFileUrl = ChmFileReader.Instance.GetHelpFileByHelpFileName(helpFile);
            if (string.IsNullOrEmpty(helpFileUrl))
            {
                if (this.IsProductHelpFound)
                {
                    Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
                    return false;
                }

                var topicId = ChmFileReader.Instance.GetTopicIdFromFbMap(this.MainHelpNameUrl, this.ProductName);

                if (topicId > 0)
                {
                    Help.ShowHelp(
                                  this.HelpControl,
                                  this.MainHelpNameUrl,
                                  HelpNavigator.TopicId,
                                  topicId.ToString(CultureInfo.InvariantCulture).Trim());
                }

                return false;
            }

            Help.ShowHelp(this.HelpControl, helpFileUrl, HelpNavigator.Topic);
            return true;
        }

        /// <summary>
        /// Navigates to a topic id inside the file that belongs to the context. In CHM mode only
        /// TaskPlaneHelp, UserInterfaceHelp and MainHelpIndex are handled; any other context throws
        /// ArgumentOutOfRangeException, and the calls in this class pass only these three. Example:
        /// UserInterfaceHelp with topicId 12 opens the common tools file at its default topic and
        /// then at topic 12; with topicId 0 only the default topic opens.
        /// </summary>
        public bool ShowTopicIdHelp(int topicId, HelpTargetContext helpTargetContext)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowHelpByHelpTargetContext(helpTargetContext);
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            switch (helpTargetContext)
            {
                case HelpTargetContext.TaskPlaneHelp:

                    // With a product file, the given topicId is used in that file. Without one,
                    // the given topicId is ignored and the product's entry in the main file's map
                    // is used instead.
                    if (this.IsProductHelpFound)
                    {
                        Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
                        if (topicId > 0)
                        {
                            Help.ShowHelp(
                                          this.HelpControl,
                                          this.ProductHelpNameUrl,
                                          HelpNavigator.TopicId,
                                          topicId.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        var locTopicId = ChmFileReader.Instance.GetTopicIdFromFbMap(this.MainHelpNameUrl, this.ProductName);

                        if (locTopicId > 0)
                        {
                            Help.ShowHelp(
                                          this.HelpControl,
                                          this.MainHelpNameUrl,
                                          HelpNavigator.TopicId,
                                          locTopicId.ToString(CultureInfo.InvariantCulture).Trim());
                        }
                    }

                    return true;

                case HelpTargetContext.UserInterfaceHelp:

                    // When the common tools file cannot be found, true is returned with only the
                    // main help open.
                    var commonToolsFile = ChmFileReader.Instance.GetHelpFileNameByCommonModule(CommonToolsHelpIdentificationString);
                    if (string.IsNullOrEmpty(commonToolsFile))
                    {
                        return true;
                    }

                    Help.ShowHelp(this.HelpControl, commonToolsFile, HelpNavigator.Topic);
                    if (topicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      commonToolsFile,
                                      HelpNavigator.TopicId,
                                      topicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;

                // ShowMainHelpForIndex already opened the main help at its default topic, so only
                // the jump to a positive topic id remains.
                case HelpTargetContext.MainHelpIndex:

                    if (topicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      this.MainHelpNameUrl,
                                      HelpNavigator.TopicId,
                                      topicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;

                default:
                    // The context's name becomes the exception's parameter name.
                    throw new ArgumentOutOfRangeException(
                        helpTargetContext.ToString(),
                        "Selected HelpTargetContext not possible." + "Please call your local service.");
            }
        }

        /// <summary>
        /// Works like ShowSimpleHelp but jumps to a topic id inside the resolved file. When the
        /// file name does not resolve, product help is shown only if its file was found and false
        /// is returned; no main-map topic fallback is tried here.
        /// </summary>
        public bool ShowSimpleTopicIdHelp(int topicId, string helpFile)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowSimpleHelp(helpFile);
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            var helpFileUrl = ChmFileReader.Instance.GetHelpFileByHelpFileName(helpFile);
            if (string.IsNullOrEmpty(helpFileUrl))
            {
                if (this.IsProductHelpFound)
                {
                    Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
                }

                return false;
            }

            Help.ShowHelp(this.HelpControl, helpFileUrl, HelpNavigator.Topic);
            if (topicId > 0)
            {
                Help.ShowHelp(
                              this.HelpControl,
                              helpFileUrl,
                              HelpNavigator.TopicId,
                              topicId.ToString(CultureInfo.InvariantCulture));
            }

            return true;
        }

        /// <summary>
        /// Unlike the other simple variants, the file is resolved before the main help is opened,
        /// so the main help window opens only when the named file cannot be found. The topic is
        /// checked against the file name, not the resolved location. Only an existing topic is
        /// navigated to; otherwise the file stays at its default topic and true is still returned.
        /// </summary>
        public bool ShowSimpleTopicHelp(string topic, string helpFile)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowSimpleHelp(helpFile);
            }

            var helpFileUrl = ChmFileReader.Instance.GetHelpFileByHelpFileName(helpFile);
            if (string.IsNullOrEmpty(helpFileUrl))
            {
                if (!this.ShowMainHelpForIndex())
                {
                    return true;
                }

                if (this.IsProductHelpFound)
                {
                    Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
                }

                return false;
            }

            Help.ShowHelp(this.HelpControl, helpFileUrl, HelpNavigator.Topic);

            if (ChmFileReader.Instance.CheckHelpTopicExists(topic, helpFile))
            {
                Help.ShowHelp(this.HelpControl, helpFileUrl, HelpNavigator.Topic, topic);
            }

            return true;
        }

        /// <summary>
        /// Tries each topic and file pair in order and shows the first pair whose topic exists;
        /// topics must have at least as many entries as helpFiles, or indexing throws. Example:
        /// with files [a, b] and topics [t1, t2], if t1 is absent from a and t2 exists in b, file b
        /// opens at t2 and true is returned. With no match, the main help and, if known, the
        /// product help are shown and false is returned.
        /// </summary>
        public bool ShowSimpleTopicHelp(string[] topics, string[] helpFiles)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowSimpleHelp(helpFiles);
            }

            for (var i = 0; i < helpFiles.Length; i++)
            {
                if (ChmFileReader.Instance.CheckHelpTopicExists(topics[i], helpFiles[i]))
                {
                    var helpFile = ChmFileReader.Instance.GetHelpFileByHelpFileName(helpFiles[i]);
                    Help.ShowHelp(this.HelpControl, helpFile, HelpNavigator.Topic);
                    Help.ShowHelp(
                                  this.HelpControl,
                                  helpFile,
                                  HelpNavigator.Topic,
                                  topics[i].ToString(CultureInfo.InvariantCulture));
                    return true;
                }
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            if (this.IsProductHelpFound)
            {
                Help.ShowHelp(this.HelpControl, this.ProductHelpNameUrl, HelpNavigator.Topic);
            }

            return false;
        }

        public bool CheckHelpTopicExists(string searchValue, string helpFileName)
        {
            return ChmFileReader.Instance.CheckHelpTopicExists(searchValue, helpFileName);
        }

        /// <summary>
        /// Resolves help for a device, an optional module and an optional technology application,
        /// preferring a numeric topic id and otherwise searching by keyword. In PDF mode up to
        /// three PDFs open, in the order application, module, device, and true is returned. In CHM
        /// mode the main help opens first, and an empty device type falls back to product help with
        /// false.
        /// </summary>
        public bool ShowHelp(
            string encodedTypeDevice, string encodedTypeDeviceModule, string topicId, string keyword, string techApplicationId)
        {
            string techApplicationHelpFile = null;
            string moduleHelpFile = null;
            string deviceHelpFile = null;
            string libHelpFile = null;
            var isModuleHelpFile = false;
            var isModuleTopic = false;
            var isAppTopic = false;
            var isDeviceTopic = false;

            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                if (!string.IsNullOrEmpty(techApplicationId))
                {
                    techApplicationHelpFile = PdfFileReader.Instance.GetPDFFileByTechApplicationId(techApplicationId);
                    if (!string.IsNullOrEmpty(techApplicationHelpFile))
                    {
                        this.HelpPDFFilesInstance.ShowPDFHelp(techApplicationHelpFile);
                    }
                }

                if (!string.IsNullOrEmpty(encodedTypeDeviceModule))
                {
                    moduleHelpFile =
                        PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeDeviceModule);
                    if (!string.IsNullOrEmpty(moduleHelpFile))
                    {
                        this.HelpPDFFilesInstance.ShowPDFHelp(moduleHelpFile);
                    }
                }

                deviceHelpFile = PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeDevice);
                this.HelpPDFFilesInstance.ShowPDFHelp(deviceHelpFile);

                return true;
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            if (string.IsNullOrEmpty(encodedTypeDevice))
            {
                this.ShowProductHelp();
                return false;
            }

            deviceHelpFile =
                ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeDevice);

            // Module and application files are resolved only for non-empty inputs and stay null
            // otherwise, which the later IsNullOrEmpty checks rely on.
            if (!string.IsNullOrEmpty(encodedTypeDeviceModule))
            {
                moduleHelpFile =
                    ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeDeviceModule);
            }

            if (!string.IsNullOrEmpty(techApplicationId))
            {
                techApplicationHelpFile =
                    ChmFileReader.Instance.GetHelpFileByTechApplicationId(techApplicationId);
            }

            // A topic id counts only if it parses and is non-zero; TryParse leaves iTopicId at 0
            // on failure. Examples: "42" gives topicOk true and 42, while "0" or "abc" give false
            // and 0. "-5" gives true, but it is never navigated to, because the later jumps need a
            // positive id.
            var topicOk = int.TryParse(topicId, out var iTopicId) && (iTopicId != 0);
            var hasKeyword = !string.IsNullOrEmpty(keyword);

            // Search for a topic 
            if (!topicOk & hasKeyword)
            {
                // if a module helpfile exists, look for the keyword
                if (!string.IsNullOrEmpty(moduleHelpFile))
                {
                    var locModuleTopicId = ChmFileReader.Instance.GetTopicIdFromFbMap(
                        moduleHelpFile,
                        keyword);
                    if (locModuleTopicId != 0)
                    {
                        iTopicId = locModuleTopicId;
                        isModuleTopic = true;
                    }
                }

                // if no topic found, search in the app help
                if (!string.IsNullOrEmpty(techApplicationHelpFile) && iTopicId == 0)
                {
                    var locAppTopicId = ChmFileReader.Instance.GetTopicIdFromFbMap(
                        techApplicationHelpFile,
                        keyword);
                    if (locAppTopicId != 0)
                    {
                        iTopicId = locAppTopicId;
                        isAppTopic = true;
                    }
                }

                // if no topic found, search in the help of the device (in case of a normal device)
                if (!string.IsNullOrEmpty(deviceHelpFile) && iTopicId == 0)
                {
                    // search for a topic of a normal device in the device help
                    var locdeviceTopicId = ChmFileReader.Instance.GetTopicIdFromFbMap(
                        deviceHelpFile,
                        keyword);
                    if (locdeviceTopicId != 0)
                    {
                        iTopicId = locdeviceTopicId;
                        isDeviceTopic = true;
                    }
                }

                // if no topic found yet, for normal devices (with a device lib type) - search in the lib help
                if (iTopicId == 0)
                {
                    // The lib file is resolved only here, so libHelpFile stays null unless the
                    // earlier searches found nothing.
                    libHelpFile = ChmFileReader.Instance.GetHelpFileByDeviceLib(encodedTypeDevice);

                    if (!string.IsNullOrEmpty(libHelpFile))
                    {
                        var libTopicId = ChmFileReader.Instance.GetTopicIdFromFbMap(libHelpFile, keyword);
                        if (libTopicId != 0)
                        {
                            iTopicId = libTopicId;
                            isModuleHelpFile = true;
                        }
                    }
                }
            }

            // A lib match takes precedence over every other file; its flag can only be set when
            // the keyword search ran.
            if (hasKeyword && isModuleHelpFile)
            {
                Help.ShowHelp(this.HelpControl, libHelpFile, HelpNavigator.Topic);
                if (iTopicId > 0)
                {
                    Help.ShowHelp(
                                  this.HelpControl,
                                  libHelpFile,
                                  HelpNavigator.TopicId,
                                  iTopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            // Keyword path: the file whose search matched is shown. When no search matched,
            // nothing is shown here and control reaches the product help fallback at the end.
            if (hasKeyword && !topicOk)
            {
                if (!string.IsNullOrEmpty(moduleHelpFile) & isModuleTopic)
                {
                    Help.ShowHelp(this.HelpControl, moduleHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      moduleHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                if (!string.IsNullOrEmpty(techApplicationHelpFile) & isAppTopic)
                {
                    Help.ShowHelp(this.HelpControl, techApplicationHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      techApplicationHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                if (!string.IsNullOrEmpty(deviceHelpFile) & isDeviceTopic)
                {
                    Help.ShowHelp(this.HelpControl, deviceHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      deviceHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                // If no topic was found, show the index
                if (hasKeyword && string.IsNullOrEmpty(encodedTypeDevice) && string.IsNullOrEmpty(techApplicationId))
                {
                    return this.ShowIndexHelp(keyword);
                }
            }
            else
            {
                // Topic path, also taken when there is no keyword: the first resolved file in the
                // order module, application, device is opened, with a jump only to a positive id.
                // Example: topicId "42" with module and device files resolved opens the module
                // file at topic 42 and ignores the device file.
                if (!string.IsNullOrEmpty(moduleHelpFile))
                {
                    Help.ShowHelp(this.HelpControl, moduleHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      moduleHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                if (!string.IsNullOrEmpty(techApplicationHelpFile))
                {
                    Help.ShowHelp(this.HelpControl, techApplicationHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      techApplicationHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                if (!string.IsNullOrEmpty(deviceHelpFile))
                {
                    Help.ShowHelp(this.HelpControl, deviceHelpFile, HelpNavigator.Topic);
                    if (iTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      deviceHelpFile,
                                      HelpNavigator.TopicId,
                                      iTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }
            }

            // Reached when no specific file could be shown; product help opens and false reports
            // that the requested help was not found.
            this.ShowProductHelp();
            return false;
        }

        /// <summary>
        /// Opens a device lib's help at a topic. In CHM mode the main help and then the product
        /// help open before the lib file, so the lib page is opened last. True is returned when the
        /// main help exists and both arguments are non-empty, whether or not the lib file or a
        /// numeric topic was found.
        /// </summary>
        public bool ShowHelp(string encodedTypeDeviceLib, string topicId)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                if (string.IsNullOrEmpty(encodedTypeDeviceLib))
                {
                    return true;
                }

                var pdfHelpFile = PdfFileReader.Instance.GetPDFFileByDeviceLib(encodedTypeDeviceLib);
                this.HelpPDFFilesInstance.ShowPDFHelp(pdfHelpFile);
                return true;
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            if (string.IsNullOrEmpty(encodedTypeDeviceLib) || string.IsNullOrEmpty(topicId))
            {
                return false;
            }

            var mDeviceLibHelpFile =
                ChmFileReader.Instance.GetHelpFileByDeviceLib(encodedTypeDeviceLib);

            this.ShowProductHelp();

            // Once the topicId string parses, it is passed through unchanged; a non-numeric id
            // skips the lib file entirely.
            if (!string.IsNullOrEmpty(mDeviceLibHelpFile) && int.TryParse(topicId, out var iTopicId))
            {
                Help.ShowHelp(this.HelpControl, mDeviceLibHelpFile, HelpNavigator.Topic);
                if (iTopicId > 0)
                {
                    Help.ShowHelp(
                                  this.HelpControl,
                                  mDeviceLibHelpFile,
                                  HelpNavigator.TopicId,
                                  topicId);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Dispatches on the provider's caller kind. In CHM mode product help, together with the
        /// main help, is opened up front for every call, so the specific page opens after it and
        /// the fallbacks below open product help again. An invalid provider or an unhandled caller
        /// kind returns false.
        /// </summary>
        public bool ShowHelp(IHelpProvider helpProvider)
        {
            if (!this.Customization.EasyStarter.HelpAsPdf)
            {
                this.ShowProductHelp();
            }

            if (!helpProvider.IsValid)
            {
                return false;
            }

            var helpCaller = helpProvider.GetHelpCaller;

            switch (helpCaller)
            {
                case HelpCaller.EditorAndEngineering:
                    if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                    {
                        this.ShowProductHelp();
                        return true;
                    }

                    return this.ShowHelpForDevice(helpProvider);
                case HelpCaller.DialogOrControl:
                    // A dialog or control with no device, module or application file shows product
                    // help only when parameter hints are on. Otherwise ShowHelpForParameter runs,
                    // and in CHM mode it returns false because it has no file to open.
                    if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl) && string.IsNullOrEmpty(helpProvider.ModuleFileUrl) &&
                        string.IsNullOrEmpty(helpProvider.ApplicationFileUrl) && this.UsesParameterHints)
                    {
                        this.ShowProductHelp();
                        return true;
                    }

                    var IsHelpFileShown = false;
                    // The order differs by mode: PDF tries the parameter file first and opens the
                    // main PDF only if that fails, while CHM opens the main help first and then
                    // the parameter file.
                    if (this.Customization.EasyStarter.HelpAsPdf)
                    {
                        IsHelpFileShown = this.ShowHelpForParameter(helpProvider);
                        if (!IsHelpFileShown)
                        {
                            this.ShowMainHelpForIndex();
                        }
                    }
                    else
                    {
                        this.ShowMainHelpForIndex();
                        IsHelpFileShown = this.ShowHelpForParameter(helpProvider);
                    }

                    return IsHelpFileShown;
                case HelpCaller.Module:
                    if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                    {
                        this.ShowProductHelp();
                        return true;
                    }

                    return this.ShowHelpForDeviceModule(helpProvider);
                default:
                    // Unhandled caller kinds open product help again in CHM mode and end with
                    // false.
                    if (!this.Customization.EasyStarter.HelpAsPdf)
                    {
                        this.ShowProductHelp();
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Shows help for a provider in an explicit context. In CHM mode MainHelpIndex and
        /// TaskPlaneHelp go through ShowTopicIdHelp with the provider's topic id. ModuleHelp
        /// prefers the module file and falls back to the device file, and ParameterHelp uses the
        /// device file. UserInterfaceHelp, AppHelp, and ModuleHelp with neither file return false
        /// after the main help opens.
        /// </summary>
        public bool ShowHelp(IHelpProvider helpProvider, HelpTargetContext helpTargetContext)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                // PDF mode tries, in order, the module PDF for ModuleHelp, the device PDF for
                // ParameterHelp, the handler's own context mapping, and finally the product PDF.
                if (helpProvider.IsValid && (helpTargetContext == HelpTargetContext.ModuleHelp))
                {
                    return this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.ModuleFileUrl);
                }

                if (helpProvider.IsValid && ((helpTargetContext == HelpTargetContext.ParameterHelp) || (helpTargetContext == HelpTargetContext.ModuleHelp)))
                {
                    return this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.DeviceFileUrl);
                }

                if (this.HelpPDFFilesInstance.ShowHelpByHelpTargetContext(helpTargetContext))
                {
                    return true;
                }

                return this.HelpPDFFilesInstance.ShowProductHelp();
            }

            // A missing main file returns true; the message box is the visible result.
            if (this.IsMainHelpMissing())
            {
                return true;
            }

            if (!helpProvider.IsValid)
            {
                return this.ShowProductHelp();
            }

            var topicId = helpProvider.TopicId;

            // ShowTopicIdHelp opens the main help itself, so these two contexts go there before
            // ShowMainHelpForIndex is called.
            if ((helpTargetContext == HelpTargetContext.MainHelpIndex) || (helpTargetContext == HelpTargetContext.TaskPlaneHelp))
            {
                return this.ShowTopicIdHelp(topicId, helpTargetContext);
            }

            if (!this.ShowMainHelpForIndex())
            {
                return true;
            }

            if ((helpTargetContext == HelpTargetContext.MainHelpIndex) || (helpTargetContext == HelpTargetContext.TaskPlaneHelp))
            {
                return this.ShowTopicIdHelp(topicId, helpTargetContext);
            }

            if ((helpTargetContext == HelpTargetContext.ModuleHelp) && !string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.Topic);
                // Here any non-zero id is sent, negative ones included, whereas most other
                // branches require a positive id.
                if (helpProvider.TopicId != 0)
                {
                    Help.ShowHelp(
                                  this.HelpControl,
                                  helpProvider.ModuleFileUrl,
                                  HelpNavigator.TopicId,
                                  helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            if ((helpTargetContext == HelpTargetContext.ParameterHelp) || ((helpTargetContext == HelpTargetContext.ModuleHelp) && !string.IsNullOrEmpty(helpProvider.DeviceFileUrl)))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);
                // For ModuleHelp reaching this branch, only the device file's default topic opens;
                // the provider's topic id is applied only for ParameterHelp.
                if ((helpTargetContext == HelpTargetContext.ParameterHelp) && (helpProvider.TopicId != 0))
                {
                    Help.ShowHelp(
                                  this.HelpControl,
                                  helpProvider.DeviceFileUrl,
                                  HelpNavigator.TopicId,
                                  helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows help for a user control based on attributes of its runtime type.
        /// GetCustomAttributes(false) returns only attributes declared on that class, not on its
        /// base classes, and when several of one kind are read the last one wins. Without a
        /// HelpContextTypeAttribute the context defaults to MainHelpIndex with no additional name;
        /// without a HelpDialogReferenceNameAttribute, ShowHelpForDialog returns false.
        /// </summary>
        public bool ShowDialogHelp(UserControl control, IHelpProvider helpProvider)
        {
            // CHM mode opens the main help before reading attributes; PDF mode opens the main PDF
            // only for controls without a reference name.
            if (!this.Customization.EasyStarter.HelpAsPdf && (!this.ShowMainHelpForIndex()))
            {
                return true;
            }

            string helpReferenceName = null;
            string typeString = null;
            var helpContextType = HelpTargetContext.MainHelpIndex;
            var attributes = control.GetType().GetCustomAttributes(false);
            foreach (var attribute in attributes)
            {
                if (attribute is HelpContextTypeAttribute aAttribute)
                {
                    helpContextType = aAttribute.ContextType;
                    typeString = aAttribute.Name;
                }

                if (attribute is HelpDialogReferenceNameAttribute aAttribute1)
                {
                    helpReferenceName = aAttribute1.Name;
                }
            }

            if (this.Customization.EasyStarter.HelpAsPdf && string.IsNullOrEmpty(helpReferenceName))
            {
                //show main help for index for main dialogs
                if (this.Customization.EasyStarter.HelpAsPdf && !this.ShowMainHelpForIndex())
                {
                    return true;
                }
            }

            return this.ShowHelpForDialog(helpProvider, helpReferenceName, helpContextType, typeString);
        }

        /// <summary>
        /// Reads the attributes of a form's runtime type; the body matches the UserControl overload
        /// step for step.
        /// </summary>
        public bool ShowDialogHelp(Form form, IHelpProvider helpProvider)
        {
            if (!this.Customization.EasyStarter.HelpAsPdf && (!this.ShowMainHelpForIndex()))
            {
                return true;
            }

            string helpReferenceName = null;
            string typeString = null;
            var helpContextType = HelpTargetContext.MainHelpIndex;
            var attributes = form.GetType().GetCustomAttributes(false);
            foreach (var attribute in attributes)
            {
                if (attribute is HelpContextTypeAttribute aAttribute)
                {
                    helpContextType = aAttribute.ContextType;
                    typeString = aAttribute.Name;
                }

                if (attribute is HelpDialogReferenceNameAttribute aAttribute1)
                {
                    helpReferenceName = aAttribute1.Name;
                }
            }

            if (this.Customization.EasyStarter.HelpAsPdf && string.IsNullOrEmpty(helpReferenceName))
            {
                //show main help for index for main dialogs
                if (this.Customization.EasyStarter.HelpAsPdf && !this.ShowMainHelpForIndex())
                {
                    return true;
                }
            }

            return this.ShowHelpForDialog(helpProvider, helpReferenceName, helpContextType, typeString);
        }

        #endregion

        #region

        /// <summary>
        /// Lazily creates one invisible Form that serves as parent window for the Help.ShowHelp
        /// calls, and reuses it until a language change disposes it.
        /// </summary>
        protected Form HelpControl => this.SingleHelpControl ?? (this.SingleHelpControl = new Form { Visible = false });

        /// <summary>
        /// Returns true when the main help cannot be found; in CHM mode it also shows a message box
        /// on each such call. The cached flag is checked first, so a known file costs no lookup.
        /// The message text has product names replaced through the customization service, and for
        /// one specific product name a hint to restart after installing packages is appended.
        /// </summary>
        protected bool IsMainHelpMissing()
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.IsMainHelpMissing();
            }

            if (!this.IsMainHelpFound && !this.MainHelpFileExists())
            {
                var errorStr = string.Empty;
                if (this.ProductName == "EASY_Navigator")
                {
                    errorStr = this.customization.ReplaceProductNames(
                                   Resources.NoHelpFilesInstalledText)
                               + Resources.RestartNavigatorAfterInstallingPackages;
                }
                else
                {
                    errorStr = this.customization.ReplaceProductNames(Resources.NoHelpFilesInstalledText);
                }

                MessageBox.Show(this.SingleHelpControl, errorStr, Resources.NoHelpFilesInstalledCaption);
                return true;
            }

            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Attaches the language handler once per instance, from the constructor.
        /// </summary>
        private void Initialize()
        {
            CultureSettings.LanguageChanged += this.HelpManager_LanguageChanged;
        }

        /// <summary>
        /// On a language change the reader switches its help file culture, and the hidden parent
        /// form is closed and disposed; HelpControl builds a new one on next use.
        /// </summary>
        private void HelpManager_LanguageChanged(object sender, EventArgs e)
        {
            ChmFileReader.Instance.SetCurrentHelpFileCulture();
            if (this.SingleHelpControl != null)
            {
                this.SingleHelpControl.Close();
                this.SingleHelpControl.Dispose();
                this.SingleHelpControl = null;
            }
        }

        /// <summary>
        /// Opens the main help at its default topic before a more specific page. It returns false
        /// only when the main help is missing (CHM, after the message box) or the PDF handler fails
        /// to show it; most public callers then return true at once and show nothing more.
        /// </summary>
        private bool ShowMainHelpForIndex()
        {
            //handle pdf
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                return this.HelpPDFFilesInstance.ShowMainHelp();
            }

            if (this.IsMainHelpMissing())
            {
                return false;
            }

            Help.ShowHelp(this.HelpControl, this.MainHelpNameUrl, HelpNavigator.Topic);
            return true;
        }

        /// <summary>
        /// Opens the most specific file the provider has, in the order application, module, device,
        /// with a jump only to a positive topic id. PDF mode uses the same order without topics and
        /// returns true even when no file is set; CHM mode returns false when all three are empty.
        /// </summary>
        private bool ShowHelpForParameter(IHelpProvider helpProvider)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                if (!string.IsNullOrEmpty(helpProvider.ApplicationFileUrl))
                {
                    this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.ApplicationFileUrl);
                }
                else if (!string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
                {
                    this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.ModuleFileUrl);
                }
                else if (!string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                {
                    this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.DeviceFileUrl);
                }

                return true;
            }

            if (!string.IsNullOrEmpty(helpProvider.ApplicationFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.ApplicationFileUrl, HelpNavigator.Topic);
                if (helpProvider.TopicId > 0)
                {
                    Help.ShowHelp(this.HelpControl, helpProvider.ApplicationFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            if (!string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.Topic);
                if (helpProvider.TopicId > 0)
                {
                    Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            if (!string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);

                if (helpProvider.TopicId > 0)
                {
                    Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The only caller here checks that DeviceFileUrl is non-empty first. With a non-zero topic
        /// id the lib file is preferred, then the module file, each opened and sent the id;
        /// otherwise the device file opens and gets the id when non-zero. Example: TopicId 7,
        /// LibFileUrl empty and ModuleFileUrl set opens the module file at topic 7; TopicId 0 opens
        /// the device file at its default topic.
        /// </summary>
        private bool ShowHelpForDevice(IHelpProvider helpProvider)
        {
            if (this.Customization.EasyStarter.HelpAsPdf)
            {
                this.HelpPDFFilesInstance.ShowPDFHelp(helpProvider.DeviceFileUrl);
                return true;
            }

            if ((helpProvider.TopicId != 0) && !string.IsNullOrEmpty(helpProvider.LibFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.LibFileUrl, HelpNavigator.Topic);
                Help.ShowHelp(this.HelpControl, helpProvider.LibFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                return true;
            }

            if ((helpProvider.TopicId != 0) && !string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.Topic);
                Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
                return true;
            }

            Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);

            if ((helpProvider.TopicId != 0) && !string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.TopicId, helpProvider.TopicId.ToString(CultureInfo.InvariantCulture));
            }

            return true;
        }

        /// <summary>
        /// Opens the module file if present, else the device file, always at the default topic; the
        /// provider's topic id is not used.
        /// </summary>
        private bool ShowHelpForDeviceModule(IHelpProvider helpProvider)
        {
            if (!string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
            {
                Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.Topic);
                return true;
            }

            if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
            {
                return false;
            }

            Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);
            return true;
        }

        /// <summary>
        /// Maps a dialog reference name to a topic id through the dialog map of the file chosen by
        /// context, then shows it. Without a reference name it returns false and shows nothing. An
        /// additionalName from the context attribute, when present, selects a different product or
        /// common module file for TaskPlaneHelp and UserInterfaceHelp.
        /// </summary>
        private bool ShowHelpForDialog(IHelpProvider helpProvider, string helpReferenceName, HelpTargetContext helpTargetContext, string additionalName)
        {
            if (string.IsNullOrEmpty(helpReferenceName))
            {
                return false;
            }

            int topicId;
            switch (helpTargetContext)
            {
                // ShowTopicIdHelp opens the main help again and jumps only for a positive id.
                case HelpTargetContext.MainHelpIndex:
                    // Get Topic from the Main Help File
                    topicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(this.MainHelpNameUrl, helpReferenceName);
                    return this.ShowTopicIdHelp(topicId, helpTargetContext);

                case HelpTargetContext.TaskPlaneHelp:
                    // Without an additional name the cached product file is used; the id still
                    // passes through ShowTopicIdHelp, which opens the main help and then that
                    // product file.
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        if (this.IsProductHelpFound)
                        {
                            topicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(this.ProductHelpNameUrl, helpReferenceName);
                            return this.ShowTopicIdHelp(topicId, helpTargetContext);
                        }

                        return this.ShowProductHelp();
                    }

                    // A named product whose file cannot be found returns false with nothing
                    // further shown.
                    var productFile = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(additionalName);
                    if (string.IsNullOrEmpty(productFile))
                    {
                        return false;
                    }

                    var productTopicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(productFile, helpReferenceName);
                    Help.ShowHelp(this.HelpControl, productFile, HelpNavigator.Topic);
                    if (productTopicId > 0)
                    {
                        Help.ShowHelp(this.HelpControl, productFile, HelpNavigator.TopicId, productTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;

                case HelpTargetContext.UserInterfaceHelp:

                    string commonToolsFile;
                    // For UserInterfaceHelp, ShowTopicIdHelp looks up the same common tools file
                    // again and opens it, so the id found here is applied to that file.
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        commonToolsFile = ChmFileReader.Instance.GetHelpFileNameByCommonModule(CommonToolsHelpIdentificationString);
                        topicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(commonToolsFile, helpReferenceName);
                        return this.ShowTopicIdHelp(topicId, helpTargetContext);
                    }

                    // A named common module that cannot be resolved falls back to product help and
                    // returns false.
                    commonToolsFile = ChmFileReader.Instance.GetHelpFileNameByCommonModule(additionalName);
                    if (string.IsNullOrEmpty(commonToolsFile))
                    {
                        this.ShowProductHelp();
                        return false;
                    }

                    var commonToolsTopicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(commonToolsFile, helpReferenceName);
                    Help.ShowHelp(this.HelpControl, commonToolsFile, HelpNavigator.Topic);
                    if (commonToolsTopicId > 0)
                    {
                        Help.ShowHelp(this.HelpControl, commonToolsFile, HelpNavigator.TopicId, commonToolsTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;

                case HelpTargetContext.ParameterHelp:
                    // The provider may be null here because ShowDialogHelp passes it on unchecked.
                    // ParameterHelp then falls back to product help, while ModuleHelp and AppHelp
                    // just return true.
                    if ((helpProvider == null) || string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                    {
                        this.ShowProductHelp();
                        return true;
                    }

                    var parameterTopicId = ChmFileReader.Instance.GetTopicIdFromDialogMap(helpProvider.DeviceFileUrl, helpReferenceName);
                    Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);
                    if (parameterTopicId > 0)
                    {
                        Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.TopicId, parameterTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                case HelpTargetContext.ModuleHelp:
                    if (helpProvider == null)
                    {
                        return true;
                    }

                    // Without a module file, the device file opens at its default topic with no
                    // dialog-map lookup; with neither file, product help opens.
                    if (string.IsNullOrEmpty(helpProvider.ModuleFileUrl))
                    {
                        if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                        {
                            this.ShowProductHelp();
                            return true;
                        }

                        Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);

                        return true;
                    }

                    var moduleTopicId =
                        ChmFileReader.Instance.GetTopicIdFromDialogMap(helpProvider.ModuleFileUrl, helpReferenceName);
                    Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.Topic);
                    if (moduleTopicId > 0)
                    {
                        Help.ShowHelp(this.HelpControl, helpProvider.ModuleFileUrl, HelpNavigator.TopicId, moduleTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                case HelpTargetContext.AppHelp:
                    if (helpProvider == null)
                    {
                        return true;
                    }

                    // Same fallback order as ModuleHelp, with the application file in place of the
                    // module file.
                    if (string.IsNullOrEmpty(helpProvider.ApplicationFileUrl))
                    {
                        if (string.IsNullOrEmpty(helpProvider.DeviceFileUrl))
                        {
                            this.ShowProductHelp();
                            return true;
                        }

                        Help.ShowHelp(this.HelpControl, helpProvider.DeviceFileUrl, HelpNavigator.Topic);

                        return true;
                    }

                    var appTopicId =
                        ChmFileReader.Instance.GetTopicIdFromDialogMap(helpProvider.ApplicationFileUrl, helpReferenceName);
                    Help.ShowHelp(this.HelpControl, helpProvider.ApplicationFileUrl, HelpNavigator.Topic);
                    if (appTopicId > 0)
                    {
                        Help.ShowHelp(
                                      this.HelpControl,
                                      helpProvider.ApplicationFileUrl,
                                      HelpNavigator.TopicId,
                                      appTopicId.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                // Any other context opens product help and returns true.
                default:
                    this.ShowProductHelp();
                    return true;
            }
        }
        #endregion

    }
}
