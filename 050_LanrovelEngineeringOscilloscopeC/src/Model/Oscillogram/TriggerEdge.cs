namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Condition for a value trigger.
    /// </summary>
    public enum TriggerEdge
    {
        /// <summary>
        /// Rising, Falling and Changing react to an edge.
        /// </summary>
        Rising,
        Falling,
        Changing,
        /// <summary>
        /// These compare with the trigger value.
        /// </summary>
        LessThanValue,
        GreaterThanValue,
        EqualToValue,
        NotEqualToValue,

        // The names the tools (294, 602, 603) and the views (448) use.
        RiseEdge = Rising, RisingEdge = Rising,
        FallEdge = Falling, FallingEdge = Falling,
        BothEdges = Changing, Both = Changing,
        Less = LessThanValue, Greater = GreaterThanValue, Equal = EqualToValue, NotEqual = NotEqualToValue,

        // The i500 tool's (290) trigger conditions: a terminal state or its opposite, a value
        // inside or outside the range, and a change either way.
        Bool = EqualToValue, NotBool = NotEqualToValue, Risen = GreaterThanValue, Fall = LessThanValue,
        Any = Changing, AscendingOrDescending = Changing
    }
}
