/*
 * Extends a connection with an address path it exposes for display.
 */
namespace Lanrovel.Model.Communication
{
    public interface IConnectionDisplay : IConnection
    {
        string AddressPath { get; }
    }
}
