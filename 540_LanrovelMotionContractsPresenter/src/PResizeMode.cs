namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum PResizeMode
    {
        OriginalSizeFixed = 0,
        Resizable = 1,
    }
}
