/*
 * Plain settable record for one COM port entry, the element type returned by ILocalGatewayConfig's
 * port queries.
 */
namespace Lanrovel.PlcDesigner.Essential.Contracts.Gateway
{
  public class ComPort
  {
    public int InstanceNr { get; set; }
    public string Name { get; set; }
    public int Port { get; set; }
    public int Baudrate { get; set; }
    public string LocalAddress { get; set; }
  }
}
