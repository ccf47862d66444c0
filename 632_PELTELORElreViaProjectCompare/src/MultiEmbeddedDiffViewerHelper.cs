/*
 * Coordinates several embedded diff viewers that are shown side by side. It adapts viewers to
 * `IEmbeddedDiffViewer2` by wrapping them in `EmbeddedDiffViewerWrapper` when needed, combines the
 * display modes the viewers support, and applies one mode to all of them. It also sums their
 * acceptance counts. Null entries in the `viewers` arrays are skipped everywhere.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{4495E454-1760-490D-8F5D-0322A0DD3BBF}")]
    public class MultiEmbeddedDiffViewerHelper : IMultiEmbeddedDiffViewerHelper
    {
        public IEmbeddedDiffViewer2 WrapToVersion2IfNeeded(IEmbeddedDiffViewer viewer, int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            // Non-`IEmbeddedDiffViewer3` viewers give null here, which is not `true`, so only a
            // version-3 viewer reporting `ReadOnly` forces wrapping.
            bool bOldViewerNotReadyForComparingSingleObjects = (viewer as IEmbeddedDiffViewer3)?.ReadOnly == true;

            IEmbeddedDiffViewer2 viewer2 = viewer as IEmbeddedDiffViewer2;
            if (viewer2 == null || bOldViewerNotReadyForComparingSingleObjects)
            {
                // A viewer that already implements `IEmbeddedDiffViewer2` and is not read-only is
                // returned as is; otherwise it is wrapped with both object identities.
                return new EmbeddedDiffViewerWrapper(viewer, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            }

            return viewer2;
        }

        public IEmbeddedDiffViewer2 WrapEmbeddedToVersion2IfNeeded(IEmbeddedDiffViewer viewer, int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, TransferEmbeddedObjectCallback callback)
        {
            bool bOldViewerNotReadyForComparingSingleObjects = (viewer as IEmbeddedDiffViewer3)?.ReadOnly == true;

            IEmbeddedDiffViewer2 viewer2 = viewer as IEmbeddedDiffViewer2;
            if (viewer2 == null || bOldViewerNotReadyForComparingSingleObjects)
            {
                // Same test as above, but the wrapper is built empty and then set up with the
                // transfer callback for embedded objects.
                EmbeddedDiffViewerWrapper result = new EmbeddedDiffViewerWrapper();
                result.InitializeForEmbeddedObject(viewer, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, callback);

                return result;
            }

            return viewer2;
        }

        public DiffDisplayMode GetCombinedCurrentDisplayMode(params IEmbeddedDiffViewer2[] viewers)
        {
            // Starts from `None`, so an empty array or one holding only nulls yields `None`. The
            // result is built from each viewer's `SupportedDisplayModes`.
            DiffDisplayMode displayMode = DiffDisplayMode.None;

            foreach (var viewer in viewers)
            {
                if (viewer != null)
                {
                    displayMode |= viewer.SupportedDisplayModes;
                }
            }

            return displayMode;
        }

        public DiffDisplayMode GetCombinedSupportedDisplayModes(params IEmbeddedDiffViewer2[] viewers)
        {
            // Intersection starts at `All` and union at `None`, so each non-null viewer narrows
            // one and widens the other.
            DiffDisplayMode supportedModes = DiffDisplayMode.All;
            DiffDisplayMode allModes = DiffDisplayMode.None;

            foreach (var viewer in viewers)
            {
                if (viewer != null)
                {
                    supportedModes &= viewer.SupportedDisplayModes;
                    allModes |= viewer.SupportedDisplayModes;
                }
            }

            // Viewers disagree when the intersection and union differ. Example: if one supports
            // modes M and N and another only M, the intersection M differs from the union M|N, so
            // `PerCombinedStream` is added. With no non-null viewers, `All` differs from `None`
            // and the result is just `PerCombinedStream`.
            if (supportedModes != allModes)
            {
                allModes |= DiffDisplayMode.PerCombinedStream;
            }

            return allModes;
        }

        public void SetDisplayModes(DiffDisplayMode mode, params IEmbeddedDiffViewer2[] viewers)
        {
            // Keeps only the bits inside `All`. `Enum.IsDefined` then requires the result to be a
            // single named value, so an unnamed combination of modes throws `ArgumentException`.
            DiffDisplayMode bareMode = mode & DiffDisplayMode.All;

            if (bareMode == DiffDisplayMode.None || !Enum.IsDefined(typeof(DiffDisplayMode), bareMode))
            {
                throw new ArgumentException("mode");
            }

            // In per-stream mode, only viewers supporting the requested mode are switched and the
            // others keep their current mode; the full `mode`, flag included, is passed on.
            if (mode.HasFlag(DiffDisplayMode.PerCombinedStream))
            {
                foreach (var viewer in viewers)
                {
                    if (viewer != null && (viewer.SupportedDisplayModes & bareMode) != 0)
                    {
                        viewer.SetDisplayMode(mode);
                    }
                }
            }
            else
            {
                // Without `PerCombinedStream`, every viewer is checked before any is changed. One
                // unsupporting viewer throws `InvalidOperationException` and leaves all viewers
                // unchanged.
                foreach (var viewer in viewers)
                {
                    if (viewer != null && (viewer.SupportedDisplayModes & bareMode) == 0)
                    {
                        throw new InvalidOperationException();
                    }
                }

                foreach (var viewer in viewers)
                {
                    if (viewer != null)
                    {
                        viewer.SetDisplayMode(mode);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the counts of the non-null viewers, and any viewer answering null makes the whole
        /// result null. Example: counts 1, 0 and null give null; counts 1 and 2 give 3; an empty
        /// array gives 0.
        /// </summary>
        public int? GetAcceptionCount(DiffState state, params IEmbeddedDiffViewer2[] viewers)
        {
            int bareCount = 0;

            foreach (var viewer in viewers)
            {
                if (viewer != null)
                {
                    int? viewerCount = viewer.GetAcceptionCount(state);
                    if (!viewerCount.HasValue)
                    {
                        return null;
                    }

                    bareCount += viewerCount.Value;
                }
            }

            return bareCount;
        }
    }
}
