namespace Lanrovel.Gui.CustomPrintDialog
{
    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// The direction a linear layout stacks its sections in.
    /// </summary>
    public enum Direction
    {
        Vertical,

        // The motion report (548) lays its sections across; the sections still stack in call order.
        Across
    }
}
