/*
 * Finds the application that owns a visualization and keeps its visu-related children consistent:
 * the cyclic visu task, or a call in the single allowed task, under the task configuration; the
 * visual manager; and its target and web clients. A constructor or FromApplication resolves the
 * application stub (and, in the visu case, the visu stub) once, and every instance method works
 * from those fields. Task lookup and removal match POU calls against VISU_PRG and MainVisuProgram,
 * which is chosen per call from the target-visu-light check. Changes go through GetObjectToModify,
 * with SetObject in a finally block, and most public methods swallow exceptions and report
 * NothingDone instead.
 */
using System;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Helps to do tasks that are needed in the tasks concerning visualization in the application. Use this object e.g. to add a visu task to an application.
    /// </summary>
    /// <example>The usage typically looks like this:<br></br>
    /// <code>
    /// ITargetMgr tm = env.Projects.PrimaryProject.ActiveTarget;
    /// VisuTaskUpdater vtu = new VisuTaskUpdater(tm.ProjectHandle, tm.HandleOrType);
    /// vtu.AddVisuTaskIfNeeded();
    /// </code>
    /// </example>
    /// <version><1.0.1.0></version>
    internal class VisuTaskUpdater
    {
    	#region fields
    	
    	/// <summary>
    	/// Project handle used for most object manager lookups, removals and additions done by the
    	/// instance methods.
    	/// </summary>
    	private int _iProjHandle;
        /// <summary>
        /// Stub of the owning application; null when the guid did not resolve to an application, in
        /// which case most public methods return early without doing anything.
        /// </summary>
        private IMetaObjectStub _mosApplication;
        /// <summary>
        /// Stub of the visualization itself; set only by the visu-guid constructor path, so it
        /// stays null for instances made by FromApplication or with bIsApplication true.
        /// </summary>
        private IMetaObjectStub _mosVisu;

        // the maintask
        const string MAINVISUTASK_NONAMESPACE = "VISU_PRG";
        /// <summary>
        /// Legacy POU name that FindVisuTask also accepts as an existing visu call; the removal
        /// paths do not match it.
        /// </summary>
        const string MAINVISUTASK_OLD = "VisuWithClientHandling";
        /// <summary>
        /// Name given to the task created in multi-tasking mode, and the only task name
        /// RemoveVisuTask looks at when more than one task is allowed.
        /// </summary>
        internal const string MAINVISUTASK_NAME = "VISU_TASK";

    	#endregion
    	
    	#region construction/destruction
    	
        /// <summary>
        /// Initializes a new instance of the <see cref="VisuTaskUpdater"></see> class.
        /// </summary>
        /// <version><1.0.1.0></version>
        /// <param name="nProjectHandleVisu">Handle of the project, where the visualization is in. The visu task is
        /// in the application (<paramref name="gdVisuObject"/> as visu config) connected to that visu.</param>
        /// <param name="gdVisuObject">Guid of the visualization.</param>
        public VisuTaskUpdater(int nProjectHandleVisu, Guid gdVisuObject)
            : this(nProjectHandleVisu, gdVisuObject, false)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuTaskUpdater"></see> class.
        /// </summary>
        /// <version><1.0.1.0></version>
        /// <param name="nProjectHandle">The project handle of the visu or the project handle of the application, dependent on
        /// wether the visu or the application object should be send.</param>
        /// <param name="gdObj">Guid of the visu or the application object.</param>
        /// <param name="bIsApplication">Flag if the <paramref name="nProjectHandle"/> and <paramref name="gdObj"/> specifies 
        /// a project handle and an guid of an application or not. <see langword="false"/> for no application or 
        /// <see langword="true"/> for application.</param>
        public VisuTaskUpdater(int nProjectHandle, Guid gdObj, bool bIsApplication)
        {
            // The handle is stored before either branch, so it is kept even when no stub can be
            // resolved.
            _iProjHandle = nProjectHandle;
            // On the application path the stub is fetched directly, without the existence or type
            // checks that the visu path and FromApplication make.
            if (bIsApplication)
            {
                _mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObj);
            }
            else
            {
                // A visu guid that does not exist leaves both stubs null.
                if (APEnvironment.ObjectMgr.ExistsObject(_iProjHandle, gdObj))
                {
                    _mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, gdObj);
                    // A root visu, with an empty parent guid, has no application, so
                    // _mosApplication stays null.
                    if (_mosVisu.ParentObjectGuid != Guid.Empty)
                    {
                        IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, _mosVisu.ParentObjectGuid);
                        // Only a parent of application type is accepted; a visu placed under any
                        // other kind of object leaves the updater without an application.
                        if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                        {
                            _mosApplication = mosParent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used only by FromApplication, which fills the fields itself instead of going through the
        /// visu lookup.
        /// </summary>
        private VisuTaskUpdater()
        {
        }
        #endregion

        #region static methods

        /// <summary>
        /// Creates a task updater that works on an application object.
        /// </summary>
        /// <version><1.0.1.0></version>
        /// <param name="nProjectHandleVisu">The project handle of the application object.</param>
        /// <param name="gdApplication">The Guid of the application object.</param>
        /// <returns>The created task updater object.</returns>
        public static VisuTaskUpdater FromApplication(int nProjectHandleVisu, Guid gdApplication)
        {
            // _mosVisu is never set here, so on the result the parameterless
            // AddVisualManagerIfNeeded throws InvalidOperationException.
            VisuTaskUpdater vtu = new VisuTaskUpdater();
            vtu._iProjHandle = nProjectHandleVisu;
            // A missing guid or a non-application object still returns an instance, but with a
            // null application, so its methods do nothing.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandleVisu, gdApplication))
            {
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleVisu, gdApplication);
                if (typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
                {
                    vtu._mosApplication = mosApp;
                }
            }
            return vtu;
        }

        #endregion

        #region methods

        /// <version><1.0.1.0></version>
        public VisuTaskUpdateInformation AddVisuTaskIfNeeded()
        {
            // No owning application was resolved, so there is no task configuration to work on.
            if (_mosApplication == null)    // just a safty paws for not having broken projects
            {
                return VisuTaskUpdateInformation.NothingDone;
            }

            // When the visualization runs in internal mode, no visu task is added.
            if (VisualModeUtilities.IsVisualizationUsedInInternalMode(_mosApplication))
            {
                return VisuTaskUpdateInformation.NothingDone;
            }

            // Returns ExistedAlready, PouCallAdded, NewTaskAdded or NothingDone, as decided in
            // AddVisualizationTask.
            return AddVisualizationTask();
        }

        /// <version><1.0.1.0></version>
        public void AddVisualManagerIfNeeded()
        {
            // Requires an instance built from a visu guid, because the visu's own name is used as
            // the start visualization.
            if (_mosVisu == null)
            {
                throw new InvalidOperationException("Unexpected call to VisuTaskUpdater.AddVisualManagerIfNeeded");
            }
            // The visu's object name becomes StartVisu of a newly created visual manager; an
            // existing manager is left unchanged.
            AddVisualManagerIfNeeded(_mosVisu.Name);
        }

        /// <version><1.0.1.0></version>
        public void AddVisualManagerIfNeeded(string stStartVisu)
        {
            if (_mosApplication == null)    // fuer fehlerhafte projekte
            {
                return;
            }
            // Creates a visual manager under the application only if none is there yet.
            AddVisualManager(stStartVisu);
        }

        /// <version><1.0.1.0></version>
        public void RemoveVisualManager()
        {
            if (_mosApplication == null)    // fuer fehlerhafte projekte
            {
                return;
            }
            // Any exception during lookup or removal is swallowed, so a failed removal is silent.
            try
            {
                // Only the first visual manager among the application's direct children is found
                // and removed.
                IMetaObjectStub mosVisuMgr = GetVisualManagerIfAvailable(_mosApplication);
                if (mosVisuMgr != null)
                {
                    APEnvironment.ObjectMgr.RemoveObject(_iProjHandle, mosVisuMgr.ObjectGuid);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <version><1.0.1.0></version>
        public VisuTaskUpdateInformation RemoveVisuTask()
        {
            // Without an application nothing is touched and NothingDone is returned.
            if (_mosApplication == null)    // fuer fehlerhafte projekte
            {
                return VisuTaskUpdateInformation.NothingDone;
            }

            try
            {
                // With no task configuration under the application the loop is skipped and
                // NothingDone is returned.
                IMetaObjectStub mosTaskConfigStub = GetTaskConfigIfAvailable(_mosApplication);
                if (mosTaskConfigStub != null)
                {
                    IMetaObject moTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTaskConfigStub.ProjectHandle, mosTaskConfigStub.ObjectGuid);
                    // The mode is read once from the target task info: MaxNumOfTasks == 1 means
                    // single tasking.
                    bool bSingleTasking = IsSingleTasking(moTaskConfig);
                    foreach (Guid gdTask in moTaskConfig.SubObjectGuids)
                    {
                        IMetaObjectStub mosTask = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, gdTask);
                        if (typeof(ITaskObject).IsAssignableFrom(mosTask.ObjectType))
                        {
                            // In single tasking the visu program is only a call inside some task,
                            // so every task is scanned for it rather than one being removed.
                            if (bSingleTasking)
                            {
                                IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid);
                                ITaskObject to = (ITaskObject)moTask.Object;
                                VisuTaskUpdateInformation retVal = RemovePouCall(to, moTask);
                                // The first task in which the POU call was actually removed ends
                                // the scan; otherwise the next task is tried.
                                if (retVal != VisuTaskUpdateInformation.NothingDone)    // suche weiter...
                                {
                                    return retVal;
                                }
                            }
                            else if (mosTask.Name == VisuTaskUpdater.MAINVISUTASK_NAME)
                            {
                                // In multi-tasking only the task named VISU_TASK is considered;
                                // other tasks are left alone even if they call the visu program.
                                IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid);
                                ITaskObject to = (ITaskObject)moTask.Object;
                                // A task that still has its default 100 ms interval and one visu
                                // call is treated as created by this class and removed whole.
                                if (IsOriginalVisuTask(to))
                                {
                                    // The whole task object, with its POU calls, is removed from
                                    // the project.
                                    APEnvironment.ObjectMgr.RemoveObject(_iProjHandle, mosTask.ObjectGuid);
                                    // Writes the task configuration back after its child task is
                                    // removed.
                                    SafeTouchTaskconfig(moTaskConfig.ObjectGuid);
                                    return VisuTaskUpdateInformation.TaskRemoved;
                                }
                                else
                                {
                                    // task enthaelt mehrere pou-calls, muss aber nicht der visu-task sein
                                    if (to.POUs.Count > 1)
                                    {
                                        // A VISU_TASK with several POU calls keeps its other calls
                                        // and loses only the visu call; with a single call but
                                        // edited timing, nothing is removed and the scan goes on.
                                        return RemovePouCall(to, moTask);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when nothing matched or an exception was swallowed.
            return VisuTaskUpdateInformation.NothingDone;
        }

        /// <summary>
        /// Removes the visu program from one task in two steps: first the first matching sub-object
        /// of the task, then the first matching entry of its POU list. Only the second step sets
        /// PouCallRemoved, so a task that had just the sub-object still reports NothingDone.
        /// </summary>
        internal VisuTaskUpdateInformation RemovePouCall(ITaskObject to, IMetaObject moTask)
        {
            VisuTaskUpdateInformation retVal = VisuTaskUpdateInformation.NothingDone;

            // Sub-objects are looked up and removed in the primary project, not under
            // _iProjHandle.
            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Sub-objects that do not exist in that project are skipped.
            foreach (Guid gd in moTask.SubObjectGuids)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(handle, gd))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(handle, gd);
                    // Names are compared ordinally ignoring case, so "visu_prg" matches VISU_PRG.
                    if (string.Compare(mo.Name, MAINVISUTASK_NONAMESPACE, StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(mo.Name, MainVisuProgram, StringComparison.OrdinalIgnoreCase) == 0 )
                    {
                        APEnvironment.ObjectMgr.RemoveObject(handle, gd);
                        break;
                    }
                }
            }

            // The index i is found on the read-only task and then used on the modifiable copy,
            // which relies on both having the same POU order.
            for (int i = 0; i < to.POUs.Count; i++ )
            {
                IPouObject po = to.POUs[i];
                if (string.Compare(po.Name, MAINVISUTASK_NONAMESPACE, StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(po.Name, MainVisuProgram, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Manipulation notwendig...
                    IMetaObject mo = null;
                    try
                    {
                        // The task must be checked out for modification; the read-only object
                        // passed in is not changed.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(moTask);
                        to = (ITaskObject)mo.Object;
                        // Only the first matching call is removed, because the loop breaks right
                        // after; a second matching call would stay.
                        to.POUs.RemoveAt(i);
                    }
                    finally
                    {
                        if (mo != null)
                        {
                            // SetObject runs in finally, so the checked-out object is written back
                            // even if RemoveAt throws.
                            APEnvironment.ObjectMgr.SetObject(mo, true);
                        }
                    }
                    retVal = VisuTaskUpdateInformation.PouCallRemoved;
                    break;
                }
            }
            return retVal;
        }

        /// <version><1.0.1.0></version>
        public string MainVisuProgram
        {
            get
            {
                // The Debug.Assert only fires in debug builds; in release builds a null factory
                // result would fail at the last return.
                ILibraryIdentifiers identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(null);
                System.Diagnostics.Debug.Assert(identifiers != null);
                // With neither stub set, the target-visu-light check is skipped and the library
                // identifier is used.
                if (_mosVisu != null || _mosApplication != null)
                {
                    Guid gdStart = Guid.Empty;
                    // The application guid takes priority over the visu guid as the starting point
                    // for the check.
                    if (_mosApplication != null)
                    {
                        gdStart = _mosApplication.ObjectGuid;
                    }
                    else if (_mosVisu != null)
                    {
                        gdStart = _mosVisu.ObjectGuid;
                    }
                    TargetVisuLight tv = new TargetVisuLight(_iProjHandle, gdStart);
                    // For a target visu light, the plain VISU_PRG name is used instead of the
                    // library's program name.
                    if (tv.IsTargetVisuLight())
                    {
                        return VisuTaskUpdater.MAINVISUTASK_NONAMESPACE;
                    }
                }
                // Otherwise the program name comes from the library identifiers; the property is
                // re-evaluated on every access.
                return identifiers.Visu_Prg;
            }
        }
        
        /// <summary>
        /// Will insert any of target/web client? (also taking into account the preventTarget/preventWeb parameter.
        /// </summary>
        public static bool WillInsertAnyTargetClient(int projectHandle, Guid gdVisuMgr, bool bPreventTargetClient, bool bPreventWebClient)
        {
           // Checks whether either client kind would be added, without adding anything.
           IMetaObjectStub mosVisuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdVisuMgr);
           
           // A prevent flag skips its check entirely; both prevented always gives false.
           if ( !bPreventTargetClient
             && HaveToInsertTargetVisuClient(mosVisuMgr) )
              return true;

           if ( !bPreventWebClient
             && HaveToInsertWebVisuClient(mosVisuMgr) )
              return true;

           return false;
        }
        
        /// <summary>
        /// True only when the manager supports target visu, wants it inserted by default, and has
        /// no target visualization child yet.
        /// </summary>
        private static bool HaveToInsertTargetVisuClient(IMetaObjectStub mosVisuMgr)
        {
           IVisualManagerObject vmObj
              = (IVisualManagerObject) APEnvironment.ObjectMgr
                   .GetObjectToRead(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid).Object;

           // The && chain stops at the first false condition, so the child lookup runs only when
           // the first two hold.
           return TargetClientCommon.SupportsTargetVisu(vmObj)
             && TargetClientCommon.InsertByDefault(vmObj)
             && !VisuTaskUpdater.ContainsChildObject<ITargetVisualizationObject>(mosVisuMgr);
        }

        /// <summary>
        /// Same rule as the target check, applied to web visualization support and web
        /// visualization children.
        /// </summary>
        private static bool HaveToInsertWebVisuClient(IMetaObjectStub mosVisuMgr)
        {
           IVisualManagerObject vmObj
              = (IVisualManagerObject) APEnvironment.ObjectMgr
                   .GetObjectToRead(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid).Object;

           // An existing web visualization child blocks insertion, so repeated calls never add a
           // second one.
           return WebVisualizationCommon.SupportsWebVisu(vmObj)
             && WebVisualizationCommon.InsertByDefault(vmObj)
             && !VisuTaskUpdater.ContainsChildObject<IWebVisualizationObject>(mosVisuMgr);
        }

        /// <version><1.0.1.0></version>
        public void AddVisualClientsIfNeeded()
        {
            // Any exception, including a null application stub failing the lookup, is swallowed.
            try
            {
                // Without a visual manager under the application, no clients are added.
                IMetaObjectStub vm = GetVisualManagerIfAvailable(_mosApplication);
                if (vm != null)
                {
                    // Called before the clients are added, as on the bSetStartVisu paths; its
                    // return value is not used.
                    Utilities.GetStartVisualization(vm);

                    // The target client is tried before the web client; each decides independently
                    // and swallows its own errors.
                    AddTargetClientIfNeeded(vm, _iProjHandle);
                    AddWebClientIfNeeded(vm, _iProjHandle);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Public entry taking a project handle and visual manager guid; bSetStartVisu controls
        /// whether GetStartVisualization is called first.
        /// </summary>
        public static void AddTargetClientIfNeeded(int projectHandle, Guid gdVisuMgr, bool bSetStartVisu)
        {
            IMetaObjectStub vm = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdVisuMgr);
            if (vm != null)
            {
                // The start visualization step runs only when requested, before the client is
                // added.
                if (bSetStartVisu)
                {
                   Utilities.GetStartVisualization(vm);
                }
                AddTargetClientIfNeeded(vm, projectHandle);
            }
        }

        /// <summary>
        /// Adds a target visualization object under the visual manager when
        /// HaveToInsertTargetVisuClient says so; exceptions are swallowed.
        /// </summary>
        private static void AddTargetClientIfNeeded( IMetaObjectStub mosVisualManager, int iprojectHandle )
        {
            try
            {
                if (mosVisualManager != null)
                {
                    // Guards against duplicates: an existing target visualization child makes this
                    // a no-op.
                    if(HaveToInsertTargetVisuClient(mosVisualManager))
                    {
                        TargetVisualizationObjectFactory fac = new TargetVisualizationObjectFactory();
                        ITargetVisualizationObject obj = (ITargetVisualizationObject)fac.Create();

                        // Added as the manager's child with a fresh guid and a localized name; -1
                        // is passed as the last AddObject argument.
                        Guid g = APEnvironment.ObjectMgr.AddObject(iprojectHandle, mosVisualManager.ObjectGuid,
                           Guid.NewGuid(), obj,
                           APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetVisualizationObjectName"),
                           -1);
                        // The factory is told about the new object only after AddObject has
                        // returned its guid.
                        fac.ObjectCreated(iprojectHandle, g);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Web counterpart of the public AddTargetClientIfNeeded, with the same start visu option.
        /// </summary>
        public static void AddWebClientIfNeeded(int projectHandle, Guid gdVisuMgr, bool bSetStartVisu)
        {
            IMetaObjectStub vm = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdVisuMgr);
            if (vm != null)
            {
                if (bSetStartVisu)
                {
                   Utilities.GetStartVisualization(vm);
                }
                AddWebClientIfNeeded(vm, projectHandle);
            }
        }

        /// <summary>
        /// Adds a web visualization object under the visual manager when HaveToInsertWebVisuClient
        /// says so; exceptions are swallowed.
        /// </summary>
        private static void AddWebClientIfNeeded(IMetaObjectStub mosVisualManager, int iprojectHandle)
        {
            try
            {
                if (mosVisualManager != null)
                {
                    // An existing web visualization child makes this a no-op.
                    if (HaveToInsertWebVisuClient(mosVisualManager))
                    {
                        WebVisualizationObjectFactory fac = new WebVisualizationObjectFactory();
                        IWebVisualizationObject obj = (IWebVisualizationObject)fac.Create();

                        Guid g = APEnvironment.ObjectMgr.AddObject(iprojectHandle, mosVisualManager.ObjectGuid, Guid.NewGuid(), obj,
                           APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WebVisualizationObjectName"),
                           -1);
                        // As for the target client, the factory is notified after the add with the
                        // new guid.
                        fac.ObjectCreated(iprojectHandle, g);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <version><1.0.1.0></version>
        public bool IsSingleTaskingSystem()
        {
            // No application means false, not an exception.
            if (_mosApplication == null)
            {
                return false;
            }
            // No task configuration under the application also yields false.
            IMetaObjectStub mosTaskConfig = GetTaskConfigIfAvailable(_mosApplication);
            if (mosTaskConfig == null)
            {
                return false;
            }
            IMetaObject moTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTaskConfig.ProjectHandle, mosTaskConfig.ObjectGuid);
            // True only when the target task info exists and allows exactly one task.
            return IsSingleTasking(moTaskConfig);
        }

        /// <version>4.7.3.0</version>
        public string SingleTaskingGetTaskName()
        {
            // Returns the name of the first child of the task configuration, or null when there is
            // no task configuration or it has no children.
            IMetaObjectStub mosTaskConfig = GetTaskConfigIfAvailable(_mosApplication);
            if (mosTaskConfig == null)
            {
                return null;
            }

            IMetaObjectStub mosTask = null;
            bool bSingleTasking;
            // FindVisuTask's return value is ignored; only its first-task out value is used here.
            FindVisuTask(mosTaskConfig, out mosTask, out bSingleTasking);
            if (mosTask != null)
            {
                IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid);
                ITaskObject to = (ITaskObject)moTask.Object;
                // The name is read from the task object, not from the stub.
                return to.Name;
            }

            return null;
        }

        #endregion

        #region private methods

        /// <summary>
        /// True when the visual manager has at least one child of type T.
        /// </summary>
        private static bool ContainsChildObject<T>( IMetaObjectStub mosVisuMgr )
        {
           Debug.Assert( mosVisuMgr != null, "mosVisuMgr != null" );
           // Delegates to Utilities.FindFirstChildObjectStub; only a non-null result matters.
           return Utilities.FindFirstChildObjectStub<T>( mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid ) != null;
        }

        /// <summary>
        /// Creates a visual manager under the application when none exists, setting StartVisu only
        /// for a non-empty name; exceptions are swallowed.
        /// </summary>
        private void AddVisualManager(string stStartVisu)
        {
            try
            {
                // An existing manager is left as it is, including its StartVisu.
                IMetaObjectStub mosVisMgr = GetVisualManagerIfAvailable(_mosApplication);
                if (mosVisMgr == null)
                {
                    VisualManagerObjectFactory fac = new VisualManagerObjectFactory();
                    IVisualManagerObject obj = (IVisualManagerObject)fac.Create();

                    // A null or empty start name keeps the factory's default StartVisu.
                    if (stStartVisu != null && stStartVisu.Length > 0)
                    {
                        obj.ViewSettings.StartVisu = stStartVisu;
                    }

                    // The manager is added directly under the application with a fresh guid and
                    // localized name.
                    Guid g = APEnvironment.ObjectMgr.AddObject(_iProjHandle, _mosApplication.ObjectGuid, Guid.NewGuid(), (IObject)obj,
                        APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualManagerObjectName"),
                        -1);
                    fac.ObjectCreated(_iProjHandle, g);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first task whose POU list calls the visu program under one of its known
        /// names, or null. It also reports the first child of the task configuration and the
        /// tasking mode, and creates a task configuration when none is passed in.
        /// </summary>
        private IMetaObjectStub FindVisuTask(IMetaObjectStub mosTaskConfig, out IMetaObjectStub mosFirstTask, out bool bSingleTasking)
        {
            // Out values are set before the try so they are defined when an exception leads to
            // null; values assigned before the exception are kept.
            bSingleTasking = false;
            mosFirstTask = null;
            try
            {
                // A missing task configuration is created and added under the application, so
                // callers must look the stub up again afterwards.
                if (mosTaskConfig == null)  // add one task configuration
                {
                    ITaskConfigObject tco = APEnvironment.CreateTaskConfigObject();
                    Guid g = APEnvironment.ObjectMgr.AddObject(_mosApplication.ProjectHandle, _mosApplication.ObjectGuid, Guid.NewGuid(), tco,
                        "Task configuration", -1);
                    mosTaskConfig = APEnvironment.ObjectMgr.GetMetaObjectStub(_mosApplication.ProjectHandle, g);
                }
                if (mosTaskConfig != null)
                {
                    IMetaObject moTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTaskConfig.ProjectHandle, mosTaskConfig.ObjectGuid);
                    bSingleTasking = IsSingleTasking(moTaskConfig);
                    // An empty configuration returns null with mosFirstTask still null.
                    if (mosTaskConfig.SubObjectGuids.Length > 0)
                    {
                        foreach (Guid gdTask in mosTaskConfig.SubObjectGuids)
                        {
                            IMetaObjectStub mosTask = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, gdTask);
                            // mosFirstTask is the first child of any type, not necessarily a task.
                            if (mosFirstTask == null)
                            {
                                mosFirstTask = mosTask;
                            }
                            // Children that are not tasks are skipped for matching.
                            if (typeof(ITaskObject).IsAssignableFrom(mosTask.ObjectType))
                            {
                                IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid);
                                ITaskObject to = (ITaskObject)moTask.Object;
                                for (int i = 0; i < to.POUs.Count; i++)
                                {
                                    IPouObject po = to.POUs[i];
                                    // Matches VISU_PRG, the legacy name or MainVisuProgram,
                                    // ignoring case; MainVisuProgram is evaluated again for every
                                    // POU.
                                    if (string.Compare(po.Name, MAINVISUTASK_NONAMESPACE, StringComparison.OrdinalIgnoreCase) == 0 ||
                                        string.Compare(po.Name, MAINVISUTASK_OLD, StringComparison.OrdinalIgnoreCase) == 0 ||
                                        string.Compare(po.Name, MainVisuProgram, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        return mosTask;
                                    }
                                }
                            }
                        }
                    }
                }
                // No task calls the visu program.
                return null;
            }
            catch (Exception)
            {
                // Any exception gives null, which callers treat as no visu task present.
                return null;
            }
        }
        
        /// <summary>
        /// Ensures the application has a visu call. Single tasking appends a call to the first
        /// task; multi-tasking adds a new VISU_TASK and then applies the priority and cycle time
        /// from target visualizations.
        /// </summary>
        private VisuTaskUpdateInformation AddVisualizationTask()
        {
            try
            {
                IMetaObjectStub mosTaskConfig = GetTaskConfigIfAvailable(_mosApplication);
                IMetaObjectStub mosFirstTask;
                bool bSingleTasking;
                // May create the task configuration as a side effect, which is why the stub is
                // fetched again below.
                IMetaObjectStub mosTask = FindVisuTask(mosTaskConfig, out mosFirstTask, out bSingleTasking);
                // A null stub here means FindVisuTask has just created the configuration, so it is
                // looked up again.
                if (mosTaskConfig == null)  //  taskConfig just created!
                {
                    mosTaskConfig = GetTaskConfigIfAvailable(_mosApplication);
                }
                // An existing call to the visu program in any task means nothing is added.
                if (mosTask != null)
                {
                    return VisuTaskUpdateInformation.ExistedAlready;
                }
                // In single tasking the call is appended to the first child of the configuration;
                // with no child, nothing is done.
                if (bSingleTasking)
                {
                    if (mosFirstTask != null)
                    {
                        AddCallToTaskObject(mosFirstTask);
                        return VisuTaskUpdateInformation.PouCallAdded;
                    }
                    return VisuTaskUpdateInformation.NothingDone;
                }
                else
                {
                    // Multi-tasking: a separate task is created through the task configuration
                    // utilities.
                    ITaskConfigUtilities tcu = APEnvironment.CreateTaskConfigUtilities();
                    tcu.Initialize(mosTaskConfig.ProjectHandle, mosTaskConfig.ObjectGuid);
                    // The new task calls MainVisuProgram and is named VISU_TASK; the interval
                    // string "100" is parsed to 100.
                    tcu.AddTask(MainVisuProgram,  MAINVISUTASK_NAME, "visualization", int.Parse(VisuTaskInterval), false );

                    // erst versuchen, werte aus visumanager zu setzen

                    int iPrio = -1;
                    // -1 and the empty string mean no value was found; values found later in the
                    // loop overwrite earlier ones.
                    string stInterval = String.Empty;
                    IMetaObjectStub mosVisuMgr = GetVisualManagerIfAvailable(_mosApplication);
                    if (mosVisuMgr != null)
                    {
                        Guid[] gdVisuObjects = mosVisuMgr.SubObjectGuids;
                        if (gdVisuObjects != null)
                        {
                            // Each target visualization under the manager is read; non-target
                            // children are skipped.
                            foreach (Guid gd in gdVisuObjects)
                            {
                                IMetaObjectStub mosTargetVisualization = APEnvironment.ObjectMgr.GetMetaObjectStub(mosVisuMgr.ProjectHandle, gd);
                                Debug.Assert(mosTargetVisualization != null);
                                if (ReflectionHelper.CheckImplementsInterface(mosTargetVisualization.ObjectType, typeof(ITargetVisualizationObject).FullName))
                                {
                                    IMetaObject moTargetVis = APEnvironment.ObjectMgr.GetObjectToRead(mosTargetVisualization.ProjectHandle, mosTargetVisualization.ObjectGuid);
                                    Debug.Assert(mosTargetVisualization != null);
                                    ITargetVisualizationObject tvObCacheless = (ITargetVisualizationObject)moTargetVis.Object;
                                    ITargetVisualizationViewSettings2 vs2 = tvObCacheless.ViewSettings as ITargetVisualizationViewSettings2;
                                    if (vs2 != null)
                                    {
                                        // -1 marks an unset value, so it is not copied. For
                                        // example, priority 5 and cycle time -1 give iPrio 5 and
                                        // leave stInterval empty.
                                        if (vs2.VisuTaskPriority != -1)
                                        {
                                            iPrio = vs2.VisuTaskPriority;
                                        }
                                        if (vs2.VisuTaskCycleTime != -1)
                                        {
                                            stInterval = vs2.VisuTaskCycleTime.ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // With neither value found, the task keeps the settings it was created with.
                    if (iPrio != -1 || stInterval != string.Empty)
                    {
                        // The task is searched for again to get its stub, using the same name
                        // matching as before.
                        mosTask = FindVisuTask(mosTaskConfig, out mosFirstTask, out bSingleTasking);
                        if (mosTask != null)
                        {
                            IMetaObject moTask = null;
                            try
                            {
                                moTask = APEnvironment.ObjectMgr.GetObjectToModify(mosTask.ProjectHandle, mosTask.ObjectGuid);
                                ITaskObject to = (ITaskObject)moTask.Object;

                                // Priority and interval are only applied to cyclic tasks. For the
                                // example above, Priority becomes "5" and Interval stays "100".
                                if (to.KindOf == KindOfTask.Cyclic)
                                {
                                    if (iPrio != -1)
                                    {
                                        to.Priority = iPrio.ToString();
                                    }
                                    if (stInterval != string.Empty)
                                    {
                                        to.Interval = stInterval;
                                    }
                                    // The unit is set to ms whenever either value is applied,
                                    // matching the millisecond cycle time.
                                    to.IntervalUnit = VisuTaskIntervalUnit;
                                }
                            }
                            finally
                            {
                                if (moTask != null)
                                {
                                    // SetObject runs in finally, so the modified task is written
                                    // back even if a setter throws.
                                    APEnvironment.ObjectMgr.SetObject(moTask, true);
                                }
                            }
                        }
                    }
                }
                // NewTaskAdded is returned even when the value copy found no matching task.
                return VisuTaskUpdateInformation.NewTaskAdded;
            }
            catch (Exception)
            {
            }
            // Only reached after an exception was swallowed.
            return VisuTaskUpdateInformation.NothingDone;
        }

        /// <summary>
        /// Default cycle interval as a string; it is parsed for AddTask and compared as a string in
        /// IsOriginalVisuTask.
        /// </summary>
        private string VisuTaskInterval
        {
            get { return "100"; }
        }

        /// <summary>
        /// Default interval unit, used when creating or adjusting the task and when recognizing an
        /// unmodified one.
        /// </summary>
        private string VisuTaskIntervalUnit
        {
            get { return "ms"; }
        }

        /// <summary>
        /// Recognizes an unmodified visu task: unit ms, interval "100", exactly one POU call named
        /// MainVisuProgram or VISU_PRG. These are exact, case-sensitive string comparisons, unlike
        /// the ordinal ignore-case matching elsewhere.
        /// </summary>
        private bool IsOriginalVisuTask(ITaskObject to)
        {
            return to.IntervalUnit == VisuTaskIntervalUnit
                && to.Interval == VisuTaskInterval 
                && to.POUs.Count == 1 
                && (to.POUs[0].Name == MainVisuProgram || to.POUs[0].Name == VisuTaskUpdater.MAINVISUTASK_NONAMESPACE);
        }

        /// <summary>
        /// Returns the first direct child of the application that is a task configuration, or null;
        /// only direct children are searched.
        /// </summary>
        private IMetaObjectStub GetTaskConfigIfAvailable(IMetaObjectStub mosApp)
        {
            Guid[] gdSubs = mosApp.SubObjectGuids;
            foreach (Guid gd in gdSubs)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, gd);
                if (typeof(ITaskConfigObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first direct child of the application that is a visual manager, or null.
        /// </summary>
        private IMetaObjectStub GetVisualManagerIfAvailable(IMetaObjectStub mosApp)
        {
            Guid[] gdSubs = mosApp.SubObjectGuids;
            foreach (Guid gd in gdSubs)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, gd);
                if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Expects the task configuration object to implement ITaskConfigObject2; the cast throws
        /// otherwise.
        /// </summary>
        private bool IsSingleTasking(IMetaObject moTaskConfig)
        {
            ITargetTaskInfo ti = ((ITaskConfigObject2)moTaskConfig.Object).GetITargetTaskInfo();
            // A missing target task info counts as multi-tasking.
            return (ti != null && ti.MaxNumOfTasks == 1);
        }

        /// <summary>
        /// Appends a call to MainVisuProgram to a task without checking for an existing one;
        /// AddVisualizationTask has already checked through FindVisuTask.
        /// </summary>
        private void AddCallToTaskObject(IMetaObjectStub mosTask)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(mosTask.ProjectHandle, mosTask.ObjectGuid);
                ITaskObject to = (ITaskObject)mo.Object;
                // The task object creates the POU entry, which is then appended at the end of its
                // list.
                IPouObject po = to.CreatePOU(MainVisuProgram);
                to.POUs.Add(po);
            }
            finally
            {
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                }
                // The parent, which is the task configuration, is written back even when the task
                // modification failed.
                SafeTouchTaskconfig(mosTask.ParentObjectGuid);
            }
        }

        /// <summary>
        /// Checks out the object with the given guid under _iProjHandle and writes it back through
        /// SetObject without changing any property.
        /// </summary>
        private void SafeTouchTaskconfig(Guid gdTaskconfig)
        {
            IMetaObject mo = null;
            try
            {
                // An exception here is not caught, so it reaches the caller after the finally
                // block runs.
                mo = APEnvironment.ObjectMgr.GetObjectToModify(_iProjHandle, gdTaskconfig);
            }
            finally
            {
                if (mo != null)
                {
                    // Written back only when the checkout succeeded.
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                }
            }
        }

        #endregion
    }
}
