/*
 * Read-only view of a cam track: X and Y measuring systems, graph bitmaps as byte arrays, curve
 * segment and tappet data, unit labels, and file names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ICamTrackData
    {
        IMeasureSystemAppliedAdapter XMeasuringSystem { get; }

        IMeasureSystemAppliedAdapter YMeasuringSystem { get; }

        ReadOnlyCollection<byte[]> GraphBitmaps { get; }

        ReadOnlyCollection<ICurveSegmentData> CurveDataCollection { get; }

        ReadOnlyCollection<ITappetTrackData> TappetDataCollection { get; }

        string VelocityUnit { get; }

        string AccelerationUnit { get; }

        string JerkUnit { get; }

        string CamTrackFileName { get; }

        /// <summary>
        /// Unlike the ReadOnlyCollection members, this is a mutable List that callers can change.
        /// </summary>
        List<string> TappetTrackFileNames { get; }
    }
}
