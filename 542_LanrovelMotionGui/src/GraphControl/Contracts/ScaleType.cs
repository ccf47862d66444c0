// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The axis a scale stands on, and the quantity a vertical scale shows.
    /// </summary>
    public enum ScaleType
    {
        X = 0,
        Y = 1,
        Horizontal = 2,
        Vertical = 3,
        HorizontalScale = 4,
        VerticalScale = 5,
        XScale = 6,
        DisplacementScale = 7,
        VelocityScale = 8,
        TemporalScale = 9,

        // The kinds of a measure system's scale the view service (548) creates: the master's
        // linear scale and the slave's circular one.
        Linear = 10,
        Circular = 11,

        // The derived graph view (548) names the axes so.
        ScaleX = X,
        ScaleY = Y,
    }
}
