namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Modes of the reference lines
    /// </summary>
    public enum RulerState
    {
        /// <summary>
        /// Reference lines are off
        /// </summary>
        Off = 0,

        /// <summary>
        /// Reference lines are set manually
        /// </summary>
        Manual = 1,

        /// <summary>
        /// Reference lines are set automatically
        /// </summary>
        Auto = 2,

        // The names the toolbar, the cam editor and the graph and tappet views (548) use: the
        // toolbar steps Normal -> DualMode (lines shown, moved by the user) -> AutoTune (online
        // only: the views place the line, online positions move it); the views show and place
        // the line for Auto and only show it for Manual.
        Normal = Off,
        Hide = Off,
        None = Off,
        Automatic = Off,
        DualMode = Manual,
        AutoVisible = Manual,
        Visible = Manual,
        AutoTune = Auto,
        Execution = Auto,
        Show = Auto
    }
}
