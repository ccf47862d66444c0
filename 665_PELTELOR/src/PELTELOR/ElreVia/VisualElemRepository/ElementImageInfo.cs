/*
 * Builds the path of a preview PNG under a root folder from a preferred image size and an optional
 * visualization style name, and loads or saves that image there. Loading also returns, through an
 * out list, the lines of an embedded text resource. A preview file that exists but cannot be read
 * as an image is deleted, and null is returned.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using System.Reflection;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region class ElementImageInfo
	internal class ElementImageInfo
	{
		/// <summary>
		/// Placeholders are size, style name and extension; size 64 with no style and "png" gives
		/// "ElementPreview64.png".
		/// </summary>
		const string ElementPreviewImagePattern = "ElementPreview{0}{1}.{2}";

		private string     _rootPath		= null;
		private int         _iPreferedImageSize;
		private VisualStyles.IVisualizationStyle _style;

		// for visual element objects
		internal ElementImageInfo(string rootPath, int iPreferedImageSize, VisualStyles.IVisualizationStyle style)
		{
			Debug.Assert(!string.IsNullOrEmpty(rootPath), "!string.IsNullOrEmpty(rootPath)");

			_rootPath = rootPath;
			_iPreferedImageSize = iPreferedImageSize;
			_style = style;
		}

		private string ElementImagePath
		{
			get
			{
				// A null style leaves the name part empty, so every style gets its own file and
				// the null style shares one plain file per size.
				return Path.Combine(_rootPath,
					string.Format(ElementPreviewImagePattern, _iPreferedImageSize, (_style != null) ? _style.Identification.Name : string.Empty, "png"));
			}
		}

		private string ElementNamesPath
		{
			get
			{
				return Path.Combine(_rootPath, string.Format(ElementPreviewImagePattern, _iPreferedImageSize, "", "txt"));
			}
		}
		
		#region methods

		internal bool ExistsPreview()
		{
			return AuthFile.Exists(ElementImagePath);
		}

		internal Image TryLoadImageFromRepository(out List<string> stlImageElements)
		{
			string path = this.ElementImagePath;
			Stream stream = null;
			StreamReader reader;
			string textOfLine;
			List<string> list = new List<string>();
			try
			{
				// The resource name is fixed and does not depend on the size or style fields. When
				// the resource is absent the stream is null and the StreamReader constructor
				// throws, so the exception leaves the method.
				stream = Assembly.GetAssembly(this.GetType()).GetManifestResourceStream("PELTELOR.ElreVia.VisualElemRepository.Resources.ElementPreview100.txt");
				reader = new StreamReader(stream, Encoding.Default);
				textOfLine = reader.ReadLine();
				// Reading stops at the first empty line as well as at the end of the stream, so
				// lines after a blank line are not returned.
				while (!(string.IsNullOrEmpty(textOfLine)))
				{
					list.Add(textOfLine);
					textOfLine = reader.ReadLine();
				}
				reader.Close();
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			// The out list is set before the image lookup, so callers get the names even when null
			// is returned.
			stlImageElements = list;
            if (AuthFile.Exists(path))
			{
				try
				{
					// Image.FromFile keeps the file open until the returned image is disposed, so
					// saving to the same path meanwhile can fail.
					return Image.FromFile(path);
				}
				catch
				{
					// possibly a corrupt image
					AuthFile.Delete(path);
					return null;
				}
			}
			else
			{
				return null;
			}
		
		}
	
		internal void SaveImageInRepository(Image img)
		{
			Debug.Assert(img != null, "img != null");
			string path2 = this.ElementImagePath;

			// Writes to the same size-and-style path that TryLoadImageFromRepository and
			// ExistsPreview use.
			img.Save(path2, ImageFormat.Png);
		}
		#endregion
	}
	#endregion
}
