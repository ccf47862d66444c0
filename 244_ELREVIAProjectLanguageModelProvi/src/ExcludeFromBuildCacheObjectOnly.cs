using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// This class checks for every loaded object if it is excluded from build. 
    /// Because of a tree-composite pattern for the exclude-from-build it is a lot easier to get a flat exclude from build data structure over this approach
    /// </summary>
    internal class ExcludeFromBuildCacheObjectOnly
    {
        /// <summary>
        /// Drops every cached exclusion of a closing project so that a later project reusing the
        /// handle starts empty.
        /// </summary>
        internal void RemoveProject(int nProjectHandle)
        {
            _cache.RemoveProject(nProjectHandle);
        }

        /// <summary>
        /// Updates (maintains) the Exclude-From-Build information of an object. Used when an object is loaded or refreshed.
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns>true, if the exclusion status changed</returns>
        internal bool UpdateExcludeFromBuildInformation(int projectHandle, Guid objectGuid)
        {
            // An object that no longer exists cannot be excluded; its entry is dropped and this
            // reports no change, even if it had been cached as excluded.
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                _cache.Remove(projectHandle, objectGuid);
                return false;
            }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // Only the object's own flag counts here; exclusion inherited from a parent in the
            // tree is not read.
            bool excludedFromBuild = stub.IsExplicitlyExcludedFromBuild();
            // The earlier state is read before the cache is updated so that a change can be
            // detected.
            bool wasExcluded = _cache.Contains(projectHandle, objectGuid);

            if (excludedFromBuild)
            {
                _cache.Add(projectHandle, objectGuid);
            }
            else
            {
                _cache.Remove(projectHandle, objectGuid);
            }

            // For example, cached as excluded and now included returns true; unchanged in either
            // direction returns false.
            return excludedFromBuild != wasExcluded;
        }

        private readonly ExcludedFromBuildDictionaryIntern _cache = new ExcludedFromBuildDictionaryIntern();
    }
}
