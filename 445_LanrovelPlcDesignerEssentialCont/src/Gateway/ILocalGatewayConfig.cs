/*
 * Contract for setting up a local gateway's COM ports: CheckLocalGateway's out address and port
 * have the types Connect takes, and the port methods take only port numbers and baud rates, no
 * gateway.
 */
using PELTELOR.ElreVia.Core.Online;
using System.Net;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Gateway
{
  public interface ILocalGatewayConfig
  {
    #region Methods

    bool CheckLocalGateway(out IPAddress ipaddress, out ushort usPort, IGateway gateway);
    bool Connect(IGateway gateway, IPAddress ipaddress, ushort usConfigurationPort);
    void Disconnect();

    ComPort[] GetAllComPorts();
    ComPort ReadComPort(int port);
    int AddComPort(int port, int baudrate);
    void ChangeComPort(int port, int baudrate);
    int[] DeleteAllComPorts();
    void DeleteComPort(int port);
    #endregion
  }
}
