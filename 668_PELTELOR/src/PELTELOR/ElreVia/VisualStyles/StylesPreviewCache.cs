/*
 * Keeps rendered visualization-style preview images in one uncompressed zip file, with one PNG
 * entry per style at repositoryName/company/name/version/preview.png. The base class finds the
 * cache file and converts between entry paths and repository/style identities. The reader lists,
 * loads and bulk-reads entries, and the deletion class rewrites the file without one entry. The
 * writer collects new images and rewrites the whole file when saved or disposed. The file is the
 * only shared state: each operation reopens it, and writing replaces its content, so reads must
 * finish before a rewrite starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualStyles
{
    internal abstract class PreviewStyleCacheBase
    {
        /// <summary>
        /// Last segment of every path BuildPath produces; ParsePath expects it as the fifth
        /// fragment but does not check its text.
        /// </summary>
        private const string ImgFileName = "preview.png";
        protected readonly Repository _repos;

        protected PreviewStyleCacheBase(Repository repos)
        {
            _repos = repos;
        }

        /// <summary>
        /// Full path of the single cache file, not a folder. The base folder is the directory of
        /// the OEM-configured MachineOptionsPath when that value exists, otherwise the common
        /// application data folder plus the product path component; "visustylespreviewcache" is
        /// appended in both cases.
        /// </summary>
        protected string CachePath
        {
            get
            {
                string pth;
                if (APEnvironment.Engine.OEMCustomization.HasValue(null, "MachineOptionsPath"))
                {
                    pth = Path.GetDirectoryName(APEnvironment.Engine.OEMCustomization.GetStringValue(null, "MachineOptionsPath"));
                }
                else
                {
                    pth = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    pth = Path.Combine(pth, ElreVia);
                }
                return Path.Combine(pth, "visustylespreviewcache");
            }
        }

        private string ElreVia
        {
            get
            {
                return APEnvironment.Engine.OEMCustomization.ProductPathComponent;
            }
        }

        /// <summary>
        /// Starts a new archive at CachePath; level 0 stores entries without compression. Callers
        /// that keep old entries read them before calling this, because the new archive is written
        /// to the same path.
        /// </summary>
        protected ZipOutputStream CreateZip()
        {
            ZipOutputStream zipOut = new ZipOutputStream(AuthFile.Create(CachePath));
            zipOut.SetLevel(0);
            return zipOut;
        }

        protected ZipFileWrapper OpenZip()
        {
            return new ZipFileWrapper(CachePath);
        }

        /// <summary>
        /// Opens the cache file as a ZipFile for use in a using block; Dispose closes the archive.
        /// </summary>
        protected class ZipFileWrapper : IDisposable
        {
            private ZipFile _zip;
            internal ZipFileWrapper(string path)
            {
                Stream str = null;
                try
                {
                    str = AuthFile.OpenRead(path);
                    _zip = new ZipFile(str);
                }
                catch
                {
                    // If the stream opened but could not be parsed as a zip, no ZipFile owns it
                    // yet, so it is closed here before the exception is rethrown.
                    if (str != null && _zip == null)
                        str.Close();
                    throw;
                }
            }

            internal ZipFile Zip
            {
                get
                {
                    return _zip;
                }
            }
            public void Dispose()
            {
                if (_zip != null)
                    _zip.Close();
            }
        }

        // entries: reposname/company/name/version/img
        protected void ParsePath(ZipEntry entry, out string reposName, out string displayName)
        {
            string[] frags = entry.Name.Split('/');
            if (frags.Length != 5)
                throw new ArgumentException("Unexpected content of stylepreview");

            Version ver;
            if (!Version.TryParse(frags[3], out ver))
                throw new ArgumentException("Unexpected content of stylepreview: malformed version");

            reposName = frags[0];
            displayName = DisplayNameHelper.BuildDisplayName(frags[2], frags[1], ver);
        }

        protected string BuildPath(IRepositorySource repSrc, IVisualizationStyleIdentification ident)
        {
            return BuildPath(repSrc.Name, ident);
        }
        protected string BuildPath(string repSrcName, IVisualizationStyleIdentification ident)
        {
            return string.Join("/", new string[] { repSrcName, ident.Company, ident.Name, ident.Version.ToString(), ImgFileName });
        }
        /// <summary>
        /// Used when only a display name is known: the name is parsed back into an identification.
        /// If parsing fails, it returns false with a null path instead of throwing.
        /// </summary>
        protected bool BuildPath(string repSrcName, string styleDisplayName, out string resultingPath)
        {
            IVisualizationStyleIdentification styleIdent;
            if (DisplayNameHelper.TryParseDisplayName(styleDisplayName, out styleIdent))
            {
                resultingPath = BuildPath(repSrcName, styleIdent);
                return true;
            }
            resultingPath = null;
            return false;
        }
        /// <summary>
        /// Yields null for an unparsable display name. The writer uses it only for images added
        /// through AddStylePreview, whose display names come straight from a style identification.
        /// </summary>
        protected string BuildPathUnchecked(string repSrcName, string styleDisplayName)
        {
            string result;
            BuildPath(repSrcName, styleDisplayName, out result);
            return result;
        }
        /// <summary>
        /// Rewinds the destination after copying so the buffered image can be read from its start,
        /// either by Image.FromStream or later by the writer.
        /// </summary>
        protected void CopyStreamAndResetPos(Stream src, Stream dest)
        {
            Utilities.CopyStream(src, dest);
            dest.Seek(0, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// Read access to the cache: each member opens the file anew and reports failures as empty
    /// results or null instead of throwing.
    /// </summary>
    internal class PreviewStyleCacheReader : PreviewStyleCacheBase
    {
        internal PreviewStyleCacheReader(Repository repos):
            base(repos)
        { }

        internal IEnumerable<string> ContainedPaths
        {
            get
            {
                // A missing or unreadable cache file yields an empty sequence.
                try
                {
                    List<string> lst = new List<string>();
                    using (ZipFileWrapper zip = OpenZip())
                    {
                        foreach (ZipEntry ze in zip.Zip)
                        {
                            if (ToIgnore(ze))
                                continue;
                            lst.Add(ze.Name);
                        }
                    }
                    return lst;
                }catch{
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Returns null when the cache cannot be opened, holds no such entry, or the entry cannot
        /// be decoded as an image; an undecodable entry is also removed from the cache.
        /// </summary>
        internal Image TryLoad(IRepositorySource repSrc, IVisualizationStyleIdentification ident)
        {
            string faultyPath = null;
            try
            {
                string path = BuildPath(repSrc, ident);
                using (ZipFileWrapper zip = OpenZip())
                {
                    ZipEntry ze = zip.Zip.GetEntry(path);
                    if (ze != null)
                    {
                        try
                        {
                            // The memory stream is left open because Image.FromStream needs its
                            // stream to stay open for as long as the image is used.
                            ChunkedMemoryStream ms = new ChunkedMemoryStream((int)ze.Size);
                            CopyStreamAndResetPos(zip.Zip.GetInputStream(ze), ms);
                            return Image.FromStream(ms);
                        }
                        catch { 
                            faultyPath = path;
                        }
                    }
                }
            }catch{
                return null;
            }

            // Deletion runs only after the using block has closed the archive, because
            // DeleteStyleByPath copies and rewrites this same file.
            if (faultyPath != null)
            {// something's corrupt!
                TryDeleteFromZipByPath(faultyPath);
            }

            return null;
        }

        /// <summary>
        /// Best effort: a failure while removing the entry is swallowed, and the entry then fails
        /// again on the next load.
        /// </summary>
        private void TryDeleteFromZipByPath(string pathToDelete)
        {
            try
            {
                PreviewStyleCacheDeletion cd = new PreviewStyleCacheDeletion(_repos);
                cd.DeleteStyleByPath(pathToDelete);
            }
            catch { }
        }

        internal IEnumerable<PreviewStyleIdentAndImage> Content
        {
            get
            {
                List<PreviewStyleIdentAndImage> lst = new List<PreviewStyleIdentAndImage>();
                // Each image is copied into memory so the list stays usable after the archive is
                // closed. A malformed entry path stops the scan and the entries read so far are
                // returned, so one bad entry hides all entries after it.
                try
                {
                    using (ZipFileWrapper zip = OpenZip())
                    {
                        foreach (ZipEntry ze in zip.Zip)
                        {
                            if (ToIgnore(ze))
                                continue;

                            ChunkedMemoryStream ms = new ChunkedMemoryStream((int)ze.Size);
                            using (Stream str = zip.Zip.GetInputStream(ze))
                            {
                                CopyStreamAndResetPos(str, ms);
                            }

                            string reposname; string styleDisplayName;
                            ParsePath(ze, out reposname, out styleDisplayName);

                            lst.Add(new PreviewStyleIdentAndImage(
								reposname, styleDisplayName, ms));
                        }
                    }
                }
                catch{}
                return lst;
            }
        }

        /// <summary>
        /// Names starting with two underscores are excluded from listings and bulk reads, so such
        /// entries never reach ParsePath.
        /// </summary>
        private bool ToIgnore(ZipEntry entry)
        {
            return entry.Name.StartsWith("__");
        }
    }

    internal class PreviewStyleCacheDeletion : PreviewStyleCacheBase
    {
        internal PreviewStyleCacheDeletion(Repository repos) : 
            base(repos)
        { }

        internal void DeleteStyle(IRepositorySource src, IVisualizationStyleIdentification ident)
        {
            string pathToDelete = BuildPath(src, ident);
            DeleteStyleByPath(pathToDelete);
        }

        /// <summary>
        /// Backup next to the cache: ChangeExtension turns .../visustylespreviewcache into
        /// .../visustylespreviewcache.bak.
        /// </summary>
        private string TempCachePath
        {
            get
            {
                return Path.ChangeExtension(CachePath, "bak");
            }
        }
        internal void DeleteStyleByPath(string pathToDelete)
        {
            // The cache is first copied to the backup, then rebuilt from the backup with every
            // entry except the one named pathToDelete. If no entry matches, the content is copied
            // unchanged.
            AuthFile.Copy(CachePath, TempCachePath, false);

            try
            {
            using (ZipOutputStream zipOut = CreateZip())
            {
                using (ZipFileWrapper zip = new ZipFileWrapper(TempCachePath))
                {
                    foreach (ZipEntry ze in zip.Zip)
                    {
                        if (ze.Name == pathToDelete)
                            continue;

                        zipOut.PutNextEntry(new ZipEntry(ze.Name));
                        Utilities.CopyStream(zip.Zip.GetInputStream(ze), zipOut);
                    }
                }
            }
            }
            catch
            {
                // On failure the backup is copied back over the partly written cache before
                // rethrowing; the finally block removes the backup whether the rewrite succeeded
                // or failed.
                AuthFile.Copy(TempCachePath, CachePath, true);
                throw;
            }
            finally
            {
                AuthFile.Delete(TempCachePath);
            }
        }
    }

    /// <summary>
    /// Collects preview images in memory and writes them, merged with the existing cache content,
    /// when Save runs. Dispose calls Save, so a using block commits the collected images.
    /// </summary>
    internal class PreviewStyleCacheWriter : PreviewStyleCacheBase, IDisposable
    {
        List<PreviewStyleIdentAndImage> _lstAdded = new List<PreviewStyleIdentAndImage>();
        internal PreviewStyleCacheWriter(Repository repos) : 
            base(repos)
        { }

        internal void AddStylePreview(IRepositorySource repSrc, IVisualizationStyleIdentification ident, Image img)
        {
            ChunkedMemoryStream ms = new ChunkedMemoryStream();
            // The image is encoded to PNG at once, so the caller may dispose it right after this
            // call; the stream is rewound for the later copy into the archive.
            img.Save(ms, ImageFormat.Png);
            ms.Seek(0, SeekOrigin.Begin);
            _lstAdded.Add(new PreviewStyleIdentAndImage(repSrc.Name, ident.DisplayName, ms));
        }

        internal void Save()
        {
            // Existing entries are read fully into memory before CreateZip starts the new archive
            // at the same path.
            IEnumerable<PreviewStyleIdentAndImage> preservingPreviousEntries = new PreviewStyleCacheReader(_repos).Content;
            using (ZipOutputStream zipOut = CreateZip())
            {
                foreach (PreviewStyleIdentAndImage s in preservingPreviousEntries)
                {
                    // A pending image for the same repository and display name replaces the stored
                    // one. It is removed from the pending list so the second loop does not write
                    // it again. Example: the cache holds A and B and B' and C are pending; the
                    // result is A, B', C.
                    PreviewStyleIdentAndImage pii = ExtractIfFound(s.ReposSrcName, s.StyleDisplayName);
                    if (pii != null)
                    {
                        PutEntry(zipOut, BuildPathUnchecked(pii.ReposSrcName, pii.StyleDisplayName), pii.Stream);
                    }
                    else
                    {
                        string path;
                        // Stored entries whose display name does not parse into a path are left
                        // out of the rewritten cache.
                        if (BuildPath(s.ReposSrcName, s.StyleDisplayName, out path))
                            PutEntry(zipOut, path, s.Stream);
                    }
                }

                // The images still pending are for styles not yet cached and are appended after
                // the preserved entries.
                foreach (PreviewStyleIdentAndImage pii in _lstAdded)
                {
                    PutEntry(zipOut, BuildPathUnchecked(pii.ReposSrcName, pii.StyleDisplayName), pii.Stream);
                }
            }
        }
        private void PutEntry(ZipOutputStream zipOut, string path, Stream orgStream)
        {
            ZipEntry ze = new ZipEntry(path);
            zipOut.PutNextEntry(ze);
            Utilities.CopyStream(orgStream, zipOut);
        }
        /// <summary>
        /// Takes the first pending image with this repository source name and display name out of
        /// the list and returns it, or null if there is none.
        /// </summary>
        private PreviewStyleIdentAndImage ExtractIfFound(string reposname, string displayName)
        {
            int i = _lstAdded.FindIndex(arg => (arg.ReposSrcName == reposname && arg.StyleDisplayName == displayName));
            if (i == -1)
                return null;

            PreviewStyleIdentAndImage result = _lstAdded[i];
            _lstAdded.RemoveAt(i);
            return result;
        }

        public void Dispose()
        {
            Save();
        }
    }

    /// <summary>
    /// Reads the cached entry paths once at construction so repeated Exists checks are hash lookups
    /// that do not reopen the file. Later changes to the cache are not seen.
    /// </summary>
    internal class PreviewStyleCacheContent : PreviewStyleCacheReader
    {
        private HashSet<string> _containedPaths = new HashSet<string>();
        internal PreviewStyleCacheContent(Repository repos) : 
            base(repos)
        {
            foreach (string s in ContainedPaths)
                _containedPaths.Add(s);
        }

        internal bool Exists(IRepositorySource repSrc, IVisualizationStyleIdentification ident)
        {
            return _containedPaths.Contains(BuildPath(repSrc, ident));
        }
    }

    /// <summary>
    /// Pairs a style identification with the RepositorySource it belongs to and forwards cache
    /// checks, loads and saves for that pair.
    /// </summary>
    internal class PreviewStyleInfo
    {
        private IVisualizationStyleIdentification _styleIdent;
        private RepositorySource _repSrc;
        private Repository _rep;

        /// <summary>
        /// Resolves the style by display name. It throws if no installed style matches or if the
        /// style's source is not a RepositorySource.
        /// </summary>
        internal PreviewStyleInfo(Repository rep, string displayName)
        {
            _rep = rep;
            IRepositorySource repSrc;
            IVisualizationStyle style = rep.FindStyle(displayName, out repSrc);
            if (style == null)
                throw new VisualStylesException(VisualStyles.Resources.Strings.StyleNotInstalled);

            _styleIdent = style.Identification;
            _repSrc = repSrc as RepositorySource;
            if (_repSrc == null)
                throw new VisualStylesException("Unexpected repository source type");
        }

        internal PreviewStyleInfo(Repository rep, IRepositorySource src, IVisualizationStyleIdentification styleIdent)
        {
            _rep = rep;
            _styleIdent = styleIdent;
            _repSrc = src as RepositorySource;
            if (_repSrc == null)
                throw new VisualStylesException("Unexpected repository source type");
        }

        internal string StyleDisplayName
        {
            get
            {
                return _styleIdent.DisplayName;
            }
        }

        internal bool ExistsPreview(PreviewStyleCacheContent cache)
        {
            return cache.Exists(_repSrc, _styleIdent);
        }

        internal Image TryLoadImageFromRepository()
        {
            PreviewStyleCacheReader fsr = new PreviewStyleCacheReader(_rep);
            return fsr.TryLoad(_repSrc, _styleIdent);
        }

        internal void SaveImage(Image img, PreviewStyleCacheWriter writer)
        {
            writer.AddStylePreview(_repSrc, _styleIdent, img);
        }
    }

    /// <summary>
    /// Carries a repository source name, a style display name and the image bytes; the producers in
    /// this file hand over a stream positioned at its start.
    /// </summary>
    internal class PreviewStyleIdentAndImage
    {
        private string _reposSrc;
        private string _styleDisplayName;
        private Stream _imageStream;

        internal PreviewStyleIdentAndImage(string reposSrc, string displayName, Stream stream)
        {
            _reposSrc = reposSrc;
            _styleDisplayName = displayName;
            _imageStream = stream;
        }

        internal string ReposSrcName
        {
            get { return _reposSrc; }
        }

        internal string StyleDisplayName
        {
            get { return _styleDisplayName; }
        }

        internal Stream Stream
        {
            get { return _imageStream;  }
        }
    }
}
