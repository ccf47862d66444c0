namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandType
    {
        Generic = 0,
        Specific = 1,

        // The name the toolbar view (548) uses.
        TargetSpecific = Specific,
    }
}
