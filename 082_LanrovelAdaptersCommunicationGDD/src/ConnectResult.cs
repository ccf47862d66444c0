/*
 * Carries the outcome of a driver connect call: the connection id and an error object, where any
 * non-null error object makes HasError true.
 */
namespace Lanrovel.Adapters.Communication.GDD.Contracts
{
    public class ConnectResult
    {
        public ConnectResult(string connectionId, object errorValue)
        {
            ConnectionId = connectionId;
            ErrorObject = errorValue;
        }

        public string ConnectionId { get; private set; }

        public bool HasError => ErrorObject != null;

        public object ErrorObject { get; private set; }
    }
}
