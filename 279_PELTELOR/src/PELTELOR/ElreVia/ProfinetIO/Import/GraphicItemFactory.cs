using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class GraphicItemFactory
	{
		private ISO15745Profile _gsd;
		private PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2 _builder;
		private GraphicItemT[] _graphicItems;

		internal GraphicItemFactory(
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2 builder,
			ISO15745Profile gsd
			)
		{
			this._gsd = gsd;
			this._builder = builder;
			// Cached once; FindGraphicItem tolerates a null list, and the factory never looks the
			// list up on the profile again.
			this._graphicItems = this._gsd.ProfileBody.ApplicationProcess.GraphicsList;
		}

		internal PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef GetIcon(SubmoduleItemBaseT submoduleItem)
		{
			// Default case: Search for an icon in the GSDML file.
			// Issue: The GraphicsReferenceTGraphicItemRef itself has no identifier, but later in the device description the reference is required.
			// E.g. there can be a GraphicsReferenceTGraphicItemRef for the icon and another reference for a bitmap (so we have 2 references, but only one of them point to an icon).
			// Possible work around: use the GraphicItemT.ID of the icon += and generate a related identifier.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconFileRef = null;
			if (TryCreateIconFileRef(submoduleItem.Graphics, out iconFileRef))
			{
				return iconFileRef;
			}

			// Otherwise use a default icon.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef result;
			// Safety submodules get their own built-in icon with the identifier "FmoduleIcon".
			if (submoduleItem.PROFIsafeSupported)
			{
				// The temp icon file is written once per factory and reused for every later
				// default icon of this kind.
				if (fSubmoduleIconFileName == null)
					fSubmoduleIconFileName = CreateDeviceIconFile(Images.ProfinetFSubmodule, "FSubmodule.ico");
				result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "FmoduleIcon", fSubmoduleIconFileName);
				return result;
			}
			else
			{
				if (submoduleIconFileName == null)
					submoduleIconFileName = CreateDeviceIconFile(Images.Module, "Module.ico");
				result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "moduleIcon", submoduleIconFileName);
				return result;
			}
		}

		internal PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef GetIcon(PortSubmoduleItemT submoduleItem)
		{
			// Default case: Search for an icon in the GSDML file.
			// Issue: The GraphicsReferenceTGraphicItemRef itself has no identifier, but later in the device description the reference is required.
			// E.g. there can be a GraphicsReferenceTGraphicItemRef for the icon and another reference for a bitmap (so we have 2 references, but only one of them point to an icon).
			// Possible work around: use the GraphicItemT.ID of the icon += and generate a related identifier.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconFileRef = null;
			if (TryCreateIconFileRef(submoduleItem.Graphics, out iconFileRef))
			{
				return iconFileRef;
			}

			// Otherwise use a default icon.
			if (submoduleIconFileName == null)
				submoduleIconFileName = CreateDeviceIconFile(Images.Module, "Module.ico");
			// Port submodules have no safety variant, so they always fall back to the plain module
			// icon.
			var result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "moduleIcon", submoduleIconFileName);
			return result;
		}

		internal PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef GetIcon(ModuleItemT moduleItem)
		{
			// Default case: Search for an icon in the GSDML file.
			// Issue: The GraphicsReferenceTGraphicItemRef itself has no identifier, but later in the device description the reference is required.
			// E.g. there can be a GraphicsReferenceTGraphicItemRef for the icon and another reference for a bitmap (so we have 2 references, but only one of them point to an icon).
			// Possible work around: use the GraphicItemT.ID of the icon += and generate a related identifier.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconFileRef = null;
			if (TryCreateIconFileRef(moduleItem.Graphics, out iconFileRef))
			{
				return iconFileRef;
			}

			// Otherwise use a default icon.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef result;
			// One safety virtual submodule is enough for the whole module to get the safety icon.
			if (moduleItem.VirtualSubmoduleList != null)
			{
				foreach (BuiltInSubmoduleItemT virtualSubModuleItem in moduleItem.VirtualSubmoduleList)
				{
					if (virtualSubModuleItem.PROFIsafeSupported)
					{
						if (fSubmoduleIconFileName == null)
							fSubmoduleIconFileName = CreateDeviceIconFile(Images.ProfinetFSubmodule, "FSubmodule.ico");
						result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "FmoduleIcon", fSubmoduleIconFileName);
						return result;
					}
				}

			}
			// This writes the same "Module.ico" temp file as the submodule default, but it is
			// cached in its own field.
			if (moduleIconFileName == null)
				moduleIconFileName = CreateDeviceIconFile(Images.Module, "Module.ico");
			result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "moduleIcon", moduleIconFileName);
			return result;
		}

		#region Images

		/// <summary>
		/// Writes a single-image ICO container whose image data is PNG-encoded. The result is the
		/// path on success, or null if writing failed.
		/// </summary>
		public static string SaveAsIcon(Bitmap bitmap, string stFile)
		{
			AuthFileStream stream = AuthFile.Open(stFile, FileMode.Create, FileAccess.Write, FileShare.None);
			try
			{
				// idType; must be 0
				stream.WriteByte(0);
				stream.WriteByte(0);

				// imagetype; 1 = ico, 2= cur
				stream.WriteByte(1);
				stream.WriteByte(0);

				// number of images
				stream.WriteByte(1);
				stream.WriteByte(0);

				// image entry #1
				// image width, pixels
				stream.WriteByte(0);

				// image height, pixels
				stream.WriteByte(0);

				// number of colors in image (0 if >=8bpp)
				stream.WriteByte(0);

				// reserved
				stream.WriteByte(0);

				// color planes
				stream.WriteByte(1);
				stream.WriteByte(0);

				// bits per pixels
				stream.WriteByte(32);
				stream.WriteByte(0);

				// size of image data
				// filled in after the image has been written
				stream.WriteByte(0x0);
				stream.WriteByte(0x0);
				stream.WriteByte(0x0);
				stream.WriteByte(0x0);

				// offset of image data
				// its always 22 bytes, 0x16, for a single image
				stream.WriteByte(0x16);
				stream.WriteByte(0x0);
				stream.WriteByte(0x0);
				stream.WriteByte(0x0);

				bitmap.Save(stream, ImageFormat.Png);

				// overall file length, minus the 'start of image data'
				// in this case we'd end up with 22
				long len = (stream.Length - 22);

				//now we have to set the pointer to the 15th byte of the stream
				stream.Seek(14, SeekOrigin.Begin);
				// The size is written little-endian, low byte first.
				stream.WriteByte((byte)(len));
				stream.WriteByte((byte)(len >> 8));
				stream.WriteByte((byte)(len >> 16));
				stream.WriteByte((byte)(len >> 24));
			}
			catch
			{
				// Any failure while writing is reported as null instead of an exception; the
				// finally block still closes the stream.
				return null;
			}
			finally
			{
				stream.Close();
			}
			return stFile;
		}

		// save icon file using the bitmap
		private static string SaveIconFile(Bitmap bitmap, string stIcon)
		{
			string fileName = null;
			if (bitmap != null)
			{
				// The file goes into the temp directory under the given name, so an earlier file
				// with the same name is overwritten.
				fileName = SaveAsIcon(bitmap, Path.GetTempPath() + stIcon);
			}
			return fileName;
		}

		internal static string ScaleBitmapKeepAspect(Bitmap bitmap, int iNewSize, string stIcon)
		{
			if (bitmap == null)
				throw new ArgumentNullException("bitmap");

			// A zero size passes this check but makes the factor infinite further down.
			if (iNewSize < 0)
				throw new ArgumentOutOfRangeException("iNewSize");

			// get the scaling factor, which will be base upon the larger dimension
			double factor = Math.Max((double)bitmap.Width / iNewSize, (double)bitmap.Height / iNewSize);

			// determine the new image width and height
			int width = (int)(bitmap.Width / factor);
			int height = (int)(bitmap.Height / factor);

			// get the x and y offset for centering the image within the icon
			int offsetX = (iNewSize - width) / 2;
			int offsetY = (iNewSize - height) / 2;

			// create the new scaled image
			using (Bitmap imageIcon = new Bitmap(iNewSize, iNewSize))
			{
				using (Graphics graphics = Graphics.FromImage(imageIcon))
				{
					// setup our graphics
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

					// draw the new image (centered within the icon)
					graphics.DrawImage(bitmap, new Rectangle(offsetX, offsetY, width, height));
				}

				// save the icon file
				return SaveIconFile(imageIcon, stIcon);
			}
		}

		private PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef CreateIconFromImage(DeviceAccessPointItemT deviceItem, string stGSDMFile)
		{
			GraphicsReferenceTGraphicItemRef result = FindImageGraphicRef(deviceItem.Graphics);
			if (result == null)
			{
				return null;
			}

			GraphicItemT item = this.FindGraphicItem(result);
			if (item == null)
			{
				return null;
			}

			// The bitmap is looked up beside the GSDML file by the graphic's file name, with
			// ".bmp" appended.
			string imageFileName = item.GraphicFile + ".bmp";
			try
			{
				imageFileName = LongPath.Combine(LongPath.GetDirectoryName(stGSDMFile), imageFileName);
				if (AuthFile.Exists(imageFileName))
				{
					Bitmap image = new Bitmap(imageFileName);
					// The generated icon is 16x16 and also becomes the cached device icon for
					// later default-icon requests.
					this.deviceIconFileName = GraphicItemFactory.ScaleBitmapKeepAspect(image, 16, Path.GetFileName(item.GraphicFile) + ".ico");
					var iconFileRef = this._builder.AddFileRef(string.Empty, "local", "deviceIcon", this.deviceIconFileName);
					return iconFileRef;
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// Fallback order: an ICO referenced in the GSDML, then an icon made from the device symbol
		/// bitmap, then the built-in safety or device icon.
		/// </summary>
		internal PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef GetIcon(DeviceAccessPointItemT deviceItem, string stGSDMLFile)
		{
			// Default case: Search for an icon in the GSDML file.
			// Issue: The GraphicsReferenceTGraphicItemRef itself has no identifier, but later in the device description the reference is required.
			// E.g. there can be a GraphicsReferenceTGraphicItemRef for the icon and another reference for a bitmap (so we have 2 references, but only one of them point to an icon).
			// Possible work around: use the GraphicItemT.ID of the icon += and generate a related identifier.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconFileRef = null;
			if (TryCreateIconFileRef(deviceItem.Graphics, out iconFileRef))
			{
				return iconFileRef;
			}

			// Otherwise create a device icon from a *.bmp file (close to the GSDML file) in the GSDML file.
			iconFileRef = this.CreateIconFromImage(deviceItem, stGSDMLFile);
			if (iconFileRef != null)
			{
				return iconFileRef;
			}

			// Otherwise use a default device icon or an FSlave icon for safety devices.
			PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef result;
			if (deviceItem.VirtualSubmoduleList != null)
			{
				foreach (BuiltInSubmoduleItemT virtualSubModuleItem in deviceItem.VirtualSubmoduleList)
				{
					if (virtualSubModuleItem.PROFIsafeSupported)
					{
						if (fSubmoduleIconFileName == null)
							fSubmoduleIconFileName = CreateDeviceIconFile(Images.ProfinetFSubmodule, "FSubmodule.ico");
						result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "FmoduleIcon", fSubmoduleIconFileName);
						return result;
					}
				}

			}
			if (deviceIconFileName == null)
				deviceIconFileName = CreateDeviceIconFile(Images.Slave, "Slave.ico");
			result = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)_builder).AddFileRef(string.Empty, "local", "deviceIcon", deviceIconFileName);
			return result;
		}


		/// <summary>
		/// Try to find a IconGraphic reference and create/return a file reference of it.
		/// </summary>
		/// <param name="graphicsReferences"></param>
		/// <param name="iconFileRef"></param>
		/// <returns></returns>
		private bool TryCreateIconFileRef(GraphicsReferenceTGraphicItemRef[] graphicsReferences, out PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef iconFileRef)
		{
			var iconGraphicRef = this.FindIconGraphicRef(graphicsReferences);
			if (iconGraphicRef != null)
			{
				GraphicItemT item = this.FindGraphicItem(iconGraphicRef);
				if (item != null)
				{
					// Only the file name is referenced here; the factory never checks that the
					// ".ico" file exists.
					string stFileName = item.GraphicFile + ".ico";
					// The identifier is built from the graphic item ID, so two references to the
					// same graphic produce the same identifier.
					string id = CreateFileRefIdentifier("DeviceIcon_" + item.ID);
					iconFileRef = this._builder.AddFileRef(string.Empty, "local", id, stFileName);
					return true;
				}

			}
			iconFileRef = null;
			return false;
		}


		/// <summary>
		/// Create a valid file reference identifier based on the gss string (aka namespace).
		/// </summary>
		/// <param name="stBase"></param>
		/// <returns></returns>
		/// <remarks>
		/// Removes invalid characters, digits at the beginning and keyword collisions.
		/// </remarks>
		private string CreateFileRefIdentifier(string stBase)
		{
			bool noUnderscore = false;

			// Concerns 1.: remove invalid characters, digits at the beginning.
			var sb = new System.Text.StringBuilder();
			// An identifier may not start with a digit, so an underscore goes first; the flag
			// stops a second underscore being added straight after it. An empty stBase throws
			// here.
			if ("0123456789".IndexOf(stBase[0]) >= 0)
			{
				sb.Append('_');
				noUnderscore = true;
			}

			for (int i = 0; i < stBase.Length; ++i)
			{
				char c = stBase[i];
				// Any run of other characters collapses into a single underscore. For example, "a
				// b#c" becomes "a_b_c".
				if ('0' <= c && c <= '9' || 'a' <= c && c <= 'z' || 'A' <= c && c <= 'Z' || c == '.' || c == '-' || c == '+')
				{
					sb.Append(c);
					noUnderscore = false;
				}
				else if (!noUnderscore)
				{
					sb.Append('_');
					noUnderscore = true;
				}
			}
			var result = sb.ToString();

			// Remove the trailing underscore, e.g. a GraphicItemT.ID like ".0_2" can end up with a trailing underscore, but the id is used for the referencing.
			if (result.EndsWith("_"))
			{
				result = result.Substring(0, result.Length - 1);
			}

			// Concern 2.: keyword collisions.
			// Check if the result is a keyword, if so append an underscore.
			var scannerSettings = APEnvironment.LanguageModelMgr.CreateScanner(result, false, false, false, false);
			IToken token;
			scannerSettings.GetNext(out token);
			if (token.Type != TokenType.MultiCharId)
			{
				// It was no identifier, so append an underscore.
				result += "_";
			}

			return result;
		}

		internal PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef GetImage(GraphicsReferenceTGraphicItemRef[] graphics)
		{
			GraphicsReferenceTGraphicItemRef item = this.FindImageGraphicRef(graphics);
			if (item != null)
			{
				GraphicItemT item2 = this.FindGraphicItem(item);
				if (item2 != null)
				{
					// A device symbol is referenced as a ".bmp" next to the GSDML; no file is
					// converted here.
					string stFileName = item2.GraphicFile + ".bmp";
					string id = CreateFileRefIdentifier("DeviceSymbol_" + item2.ID);
					var imageFileRef = ((PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder)this._builder).AddFileRef(string.Empty, "local", id, stFileName);
					return imageFileRef;
				}
			}
			return null;
		}

		private string CreateDeviceIconFile(System.Drawing.Icon icon, string stIcon)
		{
			string fileName = null;
			if (icon != null)
			{
				fileName = Path.GetTempPath() + stIcon;
				// The stream is opened before the try block, so a failure to open throws to the
				// caller instead of returning null.
				AuthFileStream stream = AuthFile.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
				try
				{
					icon.Save(stream);
				}
				catch
				{
					// A failed save still leaves a partly written file in the temp directory, but
					// null is returned.
					fileName = null;
				}
				finally
				{
					stream.Close();
				}
			}

			return fileName;
		}
		private string deviceIconFileName;

		private string submoduleIconFileName;

		private string moduleIconFileName;

		private string fSubmoduleIconFileName;

		#endregion

		#region Find graphic item

		/// <summary>
		/// Find a <see cref="GraphicItemT"/> matching the <see cref="GraphicsReferenceTGraphicItemRef.GraphicItemTarget"/> property.
		/// </summary>
		/// <param name="graphicItemRef"></param>
		/// <returns><c>null</c> if there is no match.</returns>
		private GraphicItemT FindGraphicItem(GraphicsReferenceTGraphicItemRef graphicItemRef)
		{
			if (this._graphicItems != null)
			{
				foreach (GraphicItemT graphicItem in this._graphicItems)
				{
					// The first graphic item whose ID matches wins; later duplicates are ignored.
					if (graphicItem.ID == graphicItemRef.GraphicItemTarget)
					{
						return graphicItem;
					}
				}
			}

			return null;
		}

		/// <returns><c>null</c> if there is no match.</returns>
		private GraphicsReferenceTGraphicItemRef FindIconGraphicRef(GraphicsReferenceTGraphicItemRef[] graphicsReferences)
		{
			if (graphicsReferences != null)
			{
				foreach (GraphicsReferenceTGraphicItemRef graphicItemRef in graphicsReferences)
				{
					// Only the first DeviceIcon reference is used.
					if (graphicItemRef.Type == GraphicsTypeEnumT.DeviceIcon)
					{
						return graphicItemRef;
					}
				}
			}

			return null;
		}

		/// <returns><c>null</c> if there is no match.</returns>
		private GraphicsReferenceTGraphicItemRef FindImageGraphicRef(GraphicsReferenceTGraphicItemRef[] graphicsReferences)
		{
			if (graphicsReferences != null)
			{
				foreach (GraphicsReferenceTGraphicItemRef graphicItemRef in graphicsReferences)
				{
					if (graphicItemRef.Type == GraphicsTypeEnumT.DeviceSymbol)
					{
						return graphicItemRef;
					}
				}
			}

			return null;
		}

		#endregion

	}
}
