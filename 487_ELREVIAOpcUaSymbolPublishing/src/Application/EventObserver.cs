/*
 * Keeps OPC UA symbol publishing objects and their open editors in step with project events.
 * OnAllSystemInstancesAvailable hooks compile, lazy library load, object modify, object rename and
 * primary project switch events. Each handler then does one of these: supplies late language
 * models for symbol publishing objects, renames alarm configuration objects, rebuilds namespaces,
 * or sends an EEventNotification to every open symbol publishing editor view. The UndoManager
 * property is the shared state. It is replaced on each primary project switch and is read to hold
 * back per-object notifications while a compound action, undo or redo is running.
 */
using System;
using System.Linq;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;
using ELREVIA.OpcUaSymbolPublishing.UI.View;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using ELREVIA.CommunicationManager;

namespace ELREVIA.OpcUaSymbolPublishing.Application
{
    /// <summary>
    /// OnAllSystemInstancesAvailable makes every subscription; apart from the undo manager handlers
    /// swapped in RegisterAtUndoMgr, nothing here removes them again.
    /// </summary>
    [SystemInterface("ELREVIA.OpcUaSymbolPublishing.Application.EventObserver")]
    [TypeGuid("{4A0C6B8C-60AA-4D64-8D58-FC4CE5BFC53B}")]
    public class EventObserver : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LMServiceProvider.CompileService.AddLateLanguageModel += CompileService_OnAddLateLanguageModel;

            APEnvironment.LMServiceProvider.LanguageModelProviderService.AfterLazyLibraryLoad += LanguageModelProviderService_OnAfterLazyLibraryLoad;

            APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_OnObjectModified;

            APEnvironment.ObjectMgr.ObjectRenamed += ObjectMgr_OnObjectRenamed;

