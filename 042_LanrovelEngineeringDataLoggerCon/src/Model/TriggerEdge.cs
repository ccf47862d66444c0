/*
 * Edge kinds 0 to 3 with many aliases: ForceTrig is also None; LowHigh is Positive, RisingEdge and
 * Rising; HighLow is Negative, FallingEdge and Falling; Changing is Any, BothEdges,
 * RisingOrFalling and Both.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum TriggerEdge
    {
        ForceTrig,
        LowHigh,
        HighLow,
        Changing,
        Positive = LowHigh,
        RisingEdge = LowHigh,
        Negative = HighLow,
        FallingEdge = HighLow,
        Any = Changing,
        BothEdges = Changing,
        Rising = LowHigh,
        Falling = HighLow,
        RisingOrFalling = Changing,
        None = ForceTrig,
        Both = Changing,
        /// <summary>
        /// Off is 255, outside the 0 to 3 run.
        /// </summary>
        Off = 255
    }
}
