using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using _3S.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Holds language model which should be updated on some action within progress (i.e. project undo, redo actions)
    /// </summary>
    internal class DeferredLanguageModel
    {
        /// <summary>
        /// Indicates if the deferred language model provision is in progress
        /// </summary>
        public bool DuringDeferredLanguageModelProvision { get; private set; } = false;

        /// <summary>
        /// UndoManager instance
        /// </summary>
        private IUndoManager UndoManager { get; set; } = null;

        /// <summary>
        /// All guids of langmodels already provisioned for current undo operation
        /// </summary>
        public LHashSet<System.Guid> DeferredLanguageModelProvisionDone { get; } = new LHashSet<System.Guid>();


        /// <summary>
        /// Container holding all guids of langmodels that should be provisioned deferred
        /// </summary>
        private LDictionary<System.Guid, object> DeferredLanguageModelProvision { get; } = new LDictionary<System.Guid, object>();

        private DeferredLanguageModel()
        {
        }
        /// <summary>
        /// Single instance of this class
        /// </summary>
        internal static DeferredLanguageModel Singleton { get; } = new DeferredLanguageModel();

        /// <summary>
        /// Manage attaching and detaching this instance to/from UndoManagerEvents
        /// </summary>
        /// <param name="oldProject">Old primary project</param>
        /// <param name="newProject">New primary project</param>
        public void HandlePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (UndoManager != null)
            {
                UndoManager.ActionUndone -= OnUndoMgrActionUndone;
                UndoManager.ActionRedone -= OnUndoMgrActionRedone;
                IUndoManager4 undoManager4 = UndoManager as IUndoManager4;
                if (undoManager4 != null)
                {
                    undoManager4.AfterEndCompoundAction2 -= OnUndoMgrAfterEndCompoundAction2;
                }
                else
                {
                    UndoManager.ActionPerformed -= OnUndoMgrActionPerformed;
                }
                // Handlers are detached before switching so events of the old project no longer
                // trigger processing.
                UndoManager = null;
            }

            if (newProject != null)
            {
                UndoManager = APEnvironment.ObjectMgr.GetUndoManager(newProject.Handle);
                UndoManager.ActionUndone += OnUndoMgrActionUndone;
                UndoManager.ActionRedone += OnUndoMgrActionRedone;
                IUndoManager4 undoManager4 = UndoManager as IUndoManager4;
                // IUndoManager4 fires after compound actions end; otherwise each performed action
                // triggers processing.
                if (undoManager4 != null)
                {
                    undoManager4.AfterEndCompoundAction2 += OnUndoMgrAfterEndCompoundAction2;
                }
                else
                {
                    UndoManager.ActionPerformed += OnUndoMgrActionPerformed;
                }
            }
        }

        /// <summary>
        /// Delegate to ActionRedo from UndoManager
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnUndoMgrActionRedone(object sender, UndoEventArgs e)
        {
            // Process DeferredUpdateLangModel here since some objects (i.e. device object) prevent Undo/Redo outside Int/ExtLock
            ProcessDeferredUpdateLanguageModel();
        }

        /// <summary>
        /// Delegate to ActionUnDone from UndoManager
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnUndoMgrActionUndone(object sender, UndoEventArgs e)
        {
            // Process DeferredUpdateLangModel here since some objects (i.e. device object) prevent Undo/Redo outside Int/ExtLock
            ProcessDeferredUpdateLanguageModel();
        }

        /// <summary>
        /// Delegate to ActionPerformed from UndoManager
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnUndoMgrActionPerformed(object sender, UndoEventArgs e)
        {
            // Process DeferredUpdateLangModel here since some objects (i.e. device object) prevent Undo/Redo outside Int/ExtLock
            ProcessDeferredUpdateLanguageModel();
        }

        /// <summary>
        /// Delegate to AfterCompundActionEnded from UndoManager
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnUndoMgrAfterEndCompoundAction2(object sender, System.EventArgs e)
        {
            // Process DeferredUpdateLangModel here since some objects (i.e. device object) prevent Undo/Redo outside Int/ExtLock
            ProcessDeferredUpdateLanguageModel();
        }

        /// <summary>
        /// Defer langmodel update if the undo manager is currently performing an action
        /// </summary>
        /// <param name="metaObject">MetaObject for which langmodel should be updated</param>
        /// <returns>True if actual langmodel updates should be deferred, otherwise false</returns>
        public bool DeferUpdateLanguageModel(IMetaObject metaObject)
        {
            // Only objects of the primary project are deferred, since only its undo manager is
            // observed.
            if (UndoManager != null && 
                metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                // If update request arrives while undo-manager is performing operations in a wider scale we need to 
                // defer langmodel updates to prevent data loss in metaobject actions that have been not fully performed yet 
                // (i.e. classextensionparent information)
                if (UndoManager.InCompoundAction || UndoManager.InUndo || UndoManager.InRedo)
                {
                    // Do not do this update now since the project structure no more corresponds 
                    // to the mixed structure during the global undo (deletion of childs ...).
                    if (APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ObjectGuid))
                    {
                        // Last update counts (so important to replace values in dictionary)
                        DeferredLanguageModelProvision[metaObject.ObjectGuid] = null;
                        return true;
                    }
                }
            }

            // Update of langmodel is not deferred 
            return false;
        }

        /// <summary>
        /// Handler to process deffered langmodel updates
        /// We assume this method is called within IUndoManager EndCompoundActionEvent
        /// </summary>
        private void ProcessDeferredUpdateLanguageModel()
        {
            // Copied and cleared first, so requests queued while updating go into the next run.
            LList<System.Guid> langModelProvision = new LList<System.Guid>(DeferredLanguageModelProvision.Keys);
            // Clear before processing so that updates scheduled into DeferredLanguageModelProvision while
            // processing are kept for the next run.
            DeferredLanguageModelProvision.Clear();

            DeferredLanguageModelProvisionDone.Clear();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IProgressCallback progress = null;
                // A progress display is only shown for more than 10 objects.
                if (langModelProvision.Count > 10)
                {
                    progress = StartLengthyOperation();
                    progress.Abortable = false;
                    progress.NextTask(Strings.UpdatingLanguageModelsTask, langModelProvision.Count, Strings.UpdatingLanguageModelsUnit);
                }

                bool useLangModelProvisionDone = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 22);
                if (useLangModelProvisionDone)
                {
                    DuringDeferredLanguageModelProvision = true;
                }

                try
                {
                    foreach (System.Guid guid in langModelProvision)
                    {
                        if (useLangModelProvisionDone)
                        {
                            // Avoid evaluating objects multiple times (for example IConvertToCppAlternativationProvider)
                            if (DeferredLanguageModelProvisionDone.Contains(guid))
                            {
                                continue;
                            }
                            DeferredLanguageModelProvisionDone.Add(guid);
                        }

                        try
                        {
                            // Objects deleted since queueing are skipped.
                            if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid))
                                continue;

                            if (progress != null)
                            {
                                progress.TaskProgress(APEnvironment.ObjectMgr.GetFullName(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid));
                            }
                            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);

                            APEnvironment.ProjectLanguageModel.UpdateLanguageModel(metaObject, false);
                        }
                        catch (InvalidObjectGuidException)
                        {
                        }
                        catch (InvalidProjectHandleException)
                        {
                        }
                    }

                }
                finally
                {
                    // Reset in finally so a failure does not leave the flag set or the progress
                    // open.
                    DuringDeferredLanguageModelProvision = false;
                    DeferredLanguageModelProvisionDone.Clear();
                    if (progress != null)
                    {
                        progress.Finish();
                    }
                }
            }
        }

        /// <summary>
        /// Callback for the lengthy operation status of the engine
        /// </summary>
        /// <returns>IProgressCallback reference for which we need to call Finish after usage</returns>
        private IProgressCallback StartLengthyOperation()
        {
            return APEnvironment.Engine.StartLengthyOperation();
        }
    }
}
