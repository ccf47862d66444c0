using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Represents the cache for rendered images. In ElreVia 2.3 it was 
	/// called tplcache. The file name of the cache is derived from the project's name
	/// and the application.
	/// </summary>
    internal class ConvertedImagesCache : IDisposable
	{
		#region fields
		private const string INDEX_FILE = "CACHE.idx";
		private static readonly Encoding INDEX_ENCODING = Encoding.UTF8;
		/// <summary>
		/// The first index line must equal this value; any other value makes ReadCacheIndex throw,
		/// so the whole cache file is discarded and deleted.
		/// </summary>
		private const string VERSION2_INFO_GUID = "{ACB4D1EF-6800-40B9-8CB2-B6DFB9E0900E}";
		/// <summary>
		/// Characters in this set are hex-encoded when a source path is turned into a zip entry
		/// name.
		/// </summary>
		private static readonly Set<char> INVALID_PATH_CHARS = new Set<char>(Path.GetInvalidPathChars());
		#endregion

		#region ctor
		/// <summary>
		/// Constructor. 
		/// </summary>
        internal ConvertedImagesCache(int projectHandle, Guid application)
		{
            _projectHandle = projectHandle;
			_applicationGuid = application;
			// Only an existing cache file is read; otherwise the cache starts empty and is written
			// on Dispose only if an image gets rendered.
			if (AuthFile.Exists(this.ZipFileName))
			{
				TryReadCache();
            }

        }
        #endregion

        #region public methods
        internal static void DeleteCache(int projectHandle, Guid appGuid)
		{
			string zipfile = DeriveZipFilename(projectHandle, appGuid);
			if (AuthFile.Exists(zipfile))
				DeleteFile(zipfile);
        }

        /// <summary>
        /// Get a image from all images which are in the visualization. This
        /// function will first check if the image given by its path is already in the cache
        /// with the same checksum and size. If not, the image will be rendered and
        /// replace the one in the cache.
        /// 
        /// In addition, raster images are converted if bConvertRasterImage is set to true.
        /// </summary>
        internal Stream GetRasterImage(IFileReference fileRefSrcImage, IImagePoolItem3 imagePoolItem, ImageSizeInfo? size, 
            ImageFormat format, bool bConvertRasterImage)
        {
            Debug.Assert(fileRefSrcImage != null, "fileRefSrcImage != null");
            Debug.Assert(imagePoolItem != null, "imagePoolItem != null");
           
            long checksum = fileRefSrcImage.GetChecksum();

            CachedImage cachedImage;
            // A hit needs both the same source checksum and the same requested size, so one path
            // holds a single rendering and a new size replaces the old one.
            if (_path2image.TryGetValue(fileRefSrcImage.RelativePath, out cachedImage)
                && cachedImage.IsMatching(checksum, size))
            {
                return cachedImage.GetStream();
            }

            // Set before rendering so Dispose rewrites the zip even when the method then returns
            // null and only removes the stale entry.
            _modified = true;
            _path2image.Remove(fileRefSrcImage.RelativePath);
            using (IImageInfoVectorBased vectorImage = imagePoolItem.CreateImageInfo() as IImageInfoVectorBased)
            {
                // Raster sources are only handled when conversion is requested; otherwise there is
                // nothing to render and nothing is cached for this path.
                if (vectorImage == null && bConvertRasterImage == false)
                    return null;

                CloseOurselfsStreamWrapper destination = new CloseOurselfsStreamWrapper();

                // In the conversion branch only BMP output writes anything; for other formats an
                // empty stream is cached and returned.
                if (bConvertRasterImage)
                {
                    Image tempImage = imagePoolItem.ImageInfo.Image;
            
                    if (format == ImageFormat.Bmp)
                    {                        
                        using (Bitmap bmp = ApplyBmpFallbackTransparency(tempImage))
                        { 
                            SaveAsBitmap24Bit(bmp, destination);
                        }
                    }
                }
                else
                {
                    using (Image renderedImage = size.HasValue
                                                     ? RenderSizeImage(vectorImage, size.Value)
                                                     : vectorImage.RenderIntriniscSize())
                    {
                        if (format == ImageFormat.Bmp)
                        {
                            using (Bitmap bmp = ApplyBmpFallbackTransparency(renderedImage))
                            {
                                SaveAsBitmap24Bit(bmp, destination);
                            }
                        }
                        else
                            renderedImage.Save(destination, format);
                    }
                }

				// The same stream object is stored and returned, so callers share it and its
				// position; the wrapper ignores Close and Dispose so callers cannot release it.
				CachedImage newCachedImage = new CachedImage(checksum, size, 
                    new MemoryStreamProvider(destination));
                _path2image.Add(fileRefSrcImage.RelativePath, newCachedImage);
                return destination;
            }
        }

        #region 24-bit BMP
        private static ImageCodecInfo GetBmpEncoder()
        {
            ImageCodecInfo[] arrImageEncoders = ImageCodecInfo.GetImageEncoders();

            foreach (ImageCodecInfo info in arrImageEncoders)
                if (info.MimeType == "image/bmp")
                    return info;
            return null;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The encoder parameters are known to the bitmap and will be stored for the image, as long as it lives")]
        private void SaveAsBitmap24Bit(Bitmap bmp, Stream destination)
        {
            Debug.Assert(bmp != null, "bmp != null");
            Debug.Assert(destination != null, "destination != null");
            ImageCodecInfo bmpEncoder = GetBmpEncoder();
            if (bmpEncoder == null)
            {
                Debug.WriteLine("Creating 24 bit Images not possible because Encoder was not found");
                // Without the encoder no colour depth can be requested, so the default BMP output
                // may be 32 bit.
                bmp.Save(destination, ImageFormat.Bmp);
                // try saving it in default way which could be 32 bit anyway
                return;
            }
            // A single parameter asks the BMP encoder for 24 bits per pixel, dropping the alpha
            // channel.
            EncoderParameter prmEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, 24);
            EncoderParameters prmAdditional = new EncoderParameters(1);
            prmAdditional.Param[0] = prmEncoderParameter;
            // do not dispose the EncoderParameter - it is being used for the image

            bmp.Save(destination, bmpEncoder, prmAdditional);
        }

        /// <summary>
        /// Returns a new 24-bit bitmap that the caller owns and must dispose; the input image is
        /// left unchanged.
        /// </summary>
        private Bitmap ApplyBmpFallbackTransparency(Image tempImage)
        {
            using (var tempBitmap = new Bitmap(tempImage, tempImage.Size))
            {
                //Set the transparent pixel to a Fallback one
                for (int width = 0; width < tempImage.Width; width++)
                {
                    for (int height = 0; height < tempImage.Height; height++)
                    {
                        Color pixelColor = tempBitmap.GetPixel(width, height);
                        
                        // If pixelIsTransparent, set a fallback color
                        if (pixelColor.A < 128)
                        {
                            // Pixels with alpha below 128 get this fixed colour, because a 24-bit
                            // bitmap cannot store transparency; pixels with alpha of 128 or more
                            // keep their colour.
                            tempBitmap.SetPixel(width, height, System.Drawing.Color.FromArgb(128, 0, 255));
                        }
                    }
                }

                //The Format24bppRgb doesn't support transparency
                //To retrieve the Bitmap without Transparency we create a new bitmap
                //and draw the transparancy modified image with transparency set to off
                var resultBitmap = new Bitmap(tempImage.Width, tempBitmap.Height, PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(resultBitmap))
                {
                    // Drawing onto a 24bpp target drops the alpha channel.
                    graphics.DrawImageUnscaled(tempBitmap, 0, 0);
                }

                return resultBitmap;
            }
        }

        #endregion

        #endregion

        #region private members
		/// <summary>
		/// Helper class to cache SVG images and their rendering in a zipped index.
		/// The idea is as follows:
		/// - for each called
		///		renderImage.
		/// - if the image is not yet in the cache, it will be created and added to the cache...
		///	- to check if an image is already cached, a hash code of its contents is calculated. Based on this hash code
		///		it is checked if a renderImage of an image with the given name (url) was done previously.
		///	- each image is added to the zip file once
		///	- the resulting rendering will be stored in a new entry in the zip file (some kind of cache)
		///	- a index file is added to the zip cache which maps sources (e.g. name) and the entry to be used
		///		to cache the renderImage as well as the hash code of the source image content.
		/// 
		/// The steps for caching an image are
		/// - open the cache file
		/// - read the index file
		/// - check if the source image is available by
		///		- reading the name of the source image
		///		- check if source image was already added previously by a renderImage rather than by 
		///			a file name
		///	- check if source image is in the cache.
		///		- not in the cache: render the image
		///		- in the cache: until now we only have a copy in memory which should be changed at a later time.
		///			in addition, the dimensions of the renderImage do not allow to decide if the copy in the cache
		///			file is up to date (there could be different renderImages of an image (differing in 
		///			size and aspect ratio).
		///			The hash code stored in the cache index will be compared with the hash code of the 
		///			source image. In this case the cached image is returned. Otherwise, it will be renderImage.
		/// </summary>
		private class CachedImage
		{
			private readonly long _checksum;
			private readonly ImageSizeInfo? _sizeInfo;
			private IStreamProvider _streamProvider;

			internal CachedImage(long checksum, ImageSizeInfo? sizeInfo, IStreamProvider streamProvider)
			{
				Debug.Assert(streamProvider != null, "streamProvider != null");

				_checksum = checksum;
				_sizeInfo = sizeInfo;
				_streamProvider = streamProvider;
			}

            internal long Checksum 
			{ 
				get { return _checksum; } 
			}

            internal ImageSizeInfo? SizeInfo 
			{ 
				get { return _sizeInfo; } 
			}

			internal bool IsMatching(long checksum, ImageSizeInfo? size)
			{
				// A sized and an unsized rendering never match, even with equal checksums.
				if (_checksum != checksum || _sizeInfo.HasValue != size.HasValue)
					return false;

				// With no size on either side, the checksum alone decides.
				return _sizeInfo.HasValue ? _sizeInfo.Value.Isotropic == size.Value.Isotropic
						   && _sizeInfo.Value.Size.Equals(size.Value.Size) : true;
			}

			internal CloseOurselfsStreamWrapper GetStream()
			{
				return _streamProvider.GetStream();
			}
		}


        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "this is a impl. class in a private namespace")]
		private interface IStreamProvider
		{
            CloseOurselfsStreamWrapper GetStream();
		}


		private class MemoryStreamProvider : IStreamProvider
		{
			#region fields
			private CloseOurselfsStreamWrapper _stream;
			#endregion

			#region ctors
			internal MemoryStreamProvider(CloseOurselfsStreamWrapper stream)
			{
				Debug.Assert(stream != null, "stream != null");
				_stream = stream;
			}
			#endregion

            #region IStreamProvider member
            public CloseOurselfsStreamWrapper GetStream()
			{
				return _stream;
			}
			#endregion
		}

		private class ZipbasedStreamProvider : IStreamProvider
		{
			#region fields
			private CloseOurselfsStreamWrapper _stream;

			private ZipFile _zip;
			private string _entryName;
			#endregion

			#region ctors
			internal ZipbasedStreamProvider(ZipFile zip, string entryName)
			{
				Debug.Assert(zip != null, "zip != null");
				Debug.Assert(entryName != null, "entryName != null");
				_zip = zip;
				_entryName = entryName;
			}
			#endregion

            #region IStreamProvider member
            public CloseOurselfsStreamWrapper GetStream()
			{
				if (_stream == null)
				{
					// The entry is copied into memory on first use and kept, so later calls do not
					// touch the zip, and this still works after the zip is closed.
					using (Stream source = _zip.GetInputStream(_zip.GetEntry(_entryName)))
					{
						// The cast assumes the entry length fits in an int.
						_stream = new CloseOurselfsStreamWrapper((int)source.Length);
						Utilities.CopyStream(source, _stream);
					}
				}
				return _stream;
			}
			#endregion
		}

        private class CloseOurselfsStreamWrapper : ChunkedMemoryStream
        {
            internal CloseOurselfsStreamWrapper() { }

            internal CloseOurselfsStreamWrapper(int capacity)
                : base(capacity) { }

            /// <summary>
            /// Dispose and Close do nothing, so a cached stream survives callers wrapping it in
            /// using; only DoDispose releases it.
            /// </summary>
            protected override void Dispose(bool disposing) { }  // just do nothing ...because we don't want to close the stream

            public override void Close() { }

            public void DoDispose()
            {
                // Calls the base Close, bypassing the overridden no-op; used only once the stream
                // has been written to the new zip.
                base.Close();
            }
        }
        #endregion

        #region private members
        private string GetZipEntryName(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            StringBuilder sb = new StringBuilder(path.Length);
            // Each character is copied unchanged or replaced by its hex code; for example "ä"
            // (0xE4) becomes "E4".
            foreach (Char chr in path)
            {
                int chrValue = chr;
                // Hex codes carry no separator, so different paths can map to the same entry name.
                if (INVALID_PATH_CHARS.Contains(chr))
                    sb.AppendFormat("{0:X}", chrValue);
                else if (0x7F < chrValue)
                    // use hex encoding also for extended characters which might not 
                    // be supported by Zip/GZip part of ElreVia
                    sb.AppendFormat("{0:X}", chrValue);
                else
                    sb.Append(chr);
            }
            return sb.ToString();
        }

        private static Image RenderSizeImage(IImageInfoVectorBased vectorImage, ImageSizeInfo sizeInfo)
        {
            Debug.Assert(vectorImage != null, "vectorImage != null");
            return vectorImage.RenderImage(sizeInfo.Size, sizeInfo.Isotropic ? ImageScalingMode.Isotropic : ImageScalingMode.Discrete);
        }

        private string ZipFileName
        {
            get
            {
                return DeriveZipFilename(_projectHandle, _applicationGuid);
            }
        }

        private static string DeriveZipFilename(int projectHandle, Guid appGuid)
        {
            // For a project path C:\p\Proj.project the result is C:\p\Proj_<guid without
            // dashes>.imgcache.
            return Path.ChangeExtension(
                    Path.ChangeExtension(APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle).Path, null) + "_" + appGuid.ToString("N"), "imgcache");
        }

        private void TryReadCache()
        {
            try
            {
                _afsCacheStream = AuthFile.OpenRead(this.ZipFileName);
                _cacheFile = new ZipFile(_afsCacheStream);
                ReadCacheIndex();
            }
            catch
            {
                _path2image.Clear();
                if (_cacheFile != null) _cacheFile.Close();
                if (_afsCacheStream != null) _afsCacheStream.Close();
                _cacheFile = null;
                _afsCacheStream = null;
                DeleteFile(this.ZipFileName);
            }
        }

        private static void DeleteFile(string path)
        {
            try
            {
                // Deletion errors are ignored, so a cache file that cannot be deleted simply stays
                // in place.
                AuthFile.Delete(path);
            }
            catch
            {
            }
        }

        private void ReadCacheIndex()
        {
            ZipEntry entry = _cacheFile.GetEntry(INDEX_FILE);
            // A missing index entry or a malformed line throws here, and TryReadCache then deletes
            // the file.
            using (StreamReader reader = new StreamReader(_cacheFile.GetInputStream(entry), INDEX_ENCODING))
            {
                string line;
                int lineNo = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    if (0 == lineNo && VERSION2_INFO_GUID != line)
                        throw new ZipException();
                    else if (0 < lineNo)
                    {
                        string[] parts = line.Split('\t');
                        string path = parts[0];
                        long checkSum = long.Parse(parts[1]);
                        string width = parts[2];
                        string height = parts[3];
                        string isotropic = parts[4];
                        ImageSizeInfo? isi = null;
                        // All three size fields must be numbers for a size to be stored; any
                        // "null" means a rendering at the image's own size.
                        if (width != "null" && height != "null" && isotropic != "null")
                            isi = new ImageSizeInfo(new Size(int.Parse(width), int.Parse(height)), bool.Parse(isotropic));
                        // Add throws on a duplicate path, and paths are compared ignoring case, so
                        // such an index is treated as corrupt.
                        _path2image.Add(path,
                            new CachedImage(checkSum, isi, new ZipbasedStreamProvider(_cacheFile, GetZipEntryName(path))));
                    }
                    ++lineNo;
                }
            }
        }

        /// <summary>
        /// Writes the cache index file content from table.
        /// Following format is used for lines:
        /// 
        /// LINE-0      - version info GUID
        /// LINE-1..n   - path of original file in source repository, tab, checksum of original image, 
        ///                 tab, width of cached image, tab, height of cached image, tab, isotropic flag
        /// </summary>
		private void SaveCacheIndex(Stream stream)
		{
			Debug.Assert(stream != null, "stream != null");
			using (StreamWriter writer = new StreamWriter(stream, INDEX_ENCODING))
			{
                writer.WriteLine(VERSION2_INFO_GUID);
                foreach (KeyValuePair<string, CachedImage> kvp in _path2image)
                {
                    const string NUL = "null";
                    string w, h, iso;
                    w = h = iso = NUL;
                    if (kvp.Value.SizeInfo != null)
                    {
                        // Written with the current culture and read back with int.Parse and
                        // bool.Parse, which expect the same format.
                        w = kvp.Value.SizeInfo.Value.Size.Width.ToString();
                        h = kvp.Value.SizeInfo.Value.Size.Height.ToString();
                        iso = kvp.Value.SizeInfo.Value.Isotropic.ToString();
                    }
                    // The line is tab-separated, so a path containing a tab would break parsing
                    // when the index is read back.
                    writer.WriteLine(string.Format(
                        "{0}\t{1}\t{2}\t{3}\t{4}", kvp.Key, kvp.Value.Checksum, w, h, iso));
                }
			}
		}

        #region cleanup: IDisposable pattern implementation

        public void Dispose()
        {
            // An unchanged cache is only closed; the file on disk is kept as it is.
            if (!_modified)
            {
                if (_cacheFile != null) _cacheFile.Close();
                if (_afsCacheStream != null) _afsCacheStream.Close();
                return;
            }

            // make sure all images are loaded into memory before the zip file is closed
            foreach (var kvp in _path2image)
            {
                // Must run before the zip is closed, because the new file is written over the file
                // the unloaded entries are still read from.
                kvp.Value.GetStream();
            }

            if (_cacheFile != null) _cacheFile.Close();
            if (_afsCacheStream != null) _afsCacheStream.Close();

            // FileMode.Create truncates the old cache, which is why every entry had to be in
            // memory first.
            using (AuthFileStream fileStream = AuthFile.Open(this.ZipFileName, FileMode.Create, FileAccess.Write))
            {
                using (ZipOutputStream zipOutput = new ZipOutputStream(fileStream))
                {
                    // Compression level 0 stores the images uncompressed.
                    zipOutput.SetLevel(0);  // no compression for the cached images

                    foreach (var kvp in _path2image)
                    {
                        zipOutput.PutNextEntry(new ZipEntry(this.GetZipEntryName(kvp.Key)));
                        Stream str = kvp.Value.GetStream();
                        // Rewinds because callers may have read the shared stream to its end.
                        str.Position = 0;
                        Utilities.CopyStream(str, zipOutput);
                        ((CloseOurselfsStreamWrapper) str).DoDispose();
                    }
                    // The index is written last, after all image entries.
                    zipOutput.PutNextEntry(new ZipEntry(INDEX_FILE));
                    this.SaveCacheIndex(zipOutput);
                }
            }
        }

        #endregion

        #endregion public methods
        #region fields
        private int _projectHandle;
        private Guid _applicationGuid;
		/// <summary>
		/// Keys ignore case, so paths that differ only in case share one cache slot.
		/// </summary>
		private Dictionary<string, CachedImage> _path2image =
			new Dictionary<string, CachedImage>(StringComparer.OrdinalIgnoreCase);

        private ZipFile _cacheFile;  // if != null we read images from this file
        private AuthFileStream _afsCacheStream;
        private bool _modified; // true if he cache should be written to disk
        #endregion
    }

    internal struct ImageSizeInfo
	{
		public ImageSizeInfo(Size size, bool isotropic)
		{
			_size = size;
			_isotropic = isotropic;
		}

		#region members

		internal Size Size { get { return _size; } }

		internal bool Isotropic { get { return _isotropic; } }
		#endregion

		#region fields
		private Size _size;
		private bool _isotropic;
		#endregion
	}
}
