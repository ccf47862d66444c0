namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandCategory
    {
        DataChanging = 0,
        NonDataChanging = 1,

        // The cam editor (548) reports the tracks that the data changing (executor) commands changed.
        Executor = DataChanging,
    }
}
