using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Implementations.Device.Identification
{
    /// <summary>
    /// Responsible for caching read and write results.
    /// </summary>
    internal class OnlineIdentificationCache
    {
        /// <summary>
        /// Each cache is keyed by item definition Id, so two definitions with the same Id share one
        /// entry and the later store wins.
        /// </summary>
        private readonly Dictionary<string, IResult<IItemDefinition, object>> readCache = new Dictionary<string, IResult<IItemDefinition, object>>();
        private readonly Dictionary<string, IResult<IItemDefinition, bool>> writeCache = new Dictionary<string, IResult<IItemDefinition, bool>>();
        private readonly Dictionary<string, FileResult> fileResultCache = new Dictionary<string, FileResult>();

        /// <summary>
        /// Returns whether a single read item has a result without error.
        /// <br/><br/>Note that this is <i>not</i> a test whether all identification read items can be responded without error.
        /// </summary>
        public bool HasSuccessfulReads
        {
            // True as soon as any one cached read succeeded; an empty cache gives false.
            get
            {
                // Each dictionary is locked on itself, so reads, writes and files never block one
                // another.
                lock (readCache)
                {
                    foreach (IResult<IItemDefinition, object> result in readCache.Values)
                    {
                        if (!result.HasError)
                            return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the result of a read item with the given <paramref name="itemDefinition"/>, if this item has been read already.
        /// </summary>
        /// <param name="itemDefinition">The item definition of the item, which result is wanted.</param>
        /// <returns>Returns the result of a read item with the given <paramref name="itemDefinition"/>, if this item has been read already, otherwise <see langword="null"/>.</returns>
        public IResult<IItemDefinition, object> GetReadResult(IItemDefinition itemDefinition)
        {
            // A null definition is treated as not yet read instead of throwing.
            if (itemDefinition == null)
                return null;

            lock (readCache)
            {
                if (!readCache.TryGetValue(itemDefinition.Id, out IResult<IItemDefinition, object> result))
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Returns the result of a write item with the given <paramref name="itemDefinition"/>, if this item has been written already.
        /// </summary>
        /// <param name="itemDefinition">The item definition of the item, which result is wanted.</param>
        /// <returns>Returns the result of a write item with the given <paramref name="itemDefinition"/>, if this item has been written already, otherwise <see langword="null"/>.</returns>
        public IResult<IItemDefinition, bool> GetWriteResult(IItemDefinition itemDefinition)
        {
            if (itemDefinition == null)
                return null;

            lock (writeCache)
            {
                if (!writeCache.TryGetValue(itemDefinition.Id, out IResult<IItemDefinition, bool> result))
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Stores the read <paramref name="result"/> in the cache.
        /// </summary>
        /// <param name="result">The <paramref name="result"/> to be stored in the cache.</param>
        public void StoreReadResult(IResult<IItemDefinition, object> result)
        {
            // Overwrites any earlier result for the same Id, so a retry replaces a failed read.
            // Expects result and its ContextObject to be non-null.
            lock (readCache)
            {
                readCache[result.ContextObject.Id] = result;
            }
        }

        /// <summary>
        /// Stores the write <paramref name="result"/> in the cache.
        /// </summary>
        /// <param name="result">The <paramref name="result"/> to be stored in the cache.</param>
        public void StoreWriteResult(IResult<IItemDefinition, bool> result)
        {
            // Same overwrite rule as reads: the latest write result for an Id is kept.
            lock (writeCache)
            {
                writeCache[result.ContextObject.Id] = result;
            }
        }

        /// <summary>
        /// Returns the cached file stream of a device file name.
        /// The item doesn't have to be read first.
        /// </summary>
        /// <param name="deviceFileName">The device file name that is used to receive the file stream.</param>
        /// <returns>Returns file stream of a device.</returns>
        public FileResult GetFileStream(string deviceFileName)
        {
            // Returns null when the file was never stored; a null name makes the dictionary throw.
            lock (fileResultCache)
            {
                if (!fileResultCache.TryGetValue(deviceFileName, out FileResult result))
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Stores the file stream in the cache.
        /// </summary>
        /// <param name="deviceFileName">The device file name that is used stored as key.</param>
        /// <param name="fileResult">The result to be stored in the cache.</param>
        public void StoreFileStream(string deviceFileName, FileResult fileResult)
        {
            lock (fileResultCache)
            {
                // The cache keeps the reference, so the caller must not dispose the stored result
                // while it may still be fetched.
                fileResultCache[deviceFileName] = fileResult;
            }
        }
    }
}
