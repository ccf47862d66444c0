/*
 * Switches an application's visualization between integrated mode and target mode, or just
 * re-resolves its libraries when the mode may have changed. Each public method wraps its work in
 * one undo compound action and one lengthy-operation progress callback, and closes both in a
 * finally block. The work is done by private helpers. Some re-register or remove the language
 * models of the application's visual children. One resolves libraries and can undo placeholder
 * redirections that the resolution added. Others set compiler defines and add or remove the visu
 * task. All of them act on the project handle and application guid stored by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.VisualObject
{
    internal class VisualModeHelper
    {
        /// <summary>
        /// Stores the target application. The asserts run only in debug builds and check that the
        /// object exists and is an application object.
        /// </summary>
        public VisualModeHelper(int iProjectHandle, Guid gdApplication)
        {
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;

            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdApplication));
            Debug.Assert(typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication).ObjectType));
        }

        /// <summary>
        /// Removes the visual language models, resolves libraries and resets any placeholder
        /// redirections that resolution added. It removes the visu task unless an undo is running.
        /// It re-adds the language models only when a primary project is open.
        /// </summary>
        public void SwitchToIntegratedMode()
        {
            IProgressCallback callback = null;
            try
            {
                // Paired with EndCompoundAction in the finally block, so every object change made
                // below lands in one undo step.
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("Switch to integrated visu");
                callback = APEnvironment.Engine.StartLengthyOperation();
                callback.NextTask(Strings.UpdatingVisuCompileInformation, 1, "");

                RemoveLanguageModel();
                // Passing true makes AssureLibrariesLoaded reset placeholder redirections that
                // appeared during this resolution.
                AssureLibrariesLoaded(callback, true);

                // The visu task is left untouched while the undo manager reports InUndo.
                if (!APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).InUndo)
                    RemoveVisuTask();

                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    AddLanguageModel(callback);
            }
            finally
            {
                if (callback != null)
                    callback.Finish();

                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }

        /// <summary>
        /// Only resolves libraries. bInRemoval is forwarded as bOnDelete, so placeholder
        /// redirections added by the resolution are reset when it is true.
        /// </summary>
        public void VisuModeMaySwitched(bool bInRemoval = false)
        {
            IProgressCallback callback = null;
            try
            {
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("visu mode may switched");
                callback = APEnvironment.Engine.StartLengthyOperation();

                AssureLibrariesLoaded(callback, bInRemoval);
            }
            finally
            {
                if (callback != null)
                    callback.Finish();

                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }

        /// <summary>
        /// Removes the models before adding them, so each visual child's model is replaced rather
        /// than registered twice. Libraries are resolved without restoring placeholders, so new
        /// redirections are kept. Then the wide-string and overlay defines are set, and the visu
        /// task is added unless an undo is running.
        /// </summary>
        public void SwitchToTargetMode()
        {
            IProgressCallback callback = null;
            try
            {
                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).BeginCompoundAction("Switch to target visu");
                callback = APEnvironment.Engine.StartLengthyOperation();

                RemoveLanguageModel();
                AddLanguageModel(callback);
                AssureLibrariesLoaded(callback);

                CheckSetCompilerDefineUseWStringInApplication();
                CheckSetCompilerDefineUseOverlayInApplication();

                if (!APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).InUndo)
                    AssureVisuTask();

            }
            finally
            {
                if (callback != null)
                    callback.Finish();

                APEnvironment.ObjectMgr.GetUndoManager(_iProjectHandle).EndCompoundAction();
            }
        }


        /// <summary>
        /// Takes a placeholder snapshot before resolving, because RestoreLibraryPlaceholders needs
        /// it to see what the resolution added.
        /// </summary>
        private void AssureLibrariesLoaded(IProgressCallback callback, bool bOnDelete = false)
        {
            callback.NextTask(Strings.LoadingLibraries, 1, "");

            var placeholderResolutionBefore = GetLibraryPlaceholders();

            // Resolution runs first for the application, then again with Guid.Empty.
            APEnvironment.LibraryLoader.ResolveAllLibraries(_iProjectHandle, _gdApplication);
            APEnvironment.LibraryLoader.ResolveAllLibraries(_iProjectHandle, Guid.Empty);

            if (bOnDelete)
            {
                RestoreLibraryPlaceholders(placeholderResolutionBefore);
            }
        }

        /// <summary>
        /// Only keys are compared, so a changed resolution of a placeholder that already existed is
        /// kept. Example: keys before {A}, after {A, B}; only B is reset.
        /// </summary>
        private void RestoreLibraryPlaceholders(Dictionary<string, string> placeholderResolutionBefore)
        {
            IEnumerable<string> added = GetLibraryPlaceholders().Keys.Except(placeholderResolutionBefore.Keys);

            if (added.Any())
            {
                ResetPlaceholderResolution(added);
            }
        }

        /// <summary>
        /// Maps each redirected placeholder name to its resolution, read from the application's
        /// first library manager child. Returns an empty dictionary when there is no library
        /// manager or it does not implement IPlaceholderRedirection.
        /// </summary>
        private Dictionary<string, string> GetLibraryPlaceholders()
        {
            IMetaObjectStub moLibMan = Utilities.FindFirstChildObjectStub<ILibManObject>(_iProjectHandle, _gdApplication);
            Dictionary<string, string> placeholders = new Dictionary<string, string>();
            if(moLibMan == null)
            {
                return placeholders;
            }
            var libMan = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(moLibMan.ProjectHandle, moLibMan.ObjectGuid).Object;
            var redirection = libMan as IPlaceholderRedirection;
            if (redirection != null)
            {
                foreach(var placeholderName in redirection.GetRedirectedPlaceholderNames())
                {
                    placeholders[placeholderName] = redirection.GetRedirectedPlaceholderResolution(placeholderName);
                }
            }
            return placeholders;
        }

        /// <summary>
        /// Expects a library manager to exist. RestoreLibraryPlaceholders calls this only when new
        /// keys were found, which needs one. Each given placeholder's resolution is set to null.
        /// </summary>
        private void ResetPlaceholderResolution(IEnumerable<string> stPlaceholders)
        {
            IMetaObjectStub moLibMan = Utilities.FindFirstChildObjectStub<ILibManObject>(_iProjectHandle, _gdApplication);
            ILibManObject libManObjToModify = null;
            try
            {
                libManObjToModify = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToModify(moLibMan.ProjectHandle, moLibMan.ObjectGuid).Object;
                var redirection = libManObjToModify as IPlaceholderRedirection;
                if (redirection != null)
                {
                    foreach(var placeholder in stPlaceholders)
                    {
                        redirection.SetRedirectedPlaceholderResolution(placeholder, null);
                    }
                }

            }
            finally
            {
                // Writes the object back from the finally block, so it is stored even if a reset
                // in the loop throws.
                if (libManObjToModify != null)
                    APEnvironment.ObjectMgr.SetObject(libManObjToModify.MetaObject, true, null);
            }
        }

        /// <summary>
        /// Applies the define named by Utilities.VISU_USEWSTRING through
        /// Utilities.SetCompilerDefine.
        /// </summary>
        private void CheckSetCompilerDefineUseWStringInApplication()
        {
            Utilities.SetCompilerDefine(Utilities.VISU_USEWSTRING);
        }

        /// <summary>
        /// Applies the define named by Utilities.GENERATE_OVERLAY_VISU through
        /// Utilities.SetCompilerDefine.
        /// </summary>
        private void CheckSetCompilerDefineUseOverlayInApplication()
        {
            Utilities.SetCompilerDefine(Utilities.GENERATE_OVERLAY_VISU);
        }

        private void AssureVisuTask()
        {
            VisuTaskUpdater.FromApplication(_iProjectHandle, _gdApplication).AddVisuTaskIfNeeded();
        }

        private void RemoveVisuTask()
        {
            VisuTaskUpdater.FromApplication(_iProjectHandle, _gdApplication).RemoveVisuTask();
        }

        /// <summary>
        /// Registers a language model for each direct child that IsVisualizationRelevantObject
        /// accepts. The task length is the number of all children, and the progress index counts
        /// skipped children too. Example: 5 children where the 2nd and 4th are visual report
        /// progress 1 and 3. Progress is reported only when the callback also implements
        /// IProgressCallback2.
        /// </summary>
        private void AddLanguageModel(IProgressCallback callback)
        {
            Debug.Assert(callback != null);
            IProgressCallback2 callback2 = callback as IProgressCallback2;

            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdApplication);
            Guid[] subObjectGuids = moStub.SubObjectGuids;
            callback.NextTask(Strings.UpdatingVisuCompileInformation, subObjectGuids.Length, "");
            for (int i = 0; i < subObjectGuids.Length; i++)
            {
                IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(moStub.ProjectHandle, subObjectGuids[i]);
                if (IsVisualizationRelevantObject(moSub.ObjectType))
                {
                    if (callback2 != null)
                    {
                        callback2.TaskProgressAbsolute(moSub.Name, i);
                    }
                       
                    // Relevant children are cast straight to ILanguageModelProvider, so they must
                    // implement it or the cast throws.
                    ILanguageModelProvider lmProvider =
                        (ILanguageModelProvider)APEnvironment.ObjectMgr.GetObjectToRead(moSub.ProjectHandle, moSub.ObjectGuid).Object;
                    APEnvironment.LanguageModelMgr.PutLanguageModel(lmProvider, false);
                }
            }
        }

        /// <summary>
        /// Reverses AddLanguageModel over the same direct children, without progress reporting.
        /// </summary>
        private void RemoveLanguageModel()
        {
            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdApplication);
            foreach (Guid g in moStub.SubObjectGuids)
            {
                IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(moStub.ProjectHandle, g);
                if(IsVisualizationRelevantObject(moSub.ObjectType))
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(moSub.ProjectHandle, moSub.ObjectGuid);
            }
        }

        /// <summary>
        /// Accepts types implementing IVisualObject or IVisualManagerObject.
        /// </summary>
        private bool IsVisualizationRelevantObject(Type type)
        {
            Debug.Assert(type != null);

            return typeof(IVisualObject).IsAssignableFrom(type) ||
               typeof(IVisualManagerObject).IsAssignableFrom(type);
        }

        /// <summary>
        /// Both fields are set only in the constructor and name the application that every
        /// operation works on.
        /// </summary>
        private int _iProjectHandle;
        private Guid _gdApplication;
    }
}
