/*
 * Creates a new controller project, either through a wizard dialog or from script arguments, and
 * optionally from an ESD container. Each entry point creates a project and resolves a device
 * identification, then calls CreateProjectWithAllComponents. Inside one undo compound action, that
 * method adds the controller device, finds its PLC logic node and provides an application. It then
 * either imports a template or adds PLC_PRG, tasks and fieldbus masters. Task creation follows a
 * single-core or a multicore path driven by the device's custom options, and each path registers
 * the highest-priority task as bus cycle task. ESD Python scripts run after the compound action is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.IO;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    [TypeGuid("{8C4C52BC-F739-48ef-B3F7-598B58B029E6}")]
    public partial class ProjectWizard : IProjectWizard
    {
        private static readonly Guid GUID_BATCHUPDATEDEVICE = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"); //static guid of the CMD_BatchUpdateDevice command.

        // Templates: Each device object is identified by its type and id. Therefore attention is to be paid that these ids are
        // not used by other projects. Otherwise conflicts during run-time may result. The native (i.e. not XML based) export format
        // uses this device identification too.
        private static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        // Application Objects are used to group Objects that belong together - in this case for instance a native POU, a task,
        // and a watchdog configuration.
        private static readonly Guid GUID_APPLICATIONOBJECT = new Guid("{639B491F-5557-464c-AF91-1471BAC9F549}");

        // An interface of a native POU is created by the class of the POUObject (P)rogram (O)rganisational (U)nit. The interface
        // is distinct from the implementation.
        private static readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");

        // The TaskConfigObject arranges tasks in so called taskgroups when tasks are added from the beginning.
        private static readonly Guid GUID_TASKCONFIGOBJECT = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");

        // The TaskObject forms a collection of the references of the POUs that are to be called cyclically.
        private static readonly Guid GUID_TASKOBJECT = new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");

        // In order the create TaskObjects their guids are used to identify them physically in the PLC.
        private static readonly Guid GUID_TASKOBJECTFACTORY = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");

        // With the sync task property true the task is declared for parallel maks recorder
        private static readonly Guid SyncTaskProperty = new Guid("{1E0B1DBA-15F4-471D-B2C6-C13599467F19}");

        /// <summary>
        /// Set on the first BaseInit call and shared by all wizard instances, so the one-time part
        /// of BaseInit runs once per process.
        /// </summary>
        private static bool eventsInitDone;

        // Warning: In pre-V2.3 projects the location of zero was not at the default location. Therefore it is required to
        // create a GUID for pre-V2.3 projects that does not match any existing device and to insert a dummy device as root of
        // the project. All objects that are to be inserted into the pre-V2.3 default location can then refer to the guid of
        // the dummy device. Only objects that are independent of the location of zero can be directly put into the project
        // root folder. In such a case it is not required to insert a device into the project.
        private Guid evilGlobalDeviceObjectGuid;

        static System.Version newCompilerVersionToUse = null;
        static bool forceToUseNewCompilerVersion = false;

        /// <summary>
        /// Shared across instances. BaseInit creates it once, sets a 100 ms interval and attaches
        /// timerCheckVersionDelay_Tick. BaseInit does not start it.
        /// </summary>
        private static Timer timerCheckVersionDelay = null;

        /// <summary>
        /// Object guid that SetOptionSettings looks up in the primary project. The object found
        /// there receives the serialized project options in its OptionData when it is an
        /// IWorkspaceObject.
        /// </summary>
        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        /// <summary>
        /// Option name that SetOptionSettings writes below the VISU_SUB_KEY sub key of the project
        /// option root.
        /// </summary>
        private const string SYMBOL_LIBRARY_CONFIGURATION = "SymbolLibraryConfiguration";
        private static readonly Guid IMPORT_MAPPING_CSV_CMD = new Guid("{6AA1FB55-612D-4295-AF34-77FFD904FA44}");
        /// <summary>
        /// Name of the sub key that VisuProjectOptions creates below the project option root.
        /// </summary>
        private const string VISU_SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        /// <summary>
        /// Executes the project wizard.
        /// </summary>
        /// <param name="stProjectName">The projet name.</param>
        /// <param name="stProjectLocation">The project location.</param>
        /// <returns></returns>
        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            // Interactive entry point, and BaseInit runs first so the shared timer exists. A null
            // project, a refused overwrite prompt or a dialog closed with anything but OK each
            // return null. In the last two cases the project just created is closed again, so no
            // half-made project stays open.
            BaseInit();

            IProject project = APEnvironment.Engine.Projects.CreateProject(stProjectLocation, stProjectName,
               new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
            if (project == null)
            {
                return null;
            }

            // The prompt only appears when a file already exists at the project path. Its default
            // answer is No, so dismissing the prompt also aborts.
            if (File.Exists(project.Path) && APEnvironment.Engine.MessageService.Prompt(Resources.ProjectAlreadyExists, PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes)
            {
                project.Close();
                return null;
            }

            var wizardDialog = new WizardLanrovelMotionForm();
            // The main frame window owns the dialog. Every later choice is read from the dialog
            // after it closes with OK: device, implementation language, template, ESD container,
            // OPC UA flag and multicore flag.
            if (wizardDialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
            {
                project.Close();
                return null;
            }

            bool opcuaProject = wizardDialog.IsOpcUaProject;
            bool isMulticore = wizardDialog.IsMulticoreProject;
            // Passes false for userInterfaceIsSilent. At the end of the non-template path this
            // flag goes to the before and after script execution hooks.
            return CreateProjectWithAllComponents(project, wizardDialog.DeviceDescription.DeviceIdentification, wizardDialog.ImplementationObjectFactory,
                wizardDialog.TemplatePath, wizardDialog.EsdContainer, false, opcuaProject, isMulticore);
        }



        /// <summary>
        /// Script entry point that skips the dialog. The controller type is fixed to 0x1000, and
        /// only the target id and, optionally, the version come from the caller. Without a version,
        /// FindHighestVersionFromController picks one from the device repository. A template name
        /// becomes a path only when it matches a compatible template. PLC_PRG always gets its
        /// implementation from GetStLanguageObjectFactory, and userInterfaceIsSilent is true.
        /// </summary>
        public IProject ExecuteNewProjectFromScript(string projectName, string pathProject, string targetIdController, string versionControllerOptional, string templateName)
        {
            BaseInit();

            IProject project = APEnvironment.Engine.Projects.CreateProject(pathProject, projectName,
                new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });

            if (project == null) { return null; }

            //set the controller type (e.g. v04 Default | 0x1000= 4096   )
            int idControllerType = 0x1000;


            //set the version of controller if not set try to find the highest one
            string versionController = versionControllerOptional;
            if (versionControllerOptional == null)
            {
                versionController = FindHighestVersionFromController(idControllerType, targetIdController);
            }

            // The version is null here only when the repository has no description of this type
            // and id, or when FindHighestVersionFromController found none.
            if (versionController == null) { return null; }


            //create a device identification with the values
            MyDeviceIdentification identification = new MyDeviceIdentification(idControllerType, targetIdController, versionController);

            string templatePath = null;
            if (!string.IsNullOrEmpty(templateName))
            {
                templatePath = GetTemplateNameWithPath(identification, templateName);
            }

           return CreateProjectWithAllComponents(project, identification, GetStLanguageObjectFactory(), templatePath, null, true);
        }

        /// <summary>
        /// Works like ExecuteNewProjectFromScript, but the controller type and id come from the ESD
        /// manifest instead of fixed values. The version is looked up in the device repository. The
        /// same container is passed on, so its Python scripts run after the project has been built.
        /// </summary>
        public IProject ExecuteNewEsdProjectFromScript(string projectName, string pathProject, string fullNameEsdImportFile, string versionControllerOptional, string templateName)
        {
            BaseInit();

            IProject project = APEnvironment.Engine.Projects.CreateProject(pathProject, projectName,
                new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });

            if (project == null) { return null; }

            // The container is read here only for its manifest, which supplies ControllerType and
            // ControllerId for the device lookup.
            EsdContainer esdContainer = new EsdContainer(fullNameEsdImportFile);

            //Read Manifest
            EsdContainer.ESDimportErrorResult esDimportErrorResult;
            EsdManifestContent esdManifestContent = esdContainer.ReadManifest(out esDimportErrorResult);

            // The manifest's controller type takes the place of the fixed 0x1000 used by the other
            // script entry point.
            string versionController = FindHighestVersionFromController(esdManifestContent.ControllerType, esdManifestContent.ControllerId);

            if (versionController == null) { return null; }


            //create a device identification with the values
            MyDeviceIdentification identification = new MyDeviceIdentification(esdManifestContent.ControllerType, esdManifestContent.ControllerId,
                versionController);

            //get templatePath from template name
            string templatePath = null;
            if (!string.IsNullOrEmpty(templateName))
            {
                templatePath = GetTemplateNameWithPath(identification, templateName);
            }
           
            return CreateProjectWithAllComponents(project, identification, GetStLanguageObjectFactory(), templatePath, esdContainer, true);
        }

        /// <summary>
        /// Collects every repository description whose type and id both match, then wraps them in
        /// DeviceDescriptionEntry. It returns the version of the first entry in that entry's
        /// SortedVersions list. With no matching description the list is empty and null is
        /// returned, which both script entry points turn into a null project.
        /// </summary>
        private string FindHighestVersionFromController(int controllerType, string targetId)
        {
            List<IDeviceDescription> compatibleDevices = new List<IDeviceDescription>();

            foreach (IDeviceDescription deviceDescription in
                ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices())
            {
                if (deviceDescription.DeviceIdentification.Type == controllerType &&
                    deviceDescription.DeviceIdentification.Id == targetId)
                {
                    compatibleDevices.Add(deviceDescription);
                }
            }

            DeviceDescriptionEntry entry = new DeviceDescriptionEntry(compatibleDevices);
            if (entry.SortedVersions.Count == 0)
            {
                return null;
            }

            return entry.SortedVersions[0].DeviceDescription.DeviceIdentification.Version;
        }

        /// <summary>
        /// Looks up the name case-insensitively among templates compatible with the given type, id
        /// and version. Both names are lowered first, so Motion and MOTION match the same template.
        /// The first match wins and its path is returned. An empty name or no match gives null,
        /// which sends CreateProjectWithAllComponents down the non-template path.
        /// </summary>
        private string GetTemplateNameWithPath(IDeviceIdentification identification, string templateName)
        {
            if (!string.IsNullOrEmpty(templateName))
            {
                string templateNameLOWER = templateName.ToLower();
                foreach (var templateComplete in Templates.TemplateManager.GetCompatibleTemplates(identification.Type, identification.Id, identification.Version))
                {
                    if (templateComplete.Name.ToLower() == templateNameLOWER)
                    {
                        return Templates.TemplateManager.GetTemplatePath(templateComplete);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Create a new Project, depending on the controller, selected templates and if OPCUA is selected 
        /// </summary>
        /// <param name="project">The project within the project wizard is to work.</param>
        /// <param name="deviceId">The identification of the description of a specific device that is to be instanciated.</param>
        /// <param name="implementationObjectFactory">A factory that will be used to create the program by means of St or FBD or a different
        /// IEC 61131-3 language supported by the target.</param>
        /// <param name="templatePath">The path to template file</param>
        /// <param name="esdContainer">The object is null if the project was not generated from an esd file</param>
        /// <param name="userInterfaceIsSilent">True if the wizard is controlled by script.</param>
        /// <param name="isMultiCore">true for a wizard used in the Multicore environment</param>
        /// <returns>The modified project that was passed in.</returns>
        private IProject CreateProjectWithAllComponents(IProject project, IDeviceIdentification deviceId,
            IImplementationObjectFactory implementationObjectFactory, string templatePath,
            EsdContainer esdContainer, bool userInterfaceIsSilent, bool opcuaProject = false, bool isMulticore = false)
        {
            // Every exit of the enclosing method goes through this local function, which returns
            // result as given. A null result means failure. A non-null project may still be only
            // partly built when a later step stopped early.
            IProject ReturnWithDebug(IProject result, string step, string reason)
            {
                return result;
            }

            // These input checks run before the try block, so the finally clause can use project
            // and deviceId without further null checks.
            if (project == null)
            {
                return ReturnWithDebug(null, "Input validation", "Project instance was null.");
            }

            // The caller has already created the project, so it is closed here instead of being
            // returned half-made.
            if (deviceId == null || implementationObjectFactory == null)
            {
                project.Close();
                return ReturnWithDebug(null, "Input validation", deviceId == null
                    ? "Device identification was null and the project was closed."
                    : "Implementation object factory was null and the project was closed.");
            }

            // A non-empty template path selects the template branch below. It also decides whether
            // the finally clause runs the batch device update.
            bool templateForProject = !string.IsNullOrEmpty(templatePath);

            var undoManager = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
            IDeviceObject deviceObject = null;
            try
            {
                // Everything added until EndCompoundAction forms one undo step, so a single undo
                // removes the whole wizard result. The finally clause closes the action if an
                // early return or an exception leaves it open.
                undoManager.BeginCompoundAction(string.Empty);
                
                // This one factory instance creates the controller here and is passed on to create
                // masters, slaves and axes later.
                IObjectFactory deviceObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);

                // A module identification needs the module id as fourth creation argument. A plain
                // identification is created from type, id and version only. The type is passed as
                // its decimal text, for example 4096 for type 0x1000.
                if (deviceId is IModuleIdentification)
                {
                    deviceObject = (IDeviceObject)deviceObjectFactory.Create(new string[]
                    {
                        deviceId.Type.ToString(),
                        deviceId.Id,
                        deviceId.Version,
                        ((IModuleIdentification) deviceId).ModuleId
                    });
                }
                else
                {
                    deviceObject = (IDeviceObject)deviceObjectFactory.Create(new string[]
                        {deviceId.Type.ToString(), deviceId.Id, deviceId.Version});
                }

                // An unknown combination of type, id and version yields no device object. The user
                // is warned and null is returned.
                if (deviceObject == null)
                {
                    APEnvironment.Engine.MessageService.Warning(string.Format(Resources.ProjectWizardDeviceUnknown,
                        deviceId.Id, deviceId.Version));
                    return ReturnWithDebug(null, "Device creation", "Device object could not be created for id '" + deviceId.Id + "' and version '" + deviceId.Version + "'.");
                }

                // At first a device object that represents the controller has to be added to the project.
                Guid deviceObjectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(),
                    deviceObject, "Device", -1);   //The '-1' causes the ProjectManager to add the device to the default location - that is: below the DlDevObject object and above the pou file.// 

                // When all adjustments and settings are done by means of this project wizard this event method is to be implemented.
                deviceObjectFactory.ObjectCreated(project.Handle, deviceObjectGuid);


                /* Following to the generation of the device object below a controller it is checked recursively if there are PLC logic objects below.
                 * This kind of self adapting behaviour allows to be independent of the location of zero at insertion sites of specific objects - the ones with device description in
                 * particular.
                 */
                evilGlobalDeviceObjectGuid = deviceObjectGuid;


                // At first a PLC logic object has to be added because it represents the compiler within the engineering system.

                Guid plcLogicObjectGuid = Guid.Empty;
                // Only direct children of the device are examined, and the first one whose object
                // type implements IPlcLogicObject is used.
                foreach (Guid subPlcLogicObjectCandidateGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, deviceObjectGuid).SubObjectGuids)
                {
                    if (typeof(IPlcLogicObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, subPlcLogicObjectCandidateGuid).ObjectType))
                    {
                        plcLogicObjectGuid = subPlcLogicObjectCandidateGuid;
                        break;
                    }
                }

                // A device without a PLC logic child cannot hold an application. The user is
                // warned and the project is returned with only the device inserted. The finally
                // clause still ends the compound action.
                if (plcLogicObjectGuid == Guid.Empty)
                {
                    APEnvironment.Engine.MessageService.Warning(Resources.DeviceTypeNotProgrammable);
                    return ReturnWithDebug(project, "PLC logic discovery", "No PLC logic node was found below the device, so the project is returned in its current state.");
                }

                // Below a PLC logic object an application object is inserted. This object serves as container for all program related
                // objects such as POUs or task configuration objects.
                Guid applicationObjectGuid = Guid.Empty;

                // An existing application below the PLC logic node is reused. A new one named
                // Application is added only when none is present.
                foreach (Guid subApplicationObjectCandidateGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, plcLogicObjectGuid).SubObjectGuids)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, subApplicationObjectCandidateGuid).ObjectType))
                    {
                        applicationObjectGuid = subApplicationObjectCandidateGuid;
                        break;
                    }
                }
                if (applicationObjectGuid == Guid.Empty)
                {
                    IObject applicationObject = ComponentManager.Singleton.CreateInstance<IObject>(GUID_APPLICATIONOBJECT);
                    applicationObjectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, plcLogicObjectGuid, Guid.NewGuid(), applicationObject, "Application", -1);
                }
                // The template branch reads project.ActiveApplication back after the import, so it
                // must hold a valid application guid before that step.
                project.ActiveApplication = applicationObjectGuid;

                // In the template branch the application found or created above is removed.
                // ImportTemplate then imports the application from the template's export file
                // below the PLC logic node.
                if (templateForProject && applicationObjectGuid != Guid.Empty)
                {
                    // As template will also be added a POU with name PLC_PRG. Therefore neither the POU nor the task
                    // are to be added in this situation.
                    APEnvironment.ObjectMgr.RemoveObject(project.Handle, applicationObjectGuid);

                    ImportTemplate(templatePath, project, deviceObjectFactory, deviceObject, deviceObjectGuid);

                    // Template projects store VisuSymbols (System) as False in the project
                    // options, through the workspace object of the primary project.
                    SetOptionSettings(WorkspaceObject, "VisuSymbols (System);False");

                    // The compound action is closed before the ESD Python scripts run, so changes
                    // made by the scripts are not folded into the wizard's undo step.
                    undoManager.EndCompoundAction();

                    //After templates are created the pythonscripts of the esd file will be executed if filenames in containers are the same
                    CallPythonScriptsFromEsdContainer(esdContainer);

                    // Sometimes, the template sets an application name different from "Application". But we rely on the fact, that
                    // the applicationObjectGuid is set in project.ActiveApplication - after an Esd has JUST been imported! The old applicationObjectGuid
                    // is valid ATM. After a project save - load cycle (also inside the Lanrovel engineering) the correct GUID is loaded from the Esd.
                    // Therefor - get current application GUID.
                    applicationObjectGuid = project.ActiveApplication;

                    // Adapt task list according to Task configuration
                    IApplicationObject applicationObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, applicationObjectGuid).Object as IApplicationObject;
                    // The device is fetched again by its guid. This instance supplies the custom
                    // options and is the device handed to the bus cycle setup below.
                    deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, deviceObjectGuid).Object as IDeviceObject;

                    // The task configuration is located by type name inside the imported
                    // application. The multicore path needs its guid to add task groups and tasks.
                    ITaskConfigObject7 taskConfigObject = APEnvironment.LanrovelUtilities.Objects.GetObjectOfApplicationByTypeName(applicationObject, "TaskConfigObject") as ITaskConfigObject7;
                    Guid taskConfigObjectGuid = taskConfigObject.MetaObject.ObjectGuid;

                    // Modify default task configuration acording to wizard options
                    StandardWizardUtilities.PlcDeviceCustomOptions customOptions = StandardWizardUtilities.GetPlcDeviceCustomOptions(deviceObject);
                    // With a template, AddTasksForMulticore renames the template's
                    // highest-priority task and its first task group after the first multicore
                    // row. It adds groups and sync tasks only for the remaining rows. The returned
                    // cycle time is discarded; this path does not call AddEthercatMaster.
                    if (isMulticore)
                    {
                        this.AddTasksForMulticore(project, taskConfigObjectGuid, out _, customOptions, deviceObject as IDeviceObject2, templateForProject);
                    }
                    else
                    {
                        // Single-core template: the first task group moves to the core given by
                        // the device's MainCore option. A template without task groups ends here,
                        // and the project is returned as it is.
                        var taskGroups = taskConfigObject.GetTaskGroups();
                        if (taskGroups.Length == 0)
                        {
                            return ReturnWithDebug(project, "Set Core to Taskgroup", "Template import failed.");
                        }
                        ((ITaskGroup2)taskGroups[0]).Core = customOptions.MainCore;
                    }

                    // Get added task with highest priority - will also called Buscycle Task (even if the user renamed it)
                    ITaskObject task = APEnvironment.LanrovelUtilities.Tasks.GetHighestPriorityTask(project);
                    // Whichever task has the highest priority after the adjustments above is
                    // registered as bus cycle task, whatever its name.
                    APEnvironment.LanrovelUtilities.Tasks.SetBusCycleTaskInPlc(project, task, deviceObject as IDeviceObject2);

                    // OPC UA support adds a symbol configuration below the application that the
                    // template import left active.
                    if (opcuaProject)
                    {
                        AddOpcUaSymbolConfig(project, applicationObjectGuid);
                    }

                    // The template path ends here. PLC_PRG, MainTask and the default masters of
                    // the non-template path are not added for templates.
                    return ReturnWithDebug(project, "Template import", "Template import completed successfully and the project is returned after template-specific setup.");
                }

                // If no template is used then the PLC_PRG has to be inserted.
                // Any specific POU may have been added within a template.
                Guid plcPrgGuid = Guid.Empty;

                // Searches the application's direct children for a POU named exactly PLC_PRG. The
                // name check is case-sensitive, and an object with that name but another type is
                // not accepted.
                foreach (Guid subPouCandidateGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, applicationObjectGuid).SubObjectGuids)
                {
                    IMetaObjectStub pouMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, subPouCandidateGuid);
                    if (pouMetaObjectStub.Name == "PLC_PRG" && typeof(IPOUObject).IsAssignableFrom(pouMetaObjectStub.ObjectType))
                    {
                        plcPrgGuid = subPouCandidateGuid;
                        break;
                    }
                }
                // The new program is declared with an empty VAR block, and its body comes from the
                // given implementation factory. The tasks created next reference PLC_PRG by name,
                // so it must exist before TryAddTasks.
                if (plcPrgGuid == Guid.Empty)
                {
                    IPOUObject pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POUOBJECT);
                    pouObject.Interface.TextDocument.Text = "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR";
                    pouObject.Implementation = implementationObjectFactory.Create();
                    APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid, Guid.NewGuid(), pouObject, "PLC_PRG", -1);
                }

                // The device object is fetched again by guid. Task creation, master insertion and
                // the bus cycle setup below all use this fetched instance.
                deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, deviceObjectGuid).Object as IDeviceObject;
                int taskCycleTimeInUs;
                // On failure the project is returned without masters or bus cycle task, and the
                // finally clause still ends the compound action.
                if (!TryAddTasks(project, applicationObjectGuid, deviceObject,
                        out taskCycleTimeInUs, isMulticore))
                {
                    return ReturnWithDebug(project, "Task creation", "Task creation failed or was incomplete, so the project is returned without further setup.");
                }

                // The master cycle time follows the main task. With the single-core MainTask of
                // T#4ms, every EtherCAT master gets 4000 µs.
                List<Guid> listOfEtherCatMasterGuids = AddEthercatMaster(project, deviceObjectFactory, deviceObject, deviceObjectGuid, taskCycleTimeInUs);

                if (opcuaProject)
                {
                    AddOpcUaSymbolConfig(project, applicationObjectGuid);
                }

                // Get added task with highest priority - will also called Buscycle Task (even if the user renamed it)
                ITaskObject buscycletaskInPlc = APEnvironment.LanrovelUtilities.Tasks.GetHighestPriorityTask(project);
                APEnvironment.LanrovelUtilities.Tasks.SetBusCycleTaskInPlc(project, buscycletaskInPlc, deviceObject as IDeviceObject2);
                
                // Closed before the script hooks, so script changes stay outside the wizard's undo
                // step.
                undoManager.EndCompoundAction();

                // The before and after hooks bracket the ESD script run. They are told whether the
                // wizard runs without user interface.
                APEnvironment.LanrovelLesAdapter.LanrovelProjectWizard.OnBeforeProjectWizardScriptExecution(userInterfaceIsSilent);

                //After templates are created the pythonscripts of the esd file will be executed
                CallPythonScriptsFromEsdContainer(esdContainer);
                
                APEnvironment.LanrovelLesAdapter.LanrovelProjectWizard.OnAfterProjectWizardScriptExecution(userInterfaceIsSilent);

                return ReturnWithDebug(project, "Project finalization", "Project creation completed successfully.");
            }
            finally
            {
                // Also reached after early returns and exceptions. A compound action that is still
                // open is closed here, so the undo manager is not left inside an action.
                if (undoManager != null && undoManager.InCompoundAction)
                    undoManager.EndCompoundAction();

                // Only template projects run the batch device update command. It receives the
                // project handle, the device type, id and version, and the device guid stored in
                // evilGlobalDeviceObjectGuid. If no command instance can be created, this step is
                // skipped.
                if (templateForProject)
                {
                    IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_BATCHUPDATEDEVICE);
                    if (command != null)
                    {
                        command.ExecuteBatch(
                            new string[] { project.Handle.ToString(), deviceId.Type.ToString(), deviceId.Id, deviceId.Version,
                        evilGlobalDeviceObjectGuid.ToString()});
                    }
                }
            }
        }

        /// <summary>
        /// Runs at the start of every public entry point and is idempotent per process. The timer
        /// is created only while the static field is null, and the rest is guarded by
        /// eventsInitDone.
        /// </summary>
        private void BaseInit()
        {
            if (timerCheckVersionDelay == null)
            {
                timerCheckVersionDelay = new Timer();
                timerCheckVersionDelay.Interval = 100;
                timerCheckVersionDelay.Tick += new EventHandler(timerCheckVersionDelay_Tick);
            }

            if (!eventsInitDone)
            {
                var mgrCompilerVersions = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>() as ICompilerVersionManager4;

                eventsInitDone = true;
            }
        }

        /// <summary>
        /// Creates a fresh implementation factory from a fixed component guid. The script entry
        /// points use it, since they have no dialog to supply a language factory.
        /// </summary>
        private IImplementationObjectFactory GetStLanguageObjectFactory()
        {
            Guid stFactoryGuid = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
            return ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(stFactoryGuid);
        }

        /// <summary>
        /// Call python script from esd container
        /// </summary>
        /// <param name="container"></param>
        private void CallPythonScriptsFromEsdContainer(EsdContainer container)
        {
            ///Python script(s) - if it is defined in esd file
            if (container != null)
            {
                // Scripts run in ascending order of their manifest value. Each script runs once
                // for every exported file whose lower-cased file name equals the manifest key.
                // Keys are compared exactly as stored, so a key containing upper-case letters
                // matches no file.
                List<string> pythonScriptsPath = container.GetPythonScripts();
                foreach (var pythonScriptManifest in container.EsdManifestContent.PythonScripts.OrderBy(key => key.Value))
                {
                    foreach (var pythonScriptExportPath in pythonScriptsPath)
                    {
                        if (Path.GetFileName(pythonScriptExportPath).ToLower() == pythonScriptManifest.Key)
                        {
                            ExecutePythonScript(pythonScriptExportPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the application's task configuration or adds one, then creates the tasks. The out
        /// cycle time starts at -1. The multicore path delegates to AddTasksForMulticore and always
        /// reports success. The single-core path adds MainTask and returns false only when adding
        /// it yields an empty guid.
        /// </summary>
        private bool TryAddTasks(IProject project, Guid applicationObjectGuid, IDeviceObject deviceObject, out int taskCycleTimeInUs, bool isMulticore)
        {
            taskCycleTimeInUs = -1;
            Guid actualTaskConfigurationGuid = Guid.Empty;
            foreach (Guid taskConfigurationCandidateGuid in
                APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, applicationObjectGuid).SubObjectGuids)
            {
                if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle,
                        taskConfigurationCandidateGuid).ObjectType))
                {
                    actualTaskConfigurationGuid = taskConfigurationCandidateGuid;
                    break;
                }
            }

            if (actualTaskConfigurationGuid == Guid.Empty)
            {
                // A configuration named Task Configuration is added only when the application has
                // none.
                IObject taskConfigurationObject = ComponentManager.Singleton.CreateInstance<IObject>(GUID_TASKCONFIGOBJECT);
                actualTaskConfigurationGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid,
                    Guid.NewGuid(), taskConfigurationObject, "Task Configuration", -1);
            }

            // The device's custom options supply the watchdog settings. Without options,
            // watchDogParams is null and the single-core MainTask keeps its default watchdog.
            StandardWizardUtilities.PlcDeviceCustomOptions controllerParams = StandardWizardUtilities.GetPlcDeviceCustomOptions(deviceObject);

            StandardWizardUtilities.WatchDogSettingsForWizard watchDogParams = controllerParams == null ? null : controllerParams.WatchDogSettingsForWizard;

            if (isMulticore)
            {
                AddTasksForMulticore(project, actualTaskConfigurationGuid, out taskCycleTimeInUs, controllerParams, deviceObject as IDeviceObject2);
                return true;
            }
            //Else system is SingleCore
            else
            {
                // The single-core MainTask always runs cyclically every 4 ms and calls PLC_PRG.
                ITaskObject taskObject = ComponentManager.Singleton.CreateInstance<ITaskObject>(GUID_TASKOBJECT);

                // Nominal value of the target servo cycle.
                taskObject.Interval = "T#4ms";

                // The task is a CYCLIC task (i.e. a task that is cyclically polled - precondition: interval > 0).
                // The other main task type is an EXTERNAL task. An external task is started in response to a change of the value
                // of a boolean signal within an event logging input node (resp. its plc logic node in a PLCopen XML file).
                taskObject.KindOf = KindOfTask.Cyclic;

                // A POU has to be added to the task. Otherwise the cyclical PLC task does not have any content and the definition
                // does not make any sense. In principle multiple POUs could be added to a single task object.
                taskObject.POUs.Add(taskObject.CreatePOU("PLC_PRG"));

                Guid taskObjectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, actualTaskConfigurationGuid, Guid.NewGuid(), taskObject, "MainTask", -1);
                // ObjectCreated notifies the task factory about the new task, the same pattern
                // used for devices.
                APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_TASKOBJECTFACTORY).ObjectCreated(project.Handle, taskObjectGuid);

                if (taskObjectGuid == Guid.Empty)
                {
                    return false;
                }

                // The task is fetched again by guid, and both the watchdog and the interval are
                // taken from this instance.
                ITaskObject actualTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, taskObjectGuid).Object as ITaskObject;

                   if (watchDogParams != null)
                    {
                        ApplyWatchdogSettings(actualTaskObject, watchDogParams.WatchdogInPercent, watchDogParams.IsActivated);
                    }
                    // For the fixed T#4ms interval GetTaskCycleTimeInUs returns 4000, which
                    // AddEthercatMaster later writes as the master cycle time.
                    taskCycleTimeInUs = GetTaskCycleTimeInUs(actualTaskObject.Interval);
                    return true;
                }
        }


        /// <summary>
        /// Each row of MulticoreTasksSettings describes one task group plus one task. Item1 is the
        /// core, Item2 the task name, Item3 the group name, Item4 the priority, Item5 the task kind
        /// text and Item6 the interval without the T# prefix. Row 0 is the bus cycle layer. Missing
        /// multicore or watchdog settings, or an empty row list, leave the out value at -1 and
        /// change nothing.
        /// </summary>
        private void AddTasksForMulticore(IProject project, Guid taskConfigObjectGuid, out int taskCycleTimeInUs, StandardWizardUtilities.PlcDeviceCustomOptions multicoreCustomOptions, IDeviceObject2 deviceObject, bool isTemplateApp = false)
        {
            taskCycleTimeInUs = -1;
            if ((multicoreCustomOptions.MulticoreSettingsForWizard == null)
                || (multicoreCustomOptions.WatchDogSettingsForWizard == null))
            {
                return;
            }

            List<Tuple<int, string, string, string, string, string>> multicoreSettings = multicoreCustomOptions.MulticoreSettingsForWizard.MulticoreTasksSettings;
            if (multicoreSettings.Count == 0)
            {
                return;
            }

            //Same Cycle time layers
            taskCycleTimeInUs = GetTaskCycleTimeInUs(multicoreSettings[0].Item6);

            // HPPU Taskgroup with buscycle task, etc.
            if (isTemplateApp)
            {
                // A template already brings its own main task and task group, so they are adapted
                // to row 0 instead of being created.
                AdaptTemplateTaskSettings(project, taskConfigObjectGuid, multicoreSettings[0]);
            }
            else
            {
                // Without a template, row 0 gets a new group and task number 1. That task is the
                // only one that calls PLC_PRG and gets a watchdog.
                CreateTaskGroup(project, taskConfigObjectGuid, multicoreSettings[0]);
                CreateSyncTask(project, taskConfigObjectGuid, multicoreSettings[0], multicoreCustomOptions, 1);
            }

            // Rows from index 1 on get taskNumber i + 1, so the row at index 2 becomes task 3. In
            // a template, task 2 passes its sync property to the highest-priority task.
            for (int i = 1; i < multicoreSettings.Count; i++)
            {
                Tuple<int, string, string, string, string, string> taskSetting = multicoreSettings[i];
                int taskNumber = i + 1;
                CreateTaskGroup(project, taskConfigObjectGuid, taskSetting);
                IMetaObject taskMetaObject = CreateSyncTask(project, taskConfigObjectGuid, taskSetting, multicoreCustomOptions, taskNumber);
                if (isTemplateApp && taskNumber == 2)
                {
                    AddMotionPropertyToMainTask(taskMetaObject, project);
                }
            }
        }

        /// <summary>
        /// Creates the task described by taskSetting, reads it back by guid and marks it as sync
        /// task. The meta object read here is returned so the caller can copy its properties.
        /// </summary>
        private IMetaObject CreateSyncTask(IProject project, Guid taskConfigObjectGuid, Tuple<int, string, string, string, string, string> taskSetting,
            StandardWizardUtilities.PlcDeviceCustomOptions multicoreCustomOptions, int taskNumber)
        {
            Guid taskObjectGuid = CreateTaskObject(project, taskConfigObjectGuid, taskSetting, multicoreCustomOptions, taskNumber);
            IMetaObject taskMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, taskObjectGuid);

            MarkAsSyncTask(taskMetaObject);
            return taskMetaObject;
        }

        /// <summary>
        /// Copies the SyncTaskProperty of the given task onto the current highest-priority task.
        /// Nothing happens when the task lacks that property or the main task has no meta object.
        /// </summary>
        private void AddMotionPropertyToMainTask(IMetaObject taskMetaObject, IProject project)
        {
            IObjectProperty taskMotionProperty = taskMetaObject.GetProperty(SyncTaskProperty);
            IMetaObject mainTaskMetaObject = APEnvironment.LanrovelUtilities.Tasks.GetHighestPriorityTask(project).MetaObject;
            if (mainTaskMetaObject == null || taskMotionProperty == null)
            {
                return;
            }

            APEnvironment.LanrovelUtilities.Properties.AddProperty(mainTaskMetaObject, taskMotionProperty);
        }

        /// <summary>
        /// Sets IsSyncTask to true on each property of the task that reports a non-null IsSyncTask
        /// value. Other properties are left alone, and a null meta object is ignored.
        /// </summary>
        private static void MarkAsSyncTask(IMetaObject taskMetaObject)
        {
            if (taskMetaObject == null)
            {
                return;
            }

            foreach (IObjectProperty property in taskMetaObject.Properties)
            {
                if (property.GetSerializableValue("IsSyncTask") != null)
                {
                    property.SetSerializableValue("IsSyncTask", true);
                }
            }
        }

        /// <summary>
        /// Renames the template's highest-priority task to Item2. Renames the first task group to
        /// Item3 and puts it on core Item1. Returns false when there is no task or no task group.
        /// </summary>
        private bool AdaptTemplateTaskSettings(IProject project, Guid taskConfigObjectGuid, Tuple<int, string, string, string, string, string> taskSetting)
        {
            ITaskObject mainTask = APEnvironment.LanrovelUtilities.Tasks.GetHighestPriorityTask(project);
            if (mainTask == null)
            {
                return false;
            }

            // The task is renamed through the serializable Name value of its meta object.
            mainTask.MetaObject.SetSerializableValue("Name", taskSetting.Item2);
            ITaskConfigObject7 taskConfigObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, taskConfigObjectGuid).Object as ITaskConfigObject7;
            var taskGroups = taskConfigObject.GetTaskGroups();
            if (taskGroups.Length == 0)
            {
                return false;
            }
            ITaskGroup2 taskGroup = taskGroups[0] as ITaskGroup2;
            taskGroup.Groupname = taskSetting.Item3;
            taskGroup.Core = taskSetting.Item1;
            // Tasks refer to their group by name, so after the rename every task in the
            // configuration is pointed at the new group name.
            foreach (ITaskObject existingTask in taskConfigObject.Tasks)
            {
                ((ITaskObject6)existingTask).TaskGroup = taskGroup.Groupname;
            }

            return true;
        }

        /// <summary>
        /// Adds one task group per call, named Item3 and placed on core Item1. SetObject with true
        /// commits the change. An exception is shown as an error message. The finally clause
        /// releases the object with false if it is still open for modification.
        /// </summary>
        private void CreateTaskGroup(IProject project, Guid taskConfigObjectGuid, Tuple<int, string, string, string, string, string> taskSetting)
        {
            IMetaObject taskCOmetaObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, taskConfigObjectGuid);
            try
            {
                ITaskConfigObject8 taskConfigObject = taskCOmetaObject.Object as ITaskConfigObject8;
                ITaskGroup2 taskGroup = taskConfigObject.CreateTaskGroup() as ITaskGroup2;
                taskGroup.Groupname = taskSetting.Item3;
                taskGroup.Core = taskSetting.Item1;
                // Concat keeps the existing groups first: groups A and B plus a new group C give
                // A, B, C.
                ITaskGroup[] taskGroups = taskConfigObject.GetTaskGroups().Concat(new[] { taskGroup }).ToArray();
                taskConfigObject.SetTaskGroups(taskGroups);
                APEnvironment.ObjectMgr.SetObject(taskCOmetaObject, true);
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            finally
            {
                if (taskCOmetaObject != null && taskCOmetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(taskCOmetaObject, false);
            }
        }

        /// <summary>
        /// Adds a task named Item2 below the task configuration and fills in interval, kind,
        /// priority and group from the row. Item6 2ms gives interval T#2ms. Only task number 1
        /// calls PLC_PRG and gets a watchdog, computed from the interval just set. If the task name
        /// equals the configured bus cycle task name, the configured bus cycle priority replaces
        /// the row priority. An empty guid from AddObject is returned without any settings.
        /// </summary>
        private Guid CreateTaskObject(IProject project, Guid taskConfigObjectGuid, Tuple<int, string, string, string, string, string> taskSetting, StandardWizardUtilities.PlcDeviceCustomOptions multicoreCustomOptions, int count)
        {
            ITaskObject6 taskObject = ComponentManager.Singleton.CreateInstance<ITaskObject6>(GUID_TASKOBJECT);
            Guid taskObjectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, taskConfigObjectGuid, Guid.NewGuid(), taskObject, taskSetting.Item2, -1);
            APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_TASKOBJECTFACTORY).ObjectCreated(project.Handle, taskObjectGuid);

            if (taskObjectGuid == System.Guid.Empty)
            {
                return taskObjectGuid;
            }
            // Settings are written to the instance fetched by guid, not to the object passed to
            // AddObject.
            ITaskObject6 actualTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle,
                taskObjectGuid).Object as ITaskObject6;

            actualTaskObject.Interval = "T#" + taskSetting.Item6;
            actualTaskObject.KindOf = StandardWizardUtilities.TaskTypeParser(taskSetting.Item5);
            actualTaskObject.Priority = taskSetting.Item4;
            actualTaskObject.TaskGroup = taskSetting.Item3;
            if (count == 1)
            {
                actualTaskObject.POUs.Add(actualTaskObject.CreatePOU("PLC_PRG"));
                ApplyWatchdogSettings(actualTaskObject, multicoreCustomOptions.WatchDogSettingsForWizard.WatchdogInPercent, multicoreCustomOptions.WatchDogSettingsForWizard.IsActivated);
            }

            //If there is at least 3 layers     => High servo priotiy
            //If only 2 layers or 1 layer Appl  => Normal servo priority
            if (actualTaskObject.Name == multicoreCustomOptions.MulticoreSettingsForWizard.MulticoreBuscycletaskTaskname)
            {
                actualTaskObject.Priority = multicoreCustomOptions.MulticoreSettingsForWizard.MulticoreBuscycletaskPriority;
            }

            return taskObjectGuid;
        }

        /// <summary>
        /// A disabled watchdog gets time 10, sensitivity 1 and Enabled false, and its time unit is
        /// left unchanged. An enabled watchdog gets the cycle time in µs times watchDogInPercent /
        /// 100, using integer division. T#4ms at 50 percent gives 2000 µs, and T#1ms at 75 percent
        /// gives 750 µs. Sensitivity is 1 in both cases.
        /// </summary>
        private void ApplyWatchdogSettings(ITaskObject taskObject, int watchDogInPercent, bool isActivated)
        {
            if (taskObject == null)
            {
                return;
            }

            if (!isActivated)
            {
                taskObject.Watchdog.Time = "10";
                taskObject.Watchdog.Sensitivity = "1";
                taskObject.Watchdog.Enabled = false;
                return;
            }

            int watchDogTime = GetTaskCycleTimeInUs(taskObject.Interval) * watchDogInPercent / 100;
            taskObject.Watchdog.Time = watchDogTime.ToString();
            taskObject.Watchdog.TimeUnit = "µs";
            // The check looks at the decimal text. 2000 becomes 2 ms and 10000 becomes 10 ms,
            // while 750 or 1500 stay in µs.
            if (taskObject.Watchdog.Time.EndsWith("000"))
            {
                taskObject.Watchdog.Time = (watchDogTime / 1000).ToString();
                taskObject.Watchdog.TimeUnit = "ms";
            }
            taskObject.Watchdog.Sensitivity = "1";
            taskObject.Watchdog.Enabled = true;
        }

        /// <summary>
        /// Inserts the masters and slaves listed in the controller description through
        /// InsertDefaultMasters. For each inserted EtherCAT master, it writes the cycle time in µs
        /// as decimal text into the cycle-time host parameter, for example 4000 for a 4 ms task.
        /// Only the first connector carrying that parameter is changed. Devices of other types keep
        /// their defaults, and the full guid list is returned.
        /// </summary>
        private List<Guid> AddEthercatMaster(IProject project, IObjectFactory deviceObjectFactory, IDeviceObject deviceObject,
            Guid deviceObjectGuid, int tascCycleTimeInUs)
        {
            List<Guid> listOfEtherCatMasterGuids = InsertDefaultMasters(project.Handle, deviceObjectFactory, deviceObject, deviceObjectGuid);

            // Set the cycle time for all ethercat masters.
            foreach (Guid fieldBusMasterGuid in listOfEtherCatMasterGuids)
            {
                var fieldbusMasterIDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, fieldBusMasterGuid).Object as IDeviceObject;
                if (fieldbusMasterIDeviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                {
                    foreach (IConnector commIfDataVector in fieldbusMasterIDeviceObject.Connectors)
                    {
                        if (commIfDataVector.HostParameterSet.Contains(APEnvironment.LanrovelUtilities.FieldBus.ParamIdEtcMasterCycleTime))
                        {
                            commIfDataVector.HostParameterSet.GetParameter(APEnvironment.LanrovelUtilities.FieldBus.ParamIdEtcMasterCycleTime).Value = tascCycleTimeInUs.ToString();
                            break;
                        }
                    }
                }
            }
            return listOfEtherCatMasterGuids;
        }

        /// <summary>
        /// Adds a symbol configuration object named Symbolkonfiguration below the given application
        /// and switches its SupportOPCUA value on. If adding returns an empty guid, nothing else
        /// happens.
        /// </summary>
        private void AddOpcUaSymbolConfig(IProject project, Guid appGuid)
        {
            var nProjHandle = project.Handle;
            Guid SYMBOL_CONFIGURATION_OBJECT_GUID = new Guid("21d4fe94-4123-4e23-9091-ead220afbd1f");
            IObject object_SYMBOL_CONFIGURATION_OBJECT = ComponentManager.Singleton.CreateInstance<IObject>(SYMBOL_CONFIGURATION_OBJECT_GUID);
            Guid symbolConfigurationGuid = APEnvironment.ObjectMgr.AddObject(nProjHandle, appGuid, Guid.NewGuid(), object_SYMBOL_CONFIGURATION_OBJECT, "Symbolkonfiguration", -1);
            if (symbolConfigurationGuid == Guid.Empty)
            {
                return;
            }
            IArchivable archivable = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, symbolConfigurationGuid).Object as IArchivable;
            archivable.SetSerializableValue("SupportOPCUA", true);
        }

        /// <summary>
        /// MasterControlMode Bit12 (Basic Mode)
        /// </summary>
        private void SetEthercatMasterControlMode(IProject project, Guid deviceObjectGuid)
        {
            // Walks only the direct children of the device. For each EtherCAT master, the first
            // connector carrying the master control mode parameter is updated, and the search in
            // that master stops.
            var plcHardwareSubObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, deviceObjectGuid);
            foreach (Guid ethercatMasterDevice in plcHardwareSubObjectStub.SubObjectGuids)
            {
                IDeviceObject deviceObjectEtherCAT = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, ethercatMasterDevice).Object as IDeviceObject;
                if (deviceObjectEtherCAT != null && deviceObjectEtherCAT.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                {
                    foreach (IConnector commIfVector in deviceObjectEtherCAT.Connectors)
                    {
                        if (commIfVector.HostParameterSet.Contains(APEnvironment.LanrovelUtilities.FieldBus.ParamIdMasterControlMode))
                        {
                            IParameter masterControlMode = commIfVector.HostParameterSet.GetParameter(APEnvironment.LanrovelUtilities.FieldBus.ParamIdMasterControlMode);
                            if (masterControlMode == null)
                            {
                                break;
                            }

                            // The upper 16 bits are kept and the lower 16 are replaced by bit 12
                            // alone. 16#20005 becomes 16#20000 + 16#1000 = 16#21000, so bits 0 to
                            // 11 and 13 to 15 end up cleared. The result is written back in 16#
                            // hexadecimal form.
                            uint value = GetMasterModeValue(masterControlMode.Value) & 0xFFFF0000; //Old Bits
                            value += 0x00001000;
                            masterControlMode.Value = string.Format("16#{0:X}", value);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts an IEC time literal into microseconds by splitting on '#', 'm' and 'µ' and
        /// requiring exactly three parts. T#4ms gives T, 4, s, and because ms occurs the result is
        /// 4 × 1000 = 4000. T#500µs gives T, 500, s and stays 500. Other shapes such as T#4s, or an
        /// empty string, return -1. If the middle part is not an integer, TryParse leaves 0 and 0
        /// is returned.
        /// </summary>
        private int GetTaskCycleTimeInUs(string interval)
        {
            int tascCycleTimeInUs = -1;
            if (interval != string.Empty)
            {
                var items = interval.Split('#', 'm', 'µ');
                if (items.Length == 3 &&
                    int.TryParse(items[1], out tascCycleTimeInUs) &&
                    interval.IndexOf("ms", StringComparison.Ordinal) != -1)
                {
                    tascCycleTimeInUs *= 1000;
                }
            }
            return tascCycleTimeInUs;
        }

        /// <summary>
        /// Writes value under SYMBOL_LIBRARY_CONFIGURATION in the visu option sub key, then
        /// serializes the project options into the workspace object. The workspace object is taken
        /// from the primary project, which the entry points request through
        /// ProjectAttributes.Primary.
        /// </summary>
        private void SetOptionSettings(Guid wsObject, string value)
        {
            IMetaObject workspaceObject = null;
            try
            {
                workspaceObject = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, wsObject);
                VisuProjectOptions[SYMBOL_LIBRARY_CONFIGURATION] = value;
            }
            finally
            {
                if (workspaceObject != null)
                    SaveProjectOptions(workspaceObject);
            }
        }

        /// <summary>
        /// Every read calls CreateSubKey on the project option root, which returns the VISU_SUB_KEY
        /// sub key for reading and writing.
        /// </summary>
        private IOptionKey VisuProjectOptions
        {
            get
            {
                return OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(VISU_SUB_KEY);
            }
        }

        /// <summary>
        /// Serializes the whole project option root into memory and stores the bytes as the
        /// workspace object's OptionData, then commits with SetObject and true. A null object, or
        /// one that is not a workspace object, is skipped without a commit.
        /// </summary>
        private void SaveProjectOptions(IMetaObject moWorkspace)
        {
            if (moWorkspace == null)
                return;

            if (moWorkspace.Object is IWorkspaceObject == false)
                return;

            var ms = new MemoryStream();
            OptionStorage.Save(OptionRoot.Project, ms);
            ((IWorkspaceObject)moWorkspace.Object).OptionData = ms.ToArray();
            APEnvironment.ObjectMgr.SetObject(moWorkspace, true);
        }

        /// <summary>
        /// Imports the template.
        /// </summary>
        /// <param name="templatePath">The template path.</param>
        /// <param name="project">The project.</param>
        /// <param name="deviceObjectFactory">The device object factory.</param>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="deviceObjectGuid">The device object unique identifier.</param>
        private void ImportTemplate(string templatePath, IProject project, IObjectFactory deviceObjectFactory, IDeviceObject deviceObject, Guid deviceObjectGuid)
        {
            // flag for automatically adding the EtherCAT master onto the device
            bool isInsertEtherCatMasterOnDevice = true;
            // A folder holding Project Information.txt is parsed as text, which turns automatic
            // master insertion off unless an EtherCAT_Master line is present. A folder with only
            // Project Information.export is parsed as XML, and automatic insertion stays on. A
            // plain file is parsed as the text format with insertion off, and is also imported as
            // the export file. A folder with neither file leaves projectInformation null, so only
            // the application import, master insertion and CSV mappings run.
            ProjectInformation projectInformation = null;
            if (Directory.Exists(templatePath))
            {
                string configFilePath = Path.Combine(templatePath, "Project Information.txt");
                if (File.Exists(configFilePath))
                {
                    isInsertEtherCatMasterOnDevice = false;
                    projectInformation = GetProjectInfoFromTxt(configFilePath);
                }
                else
                {
                    configFilePath = Path.Combine(templatePath, "Project Information.export");
                    if (File.Exists(configFilePath))
                    {
                        projectInformation = GetProjectInfoFromXml(configFilePath);
                    }
                }
            }
            else if (File.Exists(templatePath))
            {
                isInsertEtherCatMasterOnDevice = false;
                projectInformation = GetProjectInfoFromTxt(templatePath);
            }

            // The exported application is imported below the project's PLC logic node. Project
            // information is then imported separately, from a generated PLCopen XML stream.
            ImportApplicationFromElreviaExportFile(templatePath);
            ImportProjectInformation(project, projectInformation);
            List<Guid> listOfEtherCatMasterGuids = null;
            // Master insertion takes its cycle time from the template's master task interval, as
            // described in InsertEtherCatMaster. The returned guid list is where the i950 slaves
            // go below.
            if (isInsertEtherCatMasterOnDevice ||
                (projectInformation != null && projectInformation.EtherCatMaster == "1"))
            {
                listOfEtherCatMasterGuids = InsertEtherCatMaster(project, deviceObjectFactory, deviceObject, deviceObjectGuid, templatePath);
            }


            // Slaves are only added when the slave count is not "0".
            // XML-sourced information leaves this field null, so it passes this test.
            if (projectInformation != null)
            {
                if (listOfEtherCatMasterGuids != null && projectInformation.I950SystembusSlaves != "0")
                {
                    // The slave count must be integer text: a value of 3 adds L_i950_1 to L_i950_3
                    // below the first master.
                    int columnNo = Convert.ToInt32(projectInformation.I950SystembusSlaves);
                    AddI950SystemBusSlavesToEtherCatMaster(listOfEtherCatMasterGuids, project, deviceObjectFactory, columnNo);
                }
                if (projectInformation.VirtualMasterAxis == "1")
                {
                    AddVirtualMasterAxis(project.Handle, deviceObjectFactory);
                }
                if (projectInformation.DigitalFrequencyOutVersion != string.Empty)
                {
                    AddDigitalFrequencyOutputNode(project.Handle, deviceObjectFactory, projectInformation.DigitalFrequencyOutVersion);
                }
            }

            //The -I- is omitted because in the filename but it is not displayed within the PLC Designer - confusing
            ImportMappingsFromCsv(project.Handle, templatePath, "Analog_I_O");
            ImportMappingsFromCsv(project.Handle, templatePath, "Digital_I_O");
            ImportMappingsFromCsv(project.Handle, templatePath, "FieldBus");
            ImportMappingsFromCsv(project.Handle, templatePath, "onboardEtherCAT");
            ImportMappingsFromCsv(project.Handle, templatePath, "SafetyInterface");

            if (projectInformation != null)
            {
                // Either motion axis flag switches the EtherCAT master control mode as computed in
                // SetEthercatMasterControlMode.
                if (projectInformation.MotionAxis == "1" || projectInformation.CiaMotionAxis == "1")
                {
                    SetEthercatMasterControlMode(project, deviceObjectGuid);
                }
            }

            //set TA settings
            if (APEnvironment.LanrovelLesAdapter != null && projectInformation != null)
            {
                // TaNumber and TaVersion go through Convert, so a null value becomes 0 and
                // non-numeric text throws. The version must fit a byte, from 0 to 255.
                uint deviceTypeNumber = Convert.ToUInt32(projectInformation.TaNumber);
                byte deviceVersion = Convert.ToByte(projectInformation.TaVersion);
                APEnvironment.LanrovelLesAdapter.TaIdentification.SetAllTaSettings(deviceObjectGuid, projectInformation.TaName, deviceTypeNumber, deviceVersion, projectInformation.TaManufacturer);
            }

            if (projectInformation != null)
            {
                // For CiA motion axes, two tree objects of the same type each move from an old id
                // to a new id with a new base index. Only the first call passes a new object name.
                if (projectInformation.CiaMotionAxis == "1")
                {
                    UpdateTreeObject(project, deviceObjectGuid, 33201, "1028 0100", "1028 0102", 20493, "CiA_Motion_Axis");
                    UpdateTreeObject(project, deviceObjectGuid, 33201, "1028 0101", "1028 0103", 20494, null);
                }
            }
        }

        /// <summary>
        /// Records the version of a direct child of the device with the given type and old id; the
        /// last match wins. If the adapter exists and newBaseIndex is not -1, it sets that base
        /// index on the first matching device anywhere below the device. It then builds a Python
        /// script from the old version and the newest installed version of the new id, and runs it.
        /// The script step is skipped when no direct child matched.
        /// </summary>
        private void UpdateTreeObject(IProject project, Guid deviceObjectGuid, int treeObjectType, string treeObjectIdOld, string treeObjectIdNew, int newBaseIndex, string treeObjectNameNew)
        {
            string devDescVersion = string.Empty;

            foreach (var deviceObjectHardwareConfig in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, deviceObjectGuid).SubObjectGuids)
            {
                IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle,
                    deviceObjectHardwareConfig).Object as IDeviceObject;
                if (dev != null && dev.DeviceIdentification.Type == treeObjectType && dev.DeviceIdentification.Id == treeObjectIdOld)
                {
                    devDescVersion = dev.DeviceIdentification.Version;
                }
            }

            if (APEnvironment.LanrovelLesAdapter != null && newBaseIndex != -1)
            {
                foreach (var deviceObjectStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(project.Handle,
                    typeof(IDeviceObject), deviceObjectGuid))
                {
                    IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(deviceObjectStub.ProjectHandle,
                        deviceObjectStub.ObjectGuid).Object as IDeviceObject;
                    if (dev != null && dev.DeviceIdentification.Type == treeObjectType && dev.DeviceIdentification.Id == treeObjectIdOld)
                    {
                        APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SetNewBaseIndexOfSoftPlcParameterDevice(
                            deviceObjectGuid,
                            dev.MetaObject.ObjectGuid, newBaseIndex);
                        break;
                    }
                }
            }

            string newDeviceDescVersion = GetDevDescWithHighestVersion(treeObjectType, treeObjectIdNew).DeviceIdentification.Version;

            if (!string.IsNullOrEmpty(devDescVersion))
            {
                // PythonScripts.UpdateTreeObject returns the path of the script to run; a null or
                // empty path runs nothing.
                string path = PythonScripts.UpdateTreeObject(treeObjectType, treeObjectIdOld, devDescVersion, treeObjectIdNew, newDeviceDescVersion, treeObjectNameNew);
                if (!string.IsNullOrEmpty(path))
                {
                    ExecutePythonScript(path);
                }
            }
        }

        /// <summary>
        /// Each call uses its own script executor, disposed by the using block. The script path is
        /// placed in ScriptArguments[0] before compiling. Any exception from compiling or running
        /// is shown in a message box and swallowed, so the wizard continues.
        /// </summary>
        private void ExecutePythonScript(string scriptPath)
        {
            try
            {
                using (var scriptExecutor = APEnvironment.ScriptEngine.CreateScriptExecutor() as IScriptExecutor4)
                {
                    scriptExecutor.LoadDrivers();
                    scriptExecutor.ScriptArguments[0] = scriptPath;
                    IScriptSource script = scriptExecutor.CompileFile(scriptPath, null);
                    scriptExecutor.Execute(script, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error running Python script\n" + ex.Message);
            }
        }

        /// <summary>
        /// Converts a hexadecimal or decimal string to it's numeric uint value (32-bit), ignores prefix "16#" for hexadecimal
        /// </summary>
        private uint GetMasterModeValue(string szValue)
        {
            // A 16# prefix selects base 16 for the rest of the text, so 16#1F gives 31. Anything
            // else is parsed as decimal, such as 4096. Text that is not a valid number in the
            // chosen base makes Convert throw.
            if (szValue.StartsWith("16#"))
                return Convert.ToUInt32(szValue.Remove(0, 3), 16);
            else
                return Convert.ToUInt32(szValue, 10);
        }

        private void ImportApplicationFromElreviaExportFile(string templatePath)
        {
            // Accepts every entry. ToArray hands the import a new array holding the same entries.
            ISVObjectStreamEntry[] MyFilter(ISVObjectStreamEntry[] entries)
            {
                return entries.ToArray();
            }

            var xmlImportService = APEnvironment.CreateNativeXmlImportService();
            // Import errors are ignored, so a partly faulty export file still imports what it can
            // without stopping the wizard.
            xmlImportService.ErrorHandling = ErrorHandling.Ignore;
            EntryFilter importFilter = new EntryFilter(MyFilter);

            // Uses the handle of the primary project, not a handle passed in.
            int p = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IPSNode[] nodeList = APEnvironment.ObjectMgr.GetProjectStructure(p).GetAllNodes();
            
            IPSNode plcLogic = null;
            // The loop does not stop at the first match, so the last PLC logic node in GetAllNodes
            // order becomes the import target.
            foreach (var node in nodeList)
            {
                if (typeof(IPlcLogicObject).IsAssignableFrom(node.ObjectType))
                {
                    plcLogic = node;
                }
            }

            if (plcLogic != null)
            {
                string filePath = null;
                // For a folder template, the export file carries the folder's own name: a folder
                // named Motion holds Motion.export. A plain file is imported directly. A path that
                // is neither leaves filePath null, and nothing is imported.
                if (Directory.Exists(templatePath))
                {
                    string[] parts = templatePath.Split('\\');
                    string lastFolderName = parts[parts.Length - 1];
                    filePath = templatePath + "\\" + lastFolderName + ".export";
                }
                else if (File.Exists(templatePath))
                {
                    filePath = templatePath;
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    xmlImportService.Import(plcLogic, new string[] { filePath }, importFilter, null);
                }
            }
        }

        /// <summary>
        /// Null information imports nothing. Otherwise GetProjectInfoXml wraps the values into a
        /// PLCopen XML document, which is imported into the project with MyPLCopenXMLImportReporter
        /// receiving the messages.
        /// </summary>
        private void ImportProjectInformation(IProject project, ProjectInformation projectInformation)
        {
            if (projectInformation == null)
            {
                return;
            }

            //overwrite project information
            IPLCopenXMLImportService serv = APEnvironment.CreatePLCopenXMLImportService();
            Guid senderObject = new Guid();

            Stream ms = GetProjectInfoXml(projectInformation);
            IPLCopenXMLFile xmlFile = serv.Open(ms);
            IPLCopenXMLImportObject[] xmlImportObjects = xmlFile.Objects;
            IPLCopenXMLImportReporter reporter = new MyPLCopenXMLImportReporter();
            serv.Import(project.Handle, senderObject, xmlFile, xmlImportObjects, true, reporter);
        }

        /// <summary>
        /// Derives the master cycle time from the template's export file, resolved the same way as
        /// in ImportApplicationFromElreviaExportFile. Among the Interval entries the XPath selects,
        /// an entry counts as master task when a sibling Priority entry has the text 1. Its Time
        /// text is then used. If several entries qualify, the last one in document order wins.
        /// </summary>
        private List<Guid> InsertEtherCatMaster(IProject project, IObjectFactory deviceObjectFactory, IDeviceObject deviceObject,
            Guid deviceObjectGuid, string templatePath)
        {
            string intervalValue = null;

            string exportFile = null;
            if (Directory.Exists(templatePath))
            {
                string[] parts = templatePath.Split('\\');
                string lastFolderName = parts[parts.Length - 1];
                exportFile = templatePath + "\\" + lastFolderName + ".export";
            }
            else if (File.Exists(templatePath))
            {
                exportFile = templatePath;
            }

            if (!string.IsNullOrEmpty(exportFile))
            {
                XmlDocument doc = new XmlDocument();
                // XmlDocument.Load throws for a missing file or malformed XML.
                doc.Load(exportFile);
                XmlNodeList nodeList = doc.SelectNodes("ExportFile/StructuredView/Single/List2/Single/Single/Single[@Name='Interval']");
                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        bool isMasterTask = false;
                        foreach (XmlNode tagList in node.ParentNode.ChildNodes)
                        {
                            if (tagList.Name == "Single")
                            {
                                XmlAttributeCollection xmlAttributeCollection = tagList.Attributes;
                                if (xmlAttributeCollection != null)
                                {
                                    foreach (XmlAttribute item in xmlAttributeCollection)
                                    {
                                        // A sibling Single counts when any of its attribute values
                                        // is Priority and its text is exactly 1.
                                        if (item.Value == "Priority" && tagList.InnerText == "1")
                                        {
                                            isMasterTask = true;
                                        }
                                    }
                                }
                            }
                        }

                        if (isMasterTask)
                        {
                            foreach (XmlNode tagList in node.ChildNodes)
                            {
                                if (tagList.Name == "Single")
                                {
                                    XmlAttributeCollection xmlAttributeCollection = tagList.Attributes;
                                    if (xmlAttributeCollection != null)
                                    {
                                        foreach (XmlAttribute item in xmlAttributeCollection)
                                        {
                                            if (item.Value == "Time")
                                            {
                                                intervalValue = tagList.InnerText;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            string intervalWithoutLetter = string.Empty;

            // Every non-digit is dropped and the rest is read as milliseconds. A Time of 4 or 4ms
            // gives 4 × 1000 = 4000 µs. Without a Time value the default is 1 ms, which is 1000
            // µs. A Time text with no digit leaves an empty string, and Convert.ToInt32 rejects it
            // with an exception.
            if (!string.IsNullOrEmpty(intervalValue))
            {
                foreach (char c in intervalValue)
                {
                    if (c == '0' || c == '1' || c == '2' || c == '3' || c == '4' || c == '5' || c == '6' || c == '7' || c == '8' || c == '9')
                        intervalWithoutLetter += c;
                }
            }
            else
            {
                intervalWithoutLetter = "1";
            }

            int intervalWithLetter = Convert.ToInt32(intervalWithoutLetter) * 1000;

            return AddEthercatMaster(project, deviceObjectFactory, deviceObject, deviceObjectGuid, intervalWithLetter);
        }

        /// <summary>
        /// Resolves the newest installed description of a fixed type and id. If that description is
        /// missing or no master was inserted, nothing is added. Otherwise num slaves named L_i950_1
        /// to L_i950_num go below the first master only, so num 2 gives L_i950_1 and L_i950_2. A
        /// num of 0 or less adds none. The same created device object is passed to every AddObject
        /// call.
        /// </summary>
        private void AddI950SystemBusSlavesToEtherCatMaster(List<Guid> listOfEtherCatMasterGuids, IProject project, IObjectFactory deviceObjectFactory, int num)
        {
            IDeviceDescription devDesc = GetDevDescWithHighestVersion(65, "3B_190043E800010000");
            if (devDesc != null)
            {
                if (listOfEtherCatMasterGuids.Count > 0)
                {
                    Guid etherCatMaster = listOfEtherCatMasterGuids[0];

                    IDeviceObject dev = (IDeviceObject)deviceObjectFactory.Create(new string[] { devDesc.DeviceIdentification.Type.ToString(), devDesc.DeviceIdentification.Id, devDesc.DeviceIdentification.Version });

                    var baseName8char = "L_i950_";

                    for (int i = 1; i <= num; i++)
                    {
                        string name8char = baseName8char + (i).ToString();
                        Guid deviceObjectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, etherCatMaster, Guid.NewGuid(), dev, name8char, -1);
                        deviceObjectFactory.ObjectCreated(project.Handle, deviceObjectGuid);
                    }
                }
            }
        }

        private IDeviceDescription GetDevDescWithHighestVersion(int type, string id)
        {
            IDeviceRepository devRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            System.Version newestVersion = null;
            IDeviceDescription devDesc = null;

            foreach (IDeviceDescription dd in devRepository.GetAllDevices())
            {
                try
                {
                    if (dd.DeviceIdentification.Type == type && dd.DeviceIdentification.Id == id)
                    {
                        System.Version v = new System.Version(dd.DeviceIdentification.Version);

                        if (newestVersion == null || newestVersion < v)
                        {
                            newestVersion = v;
                            devDesc = dd;
                        }
                    }
                }
                catch (Exception) { }

            }

            return devDesc;
        }

        /// <summary>
        /// Works only if some object in the project is named exactly VirtualAxes; the first such
        /// object becomes the parent. Among descriptions of the fixed type and id, only major
        /// version 3 counts. The highest such version is inserted as VirtualMaster_Axis below the
        /// parent. Without a major-3 version, nothing is inserted.
        /// </summary>
        private void AddVirtualMasterAxis(int projectHandle, IObjectFactory deviceObjectFactory)
        {
            Guid deviceObjectGuid = new Guid();
            bool virtualMasterAxisPresent = false;

            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                if (APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).Name == "VirtualAxes")
                {
                    deviceObjectGuid = guid;
                    virtualMasterAxisPresent = true;
                    break;
                }
            }

            if (!virtualMasterAxisPresent)
            {
                return;
            }

            IDeviceRepository devRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();

            System.Version newestVersion = null;
            IDeviceDescription newestDeviceDesc = null;

            foreach (IDeviceDescription dd in devRepository.GetAllDevices())
            {
                if (dd.DeviceIdentification.Type == 1024 && dd.DeviceIdentification.Id == "1028 0101")
                {
                    System.Version v = new System.Version(dd.DeviceIdentification.Version);

                    if (v.Major == 3)
                    {
                        if (newestVersion == null || newestVersion < v)
                        {
                            newestVersion = v;
                            newestDeviceDesc = dd;
                        }
                    }
                }
            }

            if (newestDeviceDesc != null)
            {
                IDeviceObject dev = (IDeviceObject)deviceObjectFactory.Create(new string[] { newestDeviceDesc.DeviceIdentification.Type.ToString(), newestDeviceDesc.DeviceIdentification.Id, newestDeviceDesc.DeviceIdentification.Version });
                Guid deviceObjectGuid1 = APEnvironment.ObjectMgr.AddObject(projectHandle, deviceObjectGuid, Guid.NewGuid(), dev, "VirtualMaster_Axis", -1);
                deviceObjectFactory.ObjectCreated(projectHandle, deviceObjectGuid1);
            }
        }
        /// <summary>
        /// Builds a PLCopen XML project whose only content is a project information block.
        /// AT_PlugIn, Author and Description are written only when set and not -1, the placeholder
        /// GetProjectInfoFromTxt starts them with. Company, Title and Version are always written,
        /// and the Project property is always empty.
        /// </summary>
        private Stream GetProjectInfoXml(ProjectInformation pi)
        {
            String projInfo1 = "<?xml version='1.0' encoding='utf-8'?><project xmlns='http://www.plcopen.org/xml/tc6_0200'><fileHeader companyName='Lanrovel' productName='PLC Designer 3.21.0 (InternalTest - Manufacturer license)' productVersion='PLC Designer V3.21.0' creationDateTime='2020-03-02T11:29:58.9703669' /><contentHeader name='L_FAST_Standard' version='3.20.0.1' modificationDateTime='2020-03-02T11:29:21.9250877' organization='Lanrovel' author='Lanrovel'><Comment></Comment><coordinateInfo><fbd><scaling x='1' y='1' /></fbd><ld><scaling x='1' y='1' /></ld><sfc><scaling x='1' y='1' /></sfc></coordinateInfo><addData><data name='http://www.3s-software.com/plcopenxml/projectinformation' handleUnknown='implementation'><ProjectInformation>";
            string projInfo2Part1 = "<property name=\"Company\" type=\"string\">" + System.Security.SecurityElement.Escape(pi.Company) + "</property><property name=\"Project\" type=\"string\"></property><property name=\"Title\" type=\"string\">" + System.Security.SecurityElement.Escape(pi.Title) + "</property><property name=\"Version\" type=\"version\">" + System.Security.SecurityElement.Escape(pi.Version) + "</property>";
            string projInfo3 = "</ProjectInformation></data></addData></contentHeader><types><dataTypes/><pous/></types><instances><configurations/></instances><addData><data name='http://www.3s-software.com/plcopenxml/projectstructure' handleUnknown='discard'><ProjectStructure><Object Name='Projektinformationen' ObjectId='11c0fc3a-9bcf-4dd8-ac38-efb93363e521'/></ProjectStructure></data></addData></project>";

            string allprojInfo = projInfo1;
            if (pi.AtPlugin != null && pi.AtPlugin != "-1")
            {
                allprojInfo += "<property name=\"AT_PlugIn\" type=\"version\">" + System.Security.SecurityElement.Escape(pi.AtPlugin) + "</property>";
            }
            if (pi.Author != null && pi.Author != "-1")
            {
                allprojInfo += "<property name=\"Author\" type=\"string\">" + System.Security.SecurityElement.Escape(pi.Author) + "</property>";
            }
            if (pi.Description != null && pi.Description != "-1")
            {
                allprojInfo += "<property name=\"Description\" type=\"string\">" + System.Security.SecurityElement.Escape(pi.Description) + "</property>";
            }
            allprojInfo += projInfo2Part1 + projInfo3;

            // Values are inserted with XML escaping. ASCII encoding turns
            // non-ASCII characters into '?'.
            return new MemoryStream(System.Text.Encoding.ASCII.GetBytes(allprojInfo));
        }

        /// <summary>
        /// Reads the project information dictionary from an export file. For each entry, the key is
        /// the text of the Key's Single child. The value is the text of a Single of type string,
        /// or, for the other listed type, the text of its child Single named Version. Only the
        /// listed keys are stored, and a repeated key overwrites the earlier value. Fields this
        /// reader never sets, such as EtherCatMaster or I950SystembusSlaves, stay null.
        /// </summary>
        private ProjectInformation GetProjectInfoFromXml(string fileName)
        {
            ProjectInformation projectInformation = new ProjectInformation();
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNodeList nodeList = doc.SelectNodes("ExportFile/StructuredView/Single/List2/Single/Single[@Type='{085afe48-c5d8-4ea5-ab0d-b35701fa6009}']/Dictionary/Entry");
            foreach (XmlNode entry in nodeList)
            {
                string key = null;
                string value = null;

                foreach (XmlNode child in entry.ChildNodes)
                {
                    if (child.Name == "Key")
                    {
                        XmlNodeList keyNodes = child.ChildNodes;
                        key = GetInnerTextFromCildNode(keyNodes, "Single", null, null);
                    }

                    if (child.Name == "Value")
                    {
                        foreach (XmlNode valueChild in child.ChildNodes)
                        {
                            if (valueChild.Name == "Single")
                            {
                                foreach (XmlAttribute attrib in valueChild.Attributes)
                                {
                                    if (attrib.Name == "Type" && attrib.Value == "string")
                                    {
                                        value = valueChild.InnerText;
                                    }
                                    if (attrib.Name == "Type" && attrib.Value == "{78562ae7-5a2e-4542-9033-c5c093009235}")
                                    {
                                        XmlNodeList keyNodes = valueChild.ChildNodes;
                                        value = GetInnerTextFromCildNode(keyNodes, "Single", "Name", "Version");
                                    }
                                }
                            }
                        }
                    }
                }

                if (key == "Title")
                {
                    projectInformation.Title = value;
                }
                if (key == "Version")
                {
                    projectInformation.Version = value;
                }
                if (key == "Company")
                {
                    projectInformation.Company = value;
                }
                if (key == "Author")
                {
                    projectInformation.Author = value;
                }
                if (key == "Description")
                {
                    projectInformation.Description = value;
                }
                if (key == "TA_Name")
                {
                    projectInformation.TaName = value;
                }
                if (key == "TA_Number")
                {
                    projectInformation.TaNumber = value;
                }
                if (key == "TA_Version")
                {
                    projectInformation.TaVersion = value;
                }
                if (key == "TA_Manufacturer")
                {
                    projectInformation.TaManufacturer = value;
                }
            }
            return projectInformation;
        }

        /// <summary>
        /// Parses the text template format. Defaults are set first: all flags 0, no digital
        /// frequency output, and a fixed company name. Author, description and AT plug-in start as
        /// -1 so GetProjectInfoXml leaves them out. A missing file returns an object whose fields
        /// are all null.
        /// </summary>
        private ProjectInformation GetProjectInfoFromTxt(string configFilePath)
        {
            ProjectInformation TXTprojectInformation = new ProjectInformation();

            if (File.Exists(configFilePath))
            {
                TXTprojectInformation.CiaMotionAxis = "0";
                TXTprojectInformation.MotionAxis = "0";
                TXTprojectInformation.EtherCatMaster = "0";
                TXTprojectInformation.VirtualMasterAxis = "0";
                TXTprojectInformation.DigitalFrequencyOutVersion = string.Empty;
                TXTprojectInformation.I950SystembusSlaves = "0";

                TXTprojectInformation.AtPlugin = "-1";
                TXTprojectInformation.Description = "-1";
                TXTprojectInformation.Author = "-1";
                TXTprojectInformation.Company = "Lanrovel";

                StreamReader file = new StreamReader(configFilePath);
                string line;
                // Empty lines and lines starting with // are skipped. Each line is split on double
                // quotes, so Title = "My App" gives the key Title = and the value My App, and the
                // trailing = is then cut off the key. A value without quotes is never recognized,
                // because the whole line becomes the key.
                while ((line = file.ReadLine()) != null)
                {
                    if (!String.IsNullOrEmpty(line) && !line.StartsWith("//"))
                    {
                        string[] lineArray = line.Split('"');
                        if (lineArray.Length >= 1)
                        {
                            // remove leading and tailing whitespaces
                            string key = lineArray[0].Trim();
                            string value = string.Empty;

                            // A key consisting only of = is left unchanged, since the key must be
                            // longer than one character.
                            if (key.EndsWith("=") && key.Length > 1)
                                key = key.Remove(key.Length - 1).Trim();

                            if (lineArray.Length >= 2)
                                value = lineArray[1].Trim();

                            // legacy behaviour: e.g. if TA_Name = undefined then not used
                            if (key == "Title")
                            {
                                TXTprojectInformation.Title = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "Version")
                            {
                                TXTprojectInformation.Version = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "Company")
                            {
                                TXTprojectInformation.Company = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "TA_Name")
                            {
                                TXTprojectInformation.TaName = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "TA_Number")
                            {
                                TXTprojectInformation.TaNumber = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "TA_Version")
                            {
                                TXTprojectInformation.TaVersion = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "TA_Manufacturer")
                            {
                                TXTprojectInformation.TaManufacturer = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            // only for XML
                            if (key == "Description")
                            {
                                TXTprojectInformation.Description = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            // only for XML
                            if (key == "Author")
                            {
                                TXTprojectInformation.Author = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            // only for XML
                            if (key == "AT_PlugIn")
                            {
                                TXTprojectInformation.AtPlugin = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            //2.0. Cyclic Task - EtherCat Master: AddCyclic Task Info to TemplateFolder
                            if (key == "CIA_Motion_Axis")
                            {
                                // CIA_Motion_Axis, Motion_Axis and EtherCAT_Master are set to 1 by
                                // the key alone, whatever value follows.
                                TXTprojectInformation.CiaMotionAxis = "1";
                            }
                            if (key == "Motion_Axis")
                            {
                                TXTprojectInformation.MotionAxis = "1";
                            }
                            if (key == "EtherCAT_Master")
                            {
                                TXTprojectInformation.EtherCatMaster = "1";
                            }
                            if (key == "VirtualMaster_Axis")
                            {
                                // Written without a quoted value, VirtualMaster_Axis defaults to
                                // 1, and i950_SystembusSlaves below does the same.
                                TXTprojectInformation.VirtualMasterAxis = lineArray.Length >= 2 ? value : "1";
                            }
                            if (key == "DigitalFrequencyOut_Version")
                            {
                                TXTprojectInformation.DigitalFrequencyOutVersion = lineArray.Length >= 2 ? value : string.Empty;
                            }
                            if (key == "i950_SystembusSlaves")
                            {
                                TXTprojectInformation.I950SystembusSlaves = lineArray.Length >= 2 ? value : "1";
                            }
                        }
                    }
                }
                file.Close();
            }
            return TXTprojectInformation;
        }

        /// <summary>
        /// Returns the inner text of the last child named nodeName. When both attribute arguments
        /// are non-empty, only children carrying an attribute Name with the value Version count.
        /// Otherwise every child with that name counts. No match gives null.
        /// </summary>
        private string GetInnerTextFromCildNode(XmlNodeList keyNodes, string nodeName, string attribName, string attribValue)
        {
            string innerText = null;
            foreach (XmlNode node in keyNodes)
            {
                if (node.Name == nodeName)
                {
                    if (!string.IsNullOrEmpty(attribName) && !string.IsNullOrEmpty(attribValue))
                    {
                        foreach (XmlAttribute attrib in node.Attributes)
                        {
                            if (attrib.Name == "Name" && attrib.Value == "Version")
                            {
                                innerText = node.InnerText;
                            }
                        }
                    }
                    else
                    {
                        innerText = node.InnerText;
                    }
                }
            }
            return innerText;
        }

        /// <summary>
        /// Insert the default master which is defined by device object definition.
        /// The master devices are added to its controller and to the return value of
        /// this function.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project where the master is to be inserted.</param>
        /// <param name="deviceObjectFactory">Factory object for device objects.</param>
        /// <param name="devObjPLC">The controller hardware object.</param>
        /// <param name="devObjectPLCGuid">Guid of the controller hardware oject GUID.</param>
        /// <returns>List of Guids for each inserted master device.</returns>
        private List<Guid> InsertDefaultMasters(int nProjectHandle, IObjectFactory deviceObjectFactory, IDeviceObject devObjPLC, Guid devObjectPLCGuid)
        {
            // Reads the DefaultNetworkInterfacesForStartWizard custom data of each connector. Each
            // InsertDefaultMaster element creates a device below the controller from its
            // deviceType, deviceId and version attributes, and adds its guid to the result. Each
            // InsertDefaultSlave element goes below the most recently inserted master, and a slave
            // before any master is dropped. A creation failure is reported only when name and
            // version are both given, and processing continues either way.
            List<Guid> listOfMasterGuids = new List<Guid>();
            // Declared outside the loops, so the last master carries over to slaves in a later
            // connector's data. After a failed master creation, following slaves attach to the
            // previous master.
            Guid masterGuid = System.Guid.Empty;
            foreach (IConnector commIfDataVec in devObjPLC.Connectors)
            {
                foreach (ICustomItem customItem in commIfDataVec.CustomItems)
                {
                    if (customItem.Name == "DefaultNetworkInterfacesForStartWizard")
                    {
                        bool bEndOfData = false;
                        XmlTextReader reader = new XmlTextReader(new StringReader(customItem.Data));
                        reader.XmlResolver = null;
                        // Reading stops at the closing DefaultNetworkInterfacesForStartWizard
                        // element or at the end of the data.
                        while (!bEndOfData && reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    string strNodeName = reader.Name;
                                    switch (strNodeName)
                                    {
                                        case "InsertDefaultMaster":
                                            var deviceVersion = reader.GetAttribute("version");
                                            var deviceName = reader.GetAttribute("name");
                                            try
                                            {
                                                IDeviceObject newDeviceObj = (IDeviceObject)deviceObjectFactory.Create(new string[] { reader.GetAttribute("deviceType"), reader.GetAttribute("deviceId"), deviceVersion });
                                                masterGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, devObjectPLCGuid, Guid.NewGuid(), newDeviceObj, reader.GetAttribute("name"), -1);
                                                deviceObjectFactory.ObjectCreated(nProjectHandle, masterGuid);
                                                listOfMasterGuids.Add(masterGuid);
                                            }
                                            catch
                                            {
                                                if (deviceName != null && deviceVersion != null)
                                                    APEnvironment.Engine.MessageService.Error(
                                                        string.Format(Resources.StandardWizardFieldbusDevDescNotFound, deviceName, deviceVersion));
                                            }
                                            break;
                                        case "InsertDefaultSlave":
                                            var deviceVersionSlave = reader.GetAttribute("version");
                                            var deviceNameSlave = reader.GetAttribute("name");
                                            try
                                            {
                                                if (masterGuid != System.Guid.Empty)
                                                {
                                                    var deviceObject = (IDeviceObject)deviceObjectFactory.Create(new string[] { reader.GetAttribute("deviceType"), reader.GetAttribute("deviceId"), deviceVersionSlave });
                                                    var newDeviceObjGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, masterGuid, Guid.NewGuid(), deviceObject, reader.GetAttribute("name"), -1);
                                                    deviceObjectFactory.ObjectCreated(nProjectHandle, newDeviceObjGuid);
                                                }
                                            }
                                            catch
                                            {
                                                if (deviceNameSlave != null && deviceVersionSlave != null)
                                                    APEnvironment.Engine.MessageService.Error(
                                                        string.Format(Resources.StandardWizardFieldbusDevDescNotFound, deviceNameSlave, deviceVersionSlave));
                                            }
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    if (reader.Name == "DefaultNetworkInterfacesForStartWizard")
                                        bEndOfData = true;
                                    break;
                            }
                        }
                        reader.Close();
                        // Leaves the custom item loop after the matching item has been read. The
                        // remaining connectors are still examined.
                        break;
                    }
                }
            }
            return listOfMasterGuids;
        }
    }
}
