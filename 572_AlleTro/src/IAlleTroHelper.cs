namespace AlleTro
{
    /// <summary>
    /// The system interface under which the host hands out the tool's helper (AlleTroHelper); no part declared it,
    /// and nothing calls a member of it.
    /// </summary>
    public interface IAlleTroHelper
    {
    }
}
