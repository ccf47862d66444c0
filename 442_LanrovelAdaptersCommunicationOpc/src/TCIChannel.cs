/*
 * An OPC channel that pushes a connection's TPF content into the server by writing two string
 * items whenever the connection is registered. It creates TCIConnection objects so that registered
 * connections carry that content. Registration first runs the base channel's logic;
 * PrepareOPCServer then opens the connection if needed and writes a device selector item followed
 * by the config file item. Write failures are traced rather than thrown.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;

namespace Lanrovel.Adapters.Communication.Opc
{
  internal class TCIChannel : OpcChannel
  {
    private readonly ITracing tracing;
    private readonly object lockObject = new object();

    public TCIChannel(CommunicationAdapterOpc adapter, Guid clsid, string progid, string name)
      : base(adapter, clsid, progid, name)
    {
      this.tracing = SystemManager.GetTracing(this);
    }

    internal override void RegisterConnection(OpcConnection connection)
    {
      base.RegisterConnection(connection);
      // Preparation runs after base registration, so the channel already knows the connection when
      // the items are written.
      this.PrepareOPCServer(connection);
    }

    internal override OpcConnection CreateConnection(string connectionId)
    {
      // Creating TCIConnection here lets the type check in PrepareOPCServer succeed for
      // connections made by this channel.
      return new TCIConnection(this, connectionId);
    }

    private void PrepareOPCServer(IConnection connection)
    {
      this.tracing.EnterMethod(connection);

      TCIConnection tciConnection = connection as TCIConnection;

      if (tciConnection == null)
      {
        this.tracing.Error("TCI: prepare opc server; connection is not of valid type.");
        this.tracing.LeaveMethod();
        return;
      }

      // The lock keeps preparations of different connections on this channel from interleaving
      // their two writes.
      lock (this.lockObject)
      {
        // A connection with null or empty TPF content is registered, but nothing is written.
        if (string.IsNullOrEmpty(tciConnection.TPFContent))
        {
          // do nothing if no TPF File content available,
          return;
        }

        if (!connection.IsOpen)
        {
          OpcAdapter.Open(connection);
        }

        // The device selector is written before the config file content.
        this.WriteOpcItem(connection, "TCI.DS_DeviceSelector", "DeviceReference");
        this.WriteOpcItem(connection, "TCI.DS_ConfigFile", tciConnection.TPFContent);
      }

      this.tracing.LeaveMethod();
    }
    
    private void WriteOpcItem(IConnection connection, string itemName, string value)
    {
      // The item is defined by name as an inactive string item, and a new client handle is drawn
      // from the connection's channel on each write.
      IResult<IConnection, IItemDefinition> itemResult = this.CreateItemDefinitionByName(connection, itemName, ItemDataType.String);

      if (itemResult != null && itemResult.ResultObject != null)
      {
        // A false result from Write is only traced, so the caller continues with the next item.
        if (!this.OpcAdapter.Write(connection.Channel, itemResult.ResultObject, value).ResultObject)
        {
          this.tracing.Error("Can not write item '{0}' into TCI OPC Server", itemName);
        }
      }
    }

    private IResult<IConnection, IItemDefinition> CreateItemDefinitionByName(IConnection connection, string name, ItemDataType itemDataType)
    {
      this.tracing.EnterMethod(connection, name, itemDataType);

        OpcConnection opcConnection = connection as OpcConnection;

        if (opcConnection == null)
        {
          // A connection that is not an OpcConnection is rejected with ArgumentException before
          // any item is defined.
          throw new ArgumentException("Invalid channel type!", "connection");
        }

        Result<IConnection, IItemDefinition> result = new Result<IConnection, IItemDefinition>(
          connection,
          new OpcItemDefinition(
            opcConnection,
            name,
            itemDataType,
            false),
          null);

      this.tracing.LeaveMethod(result);
      return result;
    }
  }
}
