/*
 * Holds one item after the OPC server has accepted it. The item ID, data type, connection and
 * client handle are copied from the OpcItemDefinition used to request it, and the server handle
 * comes from the server's OPCITEMRESULT. OpcReadItemResult uses this object as its context to
 * choose value conversions.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using OpcRcw.Da;

namespace Lanrovel.Adapters.Communication.Opc
{
  public class OpcItem : IItem
  {
    private readonly ItemDataType dataType;

    private readonly OpcConnection connection;

    private readonly int clientHandle;

    private readonly int serverHandle;

    public OpcItem(OpcItemDefinition itemDefinition, OPCITEMRESULT itemResult)
    {
      this.Id = itemDefinition.ItemId;
      this.dataType = itemDefinition.DataType;
      this.connection = itemDefinition.OpcConnection;
      this.clientHandle = itemDefinition.ClientHandle;
      // hServer is the handle the server assigned when the item was added, and it is the only
      // value taken from the result structure.
      this.serverHandle = itemResult.hServer;
    }

    public ItemDataType DataType
    {
      get
      {
        return this.dataType;
      }
    }

    public OpcConnection OpcConnection
    {
      get
      {
        return this.connection;
      }
    }

    public int ClientHandle
    {
      get
      {
        return this.clientHandle;
      }
    }

    public int ServerHandle
    {
      get
      {
        return this.serverHandle;
      }
    }

    #region IItem Members

    public string Id { get; private set; }

    public IConnection Connection
    {
      get
      {
        return this.connection;
      }
    }

    #endregion

    /// <summary>
    /// With no item ID, this falls back to object.ToString, which gives the type name.
    /// </summary>
    public override string ToString()
    {
      if (this.Id != null)
      {
        return this.Id;
      }

      return base.ToString();
    }
  }
}
