/*
 * Gathers the static helpers that the safety online layer uses to reach the development
 * environment through APEnvironment. It looks up project objects, devices, safety applications and
 * their online counterparts by guid, and checks what the front editor or the project selection
 * shows. Most lookups first confirm that a primary project exists and answer with null, false,
 * Guid.Empty or -1 when it does not. A single CommDebug instance takes the start, complete and
 * message calls from the debug wrappers. InitializeSosHelper hooks project-close and device-logout
 * events and fills SosHelper, while InitializeOptions fills Helper's option keys. Separate helpers
 * force, write or unforce prepared variables of online applications, and two converters map
 * runtime state enums to environment states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Languages;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Devices;

using PELTELOR.ElreVia.Safety;

using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;

namespace PELTELOR.ElreVia.SafetyOnline
{
    internal static class CommHelper
    {
        /// <summary>
        /// Compared with DeviceIdentificationNoSimulation.Type in
        /// CheckIfEditorInFrontSelectedDeviceIsSafetyDev; a device whose type is any other value is
        /// not treated as a safety device there.
        /// </summary>
        private const int SAFETY_DEVICE_TYPEID = 0x1002;
        /// <summary>
        /// Subkey name created under the HKLM option root in InitializeOptions; the resulting key
        /// is stored in Helper.PinUtilOptionKey.
        /// </summary>
        private static readonly string PIN_UTIL_SUB_KEY = "{9FCEED9A-5308-4CB5-AADC-16CB8F167AFA}";
        /// <summary>
        /// Subkey name created under the HKLM option root in InitializeOptions; the resulting key
        /// is stored in Helper.ConnectIdentOptionKey.
        /// </summary>
        private static readonly string CONNECT_IDENT_SUB_KEY = "{86A01E86-E469-4105-B39F-89F0071FBA28}";

        /// <summary>
        /// Set once by InitializeSosHelper and never cleared here, so the event handlers are
        /// attached only on the first call, even across project close.
        /// </summary>
        private static bool s_bIsInitialized = false;

        /// <summary>
        /// Shared debug sink for every Start/Completed/Write wrapper below; the static constructor
        /// assigns it before any of them can run.
        /// </summary>
        private static CommDebug s_onlineDebug = null;

        static CommHelper()
        {
            s_onlineDebug = new CommDebug();
        }

        internal static void StartOnlineCall(string what)
        {
            CommHelper.s_onlineDebug.StartCall(what);
        }
        internal static void CompletedOnlineCall(string what)
        {
            // The finished text is the fixed prefix plus the caller's label, e.g. "Login" gives
            // "SafetyOnline: Completed Login"; it is passed by ref, so EndCall may change it.
            string cmdToBeCompleted = "SafetyOnline: Completed " + what;
            CommHelper.s_onlineDebug.EndCall(ref cmdToBeCompleted);
        }
        internal static void StartOnlineLengthyOperation(string what)
        {
            CommHelper.s_onlineDebug.StartLengthyOperation(what);
        }
        internal static void CompletedOnlineLengthyOperation(string what)
        {
            // Same scheme as CompletedOnlineCall with a longer prefix, e.g. "Download" gives
            // "SafetyOnline: Completed Lengthy Operation Download".
            string cmdToBeCompleted = "SafetyOnline: Completed Lengthy Operation " + what;
            CommHelper.s_onlineDebug.EndLengthyOperation(ref cmdToBeCompleted);
        }

        /// <summary>
        /// The three Write wrappers differ only in the Severity they hand to
        /// CommDebug.WriteMessage: Error, Information or Text.
        /// </summary>
        internal static void WriteOnlineDebugError(string stMessage)
        {
            CommHelper.s_onlineDebug.WriteMessage(stMessage, Severity.Error);
        }
        internal static void WriteOnlineDebugInfo(string stMessage)
        {
            CommHelper.s_onlineDebug.WriteMessage(stMessage, Severity.Information);
        }
        internal static void WriteOnlineDebugText(string stMessage)
        {
            CommHelper.s_onlineDebug.WriteMessage(stMessage, Severity.Text);
        }


        /// <summary>
        /// Turns a reply code into an exception only when the frame itself reported NO_ERROR; any
        /// frame error skips the check, and codes other than the one listed return silently.
        /// </summary>
        internal static void CheckReplyErrorCode(SosSrtsReply srReply, SrtsFrameError errorcode)
        {
            if (errorcode == SrtsFrameError.NO_ERROR)
            {
                switch (srReply.ReplyCode)
                {
                    // The only reply code this method reacts to; it raises
                    // SrtsSystemErrorException with the localized system error text.
                    case 32780:
                        throw new SrtsSystemErrorException(Strings.ErrorSystemError);
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Walks from the front editor to its object, then to the online device registered for that
        /// object's guid. It returns null when there is no frame or front editor, when the object
        /// is not an IDeviceObject, when no online device exists, or when the online device is not
        /// a SafetyOnlineDevice.
        /// </summary>
        private static SafetyOnlineDevice GetDeviceInFrontEditor()
        {
            if (APEnvironment.Engine.Frame == null ||
                APEnvironment.Engine.Frame.EditorViewInFront == null)
            {
                return null;
            }

            IMetaObject moDevice = APEnvironment.Engine.Frame.EditorViewInFront.Editor.GetObjectToRead();
            if (!(moDevice.Object is IDeviceObject))
            {
                return null;
            }

            IOnlineDevice onlineDev = APEnvironment.OnlineMgr.GetOnlineDevice(moDevice.ObjectGuid);
            if (onlineDev == null)
            {
                return null;
            }

            // The 'as' cast yields null for online devices of other types, which covers the last
            // of the null cases.
            SafetyOnlineDevice safetyDev = onlineDev as SafetyOnlineDevice;

            return safetyDev;
        }

        /// <summary>
        /// True only when GetDeviceInFrontEditor finds a SafetyOnlineDevice for the front editor's
        /// object.
        /// </summary>
        public static bool IsSafetyOnlineDeviceInFrontEditor
        {
            get
            {
                SafetyOnlineDevice onlineDev = GetDeviceInFrontEditor();

                return onlineDev != null;
            }
        }

        /// <summary>
        /// Returns the same result as GetDeviceInFrontEditor, which is null in each of that
        /// method's failure cases.
        /// </summary>
        public static SafetyOnlineDevice OptDeviceInFrontEditor()
        {
            SafetyOnlineDevice onlineDev = GetDeviceInFrontEditor();

            return onlineDev;
        }

        /// <summary>
        /// Returns the active page of the front editor only when that editor is an IEditorFrameBase
        /// and the page is a SafetyOnlineInformationPage; otherwise null.
        /// </summary>
        public static SafetyOnlineInformationPage GetSafetyOnlineInformationPageInFront()
        {
            IEditorView editorInFront = APEnvironment.Engine.Frame.EditorViewInFront;

            bool bEditorInFrontIsSofeDevEditor =
                    editorInFront is IEditorFrameBase &&
                    ((IEditorFrameBase)editorInFront).GetActiveEditorPage() is SafetyOnlineInformationPage;

            if (bEditorInFrontIsSofeDevEditor)
            {
                return (SafetyOnlineInformationPage)((IEditorFrameBase)editorInFront).GetActiveEditorPage();
            }

            return null;
        }

        /// <summary>
        /// Collects online applications for every object in the primary project whose stub type is
        /// an IApplicationObject and whose online application is logged in. It returns an empty
        /// array when there is no primary project or nothing matches.
        /// </summary>
        internal static IOnlineApplication[] GetAllOnlineApplications()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            ArrayList applications = new ArrayList();

            if (project != null)
            {
                Guid[] appGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                Debug.Assert(appGuids != null);

                foreach (Guid appGuid in appGuids)
                {
                    // Any exception for a single object is swallowed, so one bad object only drops
                    // that object and the scan goes on with the rest.
                    try
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, appGuid);
                        Debug.Assert(stub != null);
                        if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                        {
                            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appGuid);
                            // Applications that exist online but are not logged in are left out.
                            if (app != null && app.IsLoggedIn)
                            {
                                applications.Add(app);
                            }
                        }
                    }
                    catch
                    { /* nervt eigentlich nur */ }
                }
            }

            // The untyped ArrayList is copied into a typed array of exactly the collected count.
            IOnlineApplication[] result = new IOnlineApplication[applications.Count];
            applications.CopyTo(result);

            return result;
        }


        /// <summary>
        /// Reports whether the front editor's object is a device whose identification type equals
        /// SAFETY_DEVICE_TYPEID; on true the out parameter holds that device's meta object,
        /// otherwise null.
        /// </summary>
        internal static bool CheckIfEditorInFrontSelectedDeviceIsSafetyDev(out IMetaObject moSafetyDevice)
        {
            moSafetyDevice = null;

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return false;
            }

            // When no editor is in front or its object is not a device, the check returns false.
            if (APEnvironment.Engine.Frame == null ||
                APEnvironment.Engine.Frame.EditorViewInFront == null)
            {
                return false;
            }
            // The editor's ObjectGuid is used directly; GetMetaDeviceObject returns null for
            // Guid.Empty or non-devices, but throws ArgumentException for a guid the object
            // manager cannot read.
            Guid selDeviceGuid = APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid;

            IMetaObject moDevice = GetMetaDeviceObject(selDeviceGuid);
            // Requires IDeviceObject5 because DeviceIdentificationNoSimulation is read from it;
            // devices that only implement older interfaces give false.
            IDeviceObject5 doDevice = (moDevice != null) ? moDevice.Object as IDeviceObject5 : null;
            if (doDevice == null)
            {
                return false;
            }
            Debug.Assert(doDevice != null);
            
            moSafetyDevice = (doDevice.DeviceIdentificationNoSimulation.Type == SAFETY_DEVICE_TYPEID)
                ? moDevice : null;
            return moSafetyDevice != null;
        }

        /// <summary>
        /// Reads the Name of the meta object returned by GetMetaDeviceObject.
        /// </summary>
        internal static string GetNameOfDeviceObject(Guid guidDevice)
        {
            IMetaObject moDevice = GetMetaDeviceObject(guidDevice);
            string strDeviceName = moDevice.Name;
            return strDeviceName;
        }
        
        /// <summary>
        /// Returns the readable meta object for a device guid. Guid.Empty or a missing primary
        /// project gives null, a guid without an object throws ArgumentException, and an object
        /// that is not an IDeviceObject gives null.
        /// </summary>
        internal static IMetaObject GetMetaDeviceObject(Guid guidDeviceObject)
        {
            if (System.Guid.Empty == guidDeviceObject)
            {
                return null;
            }

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return null;
            }
            int nProjectHandle = GetPrimaryProjectHandle();

            IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDeviceObject);
            if (moDevice == null)
            {
                // Unlike the Get* lookups below, this one throws instead of returning null when
                // the object is absent.
                throw new ArgumentException("Not a valid object id", "DeviceId");
            }
            if (moDevice.Object is IDeviceObject)
            {
                return moDevice;
            }
            return null;
        }


        /// <summary>
        /// Checks ExistsObject before reading, and an exception anywhere in the lookup becomes
        /// null. The result is null as well when the object does not implement IDeviceObject7.
        /// </summary>
        internal static IDeviceObject7 GetDeviceObject(Guid guidDevObj)
        {
            if (System.Guid.Empty == guidDevObj)
            {
                return null;
            }

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return null;
            }
            try
            {
                int nProjectHandle = GetPrimaryProjectHandle();
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidDevObj))
                {
                    IMetaObject metaDevObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevObj);
                    return metaDevObj.Object as IDeviceObject7;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Same lookup pattern as GetDeviceObject: empty guid, no project, missing object, a wrong
        /// type or any exception all give null.
        /// </summary>
        internal static ISafetyApplicationObject GetSafetyAppObject(Guid guidSafetyApplObj)
        {
            if (System.Guid.Empty == guidSafetyApplObj)
            {
                return null;
            }

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return null;
            }
            try
            {
                int nProjectHandle = GetPrimaryProjectHandle();
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidSafetyApplObj))
                {
                    IMetaObject metaSafetyApplObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidSafetyApplObj);
                    return metaSafetyApplObj.Object as ISafetyApplicationObject;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Reuses the online device already registered for the guid when it is a
        /// SafetyOnlineDevice; otherwise it asks the online manager to create one.
        /// </summary>
        internal static SafetyOnlineDevice GetSafetyOnlineDevice(Guid guidDevObj)
        {
            SafetyOnlineDevice rslt = null;
            IOnlineDevice onlDev = APEnvironment.OnlineMgr.GetOnlineDevice(guidDevObj);
            if (onlDev is SafetyOnlineDevice)
            {
                rslt = (SafetyOnlineDevice)onlDev;
            }
            else
            {
                // This path is also taken when an online device exists but is of another type, so
                // CreateOnlineDevice is called for that guid too.
                IOnlineDevice ionlDev = APEnvironment.OnlineMgr.CreateOnlineDevice(guidDevObj);
                if (!(ionlDev is SafetyOnlineDevice))
                {
                    // The type guid attribute of the created object picks the error text: without
                    // an attribute the message says the type is missing, with one it names the
                    // type found instead.
                    TypeGuidAttribute expTypeGuidAttr = TypeGuidAttribute.FromObject(ionlDev);

                    IMetaObject metaDevObj = GetMetaDeviceObject(guidDevObj);
                    Debug.Assert(metaDevObj != null);

                    // Both branches throw SrtsOnlineException, so the method returns only a
                    // non-null SafetyOnlineDevice or raises.
                    if (expTypeGuidAttr == null)
                    {
                        throw new SrtsOnlineException("Device description of SafetyPLC " + metaDevObj.Name + " misses OnlineDevice type {0F780A54-791A-4a38-87AE-C0E2F8CAB926} - unable to go online");
                    }
                    else
                    {
                        throw new SrtsOnlineException("Device description of SafetyPLC " + metaDevObj.Name + " needs OnlineDevice type {0F780A54-791A-4a38-87AE-C0E2F8CAB926} instead of {" + expTypeGuidAttr.ToString() + "} - unable to go online");
                    }
                }

                rslt = ionlDev as SafetyOnlineDevice;
            }
            return rslt;
        }


        /// <summary>
        /// Same null-returning pattern as GetDeviceObject, for objects that implement
        /// IOnlineApplicationObject.
        /// </summary>
        internal static IOnlineApplicationObject GetOnlineAppObject(Guid guidOnlApplObj)
        {
            if (System.Guid.Empty == guidOnlApplObj)
            {
                return null;
            }

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return null;
            }
            try
            {
                int nProjectHandle = GetPrimaryProjectHandle();
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidOnlApplObj))
                {
                    IMetaObject metaOnlApplObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidOnlApplObj);
                    return metaOnlApplObj.Object as IOnlineApplicationObject;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }




        /// <summary>
        /// Get a SafetyOnlineApplication object by its application object guid.
        /// </summary>
        /// <param name="appObjectGuid">an application object guid</param>
        internal static IOnlineApplication13 GetSafetyOnlineApp(Guid appObjectGuid)
        {
            // Each check below returns null on failure: empty guid, no primary project, unknown
            // object, an object that is not a safety application, or an online application that is
            // not a SafetyOnlineApplication.
            if (appObjectGuid == Guid.Empty)
            {
                return null;
            }

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return null;
            }
            int hProj = GetPrimaryProjectHandle();
            if (!APEnvironment.ObjectMgr.ExistsObject(hProj, appObjectGuid))
            {
                return null;
            }

            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, appObjectGuid);
            // The stub's type is checked before any online lookup, so non-safety applications
            // never reach GetApplication.
            if (!typeof(ISafetyApplicationObject).IsAssignableFrom(metaStub.ObjectType))
            {
                return null;
            }

            // Get the online application with getting the object guid of the safety application obj. An application object guide equals application guid at the Online Level.
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appObjectGuid);
            if (!(app is SafetyOnlineApplication))
            {
                return null;
            }
            // The cast only follows the SafetyOnlineApplication check, which this code treats as
            // implying IOnlineApplication13.
            return (IOnlineApplication13)app;
        }
        


        /// <summary>
        /// GetSafetyOnlineApp returns either a SafetyOnlineApplication or null, so the explicit
        /// cast below either succeeds or passes null through.
        /// </summary>
        internal static SafetyOnlineApplication GetSafetyStatusOnlineApp(Guid appObjectGuid)
        {
            // Get the online application with getting the object guid of the safety application obj. An application object guide equals application guid at the Online Level.
            IOnlineApplication11 app = GetSafetyOnlineApp(appObjectGuid);
            SafetyOnlineApplication safetyOnlineApplication = (SafetyOnlineApplication)app;
            return safetyOnlineApplication;
        }



        /// <summary>
        /// Uses the primary project's active application guid as the key for GetSafetyOnlineApp, so
        /// the result is null when the active application is not a safety application.
        /// </summary>
        internal static IOnlineApplication13 GetActiveSafetyOnlineApp()
        {
            Guid appObjectGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IOnlineApplication13 safetyOnlineApplication = GetSafetyOnlineApp(appObjectGuid);
            return safetyOnlineApplication;
        }


        /// <summary>
        /// True when the primary project's active application exists and its stub type is an
        /// ISafetyApplicationObject; a missing project, a missing object or any exception gives
        /// false.
        /// </summary>
        internal static bool CheckIfSafetyAppIsActive()
        {
            if (!CheckIfPrimaryProjectIsExisting())
            {
                return false;
            }

            try
            {
                Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                if (APEnvironment.ObjectMgr.ExistsObject(GetPrimaryProjectHandle(), appGuid))
                {
                    IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), appGuid);
                    return typeof(ISafetyApplicationObject).IsAssignableFrom(metaStub.ObjectType);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Scans the project's selected nodes for safety application objects; when several are
        /// selected, the last match in enumeration order ends up in the out parameter.
        /// </summary>
        internal static bool CheckIfSafetyAppIsSelected(out Guid guidSelectedSafetyApp)
        {
            guidSelectedSafetyApp = Guid.Empty;

            if (!CheckIfPrimaryProjectIsExisting())
            {
                return false;
            }

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            foreach (ISVNode selSvoNode in proj.SelectedSVNodes)
            {
                if (typeof(ISafetyApplicationObject).IsAssignableFrom(selSvoNode.GetMetaObjectStub().ObjectType))
                {
                    guidSelectedSafetyApp = selSvoNode.ObjectGuid;
                    Debug.Assert(guidSelectedSafetyApp != System.Guid.Empty);
                }
            }
            // Guid.Empty marks "none found", so the return value is derived from the out parameter
            // rather than tracked separately.
            return guidSelectedSafetyApp != System.Guid.Empty;
        }


        /// <summary>
        /// Checks first that the active application is a safety application and then that its
        /// online counterpart is logged in.
        /// </summary>
        internal static bool CheckIfActiveSafetyAppIsOnline()
        {
            if (!CheckIfSafetyAppIsActive())
            {
                return false;
            }

            IOnlineApplication11 app = GetSafetyOnlineApp(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);

            return app != null ? app.IsLoggedIn : false; 
        }


        /// <summary>
        /// Same login test for a given guid; unknown guids, non-safety applications and missing
        /// online applications all give false.
        /// </summary>
        internal static bool CheckIfSafetyAppIsOnline(Guid guidSafetyApp)
        {
            IOnlineApplication11 app = GetSafetyOnlineApp(guidSafetyApp);

            return app != null ? app.IsLoggedIn : false; 
        }


        /// <summary>
        /// Walks two levels below the device. It looks at each child whose type is an
        /// ISafetyPlcLogicObject, then at that child's own children, and returns the first one that
        /// is an ISafetyApplicationObject.
        /// </summary>
        internal static Guid GetSafetyAppGuidByDeviceGuid(Guid guidSafetyDev)
        {
            if (!CheckIfPrimaryProjectIsExisting())
            {
                return Guid.Empty;
            }

            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(GetPrimaryProjectHandle(), guidSafetyDev))
                {
                    IMetaObjectStub metaStubSafetyDev = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), guidSafetyDev);

                    // Child order decides which safety application is returned when a device holds
                    // more than one.
                    foreach (Guid safetySubObjGuid in metaStubSafetyDev.SubObjectGuids)
                    {
                        IMetaObjectStub safetyMetaSubObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), safetySubObjGuid);
                        if (typeof(ISafetyPlcLogicObject).IsAssignableFrom(safetyMetaSubObjStub.ObjectType))
                        {
                            // The stub is fetched again by the child's own ObjectGuid before its
                            // sub objects are enumerated.
                            IMetaObjectStub safetyPlcLogicObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), safetyMetaSubObjStub.ObjectGuid);
                            foreach (Guid subSafetySubObjGuid in safetyPlcLogicObjStub.SubObjectGuids)
                            {
                                IMetaObjectStub safetySubSubObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), subSafetySubObjGuid);
                                if (typeof(ISafetyApplicationObject).IsAssignableFrom(safetySubSubObjStub.ObjectType))
                                {
                                    return safetySubSubObjStub.ObjectGuid;
                                }
                            }
                        }
                    }
                }
                // Guid.Empty is returned when the device is unknown, when no matching child
                // exists, or, below, when any exception occurs.
                return Guid.Empty;
            }
            catch
            {
                return Guid.Empty;
            }
        }



        /// <summary>
        /// Checks each link of the chain in turn, so a null Engine or Projects gives false instead
        /// of throwing.
        /// </summary>
        internal static bool CheckIfPrimaryProjectIsExisting()
        {
            return (APEnvironment.Engine != null) && 
                   (APEnvironment.Engine.Projects != null) && 
                   (APEnvironment.Engine.Projects.PrimaryProject != null);
        }


        /// <summary>
        /// Returns -1 as the handle when there is no primary project.
        /// </summary>
        internal static int GetPrimaryProjectHandle()
        {
            return CheckIfPrimaryProjectIsExisting() 
                    ? APEnvironment.Engine.Projects.PrimaryProject.Handle 
                    : -1;
        }


        /// <summary>
        /// False when there is no primary project, whatever handle is passed.
        /// </summary>
        internal static bool IsPrimaryProject(int nProjectHandle)
        {
            return CheckIfPrimaryProjectIsExisting() && 
                   nProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle;
        }


        /// <summary>
        /// Returns null, not an empty array, when there is no primary project.
        /// </summary>
        internal static Guid[] GetPrimaryProjectObjects()
        {
            return CheckIfPrimaryProjectIsExisting()
                    ? APEnvironment.ObjectMgr.GetAllObjects(GetPrimaryProjectHandle())
                    : null;
        }


        /// <summary>
        /// Returns the project's Id property as its name, or null without a primary project.
        /// </summary>
        internal static string GetPrimaryProjectName()
        {
            return CheckIfPrimaryProjectIsExisting()
                    ? APEnvironment.Engine.Projects.PrimaryProject.Id
                    : null;
        }


        /// <summary>
        /// Forces or writes variables of online applications which are passed as parameter.
        /// </summary>
        /// <param name="onlapps">the list of online applications</param>
        /// <param name="bForce">if true variables are forced, otherwise they are written</param>
        /// <returns>true if write or force succeeded without problems, otherwise false</returns>
        public static bool ForceWriteApplications(List<IOnlineApplication> onlapps, bool bForce)
        {
            // Prepared variables whose PreparedValue is still set after the write or force go into
            // one of two lists, and any entry makes the result false.
            StringCollection scNotSetVars = new StringCollection();
            StringCollection scSetButCannotVars = new StringCollection();

            bool bForceSucceeded = true;
            foreach (IOnlineApplication onlapp in onlapps)
            {
                try
                {
                    // A null PreparedVarRefs skips the application without counting as a failure;
                    // an empty application list therefore returns true.
                    IOnlineVarRef[] msleVarRefs = (IOnlineVarRef[])onlapp.PreparedVarRefs;
                    if (msleVarRefs != null)
                    {
                        if (bForce)
                        {
                            onlapp.ForceVariables(msleVarRefs);
                        }
                        else
                        {
                            onlapp.WriteVariables(msleVarRefs);
                        }

                        foreach (IOnlineVarRef msleVarRef in msleVarRefs)
                        {
                            if (msleVarRef.PreparedValue != null)
                            {
                                string stIdent = msleVarRef.Expression.ToString();

                                // A variable that is still forced after a plain write goes to the
                                // set-but-cannot list; every other leftover goes to the not-set
                                // list.
                                if (msleVarRef.Forced && !bForce)
                                {
                                    // 'unforce' variables must only be written if they are not forced
                                    if (!scSetButCannotVars.Contains(stIdent))
                                    {
                                        scSetButCannotVars.Add(stIdent);
                                    }
                                }
                                else if (!scNotSetVars.Contains(stIdent))
                                {
                                    scNotSetVars.Add(msleVarRef.Expression.ToString());
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // An exception marks the whole call as failed but does not stop the remaining
                    // applications from being processed.
                    bForceSucceeded = false;
                }
            }
            if (scNotSetVars.Count > 0 || scSetButCannotVars.Count > 0)
            {
                bForceSucceeded = false;
            }
            return bForceSucceeded;
        }



        /// <summary>
        /// Remove forces of all given online applications.
        /// </summary>
        /// <param name="onlineApps">online applications</param>
        /// <returns>false if removing of forces fails at least for one app</returns>
        public static bool UnforceApplications(List<IOnlineApplication> onlineApps)
        {
            // A CancelledByUserException, for one application or for the whole loop, is swallowed
            // and leaves the result unchanged; other exceptions make the result false.
            bool bRemoveForcesSucceeded = true;
            try
            {
                StringCollection scCannotRemoveForceVars = new StringCollection();
                foreach (IOnlineApplication onlineApp in onlineApps)
                {
                    try
                    {
                        if (!onlineApp.ReleaseForceValues())
                        {
                            // release force values fails too if there no forced values...
                            IOnlineVarRef[] msleVarRefs = (IOnlineVarRef[])onlineApp.PreparedVarRefs;
                            // A failed release adds each variable that still has a PreparedValue
                            // to the cannot-remove list, without duplicates, so the method returns
                            // false below.
                            foreach (IOnlineVarRef msleVarRef in msleVarRefs)
                            {
                                if (msleVarRef.PreparedValue != null)
                                {
                                    string stIdent = msleVarRef.Expression.ToString();
                                    if (!scCannotRemoveForceVars.Contains(stIdent))
                                    {
                                        scCannotRemoveForceVars.Add(msleVarRef.Expression.ToString());
                                    }
                                }
                            }
                        }
                        // else: removed forces successful
                    }
                    catch (CancelledByUserException) { }
                    catch
                    {
                        bRemoveForcesSucceeded = false;
                    }
                }
                if (scCannotRemoveForceVars.Count > 0)
                {
                    bRemoveForcesSucceeded = false;
                }
            }
            catch (CancelledByUserException) { }
            catch
            {
                bRemoveForcesSucceeded = false;
            }
            return bRemoveForcesSucceeded;
        }


        /// <summary>
        /// Attaches the project-closed and device-logout handlers and copies product name and frame
        /// form into SosHelper, guarded by s_bIsInitialized so a second call does nothing.
        /// </summary>
        internal static void InitializeSosHelper()
        {
            if (!s_bIsInitialized)
            {
                APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
                APEnvironment.OnlineMgr.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);

                SosHelper.ProductName = APEnvironment.Engine.OEMCustomization.ProductName;
                SosHelper.FrameForm = APEnvironment.FrameForm;

                // The pin util and crc calculator are created only when SosHelper has none yet, so
                // values set elsewhere are kept.
                if (SosHelper.PinUtil == null) SosHelper.PinUtil = APEnvironment.TryCreateSafetyPinUtil();
                if (SosHelper.CrcCalculator == null) SosHelper.CrcCalculator = APEnvironment.TryCreateSafetyCrcCalculator();

                s_bIsInitialized = true;
            }
        }


        /// <summary>
        /// Drops the stored dialog confirmations for the guid of the device that logged out.
        /// </summary>
        private static void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // check all applications of logout device
            SosOnlineController.ClearDialogConfirmations(e.GuidObject);
        }

        /// <summary>
        /// On project close both confirmations and reply codes are cleared with Guid.Empty rather
        /// than a specific object guid.
        /// </summary>
        private static void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            SosOnlineController.ClearDialogConfirmations(Guid.Empty);
            SosOnlineController.ClearReplyCodes(Guid.Empty);
        }


        /// <summary>
        /// Creates or opens both option subkeys under the HKLM option root and stores them in
        /// Helper; when there is no primary project, Helper is left as it was.
        /// </summary>
        internal static void InitializeOptions()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                Helper.PinUtilOptionKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKLM).CreateSubKey(PIN_UTIL_SUB_KEY);
                Helper.ConnectIdentOptionKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKLM).CreateSubKey(CONNECT_IDENT_SUB_KEY);
            }
        }


        /// <summary>
        /// NOTLOADED, LOADING, LOADED and ABORTED all map to NotLoaded, so a loaded but not running
        /// application is not shown as Stopped; STOP and WAITING_FOR_CONFIRMATION map to Stopped.
        /// </summary>
        internal static ApplicationState ConvertSrtsAppStateToAppState(SrtsOnlineApplicationState state)
        {
            switch (state)
            {
                case SrtsOnlineApplicationState.RUN:
                    return ApplicationState.Run;
                case SrtsOnlineApplicationState.NOTLOADED:
                case SrtsOnlineApplicationState.LOADING:
                case SrtsOnlineApplicationState.LOADED:
                case SrtsOnlineApplicationState.ABORTED:
                    return ApplicationState.NotLoaded;
                case SrtsOnlineApplicationState.STOP:
                case SrtsOnlineApplicationState.WAITING_FOR_CONFIRMATION:
                    return ApplicationState.Stopped;
                case SrtsOnlineApplicationState.INVALID:
                default:
                    // INVALID and any value not listed map to Invalid.
                    return ApplicationState.Invalid;
            }
        }

        /// <summary>
        /// Both OPERATION_BA and OPERATION_DL count as Operational, and SYSTEMERROR becomes
        /// SystemFailure.
        /// </summary>
        internal static OperatingState ConvertSrtsOpStateToOpState(SrtsOnlineDeviceState state)
        {
            switch (state)
            {
                case SrtsOnlineDeviceState.OPERATION_BA:
                case SrtsOnlineDeviceState.OPERATION_DL:
                    return OperatingState.Operational;
                case SrtsOnlineDeviceState.UNDEFINED:
                case SrtsOnlineDeviceState.IDLE:
                case SrtsOnlineDeviceState.LOADING:
                    return OperatingState.NoMode;
                case SrtsOnlineDeviceState.SYSTEMERROR:
                    return OperatingState.SystemFailure;
                // Values not listed fall back to NoMode, the same result as UNDEFINED, IDLE and
                // LOADING.
                default:
                    return OperatingState.NoMode;
            }
        }
    }
}
