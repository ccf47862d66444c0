/*
 * Connects to a controller described by user settings, reads its symbol table and returns a data
 * model of its variables and types, together with alarm, trend, text list and image information
 * for those variables. Browse validates the settings, picks credentials and loads any earlier
 * browse result, then calls DoBrowse in a loop that retries with credentials asked at runtime
 * after a login failure. DoBrowse builds a connection configuration, connects and browses the
 * symbols. It then chooses one of three providers of extra information by the variable information
 * type, and wraps the symbols in DataModelInfo. The extra information is kept in a field that the
 * AdditionalBrowseInfo, TextListsInfo and ReferencedImages properties read, so they return null
 * until a browse has run. In Project mode a symbol configuration XML is generated into a temporary
 * folder and swapped into the settings only while the connection is made.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.DataSourcesObject;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;
    using PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel;
    using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;
    using PELTELOR.ElreVia.SymbolConfigObject;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    public class Provider : IProvider, IProviderWithDynamicName, IProviderValidateSettings
    {
        /// <summary>
        /// Replaced by each DoBrowse call and never cleared. It stays null before the first browse,
        /// and the three properties that read it return null in that case.
        /// </summary>
        private IAdditionalBrowseInfoSet _addBrowseInfo;
        
        public IProviderSettingsControl CreateSettingsControl()
        {
            return new SettingsControl();
        }

        public IProviderSettings CreateSettings()
        {
            return new Settings();
        }

        public IProviderCodegeneration CreateCodegeneration()
        {
            return new Codegeneration();
        }

        /// <summary>
        /// Returns the browsed data model, or null when the user cancels the runtime credentials
        /// prompt. The settings must be this provider's Settings type, because the cast below
        /// throws on any other type. Validation errors stop the browse before any connection is
        /// tried.
        /// </summary>
        public IDataModelInformation Browse(IProviderSettings settings, IProviderCredentialsProvider credentialsProvider, int projectHandleDatasources, Guid objectGuidContext)
        {
            bool cancel;

            if (settings == null) { throw new ArgumentNullException("settings"); }

            Settings ourSettings = (Settings)settings;

            ValidateAndThrow(ourSettings, projectHandleDatasources, objectGuidContext);

            IProviderCredentialsUserPassword optCredentials;
            // Configured credentials are used from the first attempt. In every other mode the
            // first attempt runs without predefined credentials, and runtime credentials are asked
            // for only after a login failure.
            switch (ourSettings.Credentials.CredentialsProvision)
            {
                case CredentialsUserPasswordProvision.Configured:
                    optCredentials = ourSettings.Credentials;
                    break;

                default:
                    optCredentials = null;
                    break;
            }

            // Null when the context object is not a data source or holds no earlier browse result.
            // The builder in DoBrowse then starts without earlier data.
            LastBrowseInfo lastBrowseInfo = DeriveLastBrowseResultIf(projectHandleDatasources, objectGuidContext);

            // DoBrowse either returns a model or throws, so the loop repeats only after a login
            // failure for which new credentials were supplied. It runs as long as the user keeps
            // supplying credentials that fail.
            while (true)
            {
                try
                {
                    IDataModelInformation ret = DoBrowse(ourSettings, optCredentials, lastBrowseInfo);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
                catch (IecVarAccessBrowse.IecVarAccessBrowsingLoginException)
                {
                    // Login failures are rethrown unless the credentials are provided at runtime
                    // and a prompt provider exists. Wrong configured credentials therefore reach
                    // the caller as the exception instead of a prompt.
                    if (credentialsProvider != null && (ourSettings.Credentials.CredentialsProvision == CredentialsUserPasswordProvision.AtRuntime))
                    {
                        optCredentials = credentialsProvider.GetUsernameAndPassword(null, out cancel);

                        // A cancelled prompt leaves the loop, and the method returns null.
                        if (cancel) { break; }
                    }
                    else
                    { throw; }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs Validate with the Browse type and throws only when it reports a non-warning error.
        /// The message lists every entry, warnings included, one per line after the prefix; two
        /// messages A and B give the prefix, a newline, " • A", a newline and " • B".
        /// </summary>
        private void ValidateAndThrow(Settings ourSettings, int projectHandleDatasources, Guid objectGuidContext)
        {
            IEnumerable<IProviderSettingError> errors;
            if (!Validate(ourSettings, projectHandleDatasources, objectGuidContext, ProviderValidationType.Browse, out errors))
            {
                throw new Exception(string.Concat(Strings.PrefixInvalidConfiguration + Environment.NewLine, " • ",
                                      string.Join(Environment.NewLine + " • ", errors.Select(e => e.Message))));
            }
        }

        /// <summary>
        /// Builds LastBrowseInfo only when the context object is a readable data source with a
        /// stored browse result. The compatibility info is optional inside it, and the first
        /// CompatibilityBrowseInfo found in the stored additional results is taken.
        /// </summary>
        private LastBrowseInfo DeriveLastBrowseResultIf(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            // The stub's object type is checked before the object itself is fetched for reading.
            if (typeof(IDataSourceObject).IsAssignableFrom(mos.ObjectType))
            {
                IVariablesAndDataTypes lastBrowseResult = null;
                CompatibilityBrowseInfo compatBrowseInfo = null;
                IDataSourceObject ourInstance = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDataSourceObject;
                if (ourInstance != null)
                {
                    lastBrowseResult = ourInstance.LastBrowseResult;

                    if (lastBrowseResult != null)
                    {   //if a lastbrowseresult is present and there is a lastAdditionalBrowseInfoResult, then it holds very likely a CompatibilityBrowseInfo
                        if (ourInstance.LastAdditionalBrowseInfoResult != null)
                        {
                            foreach (IAdditionalBrowseInfo info in ourInstance.LastAdditionalBrowseInfoResult)
                            {
                                if (info is CompatibilityBrowseInfo)
                                {
                                    compatBrowseInfo = (CompatibilityBrowseInfo)info;
                                    break;
                                }
                            }
                        }
                        // Returned even when no compatibility info was found; compatBrowseInfo is
                        // then null.
                        return new LastBrowseInfo(lastBrowseResult, compatBrowseInfo);
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Includes the compatibility info that DoBrowse appends after the builder has run.
        /// </summary>
        public IEnumerable<IAdditionalBrowseInfo> AdditionalBrowseInfo
        {
            get { return _addBrowseInfo == null ? null : _addBrowseInfo.AdditionalBrowseInfos; }
        }

        public IEnumerable<IAlarmConfigTextListInfo> TextListsInfo
        {
            get
            {
                return _addBrowseInfo == null ? null : _addBrowseInfo.AlarmConfigTextListInfos;
            }
        }

        public IEnumerable<IImagePoolInfo> ReferencedImages
        {
            get { return _addBrowseInfo == null ? null : _addBrowseInfo.ImagePoolInfos; }
        }

        /// <summary>
        /// Each read creates a new list holding one PlaceholderLibraryInfo.
        /// </summary>
        public IEnumerable<ILibraryInfo> NecessaryLibraryInfos
        {
            get
            {   //nothing really necessary... but a list with placeholder library -- just for demonstration
                return new List<ILibraryInfo>() { new PlaceholderLibraryInfo() };
            }
        }

        /// <summary>
        /// Builds a display name from the provider name, the interface kind and the target address.
        /// For a V3 connection with address X the result is "ProviderName (itf): X". A connection
        /// type not listed below leaves ip null, which string.Format renders as empty, so the name
        /// ends in ": ".
        /// </summary>
        public string GetDynamicName(IProviderSettings settings)
        {   //A datasource provider may provide a dynamic name of the datasource: the property "connection" is filled with the value
            if (settings == null) { throw new ArgumentNullException("settings"); }

            Settings ourSettings = (Settings)settings;

            // In local INI editing mode there is no single address in the settings, so a fixed
            // text stands in its place.
            if (ourSettings.ExtSettings.Type == ExtendedSettingsType.EditLocalInifile) { return string.Format("{0} ({1})", ProviderFactory.ProviderName, Strings.ByIniContent); }

            string ip = null;
            switch (ourSettings.PlcHandlerConnectionType)
            {
                case PlcHandlerItfType.V2:
                    ip = ourSettings.ArtiSettings.TcpIp.Address;
                    break;
                case PlcHandlerItfType.V2_Gateway:
                    ip = ourSettings.GatewaySettings.CommSettings.TcpIp.Address;
                    break;
                case PlcHandlerItfType.V3:
                    ip = ourSettings.Arti3Settings.Address;
                    break;
                case PlcHandlerItfType.V3_Gateway:
                    ip = ourSettings.Gateway3Settings.CommSettings.Address;
                    break;
            }

            PlcHandlerItfInfo itf = new PlcHandlerItfInfo(ourSettings.PlcHandlerConnectionType);

            return string.Format("{0} ({1}): {2}", ProviderFactory.ProviderName, itf, ip);
        }

        /// <summary>
        /// Configures and connects the browser, browses once, derives the extra information while
        /// the connection is still open, and then turns the symbol infos into a model. The browser
        /// is disposed when the method ends, so anything that needs the live connection must run
        /// inside these blocks.
        /// </summary>
        private IDataModelInformation DoBrowse(Settings settings, IProviderCredentialsUserPassword optCredentials, LastBrowseInfo optLastBrowseInfo)
        {
            using (IIecVarAccessBrowsing browser = IecVarAccessBrowsingFactory.Singleton.CreateBrowsing())
            {
                PlcHandlerIniWriter writer = new PlcHandlerIniWriter(settings, false);

                if (optCredentials != null)
                {
                    // Credentials are written into the configuration only when both the user name
                    // and the password differ from the empty string.
                    if (optCredentials.Username != string.Empty && optCredentials.Password != string.Empty)
                    {
                        writer.PredefineUserPassword(optCredentials.Username, optCredentials.Password);
                    }
                }

                // True when variable information comes from a project or an external file and the
                // connection is V3. It selects the symbol workaround below and the
                // ContainsTypenames flag of the returned model.
                bool isSimulatorV3 = ((settings.VariableItfInfo.VariableInformationType != VariableInformationType.None) && (settings.IsV3Connection));

                // In Project mode the returned object has already pointed SymbolConfigFile at a
                // generated temporary file and it restores the original path on dispose. The swap
                // therefore lasts only while the configuration is read and the connection is made.
                using (//This dummy using fulfills the static analysis. At least it does something with the propertychanges that have to be made.
                       IDisposable dummyForStaticAnalysis = SafeApplyVariableInfoSettings(settings))
                {
                    string config = writer.GetConfig(false);

                    browser.Configure(config);
                    // Every browse logs to the same fixed file name in the user's temporary
                    // folder.
                    browser.SetLogFile(Path.Combine(Path.GetTempPath(), "DSProvSymbolic.log"));
                    browser.Connect();
                }

                // The browse result stays open until the model is built, because the extra
                // information provider and the symbol infos are both taken from it.
                using (IIecVarAccessBrowseResult result = browser.Browse())
                {
                    // The wrapper disposes the chosen provider at the end of this block, before
                    // the symbols are processed.
                    using (DisposableBrowseInfoProvider additionalBrowseInfoProvider = CreateAdditionalInfoProvider(settings, browser, result))
                    {
                        _addBrowseInfo = additionalBrowseInfoProvider.Provider.DeriveAdditionalBrowseInfo();

                        // Each alarm configuration that supports IAlarmConfigInfo2 gets transition
                        // info bound to its own application name.
                        foreach (IAlarmConfigInfo alarmConfigInfo in _addBrowseInfo.AlarmConfigInfos)
                        {
                            IAlarmConfigInfo2 alarmConfigInfo2 = alarmConfigInfo as IAlarmConfigInfo2;
                            if (alarmConfigInfo2 != null)
                            {
                                alarmConfigInfo2.StateTransitionInfo = new SymbolicTrasnsitionInfo(alarmConfigInfo.Application);
                            }
                        }
                    }

                    IecVarAccessBrowsingSymbolInfo[] symInfos = result.VariableInfos;
                    // Symbol infos are replaced by the processed array only in the simulator V3
                    // case; otherwise they pass to the builder unchanged.
                    if (isSimulatorV3)
                    {
                        SimV3WorkaroundProcessor simV3WorkaroundProcessor = new SimV3WorkaroundProcessor(symInfos);
                        symInfos = simV3WorkaroundProcessor.Process();
                    }

                    PlcHandlerDataModelBuilder builder = new PlcHandlerDataModelBuilder(symInfos, optLastBrowseInfo);

                    // The builder's compatibility info is appended to the stored set, so
                    // AdditionalBrowseInfo exposes it alongside the alarm and trend entries.
                    if (builder.CompatibilityBrowseInfo != null)
                    {
                        _addBrowseInfo.AdditionalBrowseInfos.Add(builder.CompatibilityBrowseInfo);
                    }
                    return new DataModelInfo(builder, isSimulatorV3);
                }
            }
        }

        /// <summary>
        /// Picks the source of alarm, trend, text list and image information. None reads files from
        /// the connected controller. Project uses an application-based provider for the application
        /// that owns the symbol configuration. ExternallyGenerated parses the symbol file. When the
        /// application-based provider is unavailable or the file has problems, a provider that
        /// yields an empty set is used. Any other type throws.
        /// </summary>
        private DisposableBrowseInfoProvider CreateAdditionalInfoProvider(Settings settings, IIecVarAccessBrowsing browser, IIecVarAccessBrowseResult browseResult)
        {
            IAdditionalBrowseInfoProvider provider;
            switch (settings.VariableItfInfo.VariableInformationType)
            {
                case VariableInformationType.None:
                    provider = new OnlineConnectionBasedAdditionalBrowseInfoProvider(browser, browseResult);
                    break;

                case VariableInformationType.Project:
                    {
                        // The owning application is looked up in the primary project, not in the
                        // project handle passed to Browse.
                        IMetaObjectStub applicationMos = Utilities.GetOwningApplication(APEnvironment.Engine.Projects.PrimaryProject.Handle, settings.VariableItfInfo.GuidSymbolConfig);
                        IELREVIAApplicationAdditionalBrowseInfoProvider fenvavelAppBased = APEnvironment.TryCreateELREVIABasedAdditionalBrowseInfoProvider();
                        if (fenvavelAppBased != null)
                        {
                            fenvavelAppBased.Initialize(applicationMos.ProjectHandle, applicationMos.ObjectGuid);
                            provider = fenvavelAppBased;
                        }
                        else
                        {
                            provider = new DummyAdditionalBrowseInfoProvider();
                        }
                    }
                    break;

                case VariableInformationType.ExternallyGenerated:
                    {
                        SimpleSymbolConfigParser info = new SimpleSymbolConfigParser(settings.VariableItfInfo.SymbolConfigFile);

                        if (info.Problems.Any())
                        {
                            provider = new DummyAdditionalBrowseInfoProvider();
                        }
                        else
                        {
                            provider = new ProjectFromSymbolInfoBrowseInfoProvider(info);
                        }
                    }
                    break;

                default:
                    throw new InvalidOperationException("Cannot derive alarms/trend information because of unexpected informationtype: "
                                  + settings.VariableItfInfo.VariableInformationType.ToString());
            }
            // The wrapper lets DoBrowse dispose the result in a using block whether or not the
            // chosen provider is disposable.
            return new DisposableBrowseInfoProvider(provider);
        }

        /// <summary>
        /// Owns the wrapped provider. It disposes the provider only when the provider implements
        /// IDisposable, and a second Dispose does nothing.
        /// </summary>
        private class DisposableBrowseInfoProvider : IDisposable
        {
            private IAdditionalBrowseInfoProvider _provider;
            private bool _disposed = false;
            
            internal IAdditionalBrowseInfoProvider Provider
            {
                get { return _provider; }
            }

            internal DisposableBrowseInfoProvider(IAdditionalBrowseInfoProvider provider)
            {
                _provider = provider;
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        (_provider as IDisposable)?.Dispose();
                    }
                    _disposed = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Owns the project access built from the parsed symbol file and disposes it with itself.
        /// It reads the extra information through the application that the file resolves to.
        /// </summary>
        private class ProjectFromSymbolInfoBrowseInfoProvider : IAdditionalBrowseInfoProvider, IDisposable
        {
            private readonly ProjectAccessFromSymbolConfigFile _projectInfo;
            private bool _disposed = false;

            internal ProjectFromSymbolInfoBrowseInfoProvider(SimpleSymbolConfigParser symbolFileInfo)
            {
                _projectInfo = new ProjectAccessFromSymbolConfigFile(symbolFileInfo);
            }

            /// <summary>
            /// Returns an empty set when the symbol file has problems or no application-based
            /// provider can be created; otherwise it delegates to that provider.
            /// </summary>
            public IAdditionalBrowseInfoSet DeriveAdditionalBrowseInfo()
            {
                if (_projectInfo.Problems.Any())
                {
                    return APEnvironment.CreateAdditionalBrowseInfoSet();
                }
                else
                {
                    IELREVIAApplicationAdditionalBrowseInfoProvider fenvavelAppBased = APEnvironment.TryCreateELREVIABasedAdditionalBrowseInfoProvider();
                    if (fenvavelAppBased == null)
                    {
                        return APEnvironment.CreateAdditionalBrowseInfoSet();
                    }
                    fenvavelAppBased.Initialize(_projectInfo.ApplicationMos.ProjectHandle, _projectInfo.ApplicationMos.ObjectGuid);
                    return fenvavelAppBased.DeriveAdditionalBrowseInfo();
                }
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        _projectInfo.Dispose();
                    }
                    _disposed = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }

        private class DummyAdditionalBrowseInfoProvider : IAdditionalBrowseInfoProvider
        {
            public IAdditionalBrowseInfoSet DeriveAdditionalBrowseInfo()
            {
                return APEnvironment.CreateAdditionalBrowseInfoSet();
            }
        }

        /// <summary>
        /// Reads the extra information by copying files from the connected controller into local
        /// temporary files. It relies on the browser and browse result staying open while it runs.
        /// </summary>
        private class OnlineConnectionBasedAdditionalBrowseInfoProvider : IAdditionalBrowseInfoProvider
        {
            private readonly IIecVarAccessBrowseResult _browseResult;
            private readonly IIecVarAccessBrowsing _browser;

            internal OnlineConnectionBasedAdditionalBrowseInfoProvider(IIecVarAccessBrowsing browser, IIecVarAccessBrowseResult browseResult)
            {
                _browser = browser;
                _browseResult = browseResult;
            }

            /// <summary>
            /// Adds application info first, then the trend and alarm configuration of each
            /// application. A second pass over result.AlarmConfigInfos, after the per-application
            /// loop has finished, loads text lists and images for each alarm configuration.
            /// </summary>
            public IAdditionalBrowseInfoSet DeriveAdditionalBrowseInfo()
            {
                IAdditionalBrowseInfoSet result = APEnvironment.CreateAdditionalBrowseInfoSet();

                string[] applications = _browseResult.GetApplications();

                IAdditionalBrowseInfoHelper helper = APEnvironment.CreateAdditionalBrowseInfoHelper();
                result.AdditionalBrowseInfos.Add(helper.GetApplicationInfo(applications));

                for (int i = 0; i < applications.Length; i++)
                {
                    ExtractTrendInfo(applications[i], helper, result);
                    ExtractAlarmInfo(applications[i], helper, result);

                }

                //now get additional information about the alarm configs
                foreach (IAlarmConfigInfo alarmConfigInfo in result.AlarmConfigInfos)
                {
                    ExtractAlarmConfigBrowseInfo(helper, alarmConfigInfo, result);
                }

                return result;
            }

            /// <summary>
            /// For application "App" the remote file is
            /// "$PlcLogic$/$trend$/App.TrendRecording.xml". When UploadFile reports failure nothing
            /// is added for that application.
            /// </summary>
            private void ExtractTrendInfo(string stApplication, IAdditionalBrowseInfoHelper additionalBrowseInfoHelper, IAdditionalBrowseInfoSet result)
            {
                string stDownloadName = $"$PlcLogic$/$trend$/{stApplication}.TrendRecording.xml";
                string stLocalTemporaryFile = Path.GetTempFileName();
                if (_browser.UploadFile(stDownloadName, stLocalTemporaryFile))
                {
                    //load content of temporary file with trend-information into a xml-document 
                    using (AuthFileStream fileStream = AuthFile.OpenRead(stLocalTemporaryFile))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver set, the document loads without fetching any external
                        // resources it refers to.
                        doc.XmlResolver = null;
                        doc.Load(fileStream);

                        result.AdditionalBrowseInfos.Add(additionalBrowseInfoHelper.GetTrendRecordingInfo(doc));
                    }

                    // Deleted after the using block so the stream no longer holds the file open.
                    AuthFile.Delete(stLocalTemporaryFile);
                }
            }

            /// <summary>
            /// Same steps as ExtractTrendInfo, but it reads
            /// "$PlcLogic$/$alarms$/App.AlarmConfiguration.xml" for application "App" and adds
            /// alarm configuration info.
            /// </summary>
            private void ExtractAlarmInfo(string stApplication, IAdditionalBrowseInfoHelper additionalBrowseInfoHelper, IAdditionalBrowseInfoSet result)
            {
                string stDownloadName = $"$PlcLogic$/$alarms$/{stApplication}.AlarmConfiguration.xml";
                string stLocalTemporaryFile = Path.GetTempFileName();
                if (_browser.UploadFile(stDownloadName, stLocalTemporaryFile))
                {
                    //load content of temporary file with alarm-information into a xml-document 
                    using (AuthFileStream fileStream = AuthFile.OpenRead(stLocalTemporaryFile))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(fileStream);

                        result.AdditionalBrowseInfos.Add(additionalBrowseInfoHelper.GetAlarmConfigInfo(doc));
                    }

                    AuthFile.Delete(stLocalTemporaryFile);
                }
            }

            private void ExtractAlarmConfigBrowseInfo(IAdditionalBrowseInfoHelper additionalBrowseInfoHelper, IAlarmConfigInfo alarmConfigInfo, IAdditionalBrowseInfoSet result)
            {
                ExtractAlarmGroupInfo(additionalBrowseInfoHelper, alarmConfigInfo, result);
                ExtractAlarmImages(additionalBrowseInfoHelper, alarmConfigInfo, result);
            }

            /// <summary>
            /// Loads the text list named by each alarm group into one text list info for the
            /// application. The remote name is lowercased, so list "AlarmTexts" is read from
            /// "$PlcLogic$/visu/alarmtexts.txt" but registered as "AlarmTexts". The info is added
            /// to the result only when at least one list loaded.
            /// </summary>
            private void ExtractAlarmGroupInfo(IAdditionalBrowseInfoHelper additionalBrowseInfoHelper, IAlarmConfigInfo alarmConfigInfo, IAdditionalBrowseInfoSet result)
            {
                IAlarmGroupInfo[] alarmGroups = alarmConfigInfo.GetAlarmGroups();
                if (alarmGroups != null)
                {
                    IAlarmConfigTextListInfo tempAlarmConfigTextListInfo = additionalBrowseInfoHelper.CreateAlarmConfigTextListInfo(alarmConfigInfo.Application);

                    HashSet<string> finishedFiles = new HashSet<string>(); //cached info to avoid time consuming downloads if a file is used for example within different sets  
                    for (int i = 0; i < alarmGroups.Length; i++)
                    {
                        string textListName = alarmGroups[i].TextListName;

                        // Groups without a list name are skipped. A name is marked finished only
                        // after a successful upload, so a failed upload is retried when a later
                        // group names the same list.
                        if (!string.IsNullOrEmpty(textListName) && !finishedFiles.Contains(textListName))
                        {
                            string stDownloadName = string.Format("$PlcLogic$/visu/{0}.txt", textListName.ToLowerInvariant());
                            string stLocalTemporaryFile = Path.GetTempFileName();

                            if (_browser.UploadFile(stDownloadName, stLocalTemporaryFile))
                            {
                                // The file is first read with the system default encoding. When
                                // the content is non-empty and does not start with the "Id;"
                                // header, it is read again as UTF-16 little endian. Empty content
                                // is imported as it is.
                                string textListContent = AuthFile.ReadAllText(stLocalTemporaryFile, Encoding.Default);

                                if (!string.IsNullOrEmpty(textListContent) && !textListContent.StartsWith("Id;"))
                                {
                                    textListContent = AuthFile.ReadAllText(stLocalTemporaryFile, Encoding.Unicode);
                                }

                                ITextListObject alarmConfigTextList = APEnvironment.CreateTextListObject();
                                alarmConfigTextList.Import(textListContent, TextListFileType.TXT);

                                tempAlarmConfigTextListInfo.AddTextList(alarmConfigTextList, textListName);

                                AuthFile.Delete(stLocalTemporaryFile);
                                finishedFiles.Add(textListName);
                            }
                        }
                    }

                    if (finishedFiles.Count > 0)
                    {
                        result.AlarmConfigTextListInfos.Add(tempAlarmConfigTextListInfo);
                    }
                }
            }

            /// <summary>
            /// Adds the alarm configuration's referenced image pools to the result. It then fills
            /// in file contents for the items of the pools collected in the result, where an item
            /// needs both an ID and a FileID.
            /// </summary>
            private void ExtractAlarmImages(IAdditionalBrowseInfoHelper additionalBrowseInfoHelper, IAlarmConfigInfo alarmConfigInfo, IAdditionalBrowseInfoSet result)
            {
                IImagePoolInfo[] tempRefImagesInfos = alarmConfigInfo.GetReferencedImages();
                if (tempRefImagesInfos != null)
                {
                    result.ImagePoolInfos.AddRange(tempRefImagesInfos);

                    foreach (IImagePoolInfo imagePoolInfo in result.ImagePoolInfos)
                    {
                        IImagePoolItemInfo[] imgPoolItemInfos = imagePoolInfo.GetImagePoolItems();

                        if (imgPoolItemInfos != null && imgPoolItemInfos.Length != 0)
                        {
                            for (int j = 0; j < imgPoolItemInfos.Length; j++)
                            {
                                if (!string.IsNullOrEmpty(imgPoolItemInfos[j].ID) && !string.IsNullOrEmpty(imgPoolItemInfos[j].FileID))
                                {
                                    // Unlike text list names, the FileID is used in the remote
                                    // path without changing its case.
                                    string stDownloadName = string.Format("$PlcLogic$/visu/{0}", imgPoolItemInfos[j].FileID);
                                    string tempDestFile = Path.GetTempFileName();

                                    // When the upload fails, FileContent is left unchanged and the
                                    // temporary file stays in place.
                                    if (_browser.UploadFile(stDownloadName, tempDestFile))
                                    {
                                        imgPoolItemInfos[j].FileContent = AuthFile.ReadAllBytes(tempDestFile);
                                        AuthFile.Delete(tempDestFile);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Model handed back by Browse. Variables come straight from the builder. DataTypes runs a
        /// fresh search over the top-level variables on each read, so repeated reads repeat the
        /// walk.
        /// </summary>
        private class DataModelInfo : IDataModelInformation, IVariablesAndDataTypes
        {
            private PlcHandlerDataModelBuilder _builder;
            private bool _containsValidTypenames;

            public DataModelInfo(PlcHandlerDataModelBuilder builder, bool containsValidTypeNames)
            {
                _builder = builder;
                _containsValidTypenames = containsValidTypeNames;
            }

            /// <summary>
            /// ContainsTypenames is reported only for the simulator V3 case chosen in DoBrowse.
            /// </summary>
            public DataModelInformationFlags Flags
            {
                get
                {
                    if (_containsValidTypenames)
                    { return DataModelInformationFlags.ContainsTypenames; }
                    else
                    { return DataModelInformationFlags.None; }
                }
            }

            public IEnumerable<IVariable> ToplevelVariables
            {
                get { return _builder.ToplevelVariables; }
            }

            public IEnumerable<IDataType> DataTypes
            {
                get
                {
                    AllTypesFinder t = new AllTypesFinder();
                    t.Search(_builder.ToplevelVariables);
                    return t.Types;
                }
            }

            public IEnumerable<IDataModelMessage> Messages
            {
                get
                {
                    // Each builder error becomes one message, created lazily each time the
                    // sequence is enumerated.
                    return _builder.Errors.Select(msg => new DataModelMsg(msg));
                }
            }

            public void FillObject(IDataSourceObject dso)
            {
                // Not used by this provider.
            }
        }

        /// <summary>
        /// Holds only the text of a builder error. Severity is Error for every message.
        /// </summary>
        private class DataModelMsg : IDataModelMessage
        {
            private string _msg;

            public DataModelMsg(PlcHandlerDataModelBuildError msg)
            {
                _msg = msg.Message;
            }

            public string Text
            {
                get { return _msg; }
            }

            public Severity Severity
            {
                get { return Severity.Error; }
            }
        }

        #region Validation

        /// <summary>
        /// Only Browse and Codegeneration validation run checks; any other type returns true with
        /// an empty list. INI content is checked unless the INI comes from the settings. Address
        /// and variable information checks are skipped in local INI editing mode. The result is
        /// true when no message is a non-warning; a single warning still gives true, with one entry
        /// in errors.
        /// </summary>
        public bool Validate(IProviderSettings settings, int projectHandle, Guid objectGuid, ProviderValidationType validationType, out IEnumerable<IProviderSettingError> errors)
        {
            string dsName = string.Empty;

            Settings oursettings = settings as Settings;

            if (settings == null) { throw new ArgumentException("settings"); }

            // dsName stays empty when the object is not a data source, and it may become null when
            // the object has no meta object.
            IMetaObjectStub mosDsObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            if (typeof(IDataSourceObject).IsAssignableFrom(mosDsObject.ObjectType))
            {
                IDataSourceObject dsObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDataSourceObject;
                if (dsObject != null) { dsName = dsObject.MetaObject?.Name; }
            }


            List<SettingsMessage> result = new List<SettingsMessage>();

            if (validationType == ProviderValidationType.Browse || validationType == ProviderValidationType.Codegeneration)
            {
                if (oursettings.ExtSettings.Type != ExtendedSettingsType.InifromSettings)
                {
                    CheckINIContent(oursettings, result);
                }

                if (oursettings.ExtSettings.Type != ExtendedSettingsType.EditLocalInifile)
                {
                    // For a browse with project or file variable information the address checks
                    // are skipped. Code generation always checks addresses.
                    if (validationType != ProviderValidationType.Browse || oursettings.VariableItfInfo.VariableInformationType == VariableInformationType.None)
                    {
                        CheckCommSettings(oursettings, result, dsName);
                    }
                    CheckVariableInfoSettings(oursettings.VariableItfInfo, projectHandle, validationType, result);
                }
            }

            errors = result;

            return result.Count(error => !error.DisplayAsWarning) == 0;
        }

        /// <summary>
        /// Project mode needs the referenced symbol configuration object to exist in the project.
        /// ExternallyGenerated adds every problem found by the file checker. The file hash is
        /// checked except during code generation with a compiler older than 3.5.15.0.
        /// </summary>
        private void CheckVariableInfoSettings(VariableItfInfo settings, int projectHandle, ProviderValidationType validationType, List<SettingsMessage> errors)
        {
            switch (settings.VariableInformationType)
            {
                case VariableInformationType.Project:
                    {
                        if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, settings.GuidSymbolConfig))
                        {
                            errors.Add(new SettingsMessage(Strings.ErrorMissingSymbolConfig, false));
                        }
                    }
                    break;

                case VariableInformationType.ExternallyGenerated:
                    {
                        bool checkFileHash = validationType != ProviderValidationType.Codegeneration || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0);
                        ProjectAccessFromSymbolConfigFileChecker symbolConfigChecker = new ProjectAccessFromSymbolConfigFileChecker(settings.SymbolConfigFile, false, checkFileHash);
                        errors.AddRange(symbolConfigChecker.Problems);
                    }
                    break;

                case VariableInformationType.None:
                default:
                    {
                        //nothing to check: no variable information is needed
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a missing-address error for the selected connection type; the gateway variants also
        /// require the gateway address. A connection type not listed here adds nothing.
        /// </summary>
        private void CheckCommSettings(Settings settings, List<SettingsMessage> errors, string dsName)
        {
            switch (settings.PlcHandlerConnectionType)
            {
                case PlcHandlerItfType.V2:
                    CheckArtiSettings(settings.ArtiSettings, errors);
                    break;
                case PlcHandlerItfType.V2_Gateway:
                    {
                        if (string.IsNullOrEmpty(settings.GatewaySettings.Gateway.Address))
                        {
                            errors.Add(new SettingsMessage(Strings.ErrorMissingGatewayAddress, false));
                        }
                        CheckArtiSettings(settings.GatewaySettings.CommSettings, errors);
                    }
                    break;
                case PlcHandlerItfType.V3:
                    CheckArti3Settings(settings.Arti3Settings, errors);
                    break;
                case PlcHandlerItfType.V3_Gateway:
                    {
                        if (string.IsNullOrEmpty(settings.Gateway3Settings.Gateway.Address))
                        {
                            errors.Add(new SettingsMessage(Strings.ErrorMissingGatewayAddress, false));
                        }
                        CheckArti3Settings(settings.Gateway3Settings.CommSettings, errors);
                    }
                    break;
                    
            }
        }

        private void CheckArtiSettings(SettingsArti settings, List<SettingsMessage> errors)
        {
            if (string.IsNullOrEmpty(settings.TcpIp.Address))
            {
                errors.Add(new SettingsMessage(Strings.ErrorMissingCommAddress, false));
            }
        }

        private void CheckArti3Settings(SettingsArti3 settings, List<SettingsMessage> errors)
        {
            if (string.IsNullOrEmpty(settings.Address))
            {
                errors.Add(new SettingsMessage(Strings.ErrorMissingCommAddress, false));
            }
        }

        /// <summary>
        /// Rejects INI text that defines its own Server or PLC section. The text is split on '\n'
        /// and '\r' separately, so "\r\n" yields an empty entry that matches nothing. The patterns
        /// are case-sensitive and not anchored: "[ Server ]" and "; [PLC:x]" both match, but
        /// "[server]" does not. Each matching line adds its own message, so repeated sections give
        /// repeated errors.
        /// </summary>
        private void CheckINIContent(Settings settings, List<SettingsMessage> errors)
        {
            Regex regexSrv = new Regex(@"\s*\[\s*Server\s*\]\s*");
            Regex regexPLC = new Regex(@"\s*\[\s*PLC\s*:.*\]\s*");
            string[] array = settings.ExtSettings.Settings.Split(new char[] { '\n', '\r' });
            foreach (var line in array)
            {
                if (regexSrv.IsMatch(line))
                {
                    errors.Add(new SettingsMessage(Strings.ErrorServerSectionNotAllowedInIniContent, false));
                }
                else if (regexPLC.IsMatch(line))
                {
                    errors.Add(new SettingsMessage(Strings.ErrorPLCSectionNotAllowedInIniContent, false));
                }
            }
        }
        #endregion
        public int GetStatusCode()
        {
            return 1;           // read only provider
        }

        /// <summary>
        /// Project mode returns the object that swaps in a generated symbol file. Every other mode
        /// gets an object with an empty Dispose, so DoBrowse can wrap both in the same using block.
        /// </summary>
        private IDisposable SafeApplyVariableInfoSettings(Settings settings)
        {
            if (settings.VariableItfInfo.VariableInformationType == VariableInformationType.Project)
            {
                return new SpecialSymbolConfigAssignments(settings);
            }
            return new Dummy();
        }

        private class Dummy : IDisposable
        {
            public void Dispose()
            { }
        }

        /// <summary>
        /// Generates the XML of the symbol configuration into a temporary folder and points the
        /// settings at the generated file. Dispose deletes the file and folder, restores the
        /// original path and restores the machine option that was switched off during generation.
        /// </summary>
        private class SpecialSymbolConfigAssignments : IDisposable
        {
            private readonly string _tempDir;
            private readonly Settings _settings;
            private readonly string _oldSymbolConfigFile;
            private readonly string SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";
            private readonly string SAVE_BEFORE_BUILD = "SaveBeforeBuild";
            /// <summary>
            /// Null when the option held no boolean value, in which case the option is never
            /// written back.
            /// </summary>
            private bool? bSaveBeforeBuild;

            internal SpecialSymbolConfigAssignments(Settings settings)
            {
                _settings = settings;

                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                IMetaObjectStub symbolConfigMos = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    projectHandle,
                    settings.VariableItfInfo.GuidSymbolConfig);

                ISymbolConfigObject2 symbolConfig = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, settings.VariableItfInfo.GuidSymbolConfig).Object as ISymbolConfigObject2;

                // The folder must end up containing only the generated file, because Dispose
                // removes it without removing other contents.
                _tempDir = APEnvironment.Engine.TemporaryFileService.GetTempFolder("DataSourceProviderSymbolic_temp_folder");

                try
                {
                    // The stored SaveBeforeBuild value is saved and set to false before the XML is
                    // generated. Any exception in this block restores the saved value and is
                    // replaced by an exception carrying a localized message.
                    IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY);
                    if (key.HasValue(SAVE_BEFORE_BUILD, typeof(bool)))
                    {
                        bSaveBeforeBuild = (bool)key[SAVE_BEFORE_BUILD];
                        key[SAVE_BEFORE_BUILD] = false;
                    }
                    else
                        bSaveBeforeBuild = null;
                    symbolConfig.GenerateXML(_tempDir);
                }
                catch (Exception )
                {
                    ResetAutomaticBuildOption();
                    throw new Exception(Strings.SymbolConfigGenerateXML_Failed);
                }

                // When the folder holds no files, _oldSymbolConfigFile stays null and the settings
                // keep their path, so Dispose touches only the folder and the option.
                foreach (string tempFile in Directory.EnumerateFiles(_tempDir))
                {
                    _oldSymbolConfigFile = settings.VariableItfInfo.SymbolConfigFile;
                    settings.VariableItfInfo.SymbolConfigFile = tempFile;
                }
            }

            public void Dispose()
            {
                // Deletes the generated temp file, and only if the constructor reassigned
                // SymbolConfigFile to it.
                if (_oldSymbolConfigFile != null)
                {
                    // At this point SymbolConfigFile still points at the generated file, because
                    // the original path is restored only further down.
                    AuthFile.Delete(_settings.VariableItfInfo.SymbolConfigFile);
                }

                // Directory.Delete without the recursive flag removes only an empty folder, which
                // is why the generated file has to be deleted first.
                Directory.Delete(_tempDir);

                if (_oldSymbolConfigFile != null)
                {
                    _settings.VariableItfInfo.SymbolConfigFile = _oldSymbolConfigFile;
                }

                // The option is restored last, after the temporary files are gone.
                ResetAutomaticBuildOption();
            }

            /// <summary>
            /// Writes back the saved value only when one was read, so an option that had no value
            /// is never created here.
            /// </summary>
            private void ResetAutomaticBuildOption()
            {
                if (bSaveBeforeBuild.HasValue)
                    APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY)[SAVE_BEFORE_BUILD] = bSaveBeforeBuild.Value;
            }
        }
    }
}
