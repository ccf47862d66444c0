namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandCategory
    {
        DataChanging = 0,
        NonDataChanging = 1,
    }
}
