using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Manages the creation of preview images, as well as caching them in memory.
	/// </summary>
	internal static class ElementImageCreator
	{
		/// <summary>
		/// Both tables share one key, and a hit needs the key in both, so they must always be
		/// filled together.
		/// </summary>
		private static Hashtable _htCacheImages;
		private static Hashtable _htCacheImageNames;
		private static String _rootPath;
		private static int _iPreferedImageSize;

		/// <summary>
		/// Initializes the image caches of <see cref="ElementImageCreator"/>.
		/// </summary>
		static ElementImageCreator()
		{
			_htCacheImages = new Hashtable();
			_htCacheImageNames = new Hashtable();
			_rootPath = null;
		}

		/// <summary>
		/// Load a preview image or create one.
		/// </summary>
		/// <param name="iPreferedImageSize">The requested image size.</param>
		/// <param name="style">The requested visualization style.</param>
		/// <param name="stlImageElements">An empty string list to be cleared and filled with content information about the image.</param>
		/// <returns>The preview image.</returns>
		public static Image LoadOrCreatePreviewImage(int iPreferedImageSize, IVisualizationStyle style, out List<string> stlImageElements)
		{
			if (_rootPath == null)
			{
				_rootPath = Path.GetTempPath();
			}

			// Stored in a static field that the helper methods read, so calls from several threads
			// at once can mix sizes.
			_iPreferedImageSize = iPreferedImageSize;
			// The key combines temp path, size and the style's name, version and company. For
			// example, size 48 with no style gives "<temp>_48_". A null style maps to its own key.
			string key = string.Format("{0}_{1}_{2}", _rootPath, iPreferedImageSize, (style != null) ? (style.Identification.Name + style.Identification.Version + style.Identification.Company) : string.Empty);

			if (_htCacheImages.ContainsKey(key) && _htCacheImageNames.ContainsKey(key))
			{
				stlImageElements = _htCacheImageNames[key] as List<string>;
				return _htCacheImages[key] as Image;
			}

			// Tries the on-disk image first, so rendering a project only happens when no saved
			// image exists.
			Image result = TryLoadPreviewImage(style, out stlImageElements);
			if (result != null)
			{
				_htCacheImages.Add(key, result);
				_htCacheImageNames.Add(key, stlImageElements);
				return result;
			}

			// The renderer is disposed right after rendering, so the preview project is closed
			// before the image is reloaded from disk.
			using (var imageRenderer = CreatePreviewCreator(style))
			{
				imageRenderer.RenderElementImage();
			}

			// Rendering saves the image to disk, and it is loaded back from there, so memory and
			// disk hold the same content.
			result = TryLoadPreviewImage(style, out stlImageElements);
			Debug.Assert(result != null, "result != null");
			_htCacheImages.Add(key, result);
			_htCacheImageNames.Add(key, stlImageElements);
			return result;
		}

		private static Image TryLoadPreviewImage(IVisualizationStyle style, out List<string> stlImageElements)
		{
			ElementImageInfo imageInfo = new ElementImageInfo(_rootPath, _iPreferedImageSize, style);
			Image result = imageInfo.TryLoadImageFromRepository(out stlImageElements);

			return result;
		}

		private static ElementImageRenderer CreatePreviewCreator(IVisualizationStyle style)
		{
			return new ElementImageRenderer(_rootPath, _iPreferedImageSize, style);
		}
	}
}
