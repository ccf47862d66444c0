using System;
using System.IO;
using System.IO.Compression;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.ProjectFormat;
using ELREVIA.AuthZipArchive;

using _3S.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Manages caching of language model
    /// </summary>
    internal class PreCompileContextCache
    {
        /// <summary>
        /// Project
        /// </summary>
        private IProject Project { get; set; }
        /// <summary>
        /// Override individual policies (here calling code can override project specific attributes)
        /// </summary>
        private bool ForceDisableLanguageModelCache { get; }
        /// <summary>
        /// Cache file name
        /// </summary>
        private string CacheFileName { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the PreCompileContextCache class
        /// </summary>
        /// <param name="project">Project</param>
        /// <param name="forceDisableLanguageModelCache">True if language model caching is force disabled</param>
        public PreCompileContextCache(IProject project, bool forceDisableLanguageModelCache)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            Project = project;
            ForceDisableLanguageModelCache = forceDisableLanguageModelCache;

            // Folds the extension into the name, so "Plant.project" gives
            // "Plant_project.precompilecache" next to it; only the file name part is used as the
            // sidecar entry key.
            string stExtension = Path.GetExtension(Project.Path);
            stExtension = stExtension.Replace('.', '_');
            string stName = Path.GetFileNameWithoutExtension(Project.Path) + stExtension;
            string stProjectFolder = Path.GetDirectoryName(Project.Path);
            CacheFileName = stProjectFolder + Path.DirectorySeparatorChar + stName + ".precompilecache";
        }

        private bool DisableLanguageModelCache
        {
            // Caching is also off for compilers older than 3.5.17.0.
            get { return ForceDisableLanguageModelCache || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); }
        }

        /// <summary>
        /// Check if the cache entry exists for the project
        /// </summary>
        /// <returns>True if it exists, otherwise false</returns>
        private bool ExistsCacheFile()
        {
            return APEnvironment.ProjectSideCarService.ExistsEntry(Project.Handle, Path.GetFileName(CacheFileName));
        }

        /// <summary>
        /// Removes the cache entry of the project
        /// </summary>
        public void RemoveCacheFile()
        {
            if (ExistsCacheFile())
            {
                APEnvironment.ProjectSideCarService.DeleteEntry(Project.Handle, Path.GetFileName(CacheFileName));
            }
        }

        /// <summary>
        /// Loads cache stream from storage and checks the stream for validity
        /// </summary>
        /// <returns>ChunkedMemoryStream instance with cache content (or null if cache not found/invalid)</returns>
        private ChunkedMemoryStream LoadCache()
        {
            // Header layout, all little endian: CRC of the whole stream (written as 0 when
            // computed), project checksum, compiler version string, an unused long.
            if (!ExistsCacheFile() || !Project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
            {
                return null;
            }

            long projChecksum = CalculateProjectChecksum(Project.Handle);

            ChunkedMemoryStream cacheStream = ReadCacheFile();

            cacheStream.Position = 0;

            BinaryReader bread = new BinaryReader(cacheStream);
            BinaryWriter bwrit = new BinaryWriter(cacheStream);

            // Auxiliary checksum of cache
            long auxChecksum = bread.ReadInt64();

            // Projectchecksum
            if (projChecksum != bread.ReadInt64())
            {
                throw new System.IO.InvalidDataException("Invalid project checksum");
            }

            // Compilerversion
            String compilerVersion = bread.ReadString();
            if (compilerVersion != this.CompilerVersion.ToString())
            {
                throw new System.IO.InvalidDataException("Invalid compilerversion");
            }

            // Size of cache (can be 0 since not evaluated)
            bread.ReadInt64();

            // Ensure to keep current position
            long currentPosition = cacheStream.Position;
            // The stored CRC was computed while this field was still 0, so it is zeroed again
            // before recomputing; the stream keeps that 0 afterwards.
            cacheStream.Position = 0;
            // Reset auxiliary checksum
            bwrit.Write((long)0);

            // Check checksum of cache stream
            cacheStream.Position = 0;
            if (CalculateChecksum(cacheStream) != auxChecksum)
            {
                throw new System.IO.InvalidDataException("Invalid cache auxiliary");
            }

            cacheStream.Flush();

            // restore position
            cacheStream.Position = currentPosition;

            return cacheStream;
        }

        #region Langmodel Cache

        /// <summary>
        /// Loads the precompilecontext cachefile
        /// </summary>
        /// <returns>True if the cache was loaded successfully, otherwise false</returns>
        public bool LoadPreCompileContextCache()
        {
            if (DisableLanguageModelCache)
            {
                // Langmodel caching prohibited
                return false;
            }

            if (!ExistsCacheFile())
            {
                // No cachefile found
                return false;
            }

            ChunkedMemoryStream stream = null;
            try
            {
                stream = LoadCache();
                if (stream != null &&
                    CachingService.LoadCachedLanguageModel(stream))
                {
                    stream.Flush();

                    stream.Close();

                    return true;
                }
                else
                {
                    // A missing or rejected cache takes the same cleanup path as a corrupt one.
                    throw new InvalidDataException();
                }
            }
            catch (Exception)
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }

                // A bad cache is deleted so later loads do not keep failing on it.
                RemoveCacheFile();

                // Fallback to update langmodel from scratch
                return false;
            }
        }

        /// <summary>
        /// Save the precompilecontext cachefile
        /// </summary>
        public void WritePreCompileContextCache()
        {
            if (Project == null || 
                !Project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
            {
                // No cachefile
                return;
            }

            if (DisableLanguageModelCache)
            {
                // Remove so we don't try to load old cache
                RemoveCacheFile();

                // Langmodel caching prohibited
                return;
            }

            // Finish load project before writing cache file
            APEnvironment.ObjectMgr.FinishLoadProject(Project.Handle);

            try
            {
                using (ChunkedMemoryStream cache = new ChunkedMemoryStream())
                {
                    BinaryWriter bwrit = new BinaryWriter(cache);

                    // Placeholder for size information
                    bwrit.Write((long)0);
                    // Checksum
                    bwrit.Write(CalculateProjectChecksum(Project.Handle));
                    // Compilerversion
                    bwrit.Write(CompilerVersion.ToString());
                    // Placeholder for size information
                    bwrit.Write((long)0);

                    // Build cache
                    CachingService.StoreCachedLanguageModel(cache);
                    // Calculate checksum
                    long stChecksum = CalculateChecksum(cache);
                    // Set position at beginning to store checksum
                    cache.Position = 0;
                    // Write checksum at start
                    bwrit.Write(stChecksum);
                    // Flush binary writer
                    bwrit.Flush();

                    // Ensure caching compiled fast
                    cache.Flush();
                    // Set position at beginning to store checksum
                    cache.Position = 0;

                    // Write cache to storage
                    WriteCacheFile(cache);
                }
            }
            catch (Exception)
            {
                // If the serialzation went wrong, it doesnt matter at this point beacause this approach as a whole is only a performance optimization
                RemoveCacheFile();
            }
        }

        /// <summary>
        /// Write specified stream to storage
        /// </summary>
        /// <param name="streamCache">Cache stream</param>
        private void WriteCacheFile(ChunkedMemoryStream streamCache)
        {
            using (var sideCarWriteStream = APEnvironment.ProjectSideCarService.OpenEntryForWrite(this.Project.Handle, Path.GetFileName(CacheFileName)))
            {
                using (ZipArchive archive = new ZipArchive(sideCarWriteStream.WritableStream, ZipArchiveMode.Update, true))
                {
                    // The entry inside the archive is named by the constant, independent of the
                    // sidecar entry name.
                    using (Stream output = archive.CreateEntry(CACHEFILE_EXTENSION).Open())
                    {
                        streamCache.CopyTo(output);
                    }
                }

                // Without Commit the sidecar entry is not stored.
                sideCarWriteStream.Commit();
            }
        }

        /// <summary>
        /// Read out cache data from storage
        /// </summary>
        /// <returns>ChunkedMemoryStream with cache data</returns>
        private ChunkedMemoryStream ReadCacheFile()
        {
            using (var sideCarReadStream = APEnvironment.ProjectSideCarService.OpenEntryForRead(this.Project.Handle, Path.GetFileName(CacheFileName)))
            {
                using (ZipArchive archive = new ZipArchive(sideCarReadStream, ZipArchiveMode.Read))
                {
                    // A missing entry throws here, which the caller treats as an invalid cache.
                    using (Stream input = archive.GetEntry(CACHEFILE_EXTENSION).Open())
                    {
                        ChunkedMemoryStream decompressedCache = new ChunkedMemoryStream();
                        input.CopyTo(decompressedCache);
                        return decompressedCache;
                    }
                }
            }
        }

        /// <summary>
        /// Small helper property to get the langmodel caching service
        /// </summary>
        private ILMCachingService CachingService
        {
            get
            {
                return APEnvironment.LMServiceProvider.CachingService;
            }
        }

        /// <summary>
        /// CompilerVersion
        /// </summary>
        private Version CompilerVersion
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionToUse(Project.Handle);
            }
        }

        #endregion

        #region Checksum stuff

        /// <summary>
        /// Calculates a checksum for the given stream
        /// </summary>
        /// <param name="cms">ChunkedMemoryStream instance</param>
        /// <returns>Calculated checksum</returns>
        private static long CalculateChecksum(ChunkedMemoryStream cms)
        {
            CRC32 crc = new CRC32();

            // Checksums the whole stream regardless of position.
            byte[] stBuffer = cms.ToArray();

            crc.Update(stBuffer, stBuffer.Length);
            return crc.Finish();
        }

        /// <summary>
        /// Checksum over the timestamps of all objects in the project structure
        /// </summary>
        private static long CalculateProjectChecksum(int nProjectHandle)
        {
            IProjectStructure8 iPS = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure8;
            if (iPS == null)
            {
                // Without a structure the checksum is 0 for write and load alike.
                return 0;
            }

            // Find all nodes contained in project structure recursively (except transient ones)
            LStack<IPSNode> lNodes = new LStack<IPSNode>(iPS.GetNodes());
            LList<IPSNode> lAllNodes = new LList<IPSNode>();
            while (lNodes.Count > 0)
            {
                IPSNode iPSNode = lNodes.Pop();
                // Transient nodes and their whole subtrees are skipped.
                if (typeof(ITransientObject).IsAssignableFrom(iPSNode.ObjectType))
                {
                    // Do no append transient nodes since they will not hold new informations that the cachefile should
                    // hold anyhow
                    continue;
                }
                lAllNodes.Add(iPSNode);

                foreach (IPSNode iPSChild in iPSNode.GetNodes())
                {
                    lNodes.Push(iPSChild);
                }
            }

            // Create CRC
            CRC32 crc = new CRC32();

            // UINT64 union to access stamp
            Int64Union unTimeStamp = Int64Union.Empty();

            // First sort final list of all nodes in project so that they are always sorted in same order
            lAllNodes.Sort(
                delegate(IPSNode n1, IPSNode n2)
                {
                    // Sorted descending by GUID so traversal order cannot change the CRC.
                    return n2.ObjectGuid.CompareTo(n1.ObjectGuid);
                });

            // Add to crc data every single timestamp of persisted nodes
            foreach (var iNode in lAllNodes)
            {
                // Look for timestamp of node in projectstructure
                IMetaObjectStub2 iMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, iNode.ObjectGuid) as IMetaObjectStub2;

                unTimeStamp.m_long = iMos.TimeStamp;

                // Both 32-bit halves of each 64-bit timestamp feed the CRC.
                crc.Update(unTimeStamp.m_int0);
                crc.Update(unTimeStamp.m_int1);
            }

            return crc.Finish();
        }

        #endregion

        /// <summary>
        /// Extension
        /// </summary>
        private const string CACHEFILE_EXTENSION = "precompilecache";
    }
}
