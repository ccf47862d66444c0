/*
 * Reply to a single-parameter write that carries the written parameter; OnComplete is empty, so
 * nothing is decoded from the payload.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class WriteResponse : MessageResponse {
    #region Constructors

    public WriteResponse (Contracts.IHeader header, DrvParameter parameter)
      : base (header) =>
      Parameter = parameter;

    #endregion Constructors

    #region Properties

    public DrvParameter Parameter { get; }

    #endregion Properties

    #region Methods

    protected override void OnComplete (byte[] payload) {
    }

    #endregion Methods
  }
}
