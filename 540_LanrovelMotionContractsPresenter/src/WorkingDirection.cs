namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum WorkingDirection
    {
        Positive = 0,
        Negative = 1,
        Both = 2,

        // The names the property view (548) uses.
        Forward = Positive,
        Backward = Negative,

        // The property view (548) shows a track that has arrived (it moves no more) with its distance.
        Arrived = 3,
    }
}
