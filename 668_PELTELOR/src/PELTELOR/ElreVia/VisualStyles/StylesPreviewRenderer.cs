/*
 * Produces style preview images by opening a bundled template project, assigning one style at a
 * time to its visualization manager, painting the project's single visualization offline into a
 * bitmap, and passing the bitmap to a PreviewStyleCacheWriter. The writer writes the cache file
 * when it is disposed. RenderAllPreviewImages first finds which styles of each repository source
 * lack a cache entry, then renders only those within one writer, so the cache is rewritten once.
 * The template project is extracted to a temporary file and opened on the first render, reused for
 * later ones, and closed and deleted by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Can render repository styles into preview images.
	/// </summary>
	internal class StylesPreviewRenderer : IVisualizationStylesPreviewRenderer, IDisposable
	{
	    private bool _disposed;
		private Repository _repos;

        /// <summary>
        /// Shared by all renderers. It is created on first use, and at that point it subscribes to
        /// the repository's installation-changed event.
        /// </summary>
        private static Lazy<PreviewAvailabilityCache> s_availabilityCache = new Lazy<PreviewAvailabilityCache>();
        private ProjectWrapper _project;

        class PreviewAvailabilityCache
        {
            public PreviewAvailabilityCache()
            {
                Repository.Singleton.InstallationChanged += Singleton_InstallationChanged;
            }

            /// <summary>
            /// An installation change resets the flag to null (unknown), so the next
            /// RenderAllPreviewImages does the full check.
            /// </summary>
            private void Singleton_InstallationChanged(object sender, EventArgs e)
            {
                _allPreviewsAvailable = null;
            }

            /// <summary>
            /// Null means unknown; RenderAllPreviewImages returns at once only when this holds
            /// true.
            /// </summary>
            private bool? _allPreviewsAvailable;
            internal bool? AllPreviewsAvailable
            {
                get { return _allPreviewsAvailable; }
            }
        }

		internal StylesPreviewRenderer(Repository repos)
		{
			_repos = repos;
		}

        private void DoRenderPreviewImage(string displayName, PreviewStyleCacheWriter cacheWriter)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);

            // The style is looked up again by display name, so the source used is whichever one
            // Repository.FindStyle returns; this throws if the style is not installed.
            PreviewStyleInfo styleInfo = new PreviewStyleInfo(_repos, displayName);

            // The template project is opened before the profile check, so it stays open for reuse
            // even when this render fails for lack of an active visualization profile.
            AssureProject();
            if (APEnvironment.VisualizationProfileMgr.ActiveProfile == null)
                throw new VisualStylesException(Strings.RenderPreviewFailed_NoVisuProfile);
            _project.AssignStyle(styleInfo);

            // The bitmap can be disposed right after SaveImage because the writer encodes it to
            // PNG immediately.
            using (Image i = _project.RenderVisu())
            {
                styleInfo.SaveImage(i, cacheWriter);
            }

            sw.Stop();
        }

        /// <summary>
        /// Renders one style with its own writer. Disposing the writer rewrites the whole cache,
        /// even when rendering throws; in that case nothing new has been added.
        /// </summary>
        public void RenderPreviewImage(string displayName)
        {
            using (PreviewStyleCacheWriter pcw = new PreviewStyleCacheWriter(_repos))
            {
                DoRenderPreviewImage(displayName, pcw);
            }
        }

        /// <summary>
        /// Only styles without a cache entry are rendered. When none are missing, the method
        /// returns without calling the callback.
        /// </summary>
        public void RenderAllPreviewImages(IVisualizationStylesPreviewRendererCallback optCallback)
        {
            if (s_availabilityCache.Value.AllPreviewsAvailable.HasValue && 
                s_availabilityCache.Value.AllPreviewsAvailable.Value)
            {
                return;
            }
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

            List<PreviewStyleInfo> infosToCreate = new List<PreviewStyleInfo>();
            PreviewStyleCacheContent content = new PreviewStyleCacheContent(_repos);

            foreach (IRepositorySource rs in _repos.Sources)
            {
                IEnumerable<IVisualizationStyleIdentification> styleIdents = _repos.GetAllStyles(rs);

                foreach (IVisualizationStyleIdentification styleIdent in styleIdents)
                {
                    PreviewStyleInfo csi = new PreviewStyleInfo(_repos, rs, styleIdent);
                    // The content snapshot is read once above, so this check does not reopen the
                    // cache file.
                    if (!csi.ExistsPreview(content))
                    {
                        infosToCreate.Add(csi);
                    }
                }
            }
            sw.Stop();

            if (infosToCreate.Count == 0)
            {
                return;
            }

            try
            {
                sw = System.Diagnostics.Stopwatch.StartNew();

                if (optCallback != null)
                    optCallback.StartRendering(infosToCreate.Count);

                // A single writer collects every image, and its Dispose saves them together. If a
                // render throws, Dispose still runs and the previews rendered so far are written
                // before the exception propagates.
                using (PreviewStyleCacheWriter pcw = new PreviewStyleCacheWriter(_repos))
                {
                    for (int i = 0; i < infosToCreate.Count; i++)
                    {
                        DoRenderPreviewImage(infosToCreate[i].StyleDisplayName, pcw);

                        // Reports the zero-based index just finished: for three missing styles the
                        // callback gets StartRendering(3), Progress(0), Progress(1), Progress(2),
                        // then EndRendering.
                        if (optCallback != null)
                            optCallback.Progress(i);
                    }
                }
            }
            finally
            {
                // EndRendering is called from finally, so it follows StartRendering even when a
                // render throws.
                if (optCallback != null)
                    optCallback.EndRendering();

                sw.Stop();
            }
        }

        /// <summary>
        /// Releases the template project if one was opened and marks the renderer disposed. After
        /// that, further renders throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (_project != null)
            {
                _project.Dispose();
                _project = null;
                _disposed = true;
            }
        }

        /// <summary>
        /// Opens the template project on first use and reuses it afterwards.
        /// </summary>
        private ProjectWrapper AssureProject()
        {
            if (_project == null)
                _project = new ProjectWrapper();
            return _project;
        }

        #region project wrapper

        /// <summary>
        /// Owns the temporary template project: it opens, restyles, renders and closes it and
        /// deletes its extracted file.
        /// </summary>
        private class ProjectWrapper : IDisposable
        {
            private readonly int _projectHandle = -1;
            private string _createdPath;
            private bool _resetVersionUpdateFlags;

            private IMetaObjectStub _mosVisuMgr;
            private IMetaObjectStub _mosVisu;

            internal ProjectWrapper()
            {
                _projectHandle = OpenProject();
            }

            /// <summary>
            /// Sets the style on the project's only visualization manager and refreshes its style
            /// image pool. The object taken for modification is handed back through SetObject in
            /// finally, even if a later step throws.
            /// </summary>
            internal void AssignStyle(PreviewStyleInfo styleInfo)
            {
                IMetaObject moVisuMgr = null;
                
                try
                {
                    moVisuMgr = APEnvironment.ObjectMgr.GetObjectToModify(VisuMgr.ProjectHandle, VisuMgr.ObjectGuid);
                    IVisualManagerObject visuManager = (IVisualManagerObject)moVisuMgr.Object;
                    IVisualManagerViewSettings5 viewSetting5 = visuManager.ViewSettings as IVisualManagerViewSettings5;
                    if (viewSetting5 == null)
                    {
                        throw new InvalidOperationException("Unexpected project content; there are no recent enough ViewSettings");
                    }
                    // we do not cancel any pending sequences, because a repository source 
                    // switch occurs between the last flush coupling transfer and rendering, 
                    // which normally triggers the sequence handling
                    // for syncing the underlying visu object with the output view settings.
                    viewSetting5.VisualizationStyle = styleInfo.StyleDisplayName;

                    APEnvironment.StyleImagePoolUtils.UpdateStylesImagePool(moVisuMgr);
                }
                finally
                {
                    if (moVisuMgr != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(moVisuMgr, true, null);
                    }
                }
            }

            /// <summary>
            /// Closes the project, resets the version update flags to 0 when OpenProject set them,
            /// and deletes the extracted file, ignoring deletion errors.
            /// </summary>
            public void Dispose()
            {
                GetProject().Close();
                if (_resetVersionUpdateFlags)
                    APEnvironment.VersionCompatibilityMgr.SetVersionUpdateFlags(0);
                try
                {
                    AuthFile.Delete(_createdPath);
                }
                catch { }
            }

            private int OpenProject()
            {
                Guid projectType = Guid.Empty;
                // With no primary project open, the template is opened as the primary project, and
                // the version update flags set here are reset in Dispose.
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    // make sure the version update flags are set, when assuming a default project
                    APEnvironment.VersionCompatibilityMgr.SetVersionUpdateFlags((VersionUpdateFlags)0xFFFE);
                    _resetVersionUpdateFlags = true;
                    projectType = ProjectAttributes.Primary;
                }

                _createdPath = ExtractProject();
                IProject iProject;
                IProjects4 projects4 = APEnvironment.Engine.Projects as IProjects4;
                // The IProjects4 overload is used when the project service offers it, otherwise
                // the base OpenProject; both get the same project type list.
                if (projects4 != null)
                    iProject = projects4.OpenProject(_createdPath, true, new Guid[] { projectType });
                else
                    iProject = APEnvironment.Engine.Projects.OpenProject(_createdPath, new Guid[] { projectType });
                // Loading is completed before the handle is returned and used for object lookups.
                APEnvironment.ObjectMgr.FinishLoadProject(iProject.Handle);

                return iProject.Handle;
            }

            private string ExtractProject()
            {
                // Each call extracts the embedded template to a new temp file named after a fresh
                // GUID; Dispose deletes it.
                string pth = APEnvironment.Engine.TemporaryFileService.GetTempFile(Guid.NewGuid().ToString());
                using (Stream resStr = this.GetType().Assembly.GetManifestResourceStream(@"PELTELOR.ElreVia.VisualStyles.Resources.stylepreview.project"))
                {
                    using (Stream outs = AuthFile.OpenWrite(pth))
                    {
                        Utilities.CopyStream(resStr, outs);
                    }
                }
                return pth;
            }

            // we cache the mo key, because we want to be enabled to change the underlying 
            // visu object (executing method 'RenderPreviewImage' multiple times for different styles
            private IMetaObjectStub VisuMgr
            {
                get
                {
                    return GetOrFindSingleObjectOfType<IVisualManagerObject>(ref _mosVisuMgr);
                }
            }

            private IMetaObjectStub Visualization
            {
                get
                {
                    return GetOrFindSingleObjectOfType<IVisualObject>(ref _mosVisu);
                }
            }

            /// <summary>
            /// Looks the object up only once and keeps the stub in the given field, so later
            /// renders reuse it.
            /// </summary>
            private IMetaObjectStub GetOrFindSingleObjectOfType<T>(ref IMetaObjectStub cached)
            {
                if (cached == null)
                    cached = FindSingleObjectOfType<T>();
                return cached;
            }

            /// <summary>
            /// Scans every object of the template project and counts those whose type is assignable
            /// to T. Zero or several matches, for example two visualizations, throw with the count
            /// in the message.
            /// </summary>
            private IMetaObjectStub FindSingleObjectOfType<T>()
            {
                int hit = 0;
                IMetaObjectStub result = null;
                foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_projectHandle))
                {
                    IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, guid);
                    if (typeof(T).IsAssignableFrom(mo.ObjectType))
                    {
                        hit++;
                        result = mo;
                    }
                }
                if (hit != 1)
                    throw new InvalidOperationException(
                        String.Format("Unexpected project structure! There are {0} instances of {1}. Exactly one expected", hit, typeof(T).Name));
                return result;
            }

            private IVisualObject GetVisu()
            {
                return (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(Visualization.ProjectHandle, Visualization.ObjectGuid).Object;
            }

            private IProject GetProject()
            {
                return APEnvironment.Engine.Projects.GetProjectByHandle(_projectHandle);
            }

            /// <summary>
            /// Paints the visualization offline onto a bitmap of the visualization's size with a
            /// transparent background override; the caller owns and must dispose the returned
            /// image.
            /// </summary>
            internal Image RenderVisu()
            {
                IVisualizationRenderer renderer = APEnvironment.CreateOfflineVisualizationRenderer();
                
                IVisualObject visu = GetVisu();

                Size visuSze = visu.Size;

                Image img = new Bitmap(visuSze.Width, visuSze.Height);
                renderer.Initialize(visu.MetaObject);
                renderer.SetOverrideBackgroundColor(Color.Transparent);

                IRendererExtension2 rendererEx = renderer as IRendererExtension2;
                if (rendererEx != null)
                {
                    rendererEx.CacheImages = false;
                }

                using (Graphics g2 = Graphics.FromImage(img))
                {
                    // These quality settings affect only drawing done afterwards, so they are set
                    // before Paint.
                    g2.SmoothingMode = SmoothingMode.HighQuality;
                    g2.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    g2.CompositingQuality = CompositingQuality.HighQuality;
                    renderer.Paint(g2);
                }

                return img;
            }
        }

        #endregion
    }
}
