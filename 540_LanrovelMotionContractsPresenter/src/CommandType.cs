namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandType
    {
        Generic = 0,
        Specific = 1,
    }
}
