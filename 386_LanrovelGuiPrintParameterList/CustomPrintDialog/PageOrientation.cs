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
        Vertical
    }
}
