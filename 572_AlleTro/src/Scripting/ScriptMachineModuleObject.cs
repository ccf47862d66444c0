/*
 * Lets scripts load, copy, insert, rename, save and lay out machine modules for the script object
 * they are bound to. Most operations fetch a command from the engine's command manager by its guid
 * and run ExecuteBatch with positional string arguments that include the script object's guid. The
 * editing methods work a different way: they resolve the active application of the primary project
 * and take the module object for modification. They then change its CFC items and, in a finally
 * block, write the object back when it is still open for modify. Loading from a library first
 * finds the loaded library project by file name and version, then the template folder's guid
 * inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.POUObject;
using AlleTro.Import_Export_MM;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace AlleTro.Scripting
{
    /// <summary>
    /// Wraps one script object; its guid is passed to every command this class runs, while the CFC
    /// editing methods work on the primary project's active application instead.
    /// </summary>
    public class ScriptMachineModuleObject
    {
        /// <summary>
        /// Set once by the constructor; its guid also feeds the template-existence check that
        /// decides the rebinding flag.
        /// </summary>
        private IScriptObject scriptObject;

        public ScriptMachineModuleObject(IScriptObject scriptObject)
        {
            this.scriptObject = scriptObject;
        }

        /// <summary>
        /// load template from library
        /// </summary>
        public void load_machine_module_from_library(string stLibrary, string stVersion, string stMachineModule, string stMachineModuleName, string stUserDefinedInstanceName)
        {
            bool bFound;
            // The handle is -1 and bFound is false when no loaded library project matches both the
            // name and the version.
            int nLibProjectHandle = GetLibraryProjectHandle(stLibrary, stVersion, out bFound);

            if (!bFound)
            {
                throw new ArgumentException("Library: " + stLibrary + ", " + stVersion + " not found.");
            }

            // A name with no match at all throws MachineModuleTemplateNotFoundExceptions inside
            // the lookup; an empty guid means a match was found but it was not a prefixed folder,
            // hence the second check.
            Guid guid = GetTemplateObjectGuidFromLib(nLibProjectHandle, stMachineModule);

            if (guid == Guid.Empty)
            {
                throw new ArgumentException("Template: " + stMachineModule + " not found.");
            }

            // Both flags are passed to the command as the ToString text of the helper results, so
            // the command receives them as strings, not typed values.
            string m_RebindingMode = AlleTroHelper.IsMachineModuleTemplateAlreadyExisting(stMachineModuleName, scriptObject.guid).ToString();
            string m_RebindingModuleInstance = AlleTroHelper.IsInstanceExisting(stUserDefinedInstanceName).ToString();
            // The mode string selects which positional argument layout the load command expects.
            string m_ImportMode = "LanrovelMM";

            // If the command is not registered, the cast yields null and the method returns
            // without doing anything or reporting it.
            LoadMachineModuleCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(LoadMachineModuleCommand.Guid) as LoadMachineModuleCommand;
            if (cmd != null)
            {
                // The order of the arguments is positional for the "LanrovelMM" mode: mode,
                // library handle, template guid, module name, instance name, the two rebinding
                // flags, three false flags, the target object guid and "true".
                cmd.ExecuteBatch(new string[] { m_ImportMode, nLibProjectHandle.ToString(), guid.ToString(), stMachineModuleName, stUserDefinedInstanceName,
                    m_RebindingMode, m_RebindingModuleInstance, false.ToString(), false.ToString(), false.ToString(), scriptObject.guid.ToString(), "true" });
            }
        }

        /// <summary>
        /// Load machine module from file
        /// </summary>
        public void load_machine_module_from_file(string stMachineModuleTemplate, string stMachineModuleName, string stUserDefinedInstanceName)
        {
            // The same two rebinding flags as in the library load, computed before the file lookup
            // so they reflect the project as it was before import.
            string mRebindingMode = AlleTroHelper.IsMachineModuleTemplateAlreadyExisting(stMachineModuleName, scriptObject.guid).ToString();
            string mRebindingModuleInstance = AlleTroHelper.IsInstanceExisting(stUserDefinedInstanceName).ToString();

            // Stays false unless one of the two candidate paths names an existing file.
            bool bTemplateExists = false;

            string mImportMode = "UserMM";
            string mPath;

            // A path to an existing file is used as is. Otherwise the name is looked up as
            // "<name>.export" under the user's Documents\Lanrovel\Application Template folder.
            if (System.IO.File.Exists(stMachineModuleTemplate))
            {
                mPath = stMachineModuleTemplate;
                bTemplateExists = true;
            }
            else
            {
                // With "Motor" as the template name, the second candidate is Motor.export inside
                // that folder under the user's Personal folder.
                mPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Lanrovel", "Application Template", stMachineModuleTemplate + ".export");
                if (System.IO.File.Exists(mPath))
                {
                    bTemplateExists = true;
                }
            }

            // The message comes from a resource string formatted with the name exactly as the
            // caller gave it, not with the resolved path.
            if (!bTemplateExists)
                throw new MachineModuleTemplatedInsertException(string.Format(Properties.Resources.TemplateDoesNotExists, stMachineModuleTemplate));

            LoadMachineModuleCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(LoadMachineModuleCommand.Guid) as LoadMachineModuleCommand;
            if (cmd != null)
            {
                // The file mode takes fewer arguments than the library mode: mode, resolved path,
                // module name, instance name, the two rebinding flags, the target guid and "true".
                cmd.ExecuteBatch(new string[] { mImportMode, mPath, stMachineModuleName, stUserDefinedInstanceName, mRebindingMode, mRebindingModuleInstance, scriptObject.guid.ToString(), "true" });
            }
        }

        /// <summary>
        /// Creates an instance from an existing root; the root name, instance name and target guid
        /// are passed in that order.
        /// </summary>
        public void create_module_instance(string stRootName, string stUserDefinedInstanceName)
        {
            CreateMMInstance cmd = APEnvironment.Engine.CommandManager.GetCommand(CreateMMInstance.Guid) as CreateMMInstance;
            if (cmd != null)
            {
                cmd.ExecuteBatch(new string[] { stRootName, stUserDefinedInstanceName, scriptObject.guid.ToString() });
            }
        }

        /// <summary>
        /// Runs the copy command with a leading "True" argument and the target guid; unlike the
        /// load methods, the command is used without a null check.
        /// </summary>
        public void copy_machine_module()
        {
            IEngine engine = APEnvironment.Engine;
            CopyMachineModuleCommand cmdCopy = engine.CommandManager.GetCommand(CopyMachineModuleCommand.Guid) as CopyMachineModuleCommand;
            cmdCopy.ExecuteBatch(new string[] { true.ToString(), scriptObject.guid.ToString() });
        }

        /// <summary>
        /// The copied object is taken from the clipboard before the batch runs, so a copy must be
        /// available there for this insert to work.
        /// </summary>
        public void insert_machine_module(string stMachineModuleName, string stUserDefinedInstanceName)
        {
            IEngine engine = APEnvironment.Engine;
            InsertCopiedMachineModuleCommand cmdInsert = engine.CommandManager.GetCommand(InsertCopiedMachineModuleCommand.Guid) as InsertCopiedMachineModuleCommand;
            cmdInsert.GetCopyObjectFromClipboard();
            cmdInsert.ExecuteBatch(new string[] { stMachineModuleName, stUserDefinedInstanceName, scriptObject.guid.ToString() });
        }

        /// <summary>
        /// Passes the new name and the target guid to the rename command.
        /// </summary>
        public void rename_machine_module(string stNewName)
        {
            IEngine engine = APEnvironment.Engine;
            RenameMachineModuleCommand cmd = engine.CommandManager.GetCommand(RenameMachineModuleCommand.Guid) as RenameMachineModuleCommand;
            cmd.ExecuteBatch(new string[] { stNewName, scriptObject.guid.ToString() });
        }

        /// <summary>
        /// Passes the save name, the version text and the target guid to the save command.
        /// </summary>
        public void save_machine_Module(string stName, string stVersion)
        {
            IEngine engine = APEnvironment.Engine;
            SaveMachineModuleCommand command = engine.CommandManager.GetCommand(SaveMachineModuleCommand.Guid) as SaveMachineModuleCommand;
            command.ExecuteBatch(new string[] { stName, stVersion, scriptObject.guid.ToString() });
        }

        /// <summary>
        /// Looks up objects by name in the library project and inspects only the first match.
        /// </summary>
        private Guid GetTemplateObjectGuidFromLib(int nLibProjectHandle, string stTemplateName)
        {
            Guid[] aGuidResult = AlleTroHelper.GetObjectManager2().GetAllObjects(nLibProjectHandle, stTemplateName);
            if (aGuidResult.Length == 0)
            {
                throw new MachineModuleTemplateNotFoundExceptions();
            }

            IMetaObject metaObj = null;
            IMetaObjectStub moS = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nLibProjectHandle, aGuidResult[0]);

            // The guid is returned only when that first match is a folder and its name starts with
            // the machine module prefix; any other case yields Guid.Empty.
            if (typeof(IFolderObject).IsAssignableFrom(moS.ObjectType))
            {
                metaObj = AlleTroHelper.GetObjectManager2().GetObjectToRead(nLibProjectHandle, moS.ObjectGuid);
                if (metaObj.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    return metaObj.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Empty or null name and version throw before any project is scanned.
        /// </summary>
        internal static int GetLibraryProjectHandle(string stLibrary, string stVersion, out bool bFound)
        {
            if (string.IsNullOrEmpty(stLibrary))
            {
                throw new ArgumentNullException(stLibrary);
            }
            if (string.IsNullOrEmpty(stVersion))
            {
                throw new ArgumentNullException(stVersion);
            }

            // -1 is the not-found sentinel that bFound is derived from.
            int nResult = -1;

            IEngine engine = APEnvironment.Engine;
            IProject[] aProject = engine.Projects.Projects;

            foreach (IProject project in aProject)
            {
                // Only library projects that contain machine module templates are considered.
                if (project.Library && AlleTroHelper.IsMMTemplateObjectFromLib(project.Handle))
                {
                    // The file name without extension is compared case-insensitively through
                    // ToUpper, while the version must match its ToString text exactly. For
                    // example, a project at Motors.library matches "motors" but its version must
                    // equal the given string character for character.
                    if (System.IO.Path.GetFileNameWithoutExtension(project.Path).ToUpper().Equals(stLibrary.ToUpper()) && AlleTroHelper.GetProjectVersion(project.Handle).ToString().Equals(stVersion))
                    {
                        nResult = project.Handle;
                        // The first matching project wins; later projects with the same name and
                        // version are not checked.
                        break;
                    }
                }
            }

            bFound = !(nResult == -1);

            return nResult;
        }

        /// <summary>
        /// Delegates to the helper with the active application's stub and returns whatever value
        /// the helper produces.
        /// </summary>
        public long insert_machine_module_instance(string stName, string stType, int nAddress)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidActiveApplication);

            return AlleTroHelper.InsertMachineModuleInstance(mos, stName, stType, nAddress);
        }

        public int get_x_pos_of_fb(string stFBName, string stType)
        {
            // The X coordinate is shifted left by 18 before being returned, so bounds at X = 100
            // give 82; the Y getter returns its coordinate unchanged.
            return GetBoundsOfFB(stFBName, stType).X - 18;
        }

        public int get_y_pos_of_fb(string stFBName, string stType)
        {
            return GetBoundsOfFB(stFBName, stType).Y;
        }

        /// <summary>
        /// Scans the CFC items for machine module template instance elements and returns the Id of
        /// the first one whose last text equals the name, or -1 if none does.
        /// </summary>
        public long find_mmt(string stName)
        {
            if (string.IsNullOrEmpty(stName)) { throw new ArgumentNullException("stName == null"); }

            ICFCImplementationObject cfcImpl = GetCfCImplementationObject();
            if (cfcImpl == null) { throw new ArgumentNullException("cfcImpl == null"); }

            foreach (ICFCItem item in cfcImpl.Items)
            {
                if (item is ICFCElement)
                {
                    ICFCElement element = item as ICFCElement;
                    if (element.KindOfCall == KindOfCall.MMTInstance)
                    {
                        int nTextsCount = element.Texts.Count;
                        // The comparison uses ==, so it is exact and case-sensitive; an element
                        // whose last text is "Axis1" matches only "Axis1".
                        if ((element.Texts[nTextsCount - 1] as ICFCText).Text == stName)
                        {
                            return element.Id;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Reads the module's CFC implementation without opening it for modification and lets the
        /// helper find the block's rectangle.
        /// </summary>
        private System.Drawing.Rectangle GetBoundsOfFB(string stFBName, string stType)
        {
            ICFCImplementationObject cfcImpl = GetCfCImplementationObject();

            return AlleTroHelper.GetPosOfFB(cfcImpl, stFBName, stType);
        }

        /// <summary>
        /// Moves a block inside the module's CFC, then recomputes routing paths so connections
        /// follow the new position.
        /// </summary>
        public void set_pos_of_fb(string stFBName, string stType, int x, int y)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidActiveApplication);

            IPOUObject module = null;
            IMetaObjectStub mosModule = AlleTroHelper.GetMMTMOS(mos);
            ICFCImplementationObject cfcImplementationObject = null;

            try
            {
                // Any open editor view for the module is closed before the module is fetched for
                // modification.
                CloseOpenEditor(mosModule);
                module = AlleTroHelper.GetMMTObjectToModify(mos);

                cfcImplementationObject = module.Implementation as ICFCImplementationObject;
                AlleTroHelper.SetPosOfFB(cfcImplementationObject, stFBName, stType, x, y);
                // Routing is adjusted only when the implementation really is a CFC one.
                if (cfcImplementationObject != null)
                    ExpictRouting(cfcImplementationObject as ICFCRoutingImplementationObject);
            }
            finally
            {
                // Runs even when an exception is thrown above, so a module that was taken for
                // modify is always written back and stored.
                if (module != null && module.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(module.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Adds one connection from an output pin of one element to an input pin of another; both
        /// elements are located by their item Ids.
        /// </summary>
        public void connect_elements(long outputId, int indexOutput, long inputId, int indexInpt)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidActiveApplication);

            IPOUObject module = null;
            IMetaObjectStub msoModule = AlleTroHelper.GetMMTMOS(mos);
            ICFCImplementationObject cfcImplementationObject = null;

            try
            {
                CloseOpenEditor(msoModule);
                module = AlleTroHelper.GetMMTObjectToModify(mos);

                cfcImplementationObject = module.Implementation as ICFCImplementationObject;

                ICFCElement elemOutput = null;
                ICFCElement elemInput = null;

                // A single pass records both ends; if several items shared an Id, the last one
                // seen would be used.
                foreach (ICFCItem item in cfcImplementationObject.Items)
                {
                    if (item.Id == outputId)
                        elemOutput = item as ICFCElement;

                    if (item.Id == inputId)
                        elemInput = item as ICFCElement;
                }

                if (elemInput != null && elemOutput != null)
                {
                    ICFCConnection connection = APEnvironment.CreateCFCConnection();
                    // Pin indexes are zero-based positions in the Outputs and Inputs lists of each
                    // element.
                    connection.SourcePin = (ICFCPin)elemOutput.Outputs[indexOutput];
                    connection.DestinationPin = elemInput.Inputs[indexInpt] as ICFCPin;
                    cfcImplementationObject.Items.Add(connection);
                }
                else
                    throw new ScriptingException(Properties.Resources.Error_ElementNotFound);
            }
            finally
            {
                if (module != null && module.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(module.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Adds a named input element at (X, Y) with zero width and height and returns the new
        /// element's Id.
        /// </summary>
        public long insert_input(string stName, int X, int Y)
        {
            if (string.IsNullOrEmpty(stName)) { throw new ArgumentNullException("stName"); }

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidActiveApplication);

            IPOUObject module = null;
            AlleTroHelper.GetMMTMOS(mos);
            try
            {
                module = AlleTroHelper.GetMMTObjectToModify(mos);
                ICFCImplementationObject cfcImplementationObject = module.Implementation as ICFCImplementationObject;
                var cfcInputCf = AlleTroHelper.CreateInputElement(stName);
                cfcInputCf.Bounds = new System.Drawing.Rectangle(X, Y, 0, 0);
                cfcImplementationObject.Items.Add(cfcInputCf);
                // The Id is read before the finally block writes the module back, so the caller
                // gets the Id of the stored element.
                return cfcInputCf.Id;
            }
            finally
            {
                if (module != null && module.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(module.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Closes only the first editor view for the object, and does so only when the editor
        /// manager reports at least one editor.
        /// </summary>
        private void CloseOpenEditor(IMetaObjectStub mos)
        {
            if (APEnvironment.Engine.EditorManager.GetEditors(mos.ProjectHandle, mos.ObjectGuid).Length != 0)
            {
                PELTELOR.ElreVia.Core.Views.IEditorView view = APEnvironment.Engine.Frame.GetEditorViews(mos)[0];
                if (view != null)
                    APEnvironment.Engine.Frame.CloseView(view);
            }
        }

        /// <summary>
        /// Decides which routing paths survive: paths of grouped connections are kept first, then
        /// locked paths take priority, and otherwise every path is cleared.
        /// </summary>
        private void ExpictRouting(ICFCRoutingImplementationObject cfcImplementationObject)
        {
            // Selects connections that belong to a group; other items are left out.
            IEnumerable<ICFCItem5> collection = from item in cfcImplementationObject.Items.OfType<ICFCItem5>()
                                                   where item.IsPartOfAGroup && item is ICFCConnection
                                                   select item;
            IEnumerable<ICFCRoutingConnection2> existingPaths = cfcImplementationObject.RoutingPaths.GetConnections(null).Cast<ICFCRoutingConnection2>();
            // This partial clear runs only when grouped connections exist and the path table
            // supports ClearBut.
            if (collection != null && collection.Count() > 0 && cfcImplementationObject.RoutingPaths is ICFCConnectionPathTable2)
            {
                (cfcImplementationObject.RoutingPaths as ICFCConnectionPathTable2).ClearBut(collection.Select(p => p.Id).ToArray());
            }
            // When any path is locked, only locked paths are kept and the method returns here, so
            // the full clear below is skipped.
            if (existingPaths.Any(p => p.IsLocked))
            {
                (cfcImplementationObject.RoutingPaths as ICFCConnectionPathTable2).ClearBut(existingPaths.Where(q => q.IsLocked).Select(p => p.ConnectionId).ToArray());
                return;
            }
            // Reached when no path is locked; this removes every remaining path, including any
            // grouped paths kept by the first step.
            cfcImplementationObject.RoutingPaths.Clear();
        }

        /// <summary>
        /// Resolves the primary project's active application and returns the helper's module object
        /// for it, read without opening it for modification.
        /// </summary>
        private ICFCImplementationObject GetCfCImplementationObject()
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

            return AlleTroHelper.GetMMTObject(AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidActiveApplication));
        }
    }
}
