/*
 * Holds an OPC UA port and password, both fixed at construction through read-only properties.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public class OpcUaAuthentication : IAuthenticationObject
    {
        public OpcUaAuthentication(int port, string password)
        {
            Port = port;
            Password = password;
        }

        public string Password { get; }
        public int Port { get; }
    }
}
