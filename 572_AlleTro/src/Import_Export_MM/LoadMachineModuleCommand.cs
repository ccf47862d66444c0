/*
 * Inserts a machine module template into the primary project, taken either from a library project
 * or from a file, under a selected machine-module-sources folder. CreateBatchArguments asks the
 * user through a dialog and turns the answers into a string array, and ExecuteBatch routes that
 * array by its first element to the file or the library insert path. Both paths share the
 * InsertMachineModuleHandler field. In online mode the template is split into its object tree, the
 * user picks objects in a modeless dialog, and the handler replaces or adds them. In offline mode
 * the handler pastes the whole template, template objects are renamed and global variable lists
 * are updated. DoImport and ReportFinish are a separate static pair: they paste prepared stream
 * entries with progress, conflict and skip callbacks and turn the outcome into a user message.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Core.Messages;
using System.Windows.Forms;
using AlleTro.CopyMachineModule;
using System.Linq;
using System.IO;
using AlleTro.Properties;
using System.Reflection;
using AlleTro;
using _3S.ElreVia.NavigatorControl;
using System.Drawing;

namespace AlleTro.Import_Export_MM
{
    [TypeGuid("{B8A510DC-7A96-474B-B5A3-5548B014BF60}")]
    internal class LoadMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {

        #region Members

        private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
        private static readonly Guid GUID_XMLARCHIVEREADER = new Guid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}");
        /// <summary>
        /// Handler shared between CreateBatchArguments and the insert paths; each insert path
        /// creates it when it is still null, so a batch run that never went through the dialog also
        /// has one.
        /// </summary>
        private InsertMachineModuleHandler _immh;
        /// <summary>
        /// Value of the first batch argument that selects the library insert path; ExecuteBatch
        /// compares it case-sensitively.
        /// </summary>
        internal static string LIBRARY = "LanrovelMM";
        /// <summary>
        /// Value of the first batch argument that selects the file insert path; ExecuteBatch
        /// compares it case-sensitively.
        /// </summary>
        internal static string FILE = "UserMM";

        #endregion

        #region Properties

        public static Guid Guid
        {
            get {
                // Reads the first TypeGuid attribute declared on this class, so the value always
                // equals the guid in the attribute above the class.
                return ((TypeGuidAttribute)(typeof(LoadMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
            }
        }

        public override string Description
        {
            get { return Resources.LoadMachineModuleDescription; }
        }

        /// <summary>
        /// True only when the command is active for the primary project and the selected node is a
        /// folder named exactly A70_MACHINE_MODULE_SOURCES; a null stub throws instead of returning
        /// false.
        /// </summary>
        private  bool IsValidPosition(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos == null");
            }
            if (!AlleTroHelper.IsCommandActive(
                 APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                return false;
            }
            ISVNode node = AlleTroHelper.GetSVNode(mos.ObjectGuid, mos.ProjectHandle);
            return node.IsFolder && node.Name.Equals(RefactoringConstants.A70_MACHINE_MODULE_SOURCES);

          
        }
        public override bool Enabled
        {
            get
            {
                // The command is off when nothing is selected, when there is no frame, when the
                // active view is not the navigator, or when the active application is online; only
                // after these checks is the folder position tested.
                IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();
                if (mos == null)
                {
                    return false;
                }
                else if (APEnvironment.Engine.Frame == null || !(APEnvironment.Engine.Frame.ActiveView is INavigatorControl)
                    || AlleTroHelper.IsActiveApplicationOnline())
                {
                    return false;
                }
                return IsValidPosition(mos);
            }
        }
        public override Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public override string Name
        {
            get { return Resources.LoadMachineModuleName; }
        }
        public override Icon SmallIcon
        {
            get { return Resources.EditPaste; }
        }
        public override string ToolTipText
        {
            get {
                return Description;
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Returns null when the dialog ends with anything other than OK; otherwise the dialog's
        /// arguments come first and the selected object's guid is appended as the last element.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();

            LoadMachineModuleDialogue dialog = new LoadMachineModuleDialogue(mos.ObjectGuid);
            // The handler is recreated on every dialog run, so state from an earlier insert is
            // dropped here.
            _immh = new InsertMachineModuleHandler("Lanrovel_CopiedModule");
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                LList<string> arguments = new LList<string>();
                arguments.AddRange(dialog.GetBatchArguments());
                arguments.Add(mos.ObjectGuid.ToString());
                return arguments.ToArray();//kriege hier dann argumente raus die der user ausgewahlt hat und die dann parssen wir sie in Execute batch
            }
            return null;
        }

        /// <summary>
        /// Only the first element is checked here; if it matches neither FILE nor LIBRARY, the call
        /// does nothing. Each insert path reads the remaining positions itself.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            string value = arguments[0];
            
            if (value.Equals(FILE))
            {
                DoInsertFromFile(arguments);
            }
            else if (value.Equals(LIBRARY))
            {
                DoInsertFromLibrary(arguments);
            }
        }
        /// <summary>
        /// Argument layout: [1] is the library project handle, [2] the template object guid, [3]
        /// the new module name and [4] the global variable list name. [5] is the insert-online flag
        /// and [6] the add-online-to-machine-parameter flag. [7] to [9] are the action flags read
        /// by ParseArguments, [10] is the selected parent guid, and an optional [11]
        /// call-from-script flag is read only when there are exactly twelve elements.
        /// </summary>
        private void DoInsertFromLibrary(string[] arguments)
        {
            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            //First parameter is type of machine module insert
            int nLibraryProjectHandle;
            // The library project handle and the guid at [2] together locate the template root in
            // that library.
            if (!int.TryParse(arguments[1], out nLibraryProjectHandle))
            {
                throw new ArgumentException("project handle");
            }
            Guid objectGuid;
            if (!Guid.TryParse(arguments[2], out objectGuid))
            {
                throw new ArgumentException("objectGuid");
            }
            if (_immh == null)
            {
                _immh = new InsertMachineModuleHandler("Lanrovel_CopiedModule");
            }

            Guid selectedParentObjectGuid;
            string newMachineModuleName, globalVarsName;
            bool insertMachineModuleOnline;
            // A non-numeric handle or a malformed guid throws, while an unparsable boolean at [5],
            // [6] or [11] ends the call silently with nothing inserted.
            if (!bool.TryParse(arguments[5], out insertMachineModuleOnline))
            {
                return;
            }
            bool addOnlineToMachineParameter;
            if (!bool.TryParse(arguments[6], out addOnlineToMachineParameter))
            {
                return;
            }


            if (!Guid.TryParse(arguments[10], out selectedParentObjectGuid))
            {
                throw new ArgumentException("selectedObjectGuid");
            }

            bool bCallFromScript = false;
            // With any length other than twelve the script flag stays false, so in online mode the
            // selection dialog is shown.
            if (arguments.Length == 12 && !bool.TryParse(arguments[11], out bCallFromScript))
            {
                return;
            }

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ISVNode selectedParentObject = AlleTroHelper.GetSVNode(selectedParentObjectGuid,
                nProjectHandle); // ["01_Machine][A70_MachineSources]

            IMetaObjectStub application
                = AlleTroHelper.GetApplication(nProjectHandle, selectedParentObjectGuid);
            CopyObject machineModuleTemplate
                = AlleTroHelper.GetMachineModuleTemplateRoot(nLibraryProjectHandle, objectGuid);
            newMachineModuleName = arguments[3];
            globalVarsName = arguments[4];
            // Online mode imports the chosen template objects into the module named MM_PREFIX plus
            // the new name. The handler's base name is the template name with every MM_PREFIX
            // occurrence removed.
            if (insertMachineModuleOnline)
            {
                ISVNode svNode=AlleTroHelper.GetSVNode(objectGuid, 
                    nLibraryProjectHandle);
                _immh.CopyObjectBaseName = machineModuleTemplate.Name.Replace(RefactoringConstants.MM_PREFIX
                                                                              , string.Empty);//CopyObjectBasename ist ohne mm drin
                // Content is null when the user cancels or the template could not be read, and
                // then nothing in the project is changed.
                CopyObject[] content = ImportExistingMachineModule(machineModuleTemplate,
                    RefactoringConstants.MM_PREFIX + newMachineModuleName, bCallFromScript);
                    
                if (content != null)
                    _immh.ReplaceOrAddIfNotExists(content,
                       globalVarsName, newMachineModuleName, nProjectHandle,
                       application, addOnlineToMachineParameter);
            }

            else
            {

                _immh.Paste(selectedParentObject, machineModuleTemplate,
                    newMachineModuleName, nProjectHandle);
                _immh.InsertBaseName = newMachineModuleName;
                string copyObjectBase = _immh.CopyObjectBaseName;
                // Template objects are renamed from the old base name to the new one only when the
                // two differ; with equal names this step is skipped.
                if (!copyObjectBase.Equals(newMachineModuleName))
                {

                    //Update EnergyTable
                    AlleTroHelper.UpdateTemplateObjects(copyObjectBase,
                        newMachineModuleName, nProjectHandle, false);
                }

                //update all global variable lists
                if (!addOnlineToMachineParameter)
                {
                    // Global variable lists are rewritten only when the module is not added online
                    // to the machine parameter.
                    AlleTroHelper.UpdateGlobalVariableLists(application,
                        newMachineModuleName, globalVarsName);
                }
                


                // The action flags at [7] to [9] are used only on this offline library path; the
                // file path adds no actions.
                AddActions(arguments, nProjectHandle, application);


            }
        }

        /// <summary>
        /// With the script flag set, every collected entry is returned without asking, including
        /// null when reading failed. Otherwise a failed read returns null, and the user picks
        /// entries in a dialog seeded with the template name and the target name.
        /// </summary>
        private CopyObject[] ImportExistingMachineModule(CopyObject co, string stTargetName,
            bool bCallFromScript)
        {
            if (co == null)
            {
                throw new ArgumentNullException("co == null");
            }

            string baseName = co.Name;//hier namen von dem gecoppiten a70-Object
            
            CopyObject[] entries = ReadEntries(co); //Hier gibt es die template obejcte einem array
                                                    //metamodul in der library war eine monolitische blob daher zerstuecklung in einzelneobject

            if (bCallFromScript)
            {
                return entries;
            }


            if (entries == null)
            {
                return null;
            }
            ImportMachineModuleDialog importdialog = new ImportMachineModuleDialog();//Dialog anlegen
            importdialog.Initialize(entries, baseName, stTargetName);//Initializierung kriegt die Argumente 
            // The dialog is modeless, so this loop pumps messages until it reports OK or Cancel.
            // Closing it any other way is treated as Cancel.
            importdialog.Show(APEnvironment.FrameForm);
            while (true)
            {
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);

                if (importdialog.DialogResult == DialogResult.OK)
                {
                    importdialog.Close();
                    // The entries selected in the dialog are returned as a CopyObject array.
                    return importdialog.GetSelectedEntries().Cast<CopyObject>().ToArray();


                }
                if (importdialog.DialogResult == DialogResult.Cancel)
                {
                    importdialog.Close();
                    return null;
                }
                if (importdialog.IsDisposed)
                {
                    return null;
                }

            }




        }

        /// <summary>
        /// Maps an import result to one user message: errors and skipped objects give warnings, an
        /// outdated success gives information, and SuccessComplete or any other value shows
        /// nothing.
        /// </summary>
        public static void ReportFinish(NativeXmlImportResult result)
        {
            switch (result)
            {
                case (NativeXmlImportResult.FailureErrorsOccured):
                    APEnvironment.MessageService.Warning(Resources.ErrorsDuringImport, "ErrorsDuringImport");
                    return;
                case (NativeXmlImportResult.SuccessSomeObjectsSkipped):
                    APEnvironment.MessageService.Warning(
                        Resources.NoErrorsDuringImportButSomeObjectsWereSkipped,
                        "NoErrorsDuringImportButSomeObjectsWereSkipped");
                    return;
                case (NativeXmlImportResult.SuccessOutdated):
                    APEnvironment.MessageService.Information(
                        Resources.NoErrorsDuringImport,
                        "NoErrorsDuringImport");
                    return;
            }
        }

        /// <summary>
        /// Returns the selected entries exactly as passed in; the full entry list is not consulted.
        /// </summary>
        private static IEnumerable<CopyObject> GetEntriesToImport(
            IEnumerable<CopyObject> entries, IEnumerable<CopyObject> selectedEntries)
        {
            List<CopyObject> allEntries = new List<CopyObject>();
            return selectedEntries;
        }

        /// <summary>
        /// Pastes stream entries into the given project, under rootNode when it is an IPSNode2 or
        /// at the project root when rootNode is null; a rootNode of any other kind pastes nothing.
        /// A project structure that is not IProjectStructure6 returns SuccessComplete without
        /// importing. A null reporter is replaced by ProgressReporter, which overwrites every
        /// conflicting object.
        /// </summary>
        internal static NativeXmlImportResult DoImport(int projectHandle,
            IPSNode rootNode, 
            IEnumerable<IPSObjectStreamEntry> entries, 
            INativeImportProgressReporter reporter, 
            ErrorHandling errorHandling)
        {
            if (reporter == null)
            {
                reporter = new ProgressReporter();
            }   
            IProjectStructure6 ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle)
                as IProjectStructure6;//hier wird projekt struktur geholt, null probe wenn wir nicht die richtige importieren 
            if (ps == null)
            {
                return NativeXmlImportResult.SuccessComplete;
            }

            // Messages of this category from an earlier import are removed, so the message list
            // shows only this run.
            APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);
            bool errorsOccured = false;
            //first handler for progress
            //second handler for conflict
            //third handler for skip
            EventHandler<PSPasteEventArgs> progressHandler =
                (sender, e) =>
                {
                    // Framework paste events are translated into structured-view event args for
                    // the reporter; a missing parent node becomes Guid.Empty.
                    StructuredViewPasteNodeEventArgs args = new StructuredViewPasteNodeEventArgs(e.Name,
                        e.ParentNode != null ?
                            e.ParentNode.ObjectGuid :
                            Guid.Empty, e.ObjectGuid,
                            e.Object,
                            e.Properties,
                            e.Exception);
                    reporter.HandleProgress(sender, args);
                };
            EventHandler<PSPasteConflictEventArgs> conflictHandler =
                 (sender, e) =>
                 {
                     StructuredViewPasteConflictEventArgs args = new StructuredViewPasteConflictEventArgs(
                         Array.ConvertAll<PSPasteConflict, PasteConflict>(e.Conflicts, (PSPasteConflict conflict) =>
                             {
                                 return (new PasteConflict(
                                     conflict.Name,
                                     conflict.ExistingNode != null ?
                                         conflict.ExistingNode.ObjectGuid :
                                         Guid.Empty,
                                     conflict.NewParentNode != null ?
                                         conflict.NewParentNode.ObjectGuid :
                                         Guid.Empty,
                                     conflict.NewObjectGuid,
                                     conflict.NewObject,
                                     conflict.NewProperties,
                                     conflict.InternalData));
                             }));
                     reporter.HandleConflict(sender, args);
                     // The reporter's decisions are copied back: its cancel flag and, index by
                     // index, an overwrite flag for each conflict. This relies on Array.ConvertAll
                     // keeping the conflicts in their original order.
                     e.Cancel = args.Cancel;
                     for (int i = 0; i < args.Conflicts.Length; i++)
                     {
                         e.SetOverwriteFlag(i, args.GetOverwriteFlag(i));
                     }
                 };

            bool bObjectsWereSkipped = false;
            EventHandler<PSPasteSkipEventArgs> skipHandler =
                (sender, e) =>
                {
                    if (e.ObjectNames != null && e.ObjectNames.Length > 0)
                    {
                        // Captured by the lambda and set when any skip event names at least one
                        // object; it is read after the paste to choose the result.
                        bObjectsWereSkipped = true;
                    }
                    StructuredViewPasteSkipEventArgs args = new StructuredViewPasteSkipEventArgs(e.ObjectNames);
                    reporter.HandleSkip(sender, args);
                };

            // Taken before the paste and compared afterwards; a changed value for the primary
            // project yields SuccessOutdated.
            DateTime lastChange = APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle);

            IPSObjectStream objectStream = ps.CreateObjectStream();
            List<Guid> guidsToImport = new List<Guid>();
            foreach (IPSObjectStreamEntry entry in entries)
            {
                objectStream.AddEntry(entry);
                guidsToImport.Add(entry.MetaObject.ObjectGuid);
            }
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.Abortable = false;
            string stImporting = Resources.ImportImportingTask;
            // The progress task is registered with two steps and cannot be aborted; Finish runs in
            // the finally block whether the paste succeeds or throws.
            progress.NextTask(stImporting, 2, string.Empty);
            try
            {
                progress.TaskProgress(string.Empty);
                if (rootNode is IPSNode2)
                {
                    ((IPSNode2)rootNode).PasteFromStream(objectStream, progressHandler,
                        conflictHandler, skipHandler);//hier wird geimportiert
                }
                else if (rootNode == null)
                {
                    ps.PasteFromStream(objectStream, progressHandler,
                        conflictHandler, skipHandler);
                }

            }
            catch (Exception ex)
            {
                // ShowErrors logs the exception in this category. ThrowMask then rethrows it;
                // otherwise the run is marked failed and the method returns normally.
                if (errorHandling.HasFlag(ErrorHandling.ShowErrors))
                {
                    APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton,
                                            new ImportErrorMessage(ex));
                }
                if (errorHandling.HasFlag(ErrorHandling.ThrowMask))
                {
                    throw;
                }
                else
                {
                    errorsOccured = true;
                }
            }
            finally
            {
                progress.Finish();
            }
            // Result priority: a caught error wins over skipped objects, which win over a detected
            // project change; SuccessComplete is returned only when none of these applies.
            if (errorsOccured)
            {
                return NativeXmlImportResult.FailureErrorsOccured;
            }
            else if (bObjectsWereSkipped)
            {
                return NativeXmlImportResult.SuccessSomeObjectsSkipped;
            }
            else if (APEnvironment.ObjectMgr.GetLastChange(
                                        APEnvironment.Engine.Projects.PrimaryProject.Handle) != lastChange)
            {
                return NativeXmlImportResult.SuccessOutdated;
            }
            else
            {
                return NativeXmlImportResult.SuccessComplete;
            }
        }

        /// <summary>
        /// Argument layout: [1] is a rooted file path, [2] the new base name, [3] the global
        /// variable list name, [4] the online flag, [5] the add-online-to-machine-parameter flag
        /// and [6] the selected parent guid. An optional [7] call-from-script flag is read only
        /// when there are exactly eight elements. An unparsable boolean or guid ends the call
        /// silently, an empty or relative path or an empty base name throws, and errors inside the
        /// try block are shown as messages.
        /// </summary>
        private void DoInsertFromFile(string[] arguments)
        {
            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            //First parameter is type (file, library)
            string stFileName = arguments[1];
            string stNewBaseName = arguments[2];
            string globalVarsName = arguments[3];


            string stGlobalVariableList = arguments[4];
            bool bOnline;
            bool addOnlineToMachineParameter;
            if (!bool.TryParse(arguments[5], out addOnlineToMachineParameter))
                return;

            Guid selectedParentObjectGuid;
            if (!Guid.TryParse(arguments[6], out selectedParentObjectGuid))
                return;
            if (stFileName == string.Empty)
            {
                throw new ArgumentException("stFileName");
            }

            // A relative path is rejected with FileNotFoundException before any file access.
            if (!Path.IsPathRooted(stFileName))
            {
                throw new FileNotFoundException("stFile");
            }
            if (stNewBaseName == string.Empty)
            {
                throw new ArgumentException("stNewBaseName");
            }
            try
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                ISVNode selectedParentObject = AlleTroHelper.GetSVNode(selectedParentObjectGuid, 
                    nProjectHandle);
                IMetaObjectStub application = AlleTroHelper.GetApplication(nProjectHandle, selectedParentObjectGuid);
                // A name passed with MM_PREFIX has its first three characters removed before it is
                // stored as the insert base name.
                if (stNewBaseName.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    stNewBaseName = stNewBaseName.Remove(0, 3);
                }
                if (_immh == null)
                {
                    _immh = new InsertMachineModuleHandler("Lanrovel_CopiedModule");
                }
                _immh.InsertBaseName = stNewBaseName; //refactoring: Einmal MM_PREFIX entfernen und hiermit damit das work order Verzeichnis erstellt werden kann.
                // The online flag is parsed only after InsertBaseName is set, so an unparsable
                // value leaves the handler holding the new base name while nothing is inserted.
                if (!bool.TryParse(stGlobalVariableList, out bOnline))
                {
                    return;
                }

                bool bCallFromScript = false;
                if (arguments.Length == 8 && !bool.TryParse(arguments[7], out bCallFromScript))
                {
                    return;
                }
                // Online mode opens the file's template, strips MM_PREFIX to get the handler's
                // base name, and imports the chosen objects into the module named MM_PREFIX plus
                // the new base name; a null selection changes nothing.
                if (bOnline)
                {
                    CopyObject co = _immh.GetCopyObjectFromFile(stFileName, nProjectHandle);//hier wird Core-Objekt für Master-MFB aufgemacht aber nicht importiert
                    _immh.CopyObjectBaseName = co.Name.Replace(RefactoringConstants.MM_PREFIX, string.Empty);//CopyObjectBasename ist ohne mm drin
                    CopyObject[] content = ImportExistingMachineModule(co, 
                        RefactoringConstants.MM_PREFIX + stNewBaseName, bCallFromScript);

                    if (content != null)
                        _immh.ReplaceOrAddIfNotExists(content,
                           globalVarsName, stNewBaseName, nProjectHandle,
                           application, addOnlineToMachineParameter);
                }
                else
                {
                    bool bChanged;
                    // Offline mode pastes the file under the selected parent. Unlike the library
                    // path, global variable lists are always updated here, and old slave access
                    // sections of the application are cleared last.
                    _immh.Paste(selectedParentObject, stNewBaseName, stFileName, out bChanged);

                    string copyObjectBase = _immh.CopyObjectBaseName;
                    if (!copyObjectBase.Equals(stNewBaseName))
                    {
                        //Update EnergyTable
                        AlleTroHelper.UpdateTemplateObjects(copyObjectBase,
                            stNewBaseName, nProjectHandle, false);
                  
                    }

                    //update all global variable lists
                    AlleTroHelper.UpdateGlobalVariableLists(application,
                     stNewBaseName, globalVarsName);


                    // clear old slave-access-data
                    _immh.ClearACDSlaveAccessSections(application);
                }
            }
            catch (MachineModuleTemplatedInsertException ex)
            {
                // Known insert exceptions are shown with the localized insert-error prefix; any
                // other exception shows only its own message.
                string stMessage = Resources.Error_Insert_MM + " " + ex.Message;
                APEnvironment.MessageService.Error(stMessage, "ErrorInserMM");
            }
            catch (MachineModuleTemplateNotFoundExceptions ex)
            {
                string stMessage = Resources.Error_Insert_MM + " " + ex.Message;
                APEnvironment.MessageService.Error(stMessage, "ErrorInsertMM");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ErrorInsertMM");
            }
        }


        /// <summary>
        /// Looks up the module's MFB object by the name MFB_PREFIX plus InsertBaseName, so
        /// InsertBaseName must already be set. For example, with InsertBaseName "Conveyor" it
        /// searches for MFB_PREFIX followed by "Conveyor". A missing object throws
        /// InvalidOperationException before any action is added.
        /// </summary>
        internal void AddActions(string[] arguments, int nProjectHandle, IMetaObjectStub applicationObject)
        {
            //Now let us get the insert mm object and add some actions
            if (arguments == null)
            {
                throw new ArgumentException("arguments");
            }

            bool bAddReadInputs;
            bool bAddWriteOutputs;
            bool bAddMultiTaskCalls;
            ParseArguments(arguments, out bAddReadInputs, out bAddWriteOutputs, out bAddMultiTaskCalls);
            string stName = string.Format("{0}{1}", RefactoringConstants.MFB_PREFIX, _immh.InsertBaseName);
            Guid parentGuid = AlleTroHelper.GetObjectGuidByName(applicationObject, stName);
            if (parentGuid == Guid.Empty)
                throw new InvalidOperationException("parentGuid == Guid.Emtpy");
            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
            if (bAddReadInputs)
            {

                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB02_INPUT_FOLDER_NAME,
                    RefactoringConstants.READ_INPUT_NAME);
            }
            if (bAddWriteOutputs)
            {

                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB04_OUTPUT_FOLDER_NAME,
                    RefactoringConstants.WRITE_OUTPUT_NAME);
            }


            // The multi-task option adds two actions, logic and free, into the same folder.
            if (bAddMultiTaskCalls)
            {

                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME,
                    RefactoringConstants.MULTI_TASK_LOGIC);
                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME,
                    RefactoringConstants.MULTI_TASK_FREE);
            }
        }

        /// <summary>
        /// The three flags sit at [7], [8] and [9] of the library layout; a missing element throws
        /// IndexOutOfRangeException and an unparsable one throws ArgumentException.
        /// </summary>
        private void ParseArguments(string[] arguments,
            out bool bAddReadInputs, out bool bAddWriteOutputs, out bool bAddMultiTaskCalls)
        {
            if (arguments == null)
            {
                throw new ArgumentException("arguments");

            }
            if (!bool.TryParse(arguments[7], out bAddReadInputs))
            {
                throw new ArgumentException("arguments");

            }
            if (!bool.TryParse(arguments[8], out bAddWriteOutputs))
            {
                throw new ArgumentException("arguments");

            }
            if (!bool.TryParse(arguments[9], out bAddMultiTaskCalls))
            {
                throw new ArgumentException("arguments");

            }
        }
        /// <summary>
        /// Visibility follows Enabled, so the command is hidden wherever it cannot run.
        /// </summary>
        public override bool IsVisible(bool bContextMenu)
        {
            return Enabled;
        }

        /// <summary>
        /// Flattens the template tree into an array under an abortable progress operation. An abort
        /// before collecting, a silent cancel or any other exception returns null, and only the
        /// last case shows an error message. The progress operation is finished in every case.
        /// </summary>
        internal static CopyObject[] ReadEntries(CopyObject co)
        {
            LList<CopyObject> entries = new LList<CopyObject>();
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.Abortable = true;
            string stReadingImportFilesTask = Resources.ImportReadingImportFilesTask;
            string stReadImportFilesUnit = Resources.ImportReadingImportFilesUnit;
            try
            {
                if (progress.Aborting)
                {
                    return null;
                }
                Collect(co, entries);
            }
            catch (SilentOperationCancelledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ReadEntriesError", ex);
                return null;
            }
            finally
            {
                progress.Finish();
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Depth-first with each parent before its children: a root A with children B and C, where
        /// B has a child D, yields A, B, D, C. An object already in the list is not added again,
        /// but its children are still walked.
        /// </summary>
        private static void Collect(CopyObject co, LList<CopyObject> entries)//dient zur zerlegung des Monolitsichen blob in Objects
        {
            if (co != null)
            {
                if (!entries.Contains(co))
                {
                    entries.Add(co);
                }
                if (co.Items.Length != 0)
                {
                    foreach (CopyObject c in co.Items)
                    {
                        Collect(c, entries);
                    }
                }
            }
        }
        #endregion

        #region nested types

        /// <summary>
        /// Default reporter for DoImport: it logs each pasted name and any per-object error in the
        /// export/import category, overwrites every conflict, and records whether objects were
        /// skipped.
        /// </summary>
        private class ProgressReporter : INativeImportProgressReporter
        {
            private bool _bObjectsWereSkipped;
            public ProgressReporter()
            {
            }
            public bool ObjectsWereSkipped
            {
                get
                {
                    return _bObjectsWereSkipped;
                }

            }
            public void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e)
            {

                APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton,
                        new ImportProgressMessage(e.Name));
                if (e.Exception != null)
                {

                    APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton,
                            new ImportErrorMessage(e.Name, e.Exception));
                }
            }

            public void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e)
            {
                string[] names = new string[e.Conflicts.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = e.Conflicts[i].Name;
                }
                // Every conflict is answered with overwrite, so existing objects are replaced and
                // the import is never cancelled from here.
                for (int i = 0; i < e.Conflicts.Length; i++)
                {
                    e.SetOverwriteFlag(i, true);
                }
            }

            public void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e)
            {
                // Each skipped name gets its own message, and once set the flag stays true for the
                // reporter's lifetime.
                if (e.ObjectNames.Length > 0)
                {
                    _bObjectsWereSkipped = true;
                    foreach (string name in e.ObjectNames)
                    {

                        APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton,
                                new ImportSkipMessage(name));
                    }
                }
            }
        }

        #endregion
    }
}
