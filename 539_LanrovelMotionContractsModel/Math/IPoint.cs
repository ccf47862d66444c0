// The motion editor's own point contract (Lanrovel.Motion.Contracts.Math), which no part holds:
// the presenter contracts (540) and the presenter implementations (546) take it.
namespace Lanrovel.Motion.Contracts.Math
{
    /// <summary>
    /// A point of the camming graph: X is the position, Y the value there.
    /// </summary>
    public interface IPoint
    {
        INumber X { get; set; }

        INumber Y { get; set; }
    }
}
