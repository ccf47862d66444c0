/*
 * Describes one curve segment by a type name, its start point (X0, Y0) and end point (X1, Y1), and
 * the V, A and J values at each end. It also carries Min and Max bounds for Y, V, A and J, all as
 * INumber.
 */
using Lanrovel.Motion.Contracts.Math;
using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ICurveSegmentData
    {
        string CurveType { get; }

        MotionNumber X0 { get; }

        MotionNumber Y0 { get; }

        MotionNumber X1 { get; }

        MotionNumber Y1 { get; }

        MotionNumber V0 { get; }

        MotionNumber A0 { get; }

        MotionNumber J0 { get; }

        MotionNumber V1 { get; }

        MotionNumber A1 { get; }

        MotionNumber J1 { get; }

        MotionNumber YMin { get; }

        MotionNumber YMax { get; }

        MotionNumber VMin { get; }

        MotionNumber VMax { get; }

        MotionNumber AMin { get; }

        MotionNumber AMax { get; }

        MotionNumber JMin { get; }

        MotionNumber JMax { get; }
    }
}
