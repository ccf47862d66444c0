/*
 * Caches generated font images per project and application in an uncompressed zip next to the
 * project file. Entries are keyed by font name, converted size and style mask. Initialize opens an
 * existing cache and reads its tab-separated index into CachedFont entries whose data is loaded
 * from the zip on first use. GetFontStream returns the cached stream when the stored parameters
 * match, and otherwise generates one through a download-data creator and marks the cache modified.
 * Dispose rewrites the whole zip only when something was generated.
 */
namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{3270E6DF-7A75-4792-824B-EF9D351C3BEA}")]
    public class FontInfoStreamCache : IDisposable
    {
        public FontInfoStreamCache()
        {
        }

        /// <summary>
        /// Must run before GetFontStream and Dispose, since the cache path depends on the project
        /// handle and application.
        /// </summary>
        public void Initialize(
            int projectHandle,
            Guid application)
        {
            _projectHandle = projectHandle;
            _applicationGuid = application;
            if (AuthFile.Exists(ZipFileName))
            {
                TryReadCache();
            }
        }

        /// <summary>
        /// Any error during deletion is swallowed by DeleteFile.
        /// </summary>
        internal static void DeleteCache(int projectHandle, Guid appGuid)
        {
            string path = DeriveZipFilename(projectHandle, appGuid);
            if (AuthFile.Exists(path))
            {
                DeleteFile(path);
            }
        }

        public void Dispose()
        {
            if (_modified)
            {
                // Every stream is loaded into memory first because zip-backed providers read from
                // _cacheFile, which is closed next, and the same file is then recreated with
                // FileMode.Create.
                foreach (KeyValuePair<string, CachedFont> font in _path2font)
                {
                    font.Value.GetStream();
                }
                if (_cacheFile != null)
                {
                    _cacheFile.Close();
                }
                if (_afsCacheStream != null)
                {
                    _afsCacheStream.Close();
                }
                using (AuthFileStream afs = AuthFile.Open(ZipFileName, FileMode.Create, FileAccess.Write))
                using (PELTELOR.ElreVia.Compression.Zip.ZipOutputStream zos = new PELTELOR.ElreVia.Compression.Zip.ZipOutputStream(afs))
                {
                    // Level 0 stores entries without compression.
                    zos.SetLevel(0); //No compression
                    foreach (KeyValuePair<string, CachedFont> font in _path2font)
                    {
                        zos.PutNextEntry(new PELTELOR.ElreVia.Compression.Zip.ZipEntry(GetZipEntryName(font.Key)));
                        Stream stream = font.Value.GetStream();
                        // Rewinds because a freshly generated or copied stream sits at its end.
                        stream.Position = 0;
                        Utilities.CopyStream(stream, zos);
                        ((CloseOurselfsStreamWrapper)stream).DoDispose();
                    }
                    // The index is written last, after all data entries.
                    zos.PutNextEntry(new PELTELOR.ElreVia.Compression.Zip.ZipEntry(INDEX_FILE));
                    SaveCacheIndex(zos);
                }
            }
            else
            {
                if (_cacheFile != null)
                {
                    _cacheFile.Close();
                }
                if (_afsCacheStream != null)
                {
                    _afsCacheStream.Close();
                }
            }
        }

        /// <summary>
        /// One tab-separated line per entry: key, font name, unconverted size, style as an int, and
        /// range or "null". Entries without FontInfo are skipped.
        /// </summary>
        private void SaveCacheIndex(Stream stream)
        {
            Debug.Assert(stream != null, "stream != null");
            using (StreamWriter sw = new StreamWriter(stream, INDEX_ENCODING))
            {
                foreach (KeyValuePair<string, CachedFont> pair in _path2font)
                {
                    ISingleFontAndRangeInfo info = pair.Value.FontInfo;
                    if (info != null)
                    {
                        sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", pair.Key, info.Fontname, info.Fontsize.ToString(), ((int)info.Style).ToString(),info.FontRange ?? "null"));
                    }
                }
            }
        }

        /// <summary>
        /// The out values give the cache key, the converted size and the style mask for the caller.
        /// A key hit with different parameters is replaced by a newly generated image.
        /// </summary>
        internal Stream GetFontStream(ISingleFontAndRangeInfo singlefont, Guid CreatorGuid, out string stFileName, out int nFontSize, out int nFontStyleToUse)
        {
            Debug.Assert(singlefont != null, "singlefont != null");
           
            stFileName = CreateFileName(singlefont, out nFontSize, out nFontStyleToUse);
            
            CachedFont cached;
            if (_path2font.TryGetValue(stFileName, out cached) && cached.IsMatching(singlefont))
            {
                return cached.GetStream();
            }
            this._modified = true;
            // Needed because Add below throws on an existing key.
            _path2font.Remove(stFileName);
            IFontDownloadDataCreator creator = APEnvironment.CreateFontDownloadCreator(CreatorGuid);
            creator.Initialize(singlefont.Fontname, nFontSize, singlefont.Style, singlefont.FontRange);
            // The same stream is returned and kept in the cache; its Close is a no-op, so a caller
            // closing it does not destroy the cached data.
            CloseOurselfsStreamWrapper text = new CloseOurselfsStreamWrapper();
            BinaryWriter binWriter = null;

            binWriter = new BinaryWriter(text);
            creator.Dump(binWriter);
            binWriter.Flush();
            text.Flush();
            _path2font.Add(stFileName, new CachedFont(singlefont, new MemoryStreamProvider(text)));
            return text;
        }

        private string CreateFileName(ISingleFontAndRangeInfo fontinfo, out int nFontSize, out int nFontStyleToUse)
        {
            // Integer arithmetic truncates: 13 gives 39/4 = 9, and 12 also gives 9, so both share
            // a key. IsMatching compares the unconverted size, so switching between them
            // regenerates and replaces the entry.
            nFontSize = fontinfo.Fontsize * 3 / 4;
            nFontStyleToUse = 0;

            System.Drawing.FontStyle specifiedfontstyle = fontinfo.Style;
            if ((specifiedfontstyle & System.Drawing.FontStyle.Bold) != 0)
                nFontStyleToUse = 0x2;
            if ((specifiedfontstyle & System.Drawing.FontStyle.Italic) != 0)
                nFontStyleToUse = nFontStyleToUse + 0x1;
            if ((specifiedfontstyle & System.Drawing.FontStyle.Underline) != 0)
                nFontStyleToUse = nFontStyleToUse + 0x4;
            if ((specifiedfontstyle & System.Drawing.FontStyle.Strikeout) != 0)
                nFontStyleToUse = nFontStyleToUse + 0x8;

            // For example, "Arial" at converted size 9 with Bold|Italic gives "Arial_9_3".
            string filename = string.Format("{0}_{1}_{2}", fontinfo.Fontname, nFontSize, nFontStyleToUse);
            return filename;
        }

        private string ZipFileName
        {
            get { return DeriveZipFilename(_projectHandle, _applicationGuid); }
        }

        /// <summary>
        /// Drops the project file's extension, appends "_" and the GUID as 32 hex digits, then adds
        /// the extension "fontinfocache".
        /// </summary>
        private static string DeriveZipFilename(int projectHandle, Guid appGuid)
        {
            return System.IO.Path.ChangeExtension(
                System.IO.Path.ChangeExtension(APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle).Path, null)
                    + "_" + appGuid.ToString("N"), "fontinfocache");
        }

        /// <summary>
        /// On any failure while opening or reading the index, the handles are closed and the cache
        /// file is deleted, so the next Dispose with changes writes a fresh file.
        /// </summary>
        private void TryReadCache()
        {
            try
            {
                _afsCacheStream = AuthFile.OpenRead(ZipFileName);
                _cacheFile = new PELTELOR.ElreVia.Compression.Zip.ZipFile(_afsCacheStream);
                ReadCacheIndex();
            }
            catch
            {
                if (_cacheFile != null)
                {
                    _cacheFile.Close();
                }
                if (_afsCacheStream != null)
                {
                    _afsCacheStream.Close();
                }
                DeleteFile(ZipFileName);
            }
        }

        /// <summary>
        /// Deletion errors are swallowed so that a locked or missing file does not abort the
        /// caller.
        /// </summary>
        private static void DeleteFile(string path)
        {
            try
            {
                AuthFile.Delete(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// _cacheFile stays open because the zip-backed providers read from it later. A line with
        /// fewer than five fields throws, which TryReadCache catches.
        /// </summary>
        private void ReadCacheIndex()
        {
            PELTELOR.ElreVia.Compression.Zip.ZipEntry index = _cacheFile.GetEntry(INDEX_FILE);
            using (StreamReader sr = new StreamReader(_cacheFile.GetInputStream(index), INDEX_ENCODING))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] li = line.Split('\t');
                    string path = li[0];
                    string fontname = li[1];
                    string fontsize = li[2];
                    string fontstyle = li[3];
                    string fontrange = li[4];
                    SingleFontAndRangeInfo fontinfo = new SingleFontAndRangeInfo();
                    // If any field is "null", the info keeps its defaults and will not match any
                    // request.
                    if ((fontname != "null") && (fontsize != "null") && (fontstyle != "null"))
                    {
                        fontinfo.Fontname = fontname;
                        fontinfo.Fontsize = Int32.Parse(fontsize);
                        fontinfo.Style = (System.Drawing.FontStyle)Int32.Parse(fontstyle);
                        fontinfo.FontRange = (fontrange != "null") ? fontrange : null;
                    }
                    _path2font.Add(path, new CachedFont(fontinfo, new ZipbasedStreamProvider(_cacheFile, GetZipEntryName(path))));
                }
            }
        }

        /// <summary>
        /// Characters invalid in paths are replaced by their hex code without padding, e.g. '|'
        /// becomes "7C". The index keeps the original key, so the mapping need not be reversible.
        /// </summary>
        private string GetZipEntryName(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            StringBuilder entryname = new StringBuilder(path.Length);
            foreach (char ch in path)
            {
                if (INVALID_PATH_CHARS.Contains(ch))
                {
                    entryname.AppendFormat("{0:X}", (int)ch);
                }
                else
                {
                    entryname.Append(ch);
                }
            }
            return entryname.ToString();
        }

        private interface IStreamProvider
        {
            CloseOurselfsStreamWrapper GetStream();
        }

        private class MemoryStreamProvider : IStreamProvider
        {
            internal MemoryStreamProvider(CloseOurselfsStreamWrapper stream)
            {
                Debug.Assert(stream != null, "stream != null");
                _stream = stream;
            }

            #region IStreamProvider Members

            public CloseOurselfsStreamWrapper GetStream()
            {
                return _stream;
            }

            #endregion

            private CloseOurselfsStreamWrapper _stream;
        }

        private class ZipbasedStreamProvider : IStreamProvider
        {
            internal ZipbasedStreamProvider(PELTELOR.ElreVia.Compression.Zip.ZipFile zip, string entryName)
            {
                Debug.Assert(zip != null, "zip != null");
                Debug.Assert(entryName != null, "entryName != null");
                _zip = zip;
                _entryName = entryName;
            }

            #region IStreamProvider Members

            /// <summary>
            /// Copies the zip entry into memory once, sized by the entry length; later calls return
            /// the same stream, so data survives the zip being closed.
            /// </summary>
            public CloseOurselfsStreamWrapper GetStream()
            {
                if (_stream == null)
                {
                    using (Stream entryStream = _zip.GetInputStream(_zip.GetEntry((_entryName))))
                    {
                        _stream = new CloseOurselfsStreamWrapper((int)entryStream.Length);
                        Utilities.CopyStream(entryStream, _stream);
                    }
                }
                return _stream;
            }

            #endregion

            private CloseOurselfsStreamWrapper _stream;
            private PELTELOR.ElreVia.Compression.Zip.ZipFile _zip;
            private string _entryName;
        }

        private class CachedFont
        {
            #region construction

            internal CachedFont(ISingleFontAndRangeInfo fontInfo, IStreamProvider streamProvider)
            {
                Debug.Assert(streamProvider != null, "streamProvider != null");
                _fontInfo = fontInfo;
                _streamProvider = streamProvider;
            }

            #endregion

            internal ISingleFontAndRangeInfo FontInfo
            {
                get { return _fontInfo; }
            }

            /// <summary>
            /// Ranges match when both are equal non-null strings or both are null. Name comparison
            /// is case-sensitive while dictionary keys are not, so "arial" and "Arial" share a key
            /// but do not match, and the entry is regenerated.
            /// </summary>
            internal bool IsMatching(ISingleFontAndRangeInfo font)
            {
                bool match = false;
                if (_fontInfo.FontRange!=null && font.FontRange!=null && _fontInfo.FontRange == font.FontRange)
                    match=true ;
                if (match == false && _fontInfo.FontRange==null && font.FontRange==null)
                match=true;
                
                return (_fontInfo.Fontname == font.Fontname &&
                     _fontInfo.Fontsize == font.Fontsize &&
                     _fontInfo.Style == font.Style) && match ;
            }

            internal CloseOurselfsStreamWrapper GetStream()
            {
                return _streamProvider.GetStream();
            }

            private readonly ISingleFontAndRangeInfo _fontInfo;
            private IStreamProvider _streamProvider;
        }

        /// <summary>
        /// Close and Dispose(bool) do nothing, so cached streams outlive using blocks and callers'
        /// Close calls; only DoDispose really releases the buffer.
        /// </summary>
        private class CloseOurselfsStreamWrapper : ChunkedMemoryStream
        {
            internal CloseOurselfsStreamWrapper()
            {
            }

            internal CloseOurselfsStreamWrapper(int capacity)
                : base(capacity)
            {
            }

            protected override void Dispose(bool disposing)
            {
            }

            public override void Close()
            {
            }

            public void DoDispose()
            {
                base.Close();
            }
        }

        private int _projectHandle;
        private Guid _applicationGuid;
        private PELTELOR.ElreVia.Compression.Zip.ZipFile _cacheFile;
        private AuthFileStream _afsCacheStream;
        /// <summary>
        /// Set only when GetFontStream generates a new image; it decides whether Dispose rewrites
        /// the zip.
        /// </summary>
        private bool _modified;

        /// <summary>
        /// Keys compare case-insensitively.
        /// </summary>
        private Dictionary<string, CachedFont> _path2font = new Dictionary<string, CachedFont>(StringComparer.OrdinalIgnoreCase);

        private static readonly Encoding INDEX_ENCODING = Encoding.UTF8;
        private static readonly Set<char> INVALID_PATH_CHARS = new Set<char>(System.IO.Path.GetInvalidPathChars());
        private const string INDEX_FILE = "CACHE.idx";
    }
}
