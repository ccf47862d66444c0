/*
 * Renders a preview image of visualization elements and hands it to ElementImageInfo for saving.
 * It does this by opening a bundled preview project, applying a visualization style to it and
 * painting its single visualization into a bitmap. ElementImageRenderer creates its ProjectWrapper
 * lazily on the first RenderElementImage call. The wrapper's constructor writes the project
 * resource to disk under the root path if no file is there, then opens it. Rendering runs
 * AssignStyle before RenderVisu, so the painted image reflects the requested style. Dispose closes
 * the project and clears the version update flags if the wrapper set them because no primary
 * project was open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Implements the creation of preview images, but doesn't take care of caching.
	/// </summary>
	internal class ElementImageRenderer : IDisposable
	{
		#region class ProjectWrapper

		/// <summary>
		/// Owns one opened preview project for a given size and style. The handle is fixed in the
		/// constructor, and the visual manager and visualization stubs are looked up once and then
		/// cached.
		/// </summary>
		private class ProjectWrapper : IDisposable
		{
			private readonly int _projectHandle = -1;
			/// <summary>
			/// {0} receives the preferred size; for example, size 32 gives
			/// ElementPreview32v357.project inside the root path.
			/// </summary>
			public const string ElementPreviewProjectPattern = "ElementPreview{0}v357.project";

			private string _projectPath;
			private bool _resetVersionUpdateFlags;
			private string _rootPath;
			private int _iPreferedSize;
			private IVisualizationStyle _style;
			private IMetaObjectStub _mosVisuMgr;
			private IMetaObjectStub _mosVisu;

			/// <summary>
			/// Shared by all instances; each CopyStream pass reads up to 64 KiB into it.
			/// </summary>
			private static readonly byte[] s_buffer = new byte[1024 * 64];
			 
			internal ProjectWrapper(string rootPath, int iPreferedSize, IVisualizationStyle style)
			{
				_rootPath = rootPath;
				_iPreferedSize = iPreferedSize;
				_style = style;
				_projectHandle = OpenProject();
			}

			private string ElementProjectPath
			{
				get { return Path.Combine(_rootPath, string.Format(ElementPreviewProjectPattern, _iPreferedSize)); }
			}

			/// <summary>
			/// A null style leaves the project's current style untouched. The visual manager is
			/// fetched for modification and written back in the finally block whenever it was
			/// obtained, even when the view settings are too old and an exception is thrown. The
			/// style image pool is refreshed on that same modifiable object before it is stored.
			/// </summary>
			internal void AssignStyle()
			{
				if (_style == null)
				{
					return;
				}
				IMetaObject mo = null;
				try
				{
					// get object to modify and not to read because of import modifies styles related things that the styles image pool isn't updated correctly
					mo = APEnvironment.ObjectMgr.GetObjectToModify(VisuMgr.ProjectHandle, VisuMgr.ObjectGuid);
					IVisualManagerViewSettings5 viewSettings = ((IVisualManagerObject)mo.Object).ViewSettings as IVisualManagerViewSettings5;
					if (viewSettings == null)
					{
						throw new InvalidOperationException("Unexpected project content; there are no recent enough ViewSettings");
					}
					viewSettings.VisualizationStyle = _style.Identification.DisplayName;
					APEnvironment.CreateStylesImagePoolUtils().UpdateStylesImagePool(mo);
				}
				finally
				{
					if (mo != null)
					{
						APEnvironment.ObjectMgr.SetObject(mo, true, null);
					}
				}
			}

			/// <summary>
			/// Closes the project looked up by handle, then resets the version update flags only if
			/// OpenProject set them.
			/// </summary>
			public void Dispose()
			{
				this.GetProject().Close();
				if (_resetVersionUpdateFlags)
				{
					APEnvironment.VersionCompatibilityMgr.SetVersionUpdateFlags(VersionUpdateFlags.None);
				}
			}

			/// <summary>
			/// Copies until Read returns 0 and writes only the count actually read, so a short
			/// final chunk is not padded.
			/// </summary>
			private static void CopyStream(Stream source, Stream dest)
			{
				int read;
				while ((read = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
				{
					dest.Write(s_buffer, 0, read);
				}
			}

			/// <summary>
			/// When no primary project is open, the version update flags are set to All for this
			/// wrapper's lifetime and the preview project is opened as primary; otherwise an empty
			/// Guid is passed. The file is copied from an embedded resource only when it is not
			/// already on disk, so later wrappers of the same size reuse it. For example, size 32
			/// reads the resource ending in ElementPreview32.project.
			/// </summary>
			private int OpenProject()
			{
				// copy preview project from resources to disk
				var projectGuid = new Guid();
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
				{
					APEnvironment.VersionCompatibilityMgr.SetVersionUpdateFlags(VersionUpdateFlags.All);
					_resetVersionUpdateFlags = true;
					projectGuid = ProjectAttributes.Primary;
				}
				if (!AuthFile.Exists(ElementProjectPath))
				{
					Assembly assembly = Assembly.GetAssembly(typeof(ElementImageRenderer));
					string resName = "PELTELOR.ElreVia.VisualElemRepository.Resources.ElementPreview" + _iPreferedSize + ".project";
					var resourceStream = assembly.GetManifestResourceStream(resName);
					new StreamReader(resourceStream);
					AuthFileStream authFileStream = null;

					try
					{
						authFileStream = new AuthFileStream(ElementProjectPath, FileMode.Create, FileAccess.Write);
						CopyStream(resourceStream, authFileStream);
					}
					finally
					{
						if (authFileStream != null)
						{
							authFileStream.Close();
						}
					}
				}

				// Checked again after the copy, so a file that still does not exist surfaces as an
				// ArgumentException naming the path.
				_projectPath = ElementProjectPath;
				if (!AuthFile.Exists(_projectPath))
				{
					throw new ArgumentException(string.Format("Project {0} is not available", _projectPath));
				}

				// open the preview project
				IProject project;
				// The IProjects4 overload, with true as its extra argument, is used when the
				// engine's project collection supports it; otherwise the basic OpenProject is
				// called.
				IProjects4 projects = APEnvironment.Engine.Projects as IProjects4;
				if (projects != null)
				{
					project = projects.OpenProject(_projectPath, true, new[] { projectGuid });
				}
				else
				{
					project = APEnvironment.Engine.Projects.OpenProject(_projectPath, new[] { projectGuid });
				}
				return project.Handle;
			}

			private IMetaObjectStub VisuMgr
			{
				get { return this.GetOrFindSingleObjectOfType<IVisualManagerObject>(ref _mosVisuMgr); }
			}

			private IMetaObjectStub Visualization
			{
				get { return this.GetOrFindSingleObjectOfType<IVisualObject>(ref _mosVisu); }
			}

			private IMetaObjectStub GetOrFindSingleObjectOfType<T>(ref IMetaObjectStub cached)
			{
				if (cached == null)
				{
					cached = FindSingleObjectOfType<T>();
				}
				return cached;
			}

			/// <summary>
			/// Scans every object in the project and counts those whose type is assignable to T.
			/// Exactly one match is returned; zero or several matches trigger Debug.Fail and an
			/// InvalidOperationException that reports the count.
			/// </summary>
			private IMetaObjectStub FindSingleObjectOfType<T>()
			{
				int count = 0;
				IMetaObjectStub result = null;
				foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(_projectHandle))
				{
					IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, objGuid);
					if (typeof(T).IsAssignableFrom(mosCurrent.ObjectType))
					{
						count++;
						result = mosCurrent;
					}
				}
				if (count == 1)
					return result;

				string message = string.Format("Unexpected project structure! There are {0} instances of {1}. Exactly one expected", count, typeof(T).Name);
				Debug.Fail(message);
				throw new InvalidOperationException(message);
			}

			private IVisualObject GetVisu()
			{
				return (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(Visualization.ProjectHandle, Visualization.ObjectGuid).Object;
			}

			/// <summary>
			/// -1 is only the field initializer value; the constructor replaces it with the opened
			/// project's handle before any other method can run.
			/// </summary>
			private IProject GetProject()
			{
				Debug.Assert(this._projectHandle != -1, "_projectHandle != -1");
				return APEnvironment.Engine.Projects.GetProjectByHandle(_projectHandle);
			}

			/// <summary>
			/// The bitmap takes the visualization's own size, so a zero width or height makes the
			/// Bitmap constructor throw. The transparent background override leaves unpainted areas
			/// transparent. Image caching is switched off only when the renderer implements
			/// IRendererExtension2. The caller owns the returned image and disposes it.
			/// </summary>
			internal Image RenderVisu()
			{
				IVisualizationRenderer renderer = APEnvironment.CreateOfflineRenderer();
				IVisualObject visu = GetVisu();

				// create bitmap and graphics object
				Size size = visu.Size;
				Image visuImage = new Bitmap(size.Width, size.Height);

				// initialize rendering engine
				renderer.Initialize(visu.MetaObject);
				renderer.SetOverrideBackgroundColor(Color.Transparent);
				// no caching necessary (1 Image for 1 visu), would consume too much memory in the end (addins need the memory)
				IRendererExtension2 rendererExtension = renderer as IRendererExtension2;
				if (rendererExtension != null)
				{
					rendererExtension.CacheImages = false;
				}

				using (var graphics = Graphics.FromImage(visuImage))
				{
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
					graphics.CompositingQuality = CompositingQuality.HighQuality;
					renderer.Paint(graphics);
				}
				return visuImage;
			}
		}

		#endregion

		#region class PreviewAvailabilityCache

		/// <summary>
		/// A null value means availability has not been determined; Singleton_InstallationChanged
		/// puts it back into that state.
		/// </summary>
		private class PreviewAvailabilityCache
		{
			private bool? _allPreviewsAvailable;

			private void Singleton_InstallationChanged(
				object sender, EventArgs e)
			{
				_allPreviewsAvailable = null;
			}

			internal bool? AllPreviewsAvailable
			{
				get { return _allPreviewsAvailable; }
			}
		}

		#endregion

		#region PELTELOR.ElreVia.VisualElemRepository.ImageCreator Members.

		private bool _disposed;
		private string _rootPath;
		/// <summary>
		/// Lazy creates a single cache shared by all renderers on first access to Value.
		/// </summary>
		private static Lazy<PreviewAvailabilityCache> s_availabilityCache = new Lazy<PreviewAvailabilityCache>();
		private ProjectWrapper _project;
		private int _iPreferedImageSize;
		private IVisualizationStyle _style;

		#endregion

		#region PELTELOR.ElreVia.VisualElemRepository.ImageCreator Constructor

		/// <summary>
		/// rootPath must be non-empty, which is asserted only in debug builds. No project is opened
		/// until RenderElementImage runs.
		/// </summary>
		internal ElementImageRenderer(string rootPath, int iPreferedImageSize, IVisualizationStyle style)
		{
			Debug.Assert(!String.IsNullOrEmpty(rootPath), "!string.IsNullOrEmpty(rootPath)");
			_rootPath = rootPath;
			_iPreferedImageSize = iPreferedImageSize;
			_style = style;
		}

		#endregion

		#region IImageCreator Members.

		/// <summary>
		/// Throws ObjectDisposedException after a Dispose that closed a project. The image is
		/// passed to an ElementImageInfo built from the same root, size and style that
		/// ElementImageCreator uses for loading, and the bitmap is disposed once saved.
		/// </summary>
		public void RenderElementImage()
		{
			Stopwatch sw = Stopwatch.StartNew();
			try
			{
				if (_disposed)
					throw new ObjectDisposedException(GetType().Name);

				ElementImageInfo imageInfo = new ElementImageInfo(_rootPath, _iPreferedImageSize, _style);
				AssureProject();
				_project.AssignStyle();
				using (Image visuImage = _project.RenderVisu())
				{
					Debug.Assert(visuImage != null, "img != null");
					imageInfo.SaveImageInRepository(visuImage);
				}
			}
			finally
			{
				sw.Stop();
			}
		}

		/// <summary>
		/// Marks the renderer disposed only when a project had been opened; a later call finds
		/// _project null and does nothing.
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
		#endregion

		#region private methods.

		/// <summary>
		/// Opens the project on first use and reuses it for every later render by this instance.
		/// </summary>
		private ProjectWrapper AssureProject()
		{
			if (_project == null)
			{
				_project = new ProjectWrapper(_rootPath, _iPreferedImageSize, _style);
			}
			return _project;
		}
		#endregion
	}
}
