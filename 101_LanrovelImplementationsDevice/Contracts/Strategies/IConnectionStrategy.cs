using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// A strategy that works on the connection it is handed before it is asked.
    /// </summary>
    public interface IConnectionStrategy
    {
        IConnection Connection { get; set; }
    }
}
