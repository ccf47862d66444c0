/*
 * Contract for transfers returned by GetFactorySettingsTransfer, exposing a read-only
 * EndingMessage.
 */
namespace Lanrovel.Engineering.FactorySettings.Contracts.Model
{
    public interface IFactorySettingsTransfer
    {
        string EndingMessage { get; }
    }
}
