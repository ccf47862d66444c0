namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum WorkingDirection
    {
        Positive = 0,
        Negative = 1,
        Both = 2,
    }
}
