/// <summary>
/// Declares a two-integer value pair and a four-value enum.
/// </summary>
internal struct IntPair {
    public int First;
    public int Second;
}

namespace Lanrovel.Motion.Implementations.Model {
    internal enum Phase {
        /// <summary>
        /// First equals zero, so it is the default Phase value.
        /// </summary>
        First,
        Second,
        Third,
        Fourth,
    }
}
