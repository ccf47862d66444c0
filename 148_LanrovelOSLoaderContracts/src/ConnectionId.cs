/*
 * Holds a connection identifier string plus an IsIp flag, which the constructor defaults to true.
 */
namespace Lanrovel.OSLoader.Contracts
{
    public class ConnectionId
    {
        public string Id { get; set; }
        public bool IsIp { get; set; }

        public ConnectionId(string id, bool isIp = true)
        {
            Id = id;
            IsIp = isIp;
        }
    }
}
