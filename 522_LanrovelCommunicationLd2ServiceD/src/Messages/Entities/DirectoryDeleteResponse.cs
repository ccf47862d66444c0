using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the response of the controller after directory deletion.
  /// </summary>
  public class DirectoryDeleteResponse : MessageResponse
  {
    /// <summary>
    ///   Standard constructor. 
    /// </summary>
    /// <param name="requestHeader">
    ///   The response to expect.
    /// </param>
    public DirectoryDeleteResponse( IHeader requestHeader )
      : base( requestHeader )
    {
    }

    /// <inheritdoc />
    protected override void OnComplete( byte[] payload )
    {
      // nothing to do. The response carries no further data.
    }
  }
}
