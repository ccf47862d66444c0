/*
 * Read takes a track file's raw bytes. The read-only properties report an error flag, which kinds
 * of content are present, axis ranges and units, segment, tappet and point counts, time code,
 * reference velocity and point distribution.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface ITrackFileChecker {
        bool ReadError { get; }

        bool IsCurveContentAvailable { get; }

        bool IsTappetContentAvailable { get; }

        double Xmin { get; }

        double Xmax { get; }

        string XUnit { get; }

        double Ymin { get; }

        double Ymax { get; }

        string YUnit { get; }

        bool IsSegmentBased { get; }

        uint SegmentCount { get; }

        uint TappetCount { get; }

        uint PointsCount { get; }

        uint TimeCode { get; }

        double ReferenceVelocity { get; }

        /// <summary>
        /// Typed as int, not the PointDistribution enum: 0 corresponds to Equidistant and 1 to
        /// Optimized.
        /// </summary>
        int PointDistribution { get; }

        void Read(byte[] content);
    }
}
