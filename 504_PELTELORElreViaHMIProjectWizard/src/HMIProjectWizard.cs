/*
 * Creates a new project and fills it with a device, its application, a task configuration,
 * visualization objects and optional HMI extras, following the choices made in a wizard dialog.
 * Execute is the entry point: it creates the project, asks before overwriting an existing one,
 * shows the dialog and enables the UTF-8 compile option. When a device was chosen, the Add helpers
 * run in a fixed order inside one compound undo action. Each helper returns the guid the next one
 * needs as parent: device, then PLC logic, then application, then task configuration. The chosen
 * device's target settings decide the application name and whether target and web visualizations
 * are inserted, and a final command switches the IDE perspective.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HMIProjectWizard {
	[TypeGuid("{796B030E-45F1-4579-AFAD-D29D75B98CB0}")]
	public partial class HMIProjectWizard : IProjectWizard
	{

		/// <summary>
		/// These guids serve only as lookup keys: one selects the task object factory, and the
		/// others identify the commands that set the HMI or standard perspective and open the HMI
		/// programming view.
		/// </summary>
		static readonly Guid GUID_TASKOBJECTFACTORY = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");
		static readonly Guid GUID_SETHMIPERSPECTIVECOMMAND = new Guid("{89FCA65B-A68E-45E2-B53A-EA24D078D1D2}");
		static readonly Guid GUID_SETSTANDARDPERSPECTIVECOMMAND = new Guid("{76CBCB67-3DDA-4B8B-9854-641D25F19AC4}");
		static readonly Guid GUID_HMIPROGRMMINGVIEW = new Guid("{A37956B2-67C2-44FA-82B9-C062CDDB36DB}");


		/// <summary>
		/// Returns null when project creation fails, when the user declines to overwrite, or when
		/// the dialog is cancelled; in the last two cases the already created project is closed
		/// first. Otherwise the project is returned, including when setup stops early because the
		/// device has no PLC logic.
		/// </summary>
		public IProject Execute(string stProjectName, string stProjectLocation)
		{
			IProject project = APEnvironment.Engine.Projects.CreateProject(stProjectLocation, stProjectName, 
                new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
			if (project == null)
			{
				return null;
			}

            // The prompt appears only when AuthFile.Exists reports a file at the new project's
            // path; No is the default answer, and any result other than Yes abandons the project.
            if(AuthFile.Exists(project.Path)
				&& APEnvironment.MessageService.Prompt(Strings.ProjectAlreadyExists, PromptChoice.YesNo, PromptResult.No, "ProjectAlreadyExists") != PromptResult.Yes)
			{
				project.Close();
				return null;
			}

			// show the Wizard dialog
			HMIWizardDialog dlg = new HMIWizardDialog();
			// The dialog is initialised and then shown modally over the main frame; any result
			// other than OK closes the project and returns null.
			dlg.Initialize();
			if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
			{
				project.Close();
                return null;
			}

            //activate UTF-8 encoding support for all HMIProjectWizard generated projects if it is available for ELREVIA in general
            ActivateCompileOptionUtf8Encoding();

			// the user wants us to create a device and all the other stuff
			if (dlg.DeviceDescription != null)
			{
				// Every object added below is grouped into one compound undo action so the whole
				// setup undoes as a single step. The finally block ends that action even if a step
				// throws or the early return for a non-programmable device is taken.
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
				try
				{
					undoManager.BeginCompoundAction("HMI Project Wizard");

					// add device object
					IDeviceObject addedDeviceObject;
                    // The device is added first because every later object hangs below it;
                    // addedDeviceObject is kept for ConnectToDevice further down.
                    Guid iidDeviceObject = AddDevice(dlg.DeviceDescription, project, out addedDeviceObject);

					// add plc logc object
					Guid guidPlcLogicObject = AddPLCLogicObject(iidDeviceObject, project);
                    // An empty guid means the device has no PLC logic child. The user is warned,
                    // and the project is returned holding just the device, without an application,
                    // tasks, visualization or a perspective change.
                    if(guidPlcLogicObject == Guid.Empty)
                    {
                        APEnvironment.MessageService.Warning(Strings.Wizard_DeviceTypeNotProgrammable, "HMIProjectWizard_DeviceTypeNotProgrammable");
                        return project;
                    }

					// add application object
					Guid guidApplicationObject = AddApplicationNode(project, guidPlcLogicObject
                        , dlg.DeviceDescription.DeviceIdentification);

					// add task configuration
					Guid guidTaskConfigObject = AddTaskConfig(project, guidApplicationObject, dlg.AddProgram);

					// Loads the Standard library as a placeholder into the application just
					// created, using the resolution string Standard, * (System).
					APEnvironment.LibraryLoader.LoadPlaceholderLibrary("Standard", "Standard, * (System)", project.Handle, guidApplicationObject, Guid.Empty, false);

					// add visu and visu manager
					AddVisuAndVisuManager(project, guidApplicationObject, guidTaskConfigObject, dlg.DeviceDescription.DeviceIdentification);

					// add visu task
					AddVisuPRGToTask(project, guidApplicationObject);

					// add datasources
					AddDatasources(project.Handle, guidApplicationObject);

					// check if we want to add a device reference
					ConnectToDevice(dlg, addedDeviceObject, iidDeviceObject, project.Handle);

					// Each optional extra below is added only when its dialog option is checked,
					// and its top-level object is always placed directly under the application.
					if (dlg.AddAlarmConfig)
					{
						AddAlarmConfig(project.Handle, guidApplicationObject);
					}

					if (dlg.AddImagePool)
					{
						AddImagePool(project.Handle, guidApplicationObject);
					}

					if (dlg.AddRecipeManager)
					{
						AddRecipeManager(project.Handle, guidApplicationObject);
					}

					if (dlg.AddTextlist)
					{
						AddTextlist(project.Handle, guidApplicationObject);
					}

					if (dlg.AddUnitConversion)
					{
						AddUnitConversion(project.Handle, guidApplicationObject);
					}

					if (dlg.AddTrendRecordingManager)
					{
						AddTrendRecordingManager(project.Handle, guidApplicationObject);
					}

					// The same AddProgram flag also went to AddTaskConfig and is passed to
					// SetProjectPerspective to request the HMI programming view.
					if (dlg.AddProgram)
					{
						AddHMI_PRG(project, guidApplicationObject);
					}

					// The perspective is switched last, after all objects exist; UseHMIPerspective
					// picks the HMI or standard perspective.
					SetProjectPerspective(dlg.UseHMIPerspective, dlg.AddProgram);
				}
				finally
				{
					undoManager.EndCompoundAction();
				}
			}
			else
			{
				// With no device chosen, the project stays empty and only the HMI perspective is
				// set, without the programming view.
				SetProjectPerspective(true, false);
			}   
			return project;
		}

		/// <summary>
		/// Adds a device with the specified device description
		/// </summary>
		/// <param name="deviceDescription">Device description of the device</param>
		/// <param name="project">engines project</param>
		/// <param name="deviceObject">returns the added device object</param>
		/// <returns>Object guid of the device object</returns>
		Guid AddDevice(IDeviceDescription DeviceDescription, IProject project, out IDeviceObject deviceObject)
		{
			// The factory builds the device from the type, id and version of the description's
			// identification. For a module identification the module id is passed as well, and the
			// object is then added with Guid.Empty as parent under the name Device.
			IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
            IDeviceIdentification id = DeviceDescription.DeviceIdentification;

			deviceObject = null;

            // create the IDeviceObject
            // Note: It is necessary to create a module Identification: some device need this information and checks it 
            if (id is IModuleIdentification)
            {
                deviceObject = (IDeviceObject)factory.Create(id.Type.ToString(), id.Id, id.Version, ((IModuleIdentification)id).ModuleId);
            }
            else
            {
                deviceObject = (IDeviceObject)factory.Create(id.Type.ToString(), id.Id, id.Version);
            }

			// insert the object into the project
			Guid iidDeviceObject = APEnvironment.ObjectMgr.AddObject(project.Handle, System.Guid.Empty, System.Guid.NewGuid(), deviceObject, "Device", -1);

			// call ObjectCreated to allow the device to initialize itself
			factory.ObjectCreated(project.Handle, iidDeviceObject);
			// ObjectCreated has already run on the new device, so the returned guid refers to an
			// object that has been through its factory's initialisation.
			return iidDeviceObject;
		}

		/// <summary>
		/// Creates nothing: it scans the device's direct children and returns the guid of the first
		/// one whose type implements IPlcLogicObject, or Guid.Empty when there is none.
		/// </summary>
		Guid AddPLCLogicObject(Guid deviceObjectGuid, IProject project)
		{
			Guid iidPlcLogicObj = Guid.Empty;            
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, deviceObjectGuid).SubObjectGuids)
			{
				Type pLogicMosType = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid).ObjectType;
				if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(pLogicMosType))
				{
					iidPlcLogicObj = guid;
					break;
				}
			}
			return iidPlcLogicObj;
		}

		/// <summary>
		/// Reuses the first application object found directly under the PLC logic object, renaming
		/// it when its name differs from the target-settings name. A new application is added only
		/// when none exists, and either way the result becomes the project's active application.
		/// </summary>
		Guid AddApplicationNode(IProject project, Guid plcLogicObjectGuid, IDeviceIdentification deviceId)
		{
            string applicationName = GetApplicationNameFromTargetSettings(deviceId);
			Guid iidApplicationObject = Guid.Empty;

            // check if we can reuse an existing application
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, plcLogicObjectGuid).SubObjectGuids)
            {
                IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosApplication.ObjectType))
                {
                    if (mosApplication.Name != applicationName)
                    {
                        try
                        {
                            // A failing rename is swallowed, so the existing application keeps its
                            // old name and is still reused.
                            APEnvironment.ObjectMgr.RenameObject(mosApplication.ProjectHandle, mosApplication.ObjectGuid, applicationName);
                        }
                        catch { }
                    }
                    iidApplicationObject = guid;
                    break;
                }
            }

            // insert the object into the project
            if (iidApplicationObject == System.Guid.Empty)
            {
                IObject applicationObject = APEnvironment.CreateApplicationObject();
                iidApplicationObject = APEnvironment.ObjectMgr.AddObject(project.Handle, plcLogicObjectGuid, System.Guid.NewGuid(), applicationObject, applicationName, -1);
            }
            
            project.ActiveApplication = iidApplicationObject;

			return iidApplicationObject;
		}

		/// <summary>
		/// Adds a program named HMI_PRG to the application unless a POU with exactly that name
		/// already exists there. The declaration text is written through the interface cast to a
		/// text declaration object, and an empty ST implementation is attached before the POU is
		/// added.
		/// </summary>
		void AddHMI_PRG(IProject project, Guid applicationObjectGuid)
		{
			Guid guidRuntimeProg = Guid.Empty;
            foreach (Guid subObjGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, applicationObjectGuid).SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, subObjGuid);
				if (mos.Name == "HMI_PRG" && typeof(POUObject.IPOUObject).IsAssignableFrom(mos.ObjectType))
				{
					guidRuntimeProg = subObjGuid;
					break;
				}
			}

			if (guidRuntimeProg == Guid.Empty)
			{
				POUObject.IPOUObject pouObject = APEnvironment.CreatePOUObject();
				((VarDeclObject.ITextVarDeclObject)pouObject.Interface).TextDocument.Text = "PROGRAM HMI_PRG\r\nVAR\r\nEND_VAR";

				STObject.ISTImplementationObject impl = APEnvironment.CreateSTImplementationObject();
				pouObject.Implementation = impl;

				guidRuntimeProg = APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid, System.Guid.NewGuid(), pouObject, "HMI_PRG", -1);

			}
		}

		/// <summary>
		/// Makes sure the application has a visualization and a visualization manager, adds target
		/// and web visualizations where the target settings ask for them, adds the needed
		/// libraries, and makes sure a visualization task exists in the task configuration.
		/// </summary>
		void AddVisuAndVisuManager(IProject project, Guid applicationObjectGuid, Guid taskConfigObjectGuid, IDeviceIdentification deviceId)
		{
			// check whether we have a Visu object in the project
			if (Utilities.FindFirstChildObjectStub<IVisualObject>(project.Handle, applicationObjectGuid) == null)
			{
				IObject visuObj = APEnvironment.CreateVisualObject();
				APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid, System.Guid.NewGuid(), visuObj, "Visualization", -1);
			}

			// Create visu manager
			IObjectFactory visuMgrFactory = APEnvironment.CreateVisualManagerObjectFactory();
			IVisualManagerObject visuMgrObj = (IVisualManagerObject)visuMgrFactory.Create();
            // StartVisu names the visualization by the literal Visualization, the same name used
            // when one is added just above.
            visuMgrObj.ViewSettings.StartVisu = "Visualization";
			Guid visuMgrGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid, System.Guid.NewGuid(), (IObject)visuMgrObj, Strings.VisualManagerObjectName, -1);

			// When the factory also implements IObjectFactory2, ObjectCreated receives the two
			// strings PreventInsertOfTargetClient and PreventInsertOfWebClient; otherwise the
			// plain ObjectCreated is called. Target and web visualizations are then handled below
			// from the target settings.
			var depIdFactory = visuMgrFactory as IObjectFactory2;
			if (depIdFactory != null)
			{
				depIdFactory.ObjectCreated(project.Handle, visuMgrGuid, new string[] { "PreventInsertOfTargetClient", "PreventInsertOfWebClient" });
			}
			else
			{
				visuMgrFactory.ObjectCreated(project.Handle, visuMgrGuid);
			}

            IMetaObjectStub visuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, visuMgrGuid);
            if (visuMgr != null)
            {
                // check if target visualization should be added
                bool bSupportsTargetVisu = GetSupportsTargetVisuFromTargetSettings(deviceId);
                bool bTargetVisuInsertByDefault = GetTargetVisuInsertByDefault(deviceId);
                // A target visualization is added only when the device supports it, it is marked
                // for insertion by default, and the manager has no such child yet. With a null
                // device id both getters return true, so only the existing-child check remains.
                if (bSupportsTargetVisu && bTargetVisuInsertByDefault 
                    && ContainsChildObject<ITargetVisualizationObject>(visuMgr) == false)
                {
                    // visuMgrFactory is reassigned here, so from this point on it refers to the
                    // child visualization's factory, not the manager's.
                    visuMgrFactory = APEnvironment.CreateTargetVisualizationObjectFactory();
                    ITargetVisualizationObject tViso = (ITargetVisualizationObject)visuMgrFactory.Create();
                    Guid guidTargetVisu = APEnvironment.ObjectMgr.AddObject(project.Handle, visuMgr.ObjectGuid, System.Guid.NewGuid(), tViso, Strings.TargetVisualizationObjectName, -1);
                    visuMgrFactory.ObjectCreated(project.Handle, guidTargetVisu);
                }

                // check if web server should be added
                bool bSupportsWebVisu = GetSupportsWebVisuFromTargetSettings(deviceId);
                bool bWebVisuInsertByDefault = GetWebVisuInsertByDefault(deviceId);
                if (bSupportsWebVisu && bWebVisuInsertByDefault
                    && ContainsChildObject<IWebVisualizationObject>(visuMgr) == false)
                {
                    visuMgrFactory = APEnvironment.CreateWebVisualizationObjectFactory();
                    IWebVisualizationObject wViso = (IWebVisualizationObject)visuMgrFactory.Create();
                    Guid guidWebVisu = APEnvironment.ObjectMgr.AddObject(project.Handle, visuMgr.ObjectGuid, System.Guid.NewGuid(), wViso, Strings.WebVisualizationObjectName, -1);
                    visuMgrFactory.ObjectCreated(project.Handle, guidWebVisu);
                }
            }

			// ensure that the necessary libraries are added
			APEnvironment.VisualizationProfileMgr.AddNecessaryLibraries(applicationObjectGuid);

            // check whether we have a visu-task in the list of tasks
            ITaskObject taskVisu = null;
            Guid guidVisuTask = Guid.Empty;
            // Searches the task configuration's direct children for a task named visu_task,
            // ignoring case; a VISU_TASK is created only when no such task is found.
            foreach (Guid g in APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, taskConfigObjectGuid).SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, g);
                if (typeof(ITaskObject).IsAssignableFrom(mos.ObjectType) == true 
                    && mos.Name.ToLowerInvariant() == "visu_task")
                {
                    guidVisuTask = g;
                    break;
                }
            }

            // if not, add a visu task
            if(guidVisuTask == Guid.Empty)
            {
                // The new task is cyclic, with interval 100 and priority 31 given as strings, and
                // the factory found through GUID_TASKOBJECTFACTORY then initialises it.
                taskVisu = APEnvironment.CreateTaskObject();
                taskVisu.Interval = "100";
                taskVisu.Priority = "31";
                taskVisu.KindOf = TaskConfig.KindOfTask.Cyclic;
                Guid guidTaskVisu = APEnvironment.ObjectMgr.AddObject(project.Handle, taskConfigObjectGuid, System.Guid.NewGuid(), taskVisu, "VISU_TASK", -1);
                APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_TASKOBJECTFACTORY).ObjectCreated(project.Handle, guidTaskVisu);
            }
		}

		/// <summary>
		/// The datasources object is added only when it accepts the application as its parent;
		/// otherwise it is dropped without a message.
		/// </summary>
		void AddDatasources(int iProjectHandle, Guid applicationObjectGuid)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, applicationObjectGuid);
			IObject dspObject = APEnvironment.CreateDataSourcesObject();
			// Check if factory is allowed to be create object
			if (dspObject.AcceptsParentObject(mo.Object))
			{
				APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), dspObject, "Datasources", -1);
			}
		}

		/// <summary>
		/// Adds an alarm configuration holding three predefined classes and a database file alarm
		/// storage. Error gets priority 10 with ConfirmWithoutReset, while Warning (30) and Info
		/// (100) use Confirm.
		/// </summary>
		void AddAlarmConfig(int iProjectHandle, Guid applicationObjectGuid)
		{
			IObject alarmConfigObject = APEnvironment.CreateAlarmConfigurationObject();
			Guid iidAlarmConfigurationObject = APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), alarmConfigObject, "Alarm Configuration", -1);

			// add predefined alarm classes
            AddPredefinedAlarmClass(iProjectHandle, iidAlarmConfigurationObject, "Error", 10, AlarmConfigurationObjects.AcknowledgeMethod.ConfirmWithoutReset);
            AddPredefinedAlarmClass(iProjectHandle, iidAlarmConfigurationObject, "Warning", 30, AlarmConfigurationObjects.AcknowledgeMethod.Confirm);
            AddPredefinedAlarmClass(iProjectHandle, iidAlarmConfigurationObject, "Info", 100, AlarmConfigurationObjects.AcknowledgeMethod.Confirm);

            // add alarm storage object
            AlarmConfigurationObjects.IDatabaseFileAlarmStorageObject ldbFileAlarmStorageObject = APEnvironment.CreateDatabaseFileAlarmStorageObject();
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, iidAlarmConfigurationObject, System.Guid.NewGuid(), ldbFileAlarmStorageObject, "AlarmStorage", -1);
		}

		/// <summary>
		/// Add ImagePool object to the given application object
		/// </summary>
		/// <param name="iProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">GUID of the application object</param>
		void AddImagePool(int iProjectHandle, Guid applicationObjectGuid)
		{
			IObject imagePoolObject = APEnvironment.CreateImagePoolObject();
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), imagePoolObject, "ImagePool", -1);
		}

		/// <summary>
		/// Add RecipeManager object to the given application object
		/// </summary>
		/// <param name="iProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">GUID of the application object</param>
		void AddRecipeManager(int iProjectHandle, Guid applicationObjectGuid)
		{
			// The same factory creates the recipe manager and, once it is added, initialises it
			// through ObjectCreated. The Recipes definition is then placed under the manager
			// rather than under the application.
			IObjectFactory recipeManObjectFactory = APEnvironment.CreateRecipeManObjectFactory();
			RecipeManObject.IRecipeManObject3 recipeManObject = (RecipeManObject.IRecipeManObject3)recipeManObjectFactory.Create();
			Guid recipeManObjGuid = APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), recipeManObject, "RecipeManager", -1);
			recipeManObjectFactory.ObjectCreated(iProjectHandle, recipeManObjGuid);

			IObject recipeDefObject = APEnvironment.CreateRecipeDefinitionObject();
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, recipeManObjGuid, System.Guid.NewGuid(), recipeDefObject, "Recipes", -1);
		}

		/// <summary>
		/// Add TextList object to the given application object
		/// </summary>
		/// <param name="iProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">GUID of the application object</param>
		void AddTextlist(int iProjectHandle, Guid applicationObjectGuid)
		{
			IObject textListObject = APEnvironment.CreateTextListObject();
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), textListObject, "TextList", -1);
		}

		/// <summary>
		/// Add UnitConversion object to the given application object
		/// </summary>
		/// <param name="iProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">GUID of the application object</param>
		void AddUnitConversion(int iProjectHandle, Guid applicationObjectGuid)
		{
			// Like the recipe manager, this object is created and initialised by one factory; the
			// cast throws InvalidCastException if the factory returns a type that does not
			// implement IUnitConversionObject2.
			IObjectFactory unitConvObjectFactory = APEnvironment.CreateUnitConversionObjectFactory();
			UnitConversionObject.IUnitConversionObject2 unitConvObject = (UnitConversionObject.IUnitConversionObject2)unitConvObjectFactory.Create();
			Guid unitConvObjectGuid = APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), unitConvObject, "UnitConversion", -1);
			unitConvObjectFactory.ObjectCreated(iProjectHandle, unitConvObjectGuid);
		}

		/// <summary>
		/// Add TrendRecordingMgr object to the given application object
		/// </summary>
		/// <param name="iProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">GUID of the application object</param>
		void AddTrendRecordingManager(int iProjectHandle, Guid applicationObjectGuid)
		{
			IObject trendMgrObject = APEnvironment.CreateTrendRecordingMgrObject();
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, applicationObjectGuid, System.Guid.NewGuid(), trendMgrObject, "Trend Recording Manager", -1);
		}

		/// <summary>
		/// Runs the HMI or the standard perspective command, then runs the HMI programming view
		/// command, but only when the HMI perspective is chosen and bAddProgrammingView is set.
		/// Each command goes through ICommandManager2.ExecuteStandardCommand when that interface is
		/// available. Otherwise the command is looked up and run in batch mode, and a missing
		/// command or null arguments are skipped silently.
		/// </summary>
		void SetProjectPerspective(bool bHMIPerspective, bool bAddProgrammingView)
		{
			Guid commandGuid;
			if (bHMIPerspective)
				commandGuid = GUID_SETHMIPERSPECTIVECOMMAND;
			else
				commandGuid = GUID_SETSTANDARDPERSPECTIVECOMMAND;

			if (APEnvironment.Engine.CommandManager is ICommandManager2)
			{
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(commandGuid, false);
			}
			else
			{
				IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(commandGuid) as IStandardCommand;
				if (command != null)
				{
					string[] arguments = command.CreateBatchArguments();
					if (arguments != null)
					{
						command.ExecuteBatch(arguments);
					}
				}
			}

            if (bHMIPerspective)
            {
				if (bAddProgrammingView)
				{
					if (APEnvironment.Engine.CommandManager is ICommandManager2)
					{
						((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_HMIPROGRMMINGVIEW, false);
					}
					else
					{
						IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(GUID_HMIPROGRMMINGVIEW) as IStandardCommand;
						if (command != null)
						{
							string[] arguments = command.CreateBatchArguments();
							if (arguments != null)
							{
								command.ExecuteBatch(arguments);
							}
						}
					}
				}
            }
		}

        /// <summary>
        /// Creates one alarm class with the given priority and acknowledgement method and adds it
        /// under the alarm configuration, using stDefaultName as the object name.
        /// </summary>
        void AddPredefinedAlarmClass(int iProjectHandle, Guid gdAlarmConfiguration, string stDefaultName, byte byPriority, AlarmConfigurationObjects.AcknowledgeMethod eAcknowledgeMethod)
		{
			AlarmConfigurationObjects.IAlarmClassObject tAlarmClass = APEnvironment.CreateAlarmClassObject();
			tAlarmClass.Priority = byPriority;
            tAlarmClass.AcknowledgeMethod = eAcknowledgeMethod;
            APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdAlarmConfiguration, System.Guid.NewGuid(), tAlarmClass, stDefaultName, -1);
		}

        /// <summary>
        /// Uses the target's fixed application name only when max_number_of_apps is exactly 1 and
        /// that name is not empty. For example, a limit of 2, a null deviceId, or a limit of 1 with
        /// an empty fixed name all give Application.
        /// </summary>
        string GetApplicationNameFromTargetSettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(ts) == 1)
                {
                    string stFixedAppName = LocalTargetSettings.FixedAppName.GetStringValue(ts);
                    if (stFixedAppName != string.Empty)
                    {
                        return stFixedAppName;
                    }
                }
            }
            return "Application";
        }

        /// <summary>
        /// Target visualization counts as supported when either the plain or the optional setting
        /// is true. This getter and the three after it all return true for a null deviceId.
        /// </summary>
        bool GetSupportsTargetVisuFromTargetSettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                return LocalTargetSettings.TargetVisualization.GetBoolValue(ts)
                    || LocalTargetSettings.TargetVisualizationOptional.GetBoolValue(ts);
            }
            return true;
        }

        bool GetTargetVisuInsertByDefault(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                return LocalTargetSettings.TargetVisualizationInsertByDefault.GetBoolValue(ts);
            }
            return true;
        }

        bool GetSupportsWebVisuFromTargetSettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                return LocalTargetSettings.WebVisualization.GetBoolValue(ts);
            }
            return true;
        }

        bool GetWebVisuInsertByDefault(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                return LocalTargetSettings.WebVisualizationInsertByDefault.GetBoolValue(ts);
            }
            return true;
        }

        /// <summary>
        /// True when the stub has at least one child of type T, looked up through the stub's own
        /// project handle and object guid.
        /// </summary>
        bool ContainsChildObject<T>(IMetaObjectStub mosVisuMgr)
        {
            return Utilities.FindFirstChildObjectStub<T>(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid) != null;
        }

        /// <summary>
        /// Activates the compile option (if supported) to treat the text documents with UTF-8 Encoding for 
        /// newly created projects with the HMIProjectWizard
        /// </summary>
        void ActivateCompileOptionUtf8Encoding()
        {
            // The UTF8Encoding property is set through reflection, so compile options without it
            // are left unchanged. The cast to ILMCompileOptions still throws if the service
            // returns an object of another type.
            ILMCompileOptions compileOptions = (ILMCompileOptions)APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;
            // Passing typeof(bool) matches only a property of that name whose type is bool.
            System.Reflection.PropertyInfo piUTF8EncInfo = compileOptions.GetType().GetProperty("UTF8Encoding", typeof(bool));
            if (piUTF8EncInfo != null)
            {
                piUTF8EncInfo.SetValue(compileOptions, true);
            }
        }

	} // class
} // namespace
