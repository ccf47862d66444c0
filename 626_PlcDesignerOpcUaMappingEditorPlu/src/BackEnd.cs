/*
 * Keeps one back end per mapping-editor object, keyed by the object's GUID, and links the editor's
 * web queries to the host's object manager. GetBackEnd creates and initialises an instance on
 * first request. On its first run it also subscribes static handlers that clear the map when the
 * project switches or an object is removed, and that refresh symbol configurations before compiled
 * code is generated. Each instance loads its user nodeset, base models and mapping model from
 * zipped byte arrays stored on the mapping object, or creates and saves a new project when none is
 * stored. Change events from the host queries go the other way: they serialise the models, zip
 * them into the object fetched for modification, and SetObject hands it back to the object manager
 * and drops the cached copy. File dialogs and object fetches run on the frame form's thread when
 * called from another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UserManagement;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.SymbolConfiguration.Project;
using Lanrovel.OpcUaModel.SymbolConfiguration;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Implementation;
using PlcDesigner.OpcUaMappingEditor.PlugIn.Loader;
using PlcDesigner.OpcUaMappingEditor.PlugIn.Storage;
using PlcDesigner.OpcUaMappingEditor.PlugIn.SymbolConfiguration;
using PlcDesigner.OpcUaMappingEditor.PlugIn.Generator;
using DataSource.SymbolConfiguration;
using DataSource.SymbolConfiguration.Persistence;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    /// <summary>
    /// Instances come only from GetBackEnd, because the constructor is private. The static
    /// BackEndMap is the registry that the static host event handlers read and clear.
    /// </summary>
    public class BackEnd
    {
        #region Public methods

        /// <summary>
        /// Returns the cached instance when the GUID is already in the map, and only then is
        /// projectHandle unused. The new instance is added to the map before Init runs, so a nested
        /// GetBackEnd for the same GUID during Init finds it instead of building a second one.
        /// </summary>
        public static BackEnd GetBackEnd(int projectHandle, Guid guidMappingObject)
        {
            if (BackEndMap.TryGetValue(guidMappingObject, out var backEnd))
            {
                return backEnd;
            }

            backEnd = new BackEnd(projectHandle, guidMappingObject);
            BackEndMap.Add(guidMappingObject, backEnd);
            backEnd.Init();

            // The host subscriptions below are made once per process, so every call after the
            // first returns here.
            if (_baseBackEndInitDone)
            {
                return backEnd;
            }

            // These handlers are static and act on the whole map, so one subscription serves every
            // instance.
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += Projects_BeforePrimaryProjectSwitched;
            APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;

            // Code generation hooks: BeforeGenerateCompiledCode re-imports changed symbol
            // configurations into every affected back end.
            APEnvironment.LanguageModelMgr.AfterGenerateCode += BackEnd_AfterGenerateCode;
            APEnvironment.LanguageModelMgr.BeforeGenerateCompiledCode += BackEnd_BeforeGenerateCompiledCode;

            // Set only after all four subscriptions are in place.
            _baseBackEndInitDone = true;

            return backEnd;
        }

        /// <summary>
        /// Only the map entry is removed, so a missing GUID is a no-op. Entries are keyed by GUID
        /// alone, so projectHandle plays no part in the lookup.
        /// </summary>
        public static void DestroyBackEnd(int projectHandle, Guid guidMappingObject)
        {
            if (!BackEndMap.TryGetValue(guidMappingObject, out _))
            {
                return;
            }

            BackEndMap.Remove(guidMappingObject);
        }

        /// <summary>
        /// Keyed by GUID only, like the map itself.
        /// </summary>
        public static bool IsBackEndLoaded(int projectHandle, Guid guidMappingObject)
            => BackEndMap.ContainsKey(guidMappingObject);

        #endregion

        #region Public properties

        /// <summary>
        /// Holds the information model, mapping model and data source projects. It comes from the
        /// factory call in the constructor and is filled by Init, NewProject and the symbol
        /// configuration imports.
        /// </summary>
        public IProjectService ProjectService { get; }

        /// <summary>
        /// Query interface for the web front end, taken from the same factory result.
        /// </summary>
        public IBackEndQueries WebBackEndQueries { get; }

        /// <summary>
        /// Host side of the factory's query set. Its events drive the dialogs, transactions and
        /// saves in this class.
        /// </summary>
        public IHostQueries BackEndHostQueries { get; }

        /// <summary>
        /// Built with this instance and passed into the factory. SetOnline uses it to tell the
        /// front end that the enabled operations changed.
        /// </summary>
        public HostToolQueries BackEndHostToolQueries { get; }

        /// <summary>
        /// Key of this instance in BackEndMap, and the object that is read, modified and committed.
        /// </summary>
        public Guid ObjectGuid { get; }

        /// <summary>
        /// Passed to the object manager together with ObjectGuid on every fetch.
        /// </summary>
        public int ProjectHandle { get; }

        #endregion

        #region Private classes

        /// <summary>
        /// Carries one nodeset's serialised XML and the metadata written next to its zipped copy in
        /// a storage object.
        /// </summary>
        private class ModelInfoForSaving
        {
            /// <summary>
            /// Used as zip entry name and stored file name for base models. The user nodeset path
            /// names its entry after the object instead.
            /// </summary>
            public string FileName { get; set; }

            public string Uri { get; set; }

            public string Version { get; set; }

            public string XmlData { get; set; }

            /// <summary>
            /// Starts as an empty array when no value is assigned.
            /// </summary>
            public string[] RequiredModelUris { get; set; } = Array.Empty<string>();
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Domain and version passed to ProjectService.New when NewProject starts a fresh project.
        /// </summary>
        private const string DomainInformationModel = "http://yourorganisation.org/yourmodel";
        private const string VersionInformationModel = "1.0.0";
        /// <summary>
        /// Shared by all instances. GetBackEnd fills it, and the static object-removed and
        /// project-switch handlers remove from it or clear it.
        /// </summary>
        private static readonly Dictionary<Guid, BackEnd> BackEndMap = new Dictionary<Guid, BackEnd>();

        /// <summary>
        /// Guards the one-time static subscriptions in GetBackEnd.
        /// </summary>
        private static bool _baseBackEndInitDone = false;
        /// <summary>
        /// While true, GetEnabledOperations returns no operations and the front end sees IsOnline
        /// set.
        /// </summary>
        private bool _isOnline = false;

        /// <summary>
        /// Cache that holds either the read copy from GetObjectToRead or the modifiable copy from
        /// GetObjectToModify. SetObject clears it after handing it back, so the next access fetches
        /// again.
        /// </summary>
        private IMetaObject _metaObject = null;

        /// <summary>
        /// The delegate fields are bound once in the constructor and passed to the frame form's
        /// Invoke, so dialogs and object fetches run on its thread.
        /// </summary>
        private delegate void LoadNewBaseModelFromFileDelegate(EventArgsSelectFileNameLoadNewBaseModel e);
        private LoadNewBaseModelFromFileDelegate loadNewBaseModelFromFileDelegate;

        private readonly ImportUaModelDelegate _importUaModelDelegate;
        private delegate void ImportUaModelDelegate(EventArgsImportUaModel e);

        private readonly ExportUaModelDelegate _exportUaModelDelegate;
        private delegate void ExportUaModelDelegate(EventArgsExportUaModel e);

        private GetObjectToModifyDelegate getObjectToModifyDelegate;
        private delegate IMetaObject GetObjectToModifyDelegate();

        #endregion

        #region Private constructors

        /// <summary>
        /// Builds the query set and subscribes to its events. It does not read the stored object;
        /// GetBackEnd calls Init for that after adding the instance to the map.
        /// </summary>
        private BackEnd(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;

            // HostToolQueries receives this instance and is handed to the factory, so it must
            // exist before the factory call.
            BackEndHostToolQueries = new HostToolQueries(this);

            var requiredModelDefaultSearchPathProvider = new RequiredModelDefaultSearchPathProvider(string.Empty);

            var backendData = Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackendFactory.CreateBackendData(
                new DataSourceQueriesSymbolConfig(),
                BackEndHostToolQueries,
                requiredModelDefaultSearchPathProvider);

            ProjectService = backendData.ProjectService;
            WebBackEndQueries = backendData.BackEndQueries;
            BackEndHostQueries = backendData.HostQueries;

            // Method groups are bound here so the Invoke calls below can hand them to the UI
            // thread.
            getObjectToModifyDelegate = GetObjectToModifyMethod;
            loadNewBaseModelFromFileDelegate = LoadNewBaseModelFromFileMethod;
            _exportUaModelDelegate = ExportUaModelMethod;
            _importUaModelDelegate = ImportUaModelMethod;

            // The begin and end transaction handlers let the front end check whether the object
            // can be modified and then commit or abandon the change.
            BackEndHostQueries.OnBeginTransactionModifyBackend += BackEndQueries_BeginTransactionModifyBackend;
            BackEndHostQueries.OnEndTransactionModifyBackend += BackEndQueries_EndTransactionModifyBackend;
            BackEndHostQueries.SelectFileNameLoadNewBaseModel += BackEndQueries_OnSelectFileNameLoadNewBaseModel;
            BackEndHostQueries.GetAvailableBaseModelsFromController += BackEndQueries_GetAvailableBaseModelFromController;
            BackEndHostQueries.OnExportUaModel += BackEndQueries_OnExportUaModel;
            BackEndHostQueries.OnImportUaModel += BackEndQueries_OnImportUaModel;
            BackEndHostQueries.GetEnabledOperations += BackEndQueries_GetEnabledOperations;
            // Each change event serialises only the changed model and commits immediately.
            BackEndHostQueries.InformationModelChanged += BackEndHostQueries_InformationModelChanged;
            BackEndHostQueries.MappingModelChanged += BackEndHostQueries_MappingModelChanged;
            BackEndHostQueries.BaseModelChanged += BackEndHostQueries_BaseModelChanged;
        }

        /// <summary>
        /// A base-model change saves all three parts, because the stored base-model list is rebuilt
        /// from the project's current required models.
        /// </summary>
        private void BackEndHostQueries_BaseModelChanged(object sender, EventArgs e) => SaveAllModels(commit: true);

        private void BackEndHostQueries_MappingModelChanged(object sender, EventArgs e) => SaveMappingModel(ProjectService.MappingModelProject.MappingModel, commit: true);

        private void BackEndHostQueries_InformationModelChanged(object sender, EventArgs e) => SaveUserNodeSet(ProjectService.InformationModelProject.UaNodeset, commit: true);

        #endregion

        #region Public methods

        /// <summary>
        /// Going online empties the enabled operations. The fire call makes the front end query
        /// them again through GetEnabledOperations.
        /// </summary>
        public void SetOnline(bool online)
        {
            _isOnline = online;
            BackEndHostToolQueries.FireListOfEnabledOperationsChanged();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads stored models into ProjectService, or creates and saves a new project when the
        /// object holds no user models. It then imports the PLC's first symbol configuration file
        /// and records its checksum. Errors are reported through the message service and not
        /// thrown, so GetBackEnd still returns and caches the instance.
        /// </summary>
        private void Init()
        {
            try
            {
                // A missing object, or one that is not a mapping-editor object, ends Init and
                // leaves the project empty.
                var mappingEditorObject = GetObjectToRead()?.Object as IMappingEditorObject;
                if (mappingEditorObject == null)
                {
                    return;
                }

                if (mappingEditorObject.UserModels != null && mappingEditorObject.UserModels.Count > 0)
                {
                    LoadModelFromObjectManager(mappingEditorObject);
                }
                else
                {
                    // NewProject with save commits through SetObject, which clears _metaObject.
                    // The object is therefore read again to get the stored copy.
                    NewProject(save: true);
                    mappingEditorObject = GetObjectToRead()?.Object as IMappingEditorObject;
                }

                if (mappingEditorObject?.MetaObject == null)
                {
                    return;
                }

                // Only the first symbol configuration file is used. With none, there is no data
                // source to import.
                string[] symbolConfigurationFileNames = SymbolConfigHelper.GetFileNamesOfSymbolConfigurations(Helper.GetPlc(mappingEditorObject.MetaObject.ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid));
                if (symbolConfigurationFileNames.Length <= 0)
                {
                    return;
                }

                string symbolConfigurationText = File.ReadAllText(symbolConfigurationFileNames[0]);
                var persistence = new SymbolConfigurationPersistence();
                ProjectService.ImportDataSourceProject(new SymbolConfigurationProject(persistence.Import(symbolConfigurationText)));

                // The checksum is taken over the ASCII bytes of the file text.
                // BackEnd_BeforeGenerateCompiledCode computes the same value and skips the
                // reimport when it matches.
                var dataBytes = Encoding.ASCII.GetBytes(symbolConfigurationText);
                if (ProjectService.DataSourceProject is ISymbolConfigDataSourceProject project)
                {
                    project.DataSource.SymbolFileCheckSum = APEnvironment.LanrovelUtilities.Checksum32Bit(dataBytes);
                }
            }
            catch (Exception e)
            {
                SystemInstances.Engine.MessageService.Error("An error occurs in method 'BackEnd.Init'\n\nError Message:\n" + e.Message);
            }
        }

        /// <summary>
        /// Runs Init again on this instance. LoadModelFromUpload calls it after committing new data
        /// into the object so the project is rebuilt from storage.
        /// </summary>
        private void ReLoad()
        {
            Init();
        }

        /// <summary>
        /// Drops the back end of a removed object, so a later GetBackEnd for that GUID builds and
        /// initialises a new one.
        /// </summary>
        private static void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (BackEndMap.TryGetValue(e.MetaObject.ObjectGuid, out var backEnd))
            {
                BackEndMap.Remove(e.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Every back end belongs to the old project, so the whole map is cleared. Each one is
        /// rebuilt on its next request.
        /// </summary>
        private static void Projects_BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            BackEndMap.Clear();
        }

        private static void BackEnd_AfterGenerateCode(object sender, CompileEventArgs e)
        {
        }

        /// <summary>
        /// Before compiled code is generated, re-imports the PLC's first symbol configuration into
        /// every mapping editor of the application whose stored checksum differs, then notifies the
        /// web view and checks the mapping. Example: if the file text is unchanged since the last
        /// import, its 32-bit checksum equals SymbolFileCheckSum and that back end is skipped. No
        /// device, no mapping objects or no symbol file ends the handler early.
        /// </summary>
        private static void BackEnd_BeforeGenerateCompiledCode(object sender, CompileEventArgs e)
        {
            try
            {
                var device = Helper.GetPlc(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ApplicationGuid);
                if (device == null)
                {
                    return;
                }

                var mappingEditorObjects = Helper.GetMappingEditorObjectsFromApplication(e.ApplicationGuid);
                if (mappingEditorObjects == null)
                {
                    return;
                }

                string[] symbolConfigurationFileNames = SymbolConfigHelper.GetFileNamesOfSymbolConfigurations(device);
                if (symbolConfigurationFileNames.Length <= 0)
                {
                    return;
                }

                string symbolconfigFileData = File.ReadAllText(symbolConfigurationFileNames[0]);
                var dataBytes = Encoding.ASCII.GetBytes(symbolconfigFileData);
                uint checkSum = APEnvironment.LanrovelUtilities.Checksum32Bit(dataBytes);

                foreach (var mappingEditorObject in mappingEditorObjects)
                {
                    // GetBackEnd creates and initialises back ends that are not loaded yet, so
                    // editors never opened in this session are refreshed as well.
                    var backEnd = GetBackEnd(mappingEditorObject.MetaObject.ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid);
                    if (backEnd == null)
                    {
                        continue;
                    }

                    // A data source of another type, or a null DataSource, fails this test and
                    // forces a reimport.
                    if (backEnd.ProjectService.DataSourceProject is ISymbolConfigDataSourceProject dataSourceProject
                        && dataSourceProject.DataSource?.SymbolFileCheckSum == checkSum)
                    {
                        continue;
                    }

                    var persistence = new SymbolConfigurationPersistence();
                    backEnd.ProjectService.ImportDataSourceProject(new SymbolConfigurationProject(persistence.Import(symbolconfigFileData)));
                    if (backEnd.ProjectService.DataSourceProject is ISymbolConfigDataSourceProject newDataSourceProject)
                    {
                        // Stores the new checksum so the next build skips this back end unless the
                        // file changes.
                        newDataSourceProject.DataSource.SymbolFileCheckSum = checkSum;
                    }

                    backEnd.BackEndHostQueries.InformWebViewSymbolConfigurationChanged();
                    // The web view is told first, then the mapping is checked against the new
                    // symbols for this application.
                    OpcUaServerMappingFileGenerator.CheckMapping(e.ApplicationGuid, backEnd.BackEndHostQueries);
                }
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occured in method 'BackEnd.BackEnd_BeforeGenerateCompiledCode'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// When raised off the UI thread, the dialog runs on the frame form's thread. Invoke blocks
        /// until it returns, so the state written into e is visible to the caller afterwards.
        /// </summary>
        private void BackEndQueries_OnSelectFileNameLoadNewBaseModel(object sender, EventArgsSelectFileNameLoadNewBaseModel e)
        {
            if (SystemInstances.FrameForm.InvokeRequired)
            {
                SystemInstances.FrameForm.Invoke(loadNewBaseModelFromFileDelegate, new object[] { e });
            }
            else
            {
                LoadNewBaseModelFromFileMethod(e);
            }
        }

        /// <summary>
        /// Reports canceled, notSuccessful or successful through e. Only a successful result sets
        /// FileName.
        /// </summary>
        private void LoadNewBaseModelFromFileMethod(EventArgsSelectFileNameLoadNewBaseModel e)
        {
            var openFileDlg = new System.Windows.Forms.OpenFileDialog
            {
                CheckPathExists = true,
                DefaultExt = "xml",
                AddExtension = true,
                Filter = "NodeSet file | *.xml"
            };

            if (openFileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                e.FileNameSelectState = EventArgsSelectFileNameLoadNewBaseModel.State.canceled;
                return;
            }

            // Any non-empty message from ValidateFilePath rejects the file and is shown to the
            // user.
            var errorMessage = ValidateFilePath(openFileDlg.FileName);
            if (errorMessage != string.Empty)
            {
                APEnvironment.Engine.MessageService.Error(errorMessage);
                e.FileNameSelectState = EventArgsSelectFileNameLoadNewBaseModel.State.notSuccessful;
                return;
            }

            e.FileNameSelectState = EventArgsSelectFileNameLoadNewBaseModel.State.successful;
            e.FileName = openFileDlg.FileName;
        }

        /// <summary>
        /// Returns an empty string when the path passes, otherwise the resource text of the first
        /// failed check. Literal backslash-n sequences in that text become real line breaks.
        /// Example: an existing file named "my model.xml" passes the first two checks, and the
        /// space selects the third message with the name filled in.
        /// </summary>
        private string ValidateFilePath(string filePath)
        {
            string errorMessage = string.Empty;

            string fileName;
            if (File.Exists(filePath) == false)
            {
                errorMessage = string.Format(Resources.FileNotExist, filePath).Replace("\\n", Environment.NewLine);
            }
            else if ((fileName = Path.GetFileName(filePath)) == null)
            {
                errorMessage = Resources.FilenameIsEmpty.Replace("\\n", Environment.NewLine);
            }
            else if (fileName.Contains(" "))
            {
                errorMessage = string.Format(Resources.NoSpacesAllowedInFilename, fileName).Replace("\\n", Environment.NewLine);
            }

            return errorMessage;
        }

        /// <summary>
        /// Modification is possible only if the object can be fetched for modification. The fetch
        /// also caches the object in _metaObject for the later SetObject.
        /// </summary>
        private void BackEndQueries_BeginTransactionModifyBackend(object sender, EventArgsBeginTransactionModifyBackend e)
        {
            // Determine wether changes could be made
            e.ResultIsModifyPossible = GetObjectToModify() != null;
        }

        /// <summary>
        /// Passes the front end's commit flag to the object manager and drops the cached object,
        /// whichever way the transaction ends.
        /// </summary>
        private void BackEndQueries_EndTransactionModifyBackend(object sender, EventArgsEndTransactionModifyBackend e)
        {
            // Set or abandon the new data
            SetObject(e.Commit);
        }

        /// <summary>
        /// Offers the base models listed in the device description for the read object's GUID.
        /// </summary>
        private void BackEndQueries_GetAvailableBaseModelFromController(object sender, EventArgsGetAvailableBaseModelFromController e)
        {
            e.AvailableBaseModels = Helper.GetModelDataFromDevDesc(GetObjectToRead().ObjectGuid);
        }

        /// <summary>
        /// Same thread handoff as the base-model dialog. Invoke blocks, so IsOperationSuccessful is
        /// set before the caller reads it.
        /// </summary>
        private void BackEndQueries_OnImportUaModel(object sender, EventArgsImportUaModel e)
        {
            if (SystemInstances.FrameForm.InvokeRequired)
            {
                SystemInstances.FrameForm.Invoke(_importUaModelDelegate, new object[] { e });
                return;
            }

            ImportUaModelMethod(e);
        }

        /// <summary>
        /// IsOperationSuccessful stays false on cancel, a missing file, a nodeset that does not
        /// parse, missing required models or any exception. Only a complete import and save sets it
        /// true.
        /// </summary>
        private void ImportUaModelMethod(EventArgsImportUaModel e)
        {
            e.IsOperationSuccessful = false;

            var openFileDlg = new System.Windows.Forms.OpenFileDialog
            {
                CheckPathExists = true,
                DefaultExt = "xml",
                AddExtension = true,
                Filter = "NodeSet file | *.xml"
            };

            if (openFileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            if (File.Exists(openFileDlg.FileName) == false)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Resources.FileNotExist, openFileDlg.FileName));
                return;
            }

            try
            {
                var nodeSetXml = File.ReadAllText(openFileDlg.FileName);
                var persistence = new global::OpcUaMappingEditor.Persistence.Implementation.InformationModelPersistence();
                var uanodeSet = persistence.ImportUaNodeSet(nodeSetXml);
                if (uanodeSet == null)
                {
                    return;
                }

                // The import is refused when the nodeset requires models the project cannot
                // supply. Each missing model adds a line break, a tab, a dash, its URI and its
                // version after "V" to the error text.
                ModelInfo[] missingModelsInfo = ProjectService.InformationModelProject.GetMissingRequiredModels(uanodeSet);
                if (missingModelsInfo.Length > 0)
                {
                    string missingRequiredModelsInfos = "";
                    foreach (var missingModelInfo in missingModelsInfo)
                    {
                        missingRequiredModelsInfos += $"\n\t- {missingModelInfo.ModelUri} (V{missingModelInfo.Version})";
                    }

                    APEnvironment.Engine.MessageService.Error(string.Format(Resources.ImportMissingBaseModelsContent, missingRequiredModelsInfos));
                    return;
                }

                // The new user nodeset is saved together with the base models and mapping, and
                // committed once.
                ProjectService.ImportNewUserNodeSet(uanodeSet);
                SaveAllModels(commit: true);

                e.IsOperationSuccessful = true;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void BackEndQueries_OnExportUaModel(object sender, EventArgsExportUaModel e)
        {
            if (SystemInstances.FrameForm.InvokeRequired)
            {
                SystemInstances.FrameForm.Invoke(_exportUaModelDelegate, new object[] { e });
                return;
            }

            ExportUaModelMethod(e);
        }

        /// <summary>
        /// Writes the content as one zip entry named after the file-name part of fileName, so any
        /// directory part is dropped.
        /// </summary>
        private void AddNodeSetsFileInArchive(ZipArchive archive, string fileName, string fileContent)
        {
            var entry = archive.CreateEntry(Path.GetFileName(fileName));
            using (var stream = entry.Open())
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(fileContent);
            }
        }

        /// <summary>
        /// Saves the user nodeset as a single XML file. When the zip filter is chosen, it saves a
        /// package holding the user nodeset plus each required base model whose export is not
        /// blank. Cancel, no nodeset or a null export returns without setting
        /// IsOperationSuccessful.
        /// </summary>
        private void ExportUaModelMethod(EventArgsExportUaModel e)
        {
            var saveFileDlg = new System.Windows.Forms.SaveFileDialog
            {
                CheckPathExists = true,
                DefaultExt = "xml",
                AddExtension = true,
                Filter = "NodeSet file (*.xml)|*.xml|NodeSet Package (*.zip)|*.zip",
            };

            // The object name is the default dialog file name and also the entry name of the user
            // nodeset in the zip package.
            string fileName = GetObjectToRead()?.Name;
            if (fileName != null)
            {
                saveFileDlg.FileName = fileName + ".xml";
            }

            if (saveFileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var projectSevice = ProjectService;
            var uaNodeSet = projectSevice.InformationModelProject.UaNodeset;
            if (uaNodeSet == null)
            {
                return;
            }

            var persistence = new global::OpcUaMappingEditor.Persistence.Implementation.InformationModelPersistence();
            var xml = persistence.ExportUaNodeSet(uaNodeSet);
            if (xml == null)
            {
                return;
            }

            try
            {
                // FilterIndex is 1-based, so 2 selects the zip filter.
                if (saveFileDlg.FilterIndex == 2)
                {
                    // leaveOpen is true, so disposing the archive leaves the FileStream open; the
                    // outer using then closes it.
                    using (FileStream zipToSave = File.Create(saveFileDlg.FileName))
                    using (ZipArchive archive = new ZipArchive(zipToSave, ZipArchiveMode.Create, true))
                    {
                        AddNodeSetsFileInArchive(archive, fileName + ".xml", xml);
                        foreach (var requiredBaseModel in projectSevice.InformationModelProject.UaInformationModel.RequiredUaModels)
                        {
                            var requiredXml = persistence.ExportUaNodeSet(requiredBaseModel.UaNodeSet);
                            if (!string.IsNullOrWhiteSpace(requiredXml))
                            {
                                // Base-model entries keep their stored file names.
                                AddNodeSetsFileInArchive(archive, requiredBaseModel.FileName, requiredXml);
                            }
                        }
                    }
                }
                else
                {
                    File.WriteAllText(saveFileDlg.FileName, xml);
                }

                e.IsOperationSuccessful = true;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Answers the front end's query with the online flag and the operations it may offer.
        /// </summary>
        private void BackEndQueries_GetEnabledOperations(object sender, EventArgsGetEnabledOperations e)
        {
            e.IsOnline = _isOnline;
            e.EnabledOperations = GetEnabledOperations();
        }

        /// <summary>
        /// Online returns an empty array, so the front end enables nothing. Offline returns the
        /// five fixed operation IDs.
        /// </summary>
        internal string[] GetEnabledOperations()
        {
            if (_isOnline)
            {
                return Array.Empty<string>();
            }

            return new string[] { "select-base-model",
                                  "import-information-model",
                                  "export-information-model",
                                  "information-model-settings",
                                  "delete-mapping"};
        }

        /// <summary>
        /// Writes the user nodeset, base models and mapping without committing each one, then
        /// commits once. The object is set only after all three parts are in place. With commit
        /// false, the changes stay on the modifiable object for a later SetObject.
        /// </summary>
        private void SaveAllModels(bool commit)
        {
            SaveUserNodeSet(ProjectService.InformationModelProject.UaNodeset, commit: false);
            SaveAllBaseModels(commit: false);
            SaveMappingModel(ProjectService.MappingModelProject.MappingModel, commit: false);

            if (!commit)
            {
                return;
            }

            SetObject(commit: true);
        }

        /// <summary>
        /// Serialises the nodeset and stores it as the object's user model. URI and version come
        /// from the first model entry of the project's main model, while the required URIs come
        /// from the first model entry of the nodeset passed in.
        /// </summary>
        private void SaveUserNodeSet(OpcInformationModel.UANodeSet uaNodeSet, bool commit)
        {
            try
            {
                var serializer = new global::OpcUaMappingEditor.Persistence.Implementation.InformationModelPersistence();

                var mainUaModel = ProjectService.InformationModelProject.UaInformationModel.MainUaModel;

                var mapModelInfo = new ModelInfoForSaving
                {
                    XmlData = serializer.ExportUaNodeSet(uaNodeSet),
                    Uri = mainUaModel.Models[0].ModelUri,
                    Version = mainUaModel.Models[0].Version,
                    RequiredModelUris = uaNodeSet.Models[0].RequiredModel.Select(_ => _.ModelUri).ToArray(),
                };

                // Without a modifiable object, for example when permission is not granted, nothing
                // is stored or committed.
                if (!(GetObjectToModify()?.Object is IMappingEditorObject mappingEditorObject))
                {
                    return;
                }

                SaveUserNodeSet(mappingEditorObject, mapModelInfo);

                if (commit)
                {
                    SetObject(commit: true);
                }
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occured in method 'BackEnd.SaveUserNodeSet'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Zips the XML into one entry named after the object plus ".xml". It then replaces
        /// UserModels with a one-element list, so any earlier user model is dropped.
        /// </summary>
        private static void SaveUserNodeSet(IMappingEditorObject mappingEditorObjectToModify, ModelInfoForSaving modelInfoForSaving)
        {
            try
            {
                var fileName = mappingEditorObjectToModify.MetaObject.Name + ".xml";
                var xmlDataMemoryStream = new MemoryStream();
                // leaveOpen keeps the memory stream usable after the archive is disposed. The
                // archive finishes writing on dispose, so ToArray must come after this using
                // block.
                using (ZipArchive archive = new ZipArchive(xmlDataMemoryStream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry(fileName);
                    using (var stream = entry.Open())
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(modelInfoForSaving.XmlData);
                    }
                }
                xmlDataMemoryStream.Seek(0, SeekOrigin.Begin);

                mappingEditorObjectToModify.UserModels = new List<IUserModelStorageObject>
                {
                    new UserModelStorageObject
                    {
                        UaModel = new UaModelStorageObject
                        {
                            FileName = fileName,
                            ModelUri = modelInfoForSaving.Uri,
                            Version = modelInfoForSaving.Version,
                            ZipXmlInformationModel = xmlDataMemoryStream.ToArray(),
                            RequiredModelUris = modelInfoForSaving.RequiredModelUris,
                        },
                    }
                };
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occured in method 'BackEnd.SaveUserNodeSet'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Rebuilds UsedBaseModels from the project's required models and marks each one found
        /// among the device's existing information model files. The map is keyed by repository file
        /// name, and the lookup below compares that name with the nodeset's model URI.
        /// </summary>
        private void SaveAllBaseModels(bool commit)
        {
            var mappingEditorObject = GetObjectToModify()?.Object as IMappingEditorObject;
            if (mappingEditorObject == null)
            {
                return;
            }

            if (mappingEditorObject.UsedBaseModels == null)
            {
                mappingEditorObject.UsedBaseModels = new List<IUsedBaseModelStorageObject>();
            }
            else
            {
                // Remove previously saved data
                mappingEditorObject.UsedBaseModels.Clear();
            }

            // Only device files present on disk enter the map, and for a duplicate name the first
            // file wins.
            Dictionary<string, IRepositoryFileReference2> allAllowedFilesFromDevice = new Dictionary<string, IRepositoryFileReference2>();
            if (Helper.GetAllInfoModelFileNamesFromDevice(mappingEditorObject.MetaObject.ObjectGuid, out List<IRepositoryFileReference2> infoModelFileNames))
            {
                foreach (IRepositoryFileReference2 file in infoModelFileNames)
                {
                    if (File.Exists(file.GetFilePath) && !allAllowedFilesFromDevice.ContainsKey(file.Name))
                    {
                        allAllowedFilesFromDevice.Add(file.Name, file);
                    }
                }
            }

            var serializer = new global::OpcUaMappingEditor.Persistence.Implementation.InformationModelPersistence();
            foreach (var requiredBaseModel in ProjectService.InformationModelProject.UaInformationModel.RequiredUaModels)
            {
                // get the "name" of representation from a device description, this is a important information if node set used
                string nameInDevDesc = string.Empty;
                bool isInDevDesc = false;
                if (allAllowedFilesFromDevice.TryGetValue(requiredBaseModel.UaNodeSet.Models[0].ModelUri, out IRepositoryFileReference2 repositoryFileReferenceOfNodeSetFile))
                {
                    isInDevDesc = true;
                    nameInDevDesc = repositoryFileReferenceOfNodeSetFile.Name;
                }

                // Gives an empty list when the nodeset's first model has no RequiredModel list.
                var requiredModels = requiredBaseModel.UaNodeSet?.Models[0]?.RequiredModel?.Select(_ => _.ModelUri).ToList() ?? new List<string>();
                RequiredModelInfo requiredModelInfo = null;
                // Matches by file name. A required model with no matching info entry is not saved
                // at all.
                foreach (var tmpModelInfo in ProjectService.InformationModelProject.GetAvailableRequiredModelInfos())
                {
                    if (tmpModelInfo.FileName == requiredBaseModel.FileName)
                    {
                        requiredModelInfo = tmpModelInfo;
                        break;
                    }
                }

                if (requiredModelInfo != null)
                {
                    var modelInfoForSaving = new ModelInfoForSaving
                    {
                        XmlData = serializer.ExportUaNodeSet(requiredBaseModel.UaNodeSet),
                        FileName = requiredBaseModel.FileName,
                        Uri = requiredModelInfo.ModelInfo.ModelUri,
                        Version = requiredModelInfo.ModelInfo.Version.ToString(),
                        RequiredModelUris = requiredModels.ToArray(),
                    };

                    InsertBaseModelNodeSetIntoMappingObject(mappingEditorObject.UsedBaseModels, modelInfoForSaving, isInDevDesc, nameInDevDesc);
                }
            }

            if (commit)
            {
                SetObject(commit: true);
            }
        }

        /// <summary>
        /// Same rebuild as the instance overload, but from prepared entries. Uploads use it where
        /// no loaded project exists. The device lookup uses the entry's Uri, and the entries are
        /// stored as given.
        /// </summary>
        private static void SaveAllBaseModels(IMappingEditorObject mappingEditorObjectToModify, List<ModelInfoForSaving> baseModelInfosForSaving)
        {
            if (mappingEditorObjectToModify.UsedBaseModels == null)
            {
                mappingEditorObjectToModify.UsedBaseModels = new List<IUsedBaseModelStorageObject>();
            }
            else
            {
                // Remove previously saved data
                mappingEditorObjectToModify.UsedBaseModels.Clear();
            }

            Dictionary<string, IRepositoryFileReference2> allAllowedFilesFromDevice = new Dictionary<string, IRepositoryFileReference2>();
            if (Helper.GetAllInfoModelFileNamesFromDevice(mappingEditorObjectToModify.MetaObject.ObjectGuid, out List<IRepositoryFileReference2> infoModelFileNames))
            {
                foreach (IRepositoryFileReference2 file in infoModelFileNames)
                {
                    if (File.Exists(file.GetFilePath) && !allAllowedFilesFromDevice.ContainsKey(file.Name))
                    {
                        allAllowedFilesFromDevice.Add(file.Name, file);
                    }
                }
            }

            foreach (var baseModelInfoForSaving in baseModelInfosForSaving)
            {
                // get the "name" of representation from a device description, this is a important information if node set used
                string nameInDevDesc = string.Empty;
                bool isInDevDesc = false;
                if (allAllowedFilesFromDevice.TryGetValue(baseModelInfoForSaving.Uri, out IRepositoryFileReference2 repositoryFileReferenceOfNodeSetFile))
                {
                    isInDevDesc = true;
                    nameInDevDesc = repositoryFileReferenceOfNodeSetFile.Name;
                }

                InsertBaseModelNodeSetIntoMappingObject(mappingEditorObjectToModify.UsedBaseModels, baseModelInfoForSaving, isInDevDesc, nameInDevDesc);
            }
        }

        /// <summary>
        /// Appends one used base model whose XML is zipped into a single entry named FileName. A
        /// null collection is skipped. Within this method CanBeUsed is always true, and IsInDevDesc
        /// and NameInDevDesc come from the caller's device lookup.
        /// </summary>
        private static void InsertBaseModelNodeSetIntoMappingObject(ICollection<IUsedBaseModelStorageObject> baseModels, ModelInfoForSaving modelInfoForSaving, bool isInDevDesc, string nameInDevDesc)
        {
            try
            {
                if (baseModels == null)
                {
                    return;
                }
                var xmlDataMemoryStream = new MemoryStream();
                using (ZipArchive archive = new ZipArchive(xmlDataMemoryStream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry(modelInfoForSaving.FileName);
                    using (var stream = entry.Open())
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(modelInfoForSaving.XmlData);
                    }
                }
                // The bytes are taken with ToArray after the archive is disposed, so the zip is
                // complete.
                xmlDataMemoryStream.Seek(0, SeekOrigin.Begin);

                baseModels.Add(new UsedBaseModelStorageObject()
                {
                    UaModel = new UaModelStorageObject()
                    {
                        FileName = modelInfoForSaving.FileName,
                        ModelUri = modelInfoForSaving.Uri,
                        Version = modelInfoForSaving.Version,
                        ZipXmlInformationModel = xmlDataMemoryStream.ToArray(),
                        RequiredModelUris = modelInfoForSaving.RequiredModelUris,
                    },
                    IsInDevDesc = isInDevDesc,
                    NameInDevDesc = nameInDevDesc,
                    CanBeUsed = true,
                });
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occurs in method 'BackEnd.InsertBaseModelNodeSetIntoMappingObject'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Exports the mapping model to XML and stores it zipped on the modifiable object,
        /// committing when asked. Without a modifiable object nothing is written.
        /// </summary>
        private void SaveMappingModel(MappingModel mappingModel, bool commit)
        {
            try
            {
                var mappingEditorObject = GetObjectToModify()?.Object as IMappingEditorObject;
                if (mappingEditorObject == null)
                {
                    return;
                }

                var serializer = new MappingModelPersistence();
                var xml = serializer.Export(mappingModel);

                SaveMappingModel(mappingEditorObject, xml);

                if (commit)
                {
                    SetObject(commit: true);
                }
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occured in method 'BackEnd.SaveMappingModel'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Stores the XML as a zip with a single entry named MappingModel.xml.
        /// ExtractMappingModelXml reads back the first entry whatever its name.
        /// </summary>
        private static void SaveMappingModel(IMappingEditorObject mappingEditorObjectToModify, string xmlData)
        {
            try
            {
                var xmlDataMemoryStream = new MemoryStream();
                using (ZipArchive archive = new ZipArchive(xmlDataMemoryStream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry("MappingModel.xml");

                    using (var stream = entry.Open())
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(xmlData);
                    }
                }
                xmlDataMemoryStream.Seek(0, SeekOrigin.Begin);

                mappingEditorObjectToModify.ZipXmlMappingModel = xmlDataMemoryStream.ToArray();
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occured in method 'BackEnd.SaveMappingModel'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Rebuilds the project from the stored zips. The first entry of each user model becomes a
        /// main model and the first entry of each used base model a base model, and both are opened
        /// together with the mapping XML. Nothing loads when the device reports no information
        /// model files.
        /// </summary>
        private void LoadModelFromObjectManager(IMappingEditorObject mappingEditorObject)
        {
            try
            {
                if (mappingEditorObject.UserModels == null || mappingEditorObject.UserModels.Count <= 0)
                {
                    return;
                }

                var mainUaModels = new List<UaModelDataStream>();
                var baseUaModels = new List<UaModelDataStream>();

                //Check NowSet files from model/device description there are allowed (committed on device)
                if (Helper.GetAllInfoModelFileNamesFromDevice(ObjectGuid, out List<IRepositoryFileReference2> infoModelFileNames) == false || infoModelFileNames.Count == 0)
                {
                    return;
                }

                foreach (var userModel in mappingEditorObject.UserModels)
                {
                    var memoryStream = new MemoryStream(userModel.UaModel.ZipXmlInformationModel);
                    var archive = new ZipArchive(memoryStream);
                    foreach (var entry in archive.Entries)
                    {
                        var streamNodeSet = entry.Open();
                        var memoryStreamNodeSet = new MemoryStream();
                        streamNodeSet.CopyTo(memoryStreamNodeSet);
                        // Rewound so OpenFromStreams reads the nodeset from the start.
                        memoryStreamNodeSet.Seek(0, SeekOrigin.Begin);
                        // extract info model xml files from mapping and provide as MainUaModels
                        mainUaModels.Add(new UaModelDataStream()
                        {
                            CanBeUsed = true,
                            FileName = entry.Name,
                            StreamNodeSet = memoryStreamNodeSet
                        });
                        break;
                    }
                }

                if (mappingEditorObject.UsedBaseModels != null)
                {
                    foreach (var usedBaseModel in mappingEditorObject.UsedBaseModels)
                    {
                        var memoryStream = new MemoryStream(usedBaseModel.UaModel.ZipXmlInformationModel);
                        var archive = new ZipArchive(memoryStream);
                        foreach (var entry in archive.Entries)
                        {
                            var streamNodeSet = entry.Open();
                            var memoryStreamNodeSet = new MemoryStream();
                            streamNodeSet.CopyTo(memoryStreamNodeSet);
                            memoryStreamNodeSet.Seek(0, SeekOrigin.Begin);
                            // Base models take their stored FileName, whereas main models take the
                            // zip entry name.
                            baseUaModels.Add(new UaModelDataStream()
                            {
                                CanBeUsed = true,
                                FileName = usedBaseModel.UaModel.FileName,
                                StreamNodeSet = memoryStreamNodeSet
                            });
                            break;
                        }
                    }
                }

                var streamMappingModelXml = ExtractMappingModelXml(mappingEditorObject);
                ProjectService.OpenFromStreams(mainUaModels, baseUaModels, streamMappingModelXml);
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error("An error occurs in method 'BackEnd.LoadModelFromObjectManager'\n\nError Message:\n" + exc.Message);
            }
        }

        /// <summary>
        /// Writes the nodesets and mapping from an uploaded package into the mapping object and
        /// commits it. The modifiable object comes from the loaded back end, from the passed object
        /// when it is already modifiable, or from the object manager. Without one, nothing happens.
        /// </summary>
        internal static void LoadModelFromUpload(IMappingEditorObject mappingEditorObject, MemoryStream msUploadedZipFile)
        {
            int projectHandle = mappingEditorObject.MetaObject.ProjectHandle;
            Guid guidMappingObject = mappingEditorObject.MetaObject.ObjectGuid;
            BackEnd backEnd = null;
            IMappingEditorObject mappingEditorObjectToModify;
            if (IsBackEndLoaded(projectHandle, guidMappingObject))
            {
                backEnd = GetBackEnd(projectHandle, guidMappingObject);
                mappingEditorObjectToModify = backEnd.GetObjectToModify()?.Object as IMappingEditorObject;
            }
            else if (APEnvironment.ObjectMgr.IsObjectToModify(mappingEditorObject.MetaObject))
            {
                mappingEditorObjectToModify = mappingEditorObject;
            }
            else
            {
                mappingEditorObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(mappingEditorObject.MetaObject.ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid)?.Object as IMappingEditorObject;
            }

            if (mappingEditorObjectToModify == null)
            {
                return;
            }

            try
            {
                // The manifest describes the package's nodesets. If several entries share its
                // name, the last one read wins. Without a manifest nothing is written.
                PackageManifest packageManifest = null;
                var archive = new ZipArchive(msUploadedZipFile);
                foreach (var entry in archive.Entries)
                {
                    if (entry.Name == "Manifest.manifest")
                    {
                        packageManifest = OpcUaServerFilesHandler.ReadZipFilePackageManifest(entry.Open());
                    }
                }

                if (packageManifest == null)
                {
                    return;
                }

                ManifestNodeSet nodeSetModel = null;
                // Only the first Main nodeset in the manifest is used, and only its first matching
                // archive entry is saved as the user nodeset.
                foreach (var manifestNodeSet in packageManifest.NodeSets)
                {
                    if (manifestNodeSet.Type == NodeSetType.Main)
                    {
                        nodeSetModel = manifestNodeSet;
                        foreach (var entry in archive.Entries)
                        {
                            if (entry.Name != nodeSetModel.FileName)
                            {
                                continue;
                            }

                            var streamNodeSet = entry.Open();
                            var memoryStreamNodeSet = new MemoryStream();
                            streamNodeSet.CopyTo(memoryStreamNodeSet);
                            memoryStreamNodeSet.Seek(0, SeekOrigin.Begin);
                            var reader = new StreamReader(memoryStreamNodeSet);

                            var modelInfoForSaving = new ModelInfoForSaving
                            {
                                FileName = entry.Name,
                                Uri = nodeSetModel.Uri,
                                Version = nodeSetModel.Version,
                                RequiredModelUris = nodeSetModel.BaseModels,
                                XmlData = reader.ReadToEnd()
                            };
                            SaveUserNodeSet(mappingEditorObjectToModify, modelInfoForSaving);

                            break;
                        }
                        break;
                    }
                }

                if (nodeSetModel != null)
                {
                    var baseModelInfosForSaving = new List<ModelInfoForSaving>();
                    // For each base URI listed by the main nodeset, the first Base nodeset with
                    // that URI and its first matching entry are collected. URIs without either are
                    // skipped.
                    foreach (var baseNodeSetUri in nodeSetModel.BaseModels)
                    {
                        foreach (var manifestNodeSet in packageManifest.NodeSets)
                        {
                            if (manifestNodeSet.Type != NodeSetType.Base || manifestNodeSet.Uri != baseNodeSetUri)
                            {
                                continue;
                            }

                            foreach (var entry in archive.Entries)
                            {
                                if (entry.Name != manifestNodeSet.FileName)
                                {
                                    continue;
                                }

                                var streamNodeSet = entry.Open();
                                var memoryStreamNodeSet = new MemoryStream();
                                streamNodeSet.CopyTo(memoryStreamNodeSet);
                                memoryStreamNodeSet.Seek(0, SeekOrigin.Begin);
                                var reader = new StreamReader(memoryStreamNodeSet);

                                baseModelInfosForSaving.Add(new ModelInfoForSaving
                                {
                                    FileName = entry.Name,
                                    Uri = manifestNodeSet.Uri,
                                    Version = manifestNodeSet.Version,
                                    RequiredModelUris = manifestNodeSet.BaseModels,
                                    XmlData = reader.ReadToEnd()
                                });

                                break;
                            }

                            break;
                        }
                    }
                    // Runs even when the list is empty, which leaves UsedBaseModels empty.
                    SaveAllBaseModels(mappingEditorObjectToModify, baseModelInfosForSaving);
                }

                // The package's Mapping.xml is stored under the entry name MappingModel.xml by
                // SaveMappingModel.
                foreach (var entry in archive.Entries)
                {
                    if (entry.Name != "Mapping.xml")
                    {
                        continue;
                    }

                    var streamMappingModelXml = entry.Open();
                    var memoryStreamMappingModelXml = new MemoryStream();
                    streamMappingModelXml.CopyTo(memoryStreamMappingModelXml);
                    memoryStreamMappingModelXml.Seek(0, SeekOrigin.Begin);
                    var reader = new StreamReader(memoryStreamMappingModelXml);

                    SaveMappingModel(mappingEditorObjectToModify, reader.ReadToEnd());

                    break;
                }

                // With a loaded back end, the object is committed through it, the project is
                // rebuilt from storage and the front end is told to reload. Otherwise the object
                // manager commits the object directly.
                if (backEnd != null)
                {
                    backEnd.SetObject(commit: true);
                    backEnd.ReLoad();
                    backEnd.BackEndHostQueries.ReloadFrontEnd();
                }
                else
                {
                    APEnvironment.ObjectMgr.SetObject(mappingEditorObjectToModify.MetaObject, true, null);
                }
            }
            catch (Exception exception)
            {
                SystemInstances.Engine.MessageService.Error("An error occurs in method 'BackEnd.LoadModelFromUpload'\n\nError Message:\n" + exception.Message);
                // Rethrown after reporting, unlike the other error handlers here, so the caller
                // sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Returns an empty stream when no mapping is stored. Otherwise it returns a memory stream
        /// holding the first zip entry, rewound to position 0.
        /// </summary>
        public static Stream ExtractMappingModelXml(IMappingEditorObject mappingEditorObject)
        {
            var streamMappingModelXml = new MemoryStream();
            if (mappingEditorObject.ZipXmlMappingModel == null)
            {
                return streamMappingModelXml;
            }

            var memoryStream =
                new MemoryStream(mappingEditorObject.ZipXmlMappingModel);
            var archive = new ZipArchive(memoryStream);
            foreach (var entry in archive.Entries)
            {
                var streamNodeSet = entry.Open();
                streamNodeSet.CopyTo(streamMappingModelXml);
                streamMappingModelXml.Seek(0, SeekOrigin.Begin);
                break;
            }
            return streamMappingModelXml;
        }

        /// <summary>
        /// Starts a new project with the first information model file the device reports as base
        /// model. When the device reports none, nothing happens.
        /// </summary>
        public void NewProject(bool save)
        {
            try
            {
                if (Helper.GetAllInfoModelFileNamesFromDevice(ObjectGuid, out var infoModelFileNames) == false || infoModelFileNames.Count == 0)
                {
                    return;
                }

                // Creates the project with the fixed domain and version and the current local
                // time.
                ProjectService.New(DomainInformationModel, VersionInformationModel, DateTime.Now, infoModelFileNames[0].GetFilePath);

                // Need to save to notify the backend of changes made
                if (save)
                {
                    SaveAllModels(commit: true);
                }
            }
            catch (Exception e)
            {
                SystemInstances.Engine.MessageService.Error("An error occurs in method 'BackEnd.NewProject'\n\nError Message:\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns the cached meta object, which may also be a modifiable copy. Otherwise it reads
        /// the object when it exists and caches it, so a missing object gives null.
        /// </summary>
        private IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
                {
                    return null;
                }

                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            }
            return _metaObject;
        }

        /// <summary>
        /// Reuses the cache only when it is already modifiable. Otherwise it fetches on the UI
        /// thread and caches the result. A null fetch leaves the cache unchanged.
        /// </summary>
        private IMetaObject GetObjectToModify()
        {
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                return _metaObject;
            }

            IMetaObject metaObjectToModify;
            if (SystemInstances.FrameForm.InvokeRequired)
            {
                // Invoke blocks and returns the delegate's result, which is cast back to
                // IMetaObject.
                metaObjectToModify = (SystemInstances.Engine.Frame.Form.Invoke(getObjectToModifyDelegate) as IMetaObject);
            }
            else
            {
                metaObjectToModify = GetObjectToModifyMethod();
            }

            if (metaObjectToModify == null)
            {
                return null;
            }

            _metaObject = metaObjectToModify;
            return metaObjectToModify;
        }

        /// <summary>
        /// A permission error or any other exception gives null, which callers treat as not
        /// modifiable.
        /// </summary>
        private IMetaObject GetObjectToModifyMethod()
        {
            try
            {
                return APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            }
            catch (PermissionNotGrantedException2)
            {
                return null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Acts only on a cached object that is modifiable. After handing it to the object manager
        /// with this instance, it clears the cache so the next access fetches a fresh copy.
        /// </summary>
        private void SetObject(bool commit)
        {
            if (_metaObject == null || !APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                return;
            }
            APEnvironment.ObjectMgr.SetObject(_metaObject, commit, this);
            _metaObject = null;
        }

        #endregion
    }
}