            // Undo handlers belong to one project's undo manager, so they are rebuilt before every
            // primary project switch instead of being attached once here.
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += RegisterAtUndoMgr;
        }

        /// <summary>
        /// Walks from the application to its first communication manager, then to every symbol
        /// publishing object beneath that manager. Each of those objects gets a late language model
        /// that is built with the guid of the device owning the application.
        /// </summary>
        private void CompileService_OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            // Without an application guid or an open primary project there is nothing to search,
            // and returning here also keeps PrimaryProject from being dereferenced below.
            if (e.ApplicationGuid == Guid.Empty || APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            var projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Only the first communication manager under the application is used; if there is
            // none, nothing is published for this application.
            var communicationManager = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(ICommunicationManagerObject), e.ApplicationGuid).FirstOrDefault();
            if (communicationManager == null)
                return;

            var allOpcUaSymbolPublishingObjInCommMngr = APEnvironment.ObjectMgrUtilities
                .GetAllObjects(projHandle, typeof(IOpcUaSymbolPublishingObject), communicationManager.MetaObject.ObjectGuid)
                .Cast<OpcUaSymbolPublishingObject>();
            var appDeviceMos = APEnvironment.ObjectMgrUtilities
                .FindOwningObject(projHandle, e.ApplicationGuid, typeof(IDeviceObject));

            // This is a direct cast, so event args that are not AddLanguageModelEventArgs3 throw
            // InvalidCastException before any object is processed.
            var e3 = (AddLanguageModelEventArgs3)e;

            foreach (var symbolObj in allOpcUaSymbolPublishingObjInCommMngr)
            {
                // The model is built lazily, and the provision service decides whether to call
                // this delegate. Because C# scopes foreach variables per iteration, each delegate
                // captures its own symbolObj.
                Func<ILanguageModel> characteristicFunctionBuilder = () => e3.LanguageModelBuilder.CreateLanguageModel(e.ApplicationGuid, appDeviceMos.ObjectGuid, symbolObj.MetaObject.ObjectGuid, string.Empty);
                LanguageModelCreationService.Instance.ProvideLateLanguageModel(
                    symbolObj, 
                    (ILanguageModelBuilder3)e3.LanguageModelBuilder, 
                    e3.StructuredLanguageModelList,
                    characteristicFunctionBuilder);
            }
        }

        /// <summary>
        /// First detaches every handler from the previous project's undo manager, then attaches to
        /// the new project's. Unsubscribing mirrors subscribing: with IUndoManager4 only
        /// AfterEndCompoundAction2 is used, otherwise ActionPerformed, so one finished action is
        /// not reported through both.
        /// </summary>
        private void RegisterAtUndoMgr(IProject oldProject, IProject newProject)
        {
            // Unregister for primary project
            if (UndoManager != null)
            {
                UndoManager.ActionUndone -= OnUndoMgrActionUndone;
                UndoManager.ActionRedone -= OnUndoMgrActionRedone;
                if (UndoManager is IUndoManager4 undoManager4)
                {
                    undoManager4.AfterEndCompoundAction2 -= OnUndoMgrAfterEndCompoundAction2;
                }
                else
                {
                    UndoManager.ActionPerformed -= OnUndoMgrActionPerformed;
                }
                // Cleared so that, when newProject is null, modify and rename handling run without
                // an undo manager.
                UndoManager = null;
            }

            // Register for new primary project
            if (newProject != null)
            {
                UndoManager = APEnvironment.ObjectMgr.GetUndoManager(newProject.Handle);
                UndoManager.ActionUndone += OnUndoMgrActionUndone;
                UndoManager.ActionRedone += OnUndoMgrActionRedone;
                if (UndoManager is IUndoManager4 undoManager4)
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
        /// Skipped while a compound action, undo or redo is running. Views are then refreshed once,
        /// through the CompoundActionFinished notification sent by the undo manager handlers,
        /// instead of once per modified object.
        /// </summary>
        private void ObjectMgr_OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (UndoManager != null)
            {
                if (UndoManager.InCompoundAction || UndoManager.InUndo || UndoManager.InRedo)
                {
                    return;
                }
            }

            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.ObjectModified, e.ObjectGuid);
        }

        private void ObjectMgr_OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // The type of the renamed object decides the reaction. A symbol publishing object
            // renames its alarm configuration objects, passing UndoManager, which may be null. A
            // device rebuilds the namespaces of symbol publishing objects beneath it. Other types
            // are ignored.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(OpcUaSymbolPublishingObject).IsAssignableFrom(mos.ObjectType))
            {
                AlarmConfigurationCreatorService.Instance.RenameAlarmConfigObjects(e.ProjectHandle, e.ObjectGuid, e.OldName, e.NewName, UndoManager);
            }
            else if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                UpdateNamespaceOfOpcUaSymbolPublishingObjects(mos);
            }
        }

        private void LanguageModelProviderService_OnAfterLazyLibraryLoad(object sender, EventArgs e)
        {
            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.LazyLoadFinished, Guid.Empty);
        }

        private void OnUndoMgrActionRedone(object sender, UndoEventArgs e)
        {
            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.CompoundActionFinished);
        }

        private void OnUndoMgrActionUndone(object sender, UndoEventArgs e)
        {
            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.CompoundActionFinished);
        }

        private void OnUndoMgrActionPerformed(object sender, UndoEventArgs e)
        {
            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.CompoundActionFinished);
        }

        private void OnUndoMgrAfterEndCompoundAction2(object sender, EventArgs e)
        {
            IterateOverAllOpcUaSymbolPublishingEditorViews( EEventNotification.CompoundActionFinished);
        }


        /// <summary>
        /// Sends the event to each open OpcUaSymbolPublishingEditorView whose edited object still
        /// exists, so views of deleted objects are skipped. gdObject defaults to Guid.Empty, and
        /// without a frame no view is reached.
        /// </summary>
        private void IterateOverAllOpcUaSymbolPublishingEditorViews(EEventNotification eWhichEvent, Guid gdObject = new Guid())
        {
            IEditorView[] editorViews = APEnvironment.Engine.Frame?.GetEditorViews();
            if (editorViews != null)
            {
                foreach (IEditorView editorView in editorViews)
                {
                    if (editorView is OpcUaSymbolPublishingEditorView opcUaSymbolPublishingEditorView
                        && APEnvironment.ObjectMgr.ExistsObject(
                            opcUaSymbolPublishingEditorView.Editor.ProjectHandle,
                            opcUaSymbolPublishingEditorView.Editor.ObjectGuid))
                    {
                        opcUaSymbolPublishingEditorView?.EventOccurred(eWhichEvent, gdObject);
                    }
                }
            }
        }

        /// <summary>
        /// Checks every symbol publishing object in the project, but only those that have the
        /// renamed device as a parent, according to HasParent, get CreateDefaultNamespace.
        /// </summary>
        private void UpdateNamespaceOfOpcUaSymbolPublishingObjects(IMetaObjectStub mosRenamedDevice)
        {
            var allOpcUaSymbolPublishingObjsInProject = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mosRenamedDevice.ProjectHandle, typeof(OpcUaSymbolPublishingObject));
            foreach (var childMos in allOpcUaSymbolPublishingObjsInProject)
            {
                if (APEnvironment.ObjectMgrUtilities.HasParent(childMos, mosRenamedDevice))
                {
                    IMetaObject symbolPublishingToModify = null;
                    bool changed = false;
                    try
                    {
                        symbolPublishingToModify = APEnvironment.ObjectMgr.GetObjectToModify(childMos.ProjectHandle, childMos.ObjectGuid);
                        // changed is set as soon as the object is checked out, so the finally
                        // block hands it back as changed even when CreateDefaultNamespace throws.
                        changed = true;
                        ((OpcUaSymbolPublishingObject)symbolPublishingToModify.Object).CreateDefaultNamespace();
                    }
                    finally
                    {
                        if (symbolPublishingToModify != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(symbolPublishingToModify, changed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undo manager of the current primary project; null before the first switch and after
        /// switching to no project.
        /// </summary>
        private IUndoManager UndoManager { get; set; } = null;
    }
}
