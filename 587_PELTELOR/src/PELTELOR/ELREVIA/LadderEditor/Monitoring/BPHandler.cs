using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
    /// <summary>
    /// Handler that determines the breakpoint images of ladder elements.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")] // no field specifically allocated
    public sealed class BPHandler
    {
        /// <summary>
        /// Shared across all handlers and created once when the type is initialised. Nothing here
        /// disposes it.
        /// </summary>
        public static readonly Image IMAGE_POSSIBLEBP = InitImages();

        /// <summary>
        /// Initializes img for breakpoint drawing.
        /// </summary>
        private static Image InitImages()
        {
            Image img = Bitmap.FromHicon(Resource.PossibleBreakpoint.Handle);

            return img;
        }

        readonly IIdentificationModel _identModel;
        readonly Locus _projectLocus;
        OnlineState _onlineState;

        public BPHandler(OnlineState onlineState, IIdentificationModel identModel, Locus projectLocus)
        {
            _onlineState = onlineState;
            _identModel = identModel;
            _projectLocus = projectLocus;
        }

        /// <summary>
        /// Returns the breakpoint image to draw for the given path, or null if the path has no breakpoint object.
        /// </summary>
        internal Image BPImageForElement(ILadderPath path, out int imageLayer)
        {
            // Returned when the path resolves to an object that has no matching breakpoint,
            // leaving the layer at 0.
            Image img = IMAGE_POSSIBLEBP;
            imageLayer = 0;
            
            IBPManager7 bpmgr = APEnvironment.BPMgr;
            // All breakpoints of this object for the current online application. Position ids are
            // matched against them below.
            IBP[] allBreakpoints = bpmgr.GetBreakpoints(_onlineState.OnlineApplication, _projectLocus.ProjectHandle, _projectLocus.ObjectGuid);
            IBP bp = null;

            long posId;    
            // Only paths that resolve to an identification object can show a breakpoint image.
            if (GetEffectiveObjectForBreakpointPath(path, out posId) == null)
                return null;

            if (allBreakpoints != null)
            {
                foreach (IBP poss_bp in allBreakpoints)
                {
                    long xPosId;
                    short tmp;
                    // A breakpoint position packs a position id and a second short value. Only the
                    // id part is compared, so the first breakpoint with the id wins.
                    PositionHelper.SplitPosition(poss_bp.Position, out xPosId, out tmp);
                    if (xPosId != posId)
                        continue;

                    bp = poss_bp;
                    break;
                }
            }

            if (bp != null)
            {
                img = bpmgr.CreateBreakpointHelper().GetBreakpointImage(bp);
                // The layer grows with state: 1 for a breakpoint, 2 when also enabled, 3 when also
                // enabled and hit. It can reach 2 with hit but disabled.
                ++imageLayer;
                if (bp.IsEnabled) ++imageLayer;
                if (bp.IsHit) ++imageLayer;
            }
            return img;
        }

        /// <summary>
        /// Returns the leaf object and position-id for given breakpoint path.
        /// </summary>
        /// <returns>The leaf object, i.e. all objects except the network header which has no breakpoint</returns>
        internal object GetEffectiveObjectForBreakpointPath(ILadderPath path, out long positionId)
        {
            // The part suffix is stripped, so every part of one element maps to the same object
            // and position id.
            var leaf = path.WithoutPart();

            var obj = _identModel.GetObject(leaf);
            // The position id is 0 when no object is found.
            positionId = (obj != null) ? _identModel.GetPositionId(obj) : 0;

            return obj;
        }
    }
}
