namespace Lanrovel.Communication.Ld2.Shared.Contracts
{
    /// <summary>
    /// Settings that travel as a plain key/value map.
    /// </summary>
    public interface ISettings
    {
        IReadOnlyDictionary<string, object> ToDictionary();

        bool TryFillFromDictionary(IReadOnlyDictionary<string, object> dic);
    }
}
