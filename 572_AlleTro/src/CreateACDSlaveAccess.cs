/*
 * Adds ACD slave access code to the module FBs of every machine module in the selected
 * application. ExecuteBatch stops early if DoesMAPExists reports true. Otherwise it finds the MMT
 * POU and lets a SlaveObserver walk it to gather IO slaves per master module. It then picks the
 * Standard or PackML routine from the name of the first machine module. Both routines first clear
 * existing ACD slave sections of all modules through one ACDHandler, then add code for each module
 * instance the observer knows. Success and failure are both reported to the message storage, and
 * failures are rethrown.
 */
namespace AlleTro
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.CFCObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using _3S.ElreVia.NavigatorControl;
    using AlleTro.ACD;
    using Message = PELTELOR.ElreVia.Core.Messages.Message;

    [TypeGuid("{f6448cf7-1fb2-47a3-84af-5a915e82ae39}")]
    public class CreateACDSlaveAccess : AbstractMachineModuleTemplateCommand
    {
        #region Methods

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override void ExecuteBatch(string[] arguments)
        {
            try
            {
                var selected = AlleTroHelper.GetSelectedObject();
                // Returning here also skips the success message at the end, so nothing is logged
                // when the access already exists.
                if (AlleTroHelper.DoesMAPExists(selected))
                {
                    return;
                }

                var application = AlleTroHelper.GetApplication(selected);
                var pouMMT = AlleTroHelper.GetMMTObject(application);

                if (pouMMT == null)
                {
                    // Without an MMT POU there is nothing for the observer to walk. The catch
                    // below logs the failure and rethrows.
                    throw new TemplateObjectNotExistingException("POU 'MMT' not existing");
                }

                //Create observer to collect all informations of all IO Slaves for all Motion Modules
                SlaveObserver slaveObserver = new SlaveObserver(selected);
                // The observer collects slave data during this visit. Both creation routines read
                // it afterwards, through FindMaster or GetMasterModuleByInstanceName.
                pouMMT.Accept(slaveObserver);

                var info = GetLoadedTemplateType(application);
                // NotKnown, and any other value, reaches default and aborts with an exception.
                switch (info)
                {
                    case TemplateType.Standard:
                        CreateACDAccessStandard(slaveObserver);
                        break;
                    case TemplateType.PackML:
                        CreateACDAccessPackMl(slaveObserver);
                        break;
                    default:
                        throw new Exception("Unsupported template type");
                }


            }
            catch (Exception e)
            {
                // Logged with Information severity; the exception is then rethrown, so the caller
                // still sees the failure.
                APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(Severity.Information, "ACD Slave Access creation failed!"));
                throw e;
            }

            // Add a Message to the central message service to display the return code at the messages window
            APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(Severity.Information, "ACD Slave Access created!"));
        }

        /// <summary>
        /// Standard variant: application names are built from each module's type name, and code
        /// goes to the _App1.._App3 applications in order. When one of them is missing, the object
        /// named exactly like the type receives code as well.
        /// </summary>
        internal static void CreateACDAccessStandard(SlaveObserver slaveObserver)
        {
            //Create a dictionary of used IO Slaves by all Motion Modules of actual Machine Module
            var machineModules = AlleTroHelper.GetAllMachineModuleNames(AlleTroHelper.GetApplication(slaveObserver.MachineModuleSources));

            // An empty list aborts before any section is cleared.
            if(machineModules.Count == 0)
            {
                throw new Exception("No existing machine modules");
            }

            //The instance of the ACD Handler will do the schedule access 
            var acdHandler = new ACDHandler();

            //First of all delete ACD section for all Motion Modules of current Machine Module
            //In case a ACD Slave Access already exists.
            var mosApplication = AlleTroHelper.GetApplication(slaveObserver.MachineModuleSources);

            // This clearing pass skips modules whose type name is empty. The PackML routine passes
            // every type name on, empty ones included.
            foreach (var machineModule in machineModules)
            {
                string stMMTypeName = AlleTroHelper.GetMMTypeName(machineModule);

                if (stMMTypeName != string.Empty)
                    DeleteExistingACDSlaveSections(stMMTypeName, acdHandler, mosApplication);
            }

            foreach (string stMMInstanceMame in machineModules)
            {
                // Master modules are looked up by raw instance name, while application names below
                // come from the type name.
                string stMMInstance = AlleTroHelper.GetMachineModuleRawName(stMMInstanceMame);
                MasterModule masterModule = slaveObserver.FindMaster(stMMInstance);
                if (masterModule != null)
                {
                    bool appFound = false;
                    string stMMTypeName = AlleTroHelper.GetMMTypeName(stMMInstanceMame);
                    // Trace for type name X: X_App1, X_App2 and X_App3 are tried in order. If
                    // X_App2 is missing, code has gone only to X_App1, the loop stops, and the
                    // fallback below also adds code to the object named X.
                    for (int iCount = 1; iCount <= 3; iCount++)
                    {
                        //By definition, the applications of a Motion Module are <MMTypeName>_App1, <MMTypeName>_App2, <MMTypeName>_App3
                        string stMMAppName = string.Format("{0}_App{1}", stMMTypeName, iCount);
                        Guid guidMAPApp1 = AlleTroHelper.GetObjectGuidByName(mosApplication, stMMAppName);
                        // appFound is set when an application is missing, and it triggers the
                        // fallback. If all three applications exist, no fallback runs.
                        if (guidMAPApp1 == Guid.Empty)
                        {
                            appFound = true;
                            break;
                        }
                        // slaveObserver is passed by ref, so the handler may replace the local
                        // reference used by later calls.
                        acdHandler.AddACDSlaveAccessCodeToModuleFB(PrimaryProject.Handle, guidMAPApp1, ref slaveObserver, masterModule);
                    }

                    if (appFound)
                    {
                        string stINFOPOU = stMMTypeName;
                        // The fallback target is the object whose name equals the type name.
                        Guid guidMAPApp1 = AlleTroHelper.GetObjectGuidByName(mosApplication, stINFOPOU);
                        acdHandler.AddACDSlaveAccessCodeToModuleFB(PrimaryProject.Handle, guidMAPApp1, ref slaveObserver, masterModule);
                    }

                }
            }
        }

        /// <summary>
        /// Clears ACD slave sections in the applications of one module. The application name is
        /// derived from the module FB name by replacing MFB_PREFIX with MAP_PREFIX. _App1 to _App3
        /// are then cleared in order until one is missing, after which the object named stMFBName
        /// itself is cleared too.
        /// </summary>
        internal static void DeleteExistingACDSlaveSections(string stMFBName, ACDHandler acdHandler, IMetaObjectStub mosApplication)
        {
            bool bUseMFB = false;
            for (int iCount = 1; iCount < 4; iCount++)
            {
                // String.Replace changes every occurrence of MFB_PREFIX, not only a leading one.
                // On the second pass, _App2 is appended to the result.
                string stMAPName = stMFBName.Replace(RefactoringConstants.MFB_PREFIX, RefactoringConstants.MAP_PREFIX);
                string stApp = string.Format("{0}_App{1}", stMAPName, iCount);
                Guid id = AlleTroHelper.GetObjectGuidByName(mosApplication, stApp);
                if (id == Guid.Empty)
                {
                    bUseMFB = true;
                    break;
                }
                acdHandler.ClearACDSlaveAccessSections(mosApplication.ProjectHandle, id);
            }

            //Machine Modules with old Motion Module representation like Tie, Indexing Table, ...
            //The module FB are representated as Application itself!!
            if (bUseMFB)
            {
                // Reached whenever one of the three applications is missing, including when _App1
                // is missing and nothing was cleared above.
                string stMAP = stMFBName;
                Guid id = AlleTroHelper.GetObjectGuidByName(mosApplication, stMAP);
                acdHandler.ClearACDSlaveAccessSections(mosApplication.ProjectHandle, id);
            }
        }



        /// <summary>
        /// PackML variant: application names are built from MAP_PREFIX, the raw instance name and
        /// PACKML_POSTFIX instead of the type name. In addition to each application found, its Mode
        /// FBs receive code as well.
        /// </summary>
        internal static void CreateACDAccessPackMl(SlaveObserver slaveObserver)
        {
            //Create a dictionary of used IO Slaves by all Motion Modules of actual Machine Module
            var machineModules = AlleTroHelper.GetAllMachineModuleNames(AlleTroHelper.GetApplication(slaveObserver.MachineModuleSources));

            if (machineModules.Count == 0)
            {
                throw new Exception("No existing machine modules");
            }

            //First of all delete ACD section for all Motion Modules of current Machine Module
            //In case a ACD Slave Access already exists.
            var mosApplication = AlleTroHelper.GetApplication(slaveObserver.MachineModuleSources);

            //The instance of the ACD Handler will do the schedule access 
            var acdHandler = new ACDHandler();

            foreach (var machineModule in machineModules)
            {
                string stMMTypeName = AlleTroHelper.GetMMTypeName(machineModule);
                // Unlike the Standard routine, an empty type name is passed on here without a
                // check.
                DeleteExistingACDSlaveSections(stMMTypeName, acdHandler, mosApplication);
            }

            foreach (string stMMInstanceFullName in machineModules)
            {
                string stMMInstance = AlleTroHelper.GetMachineModuleRawName(stMMInstanceFullName);
                //Collect all IO Shaves for a Motion Module instance for all ModeFBs
                MasterModule masterModule = slaveObserver.GetMasterModuleByInstanceName(stMMInstance);
                if (masterModule != null)
                {
                    // A missing _App1 aborts the whole command. A missing _App2 or _App3 is
                    // skipped with continue, so _App3 is still tried after a gap at _App2.
                    for (int iCount = 1; iCount < 4; iCount++)
                    {
                        //By definition, the applications of a Motion Module end with _App1, _App2, _App3
                        string stMMAppName = RefactoringConstants.MAP_PREFIX + stMMInstance + RefactoringConstants.PACKML_POSTFIX + string.Format("_App{0}", iCount);
                        Guid guidMAPApp1 = AlleTroHelper.GetObjectGuidByName(mosApplication, stMMAppName);
                        if (guidMAPApp1 == Guid.Empty)
                        {
                            if (iCount == 1)
                                throw new Exception(string.Format("Application '{0}' in '{1}'not found", stMMAppName, stMMInstance));
                            continue;
                        }

                        acdHandler.AddACDSlaveAccessCodeToModuleFB(PrimaryProject.Handle, guidMAPApp1, ref slaveObserver, masterModule);

                        //Find all Mode FBs
                        var modes = AlleTroHelper.GetModeFBs(PrimaryProject.Handle, guidMAPApp1, iCount);
                        if(modes != null)
                        {
                            foreach (var modesFB in modes)
                            {
                                acdHandler.AddACDSlaveAccessCodeToModuleFB(PrimaryProject.Handle, modesFB.ObjectGuid, ref slaveObserver, masterModule);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Classifies the template by the first machine module name only. It returns PackML when
        /// the name starts with MM_PREFIX and ends with PACKML_POSTFIX, Standard when it starts
        /// with MM_PREFIX without that postfix, and NotKnown otherwise. Both tests ignore case.
        /// </summary>
        internal static TemplateType GetLoadedTemplateType(IMetaObjectStub applicationObject)
        {
            if (applicationObject == null)
            {
                throw new ArgumentNullException(nameof(applicationObject) +" == null");
            }

            var machineModules = AlleTroHelper.GetAllMachineModuleNames(applicationObject);
            // An empty list throws here, before any name is examined.
            if(machineModules.Count == 0)
            {
                throw new Exception("The existing machine modules");
            }

            string stModuleName = machineModules[0];
            if (stModuleName.EndsWith(RefactoringConstants.PACKML_POSTFIX, StringComparison.InvariantCultureIgnoreCase) && stModuleName.StartsWith(RefactoringConstants.MM_PREFIX, StringComparison.InvariantCultureIgnoreCase))
            {
                return TemplateType.PackML;
            }
            else if (!stModuleName.EndsWith(RefactoringConstants.PACKML_POSTFIX, StringComparison.InvariantCultureIgnoreCase) && stModuleName.StartsWith(RefactoringConstants.MM_PREFIX, StringComparison.InvariantCultureIgnoreCase))
            {
                return TemplateType.Standard;
            }
            else
            {
                return TemplateType.NotKnown;
            }
        }

        #endregion Methods

        #region Properties

        public override System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        public override string Description
        {
            get { return "Create ACD Slave Access"; }
        }

        public override bool Enabled
        {
            get
            {
                IMetaObjectStub metaObject = AlleTroHelper.GetSelectedObject();
                if (metaObject == null)
                    return false;

                if (!CommandHelper.IsA70Folder())
                    return false;

                // The command turns disabled once DoesMAPExists reports true for the selection,
                // which matches the early return in ExecuteBatch.
                bool bACDFound = AlleTroHelper.DoesMAPExists(metaObject);

                return base.Enabled && !bACDFound;
            }
        }

        /// <summary>
        /// Read anew on every access, so it always refers to the current primary project.
        /// </summary>
        private static IProject PrimaryProject
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject; }
        }
        #endregion Properties     

        public override bool IsVisible(bool bContextMenu)
        {
            // Unlike Enabled, this ignores DoesMAPExists, so the command stays visible after the
            // access exists while Enabled turns false.
            return base.Enabled && CommandHelper.IsA70Folder()
                && (APEnvironment.Engine.Frame.ActiveView as INavigatorControl) != null;
        }
        public override string Name
        {
            get
            {
                return "Create ACD Slave Access";
            }
        }
        public override string ToolTipText
        {
            get
            {
                return Description;
            }
        }
    }
}
