namespace Lanrovel.Adapters.Communication.Opc
{
  /// <summary>
  /// Connection of the TCI OPC server; carries the TPF configuration that the channel writes into
  /// the server when the connection registers.
  /// </summary>
  public class TCIConnection : OpcConnection
  {
    public TCIConnection(OpcChannel channel, string accessPath)
      : base(channel, accessPath)
    {
    }

    /// <summary>
    /// Gets or sets the TPF file content; empty leaves the server unprepared.
    /// </summary>
    public string TPFContent { get; set; }
  }
}
