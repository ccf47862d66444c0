namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum PResizeMode
    {
        OriginalSizeFixed = 0,
        Resizable = 1,

        // The name the property view (548) uses.
        Relative = Resizable,
    }
}
