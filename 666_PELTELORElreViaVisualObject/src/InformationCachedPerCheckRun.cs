/*
 * Memoizes lookups that stay valid for the length of one constraint-check run. It holds a lazily
 * created usage checker, the start visualization of the target and web visualizations cached per
 * project handle and visu-manager GUID, a set of objects already checked, and a library info
 * cache. The start-visu methods query the object manager once per key and cache whatever they
 * find, null included, so later calls for the same key return the stored answer. WasAlreadyChecked
 * and SetChecked share one set keyed by project handle and object GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class InformationCachedPerCheckRun
    {
        /// <summary>
        /// The usage checker is created on the first read of UsageChecker, not when this cache is
        /// constructed.
        /// </summary>
        private readonly Lazy<IVisuUsageCheckerCached> _usageChecker = new Lazy<IVisuUsageCheckerCached>(
            () => APEnvironment.CreateVisuUsageCheckerCached());
        private readonly Dictionary<ProjectObjectKey, string> _tvStartVisus = new Dictionary<ProjectObjectKey, string>();
        private readonly Dictionary<ProjectObjectKey, string> _wvStartVisus = new Dictionary<ProjectObjectKey, string>();
        private readonly HashSet<ProjectObjectKey> _checkedObjects = new HashSet<ProjectObjectKey>();
        private readonly LibraryInfoCache _libCache = new LibraryInfoCache();

        internal IVisuUsageCheckerCached UsageChecker
        {
            get { return _usageChecker.Value; }
        }

        internal LibraryInfoCache LibCache
        {
            get { return _libCache; }
        }

        /// <summary>
        /// Yields a start visu only when exactly one target visualization exists under the manager.
        /// Zero objects, several objects or a null list all give null.
        /// </summary>
        internal string TargetVisuStartVisuOrNull(int projectHandle, Guid visuMgr)
        {
            string sres;
            if (_tvStartVisus.TryGetValue(new ProjectObjectKey(projectHandle, visuMgr), out sres))
            {
                return sres;
            }

            var allTvs = APEnvironment.ObjectManagerUtilities.GetAllObjects(projectHandle, typeof(ITargetVisualizationObject), visuMgr);

            if (allTvs != null && 1 == allTvs.Count)
            {
                sres = ((ITargetVisualizationObject) allTvs[0].MetaObject.Object).ViewSettings.StartVisu;
            }
            
            // Add is safe here because TryGetValue just missed. A null result is cached as well,
            // so a manager with no target visualization, or with several, is not queried again.
            _tvStartVisus.Add(new ProjectObjectKey(projectHandle, visuMgr), sres);
            return sres;
        }

        /// <summary>
        /// Follows the same one-object rule and null caching as TargetVisuStartVisuOrNull, but for
        /// web visualization objects.
        /// </summary>
        internal string WebVisuStartVisuOrNull(int projectHandle, Guid visuMgr)
        {
            string sres;
            if (_wvStartVisus.TryGetValue(new ProjectObjectKey(projectHandle, visuMgr), out sres))
            {
                return sres;
            }

            var allWvs = APEnvironment.ObjectManagerUtilities.GetAllObjects(projectHandle, typeof(IWebVisualizationObject), visuMgr);

            if (allWvs != null && 1 == allWvs.Count)
            {
                sres = ((IWebVisualizationObject)allWvs[0].MetaObject.Object).ViewSettings.StartVisu;
            }

            _wvStartVisus.Add(new ProjectObjectKey(projectHandle, visuMgr), sres);
            return sres;
        }

        internal bool WasAlreadyChecked(IMetaObjectStub mos)
        {
            // Debug.Assert only runs in debug builds. In a release build, a null mos fails with a
            // NullReferenceException on the next line.
            Debug.Assert(mos != null, "mos != null");
            return _checkedObjects.Contains(
                new ProjectObjectKey(mos.ProjectHandle, mos.ObjectGuid));
        }


        internal void SetChecked(IMetaObject mo)
        {
            Debug.Assert(mo != null, "mo != null");
            // HashSet.Add ignores a duplicate key, so marking an object a second time has no
            // effect.
            _checkedObjects.Add(new ProjectObjectKey(mo.ProjectHandle, mo.ObjectGuid));
        }
    }
}
