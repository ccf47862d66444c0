// The motion editor's own point of a curve (Lanrovel.Motion.Contracts.Math), which no part holds:
// the model contracts (539) and the model implementations (545) use it.
namespace Lanrovel.Motion.Contracts.Math
{
    /// <summary>
    /// A point of a curve: X is the position, Y the value there.
    /// </summary>
    public class ExtremumPoint : IPoint
    {
        public INumber X { get; set; }

        public INumber Y { get; set; }
    }
}
