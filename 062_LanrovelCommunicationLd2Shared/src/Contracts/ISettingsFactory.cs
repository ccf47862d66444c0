namespace Lanrovel.Communication.Ld2.Shared.Contracts
{
    /// <summary>
    /// Creates the settings type that a raw map fits.
    /// </summary>
    public interface ISettingsFactory
    {
        bool TryCreate(IReadOnlyDictionary<string, object> rawData, out ISettings instance);

        bool TryCreate<T>(IReadOnlyDictionary<string, object> rawData, out T instance)
            where T : ISettings, new();
    }
}
