/*
 * Adds a hidden check device and application to the primary project so that static analysis can
 * compile all top-level code. GenerateHiddenAndTransientApplication opens one undo compound
 * action, and its finally block closes it. Inside that action it adds a device at project root,
 * finds or creates an Application under the device's PLC-logic child, and sets compiler defines on
 * it. It then adds an implicit PLC_PRG program whose body tests each qualifying top-level
 * signature by name. Last, it adds a LibraryManager that copies the pool's placeholder
 * resolutions. The application's guid is returned and the device's guid is passed out.
 */
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.PlcLogicObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.Simulation;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    /// Generates a hidden helper device with an application for the static analysis.
    /// The application contains a helper program PLC_PRG that references all existing top-level signatures,
    /// so that these are part of the code generation of the check application.
    /// </summary>
    internal sealed class CheckApplicationGenerator
    {
        /// <summary>
        /// Name of a helper program including references to existing signatures.
        /// </summary>
        private static readonly String PROGRAM_NAME = "PLC_PRG";

        /// <summary>
        /// POU types that count as top-level signatures; only signatures of these types get a
        /// reference in the helper program. Filled once in the static constructor.
        /// </summary>
        private static HashSet<Operator> s_hsTopLevelSignatures;
        /// <summary>
        /// When set, the last device creation parameter becomes "4" instead of "6".
        /// </summary>
        internal static Boolean s_bDebug = false;

        static CheckApplicationGenerator()
        {
            s_hsTopLevelSignatures = new HashSet<PELTELOR.ElreVia.Core.LanguageModel.Operator>();
            s_hsTopLevelSignatures.Add(Operator.CONSTANT_VARIABLE);
            s_hsTopLevelSignatures.Add(Operator.GLOBAL_VARIABLE);
            s_hsTopLevelSignatures.Add(Operator.LOCAL_VARIABLE);
            s_hsTopLevelSignatures.Add(Operator.PROGRAM);
            s_hsTopLevelSignatures.Add(Operator.PROGRAM_CONFIGURATION);
            s_hsTopLevelSignatures.Add(Operator.RETAIN_VARIABLE);
        }


        /// <summary>
        /// Generation part I:
        /// - adds a device with an application with temporary helper code into the project
        /// - the helper code is being hidden ("implicit")
        ///
        /// All changes are recorded as one compound action of the project's UndoManager.
        /// </summary>
        /// <param name="gdDevice">created device's guid</param>
        /// <returns>created applications guid</returns>
        internal Guid GenerateHiddenAndTransientApplication(out Guid gdDevice)
        {
            // Undo manager of the primary project; every object added below lands in the one
            // compound action opened next.
            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            undoMgr.BeginCompoundAction("AddingImplicitObjects");
            try
            {
                return GenerateHiddenAndTransientApplicationInternal(out gdDevice);
            }
            finally
            {
                // Runs even when the internal step throws, for instance when
                // FindOrCreateApplication finds no PLC-logic child, so the compound action is
                // never left open.
                undoMgr.EndCompoundAction();
            }
        }

        /// <summary>
        /// DO NOT CALL THIS METHOD DIRECTLY. 
        /// </summary>
        /// <param name="gdDevice">created device's guid</param>
        /// <returns>created applications guid</returns>
        private Guid GenerateHiddenAndTransientApplicationInternal(out Guid gdDevice)
        {
            // The device guid is chosen here, before the device exists, so the out parameter is
            // assigned even if a later step throws.
            gdDevice = Guid.NewGuid();
            int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IObjectFactory objFact;
            IDeviceObject fakeDevice = CreateDeviceObject(out objFact);
            // Guid.Empty as parent places the device at project top level.
            APEnvironment.ObjectMgr.AddObject(hProject, Guid.Empty, gdDevice, fakeDevice, "InternalStaticAnalysisDevice", -1);
            // The factory is told about the device only after AddObject, using the same guid under
            // which it was added.
            objFact.ObjectCreated(hProject, gdDevice);
            APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, gdDevice);

            // FindOrCreateApplication also sets the compiler defines on the application it
            // returns, whether it found or created it.
            Guid gdApp = FindOrCreateApplication(hProject, gdDevice);
            if (Guid.Empty != gdApp)
            {
                LList<ISignature> signatures = new LList<ISignature>();
                // Keeps a signature only if its object still exists in the project, its POU type
                // is in the top-level set, and it is not excluded from build; signatures come from
                // the precompile context for Guid.Empty.
                foreach (ISignature signature in ((ICompileContextCommon)APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty)).AllSignatures)
                    if (APEnvironment.ObjectMgr.ExistsObject(hProject,signature.ObjectGuid) && s_hsTopLevelSignatures.Contains(signature.POUType) && !(APEnvironment.LanguageModelMgr.IsExcludedFromBuild(hProject, signature.ObjectGuid)))
                        signatures.Add(signature);
                StringBuilder sbTypes = new StringBuilder();
                sbTypes.AppendLine("{implicit on}");
                for (Int32 i = 0; i < signatures.Count; i++)
                {
                    ISignature signature = signatures[i];
                    // For a signature whose OrgName is Motor1 this appends "{IF
                    // defined(variable:Motor1)};{END_IF}", an empty conditional that only names
                    // the signature.
                    sbTypes.AppendLine("{IF defined(variable:" + signature.OrgName + ")};{END_IF}");
                }
                sbTypes.AppendLine("{implicit off}");

                // One analysis attribute that switches off every known rule for the helper
                // program.
                String stDisableAllRules = DisableAllRulesAttribute;

                String stPouItf = String.Format("\r\n{{implicit}}\r\n{{attribute '{0}' := '{1}'}}\r\n{2}\r\n{{attribute 'naming' := 'off'}}\r\nPROGRAM {3}\r\nVAR\r\nEND_VAR",
                                                CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L, stDisableAllRules, PROGRAM_NAME);

                CreatePou(hProject, gdApp, PROGRAM_NAME, stPouItf, sbTypes.ToString());

                // Added after the program so the new application gets its own library manager with
                // the pool's placeholder resolutions.
                CreateApplicationLibMan(hProject, gdApp);
            }

            return gdApp;
        }

        private IDeviceObject CreateDeviceObject(out IObjectFactory objFact)
        {
            // Returned through the out parameter so the caller can report the created device to
            // the same factory after AddObject.
            objFact = APEnvironment.CreateDeviceObjectFactory();
            String[] stArrParams;
            IDeviceIdentification iDi = null;
            ISimulationManager simulationMgr = APEnvironment.SimulationMgrOrNull;
            // With a simulation manager, the device is described by the simulation device's type,
            // id and version; otherwise the fixed fallback values below are used.
            if (simulationMgr != null)
            {
                iDi = simulationMgr.SimulationDeviceIdentification;
            }
            String stPlaceholder = "6";
            if (s_bDebug)
                stPlaceholder = "4";
            if (iDi != null)
            {
                // The fourth parameter is always empty and the fifth is the debug-dependent
                // placeholder, in both branches.
                stArrParams = new String[] { iDi.Type.ToString(), iDi.Id, iDi.Version, "", stPlaceholder };
            }
            else
            {
                stArrParams = new String[] { "4097", "0000 0004", "3.3.2.0", "", stPlaceholder };
            }
            return (IDeviceObject)objFact.Create(stArrParams);
        }


        /// <summary>
        /// Tries to find an application in the given device. If there is no an application creates a new one.
        /// </summary>
        /// <param name="projectHandle">current project's handle</param>
        /// <param name="deviceGuid">device's guid</param>
        /// <returns>application's guid</returns>
        private Guid FindOrCreateApplication(Int32 projectHandle, Guid deviceGuid)
        {
            // Takes the first sub-object of the device whose type implements IPlcLogicObject;
            // devices without one make this method throw.
            IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
            IMetaObjectStub mosPlcLogic = null;
            foreach (Guid poolGuid in mosDevice.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, poolGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
                {
                    mosPlcLogic = mos;
                    break;
                }
            }
            if (mosPlcLogic == null)
                throw new InvalidOperationException("Device has no PLCLogic child object");
            IMetaObjectStub mosDeclarations = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mosPlcLogic.ObjectGuid);
            // An existing Application under the PLC-logic object is reused rather than duplicated;
            // the first one found wins.
            if (mosDeclarations != null)
                foreach (Guid childGuid in mosDeclarations.SubObjectGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childGuid);
                    if (mos != null)
                    {
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        {
                            // A reused application still gets the defines, so the check build sees
                            // them in both cases.
                            AddDefinesToApp(projectHandle, childGuid);
                            return childGuid;
                        }
                    }
                }

            IApplicationObject applicationObject = APEnvironment.CreateApplicationObject();
            Guid gdApplication = Guid.NewGuid();
            // No application was found, so a new one named "Application" is added under the
            // PLC-logic object.
            APEnvironment.ObjectMgr.AddObject(projectHandle, mosPlcLogic.ObjectGuid, gdApplication, applicationObject, "Application", -1);

            AddDefinesToApp(projectHandle, gdApplication);
            return gdApplication;
        }

        /// <summary>
        /// Adds a build property with the compiler defines "CheckAllPoolObjects,
        /// NoInterfaceLibraryChecks" to the application and stores the change.
        /// </summary>
        private static void AddDefinesToApp(Int32 projectHandle, Guid appGuid)
        {
            IMetaObject moApp = null;
            try
            {
                IBuildProperty bp = APEnvironment.CreateBuildProperty();
                bp.CompilerDefines = "CheckAllPoolObjects, NoInterfaceLibraryChecks";
                moApp = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, appGuid);
                if (moApp != null)
                {
                    moApp.AddProperty(bp);       
                }
            }
            finally
            {
                // The object is written back whenever it is still held for modification, including
                // when AddProperty throws.
                if ((moApp != null) && (moApp.IsToModify))
                    APEnvironment.ObjectMgr.SetObject(moApp, true, null);
            }
        }


        /// <summary>
        /// Create a POU in the given project hierarchy.
        /// </summary>
        /// <param name="hNewProject">the current project's handle</param>
        /// <param name="gdParent">POU's parent's guid</param>
        /// <param name="stPou">POU's name</param>
        /// <param name="stPouItf">POU's interface part</param>
        /// <param name="stPouImpl">POU's implementation part</param>
        private void CreatePou(Int32 hNewProject, Guid gdParent, String stPou, String stPouItf, String stPouImpl)
        {
            // The implementation is attached before its text is set; both texts are plain ST,
            // written straight into the text documents.
            IPOUObject pou = APEnvironment.CreatePOUObject();
            ISTImplementationObject imp = APEnvironment.CreateSTImplementationObject();
            pou.Implementation = imp;
            imp.TextDocument.Text = stPouImpl;
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stPouItf;
            APEnvironment.ObjectMgr.AddObject(hNewProject, gdParent, Guid.NewGuid(), pou, stPou, -1);
        }

        /// <summary>
        /// Creates a new LibraryManager inside given parent containing 
        /// the placeholder resolutions from the pool's LibraryManager.
        /// </summary>
        /// <param name="nProjectHandle">project's handle</param>
        /// <param name="gdParent">parent application's guid</param>
        private void CreateApplicationLibMan(Int32 nProjectHandle, Guid gdParent)
        {
            // Nothing is added when the project has no pool library manager or when the created
            // object does not implement ILibManObject5, because of the as cast.
            ILibManObject libManExisting = GetPoolLibMan(nProjectHandle);
            ILibManObject5 libManNew = APEnvironment.CreateLibManObject() as ILibManObject5;
            if (libManExisting != null && libManNew != null)
            {
                // Each placeholder library with an effective resolution is redirected in the new
                // manager to that resolution's display name; placeholders without a resolution are
                // skipped.
                foreach (var tplPlaceholder in libManExisting.GetAllLibraries(true)
                                                .OfType<IPlaceholderLibManItem>()
                                                .Where(lib => (lib.EffectiveResolution != null))
                                                .Select(lib => Tuple.Create(lib.PlaceholderName, lib.EffectiveResolution.DisplayName)))
                    libManNew.PlaceholderRedirection.SetRedirectedPlaceholderResolution(tplPlaceholder.Item1, 
                                                                                        tplPlaceholder.Item2);
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdParent, Guid.NewGuid(), libManNew, "LibraryManager", -1);
            }
        }

        /// <summary>
        /// Retrieves the Library-Manager belonging to the pool
        /// from this project (by convention: a LibraryManager that has 
        /// no parent container).
        /// </summary>
        /// <param name="nProjectHandle">project's handle</param>
        /// <returns>Library-Manager or null if not specified</returns>
        private static ILibManObject GetPoolLibMan(Int32 nProjectHandle)
        {
            // Reads the stub of every project object and keeps library managers with no parent;
            // SingleOrDefault yields null for none and throws InvalidOperationException if there
            // is more than one.
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                                          .Select(guid => new { guid, mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid) })
                                          .Where(e => ((e.mos.ParentObjectGuid == Guid.Empty) && (typeof(ILibManObject).IsAssignableFrom(e.mos.ObjectType))))
                                          .Select(e => (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, e.guid).Object)
                                          .SingleOrDefault();

        }


        /// <summary>
        /// Get the settings atribute to disable all rules.
        /// </summary>
        private String DisableAllRulesAttribute
        {
            get
            {
                // Negates every rule key and joins the keys with commas: keys 3 and 7 give
                // "{attribute 'analysis' := '-3,-7'}", and no rules give an empty value.
                Boolean bRulesRecorded = false;
                StringBuilder sbBuilder = new StringBuilder();
                foreach (UInt32 iRule in Common.SAM.Rules.Keys)
                {
                    if (bRulesRecorded)
                        sbBuilder.Append(",");
                    sbBuilder.Append("-").Append(iRule);
                    bRulesRecorded = true;
                }
                return String.Format("{{attribute 'analysis' := '{0}'}}", sbBuilder.ToString());
            }
        }
    }
}
