/*
 * Tracks the open diff views and editor previews in a single, lazily created manager, and decides
 * which one diff view may be edited while the others are set read-only. The frame's ViewOpening
 * and ViewClosed events register and unregister diff views. When a view holding the edit lock
 * closes, the lock is released and the other views become writable again. A preview editor is
 * recorded only if it was not already open when RegisterAlreadyOpenEditors took its snapshot, so
 * that snapshot should be taken before previews open. The ViewOpening handler is removed when a
 * project diff view closes or the primary project closes, and AttachToViewOpening adds it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class DiffViewManager
    {
        /// <summary>
        /// Created on the first read of Instance. The constructor subscribes that object to the
        /// frame and project events.
        /// </summary>
        private static DiffViewManager _instance;
        private LHashSet<DiffView> _diffViews;
        private LHashSet<IEditorView> _previewEditors;
        private LHashSet<IEditorView> _alreadyOpenEditors;
        /// <summary>
        /// The one registered diff view that holds the edit lock, or null when no view holds it.
        /// While it is set, every other registered diff view is read-only.
        /// </summary>
        DiffView _modifiableDiffView;

        private DiffViewManager()
        {
            _diffViews = new LHashSet<DiffView>();
            _previewEditors = new LHashSet<IEditorView>();
            _alreadyOpenEditors = new LHashSet<IEditorView>();

            APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;
            APEnvironment.Engine.Frame.ViewClosed += OnViewClosed;
            APEnvironment.Engine.Frame.ViewOpening += OnViewOpening;
        }

        internal void AttachToViewOpening()
        {
            // remove first for avoiding a double attach
            APEnvironment.Engine.Frame.ViewOpening -= OnViewOpening;
            APEnvironment.Engine.Frame.ViewOpening += OnViewOpening;
        }

        void OnViewOpening(object sender, ViewCancelEventArgs e)
        {
            if (e.View is DiffView)
                RegisterDiffView(e.View as DiffView);
        }

        void OnViewClosed(object sender, ViewEventArgs e)
        {
            if (e.View is DiffView)
            {
                UnregisterDiffView(e.View as DiffView);

                // After the project-level diff view closes, new diff views are no longer
                // registered automatically until AttachToViewOpening is called.
                if ((e.View as DiffView).IsProjectDiffView)
                    APEnvironment.Engine.Frame.ViewOpening -= OnViewOpening;
                return;
            }
            
            // An editor view that was never recorded as a preview is ignored here.
            if (e.View is IEditorView && _previewEditors.Contains(e.View))
            {
                UnregisterPreview(e.View as IEditorView);
            }

        }

        void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            // Only closing the primary project detaches the handler. Closing any other project
            // leaves automatic registration active.
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == (e.ProjectHandle))
                APEnvironment.Engine.Frame.ViewOpening -= OnViewOpening;
        }

        /// <summary>
        /// This empties the collections only. It leaves the ReadOnly flags already set on views,
        /// and the event subscriptions, as they are.
        /// </summary>
        public void Clear()
        {
            _diffViews.Clear();
            _previewEditors.Clear();
            _alreadyOpenEditors.Clear();
            _modifiableDiffView = null;
        }



        public static DiffViewManager Instance
        {
            get
            {
                // The first call creates the instance and subscribes it to the events, and every
                // later call returns that same object.
                return _instance ?? (_instance = new DiffViewManager());
            }
        }



        public void RegisterDiffView(DiffView view)
        {
            _diffViews.Add(view);
        }

        public void UnregisterDiffView(DiffView view)
        {
            _diffViews.Remove(view);
            // Without this release, a closed view could keep the lock and leave the remaining
            // views stuck in read-only.
            ReleaseModification(view);
        }





        public void RegisterAlreadyOpenEditors()
        {
            _alreadyOpenEditors.AddRange(APEnvironment.Engine.Frame.GetEditorViews());
        }

        public void RegisterPreview(IEditorView editor)
        {
            // Editors that were open before the snapshot are skipped, so they are never treated as
            // previews.
            if (_alreadyOpenEditors.Contains(editor))
                return;

            _previewEditors.Add(editor);
        }

        public void UnregisterPreview(IEditorView editor)
        {
            _previewEditors.Remove(editor);
        }

        /// <summary>
        /// Returns true when the caller may edit. A registered view gets the lock if the lock is
        /// free or already its own, and the other views are then made read-only. A registered view
        /// gets false while another view holds the lock. An unregistered view that is not a project
        /// diff view may edit without taking the lock, but only when no project diff view is
        /// registered.
        /// </summary>
        public bool RequestModification(DiffView view)
        {
            if (_diffViews.Contains(view))
            {
                if (_modifiableDiffView == null || _modifiableDiffView == view)
                {
                    _modifiableDiffView = view;
                    InvokeReadOnly(true);
                    return true;
                } 
                else
                {
                    return false;
                }
            }
            else if (ProjectDiffView == null && !view.IsProjectDiffView)
                return true;

            return false;
        }

        public void ReleaseModification(DiffView view)
        {
            if (_modifiableDiffView != null)
            {
                if (_modifiableDiffView == view)
                {
                    InvokeReadOnly(false);
                    _modifiableDiffView = null;
                }
            }
        }

        private void InvokeReadOnly(bool bReadOnly)
        {
            // The lock holder is excluded so it stays writable. On release, this runs before the
            // field is cleared, so the holder is still excluded then.
            foreach (DiffView diffView in _diffViews.Except(new[] { _modifiableDiffView }))
            {
                diffView.ReadOnly = bReadOnly;
            }
        }

        /// <summary>
        /// The answer comes from the lock alone and not from the ReadOnly flags, so it also works
        /// for views that are not registered.
        /// </summary>
        public bool IsReadOnly(DiffView view)
        {
            if (_modifiableDiffView != null && _modifiableDiffView != view)
            {
                return true;
            }
            return false;
        }

        public IEnumerable<DiffView> GetObjectDiffViews()
        {
            // This tests the view's embedded viewer type, not IsProjectDiffView.
            return _diffViews.Where(p => !(p.CurrentEmbeddedDiffViewer is ProjectDiffView));
        }

        public IEnumerable<IEditorView> GetObjectPreviews()
        {
            return _previewEditors;
        }

        public DiffView ProjectDiffView
        {
            get
            {
                // Returns the first registered project diff view, or null if none is registered.
                return _diffViews.FirstOrDefault(p => p.IsProjectDiffView);
            }
        }



        public DiffView ModifiableDiffView
        {
            get
            {
                return _modifiableDiffView;
            }
        }


    }
}
