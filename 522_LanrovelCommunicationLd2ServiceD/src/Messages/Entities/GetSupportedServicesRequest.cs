/*
 * Builds the request asking which services the device supports; it carries no argument bytes, and
 * GetSupportedServicesResponse decodes the answer.
 */
#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class GetSupportedServicesRequest : MessageRequest<GetSupportedServicesResponse>
{
    #region Overrides

    public override GetSupportedServicesResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        return new(id,
                   GciServiceId.GetSupportedServices,
                   20,
                   GciDirection.Request);
    }

    protected override Byte[] GetPayload()
    {
        // Returns an empty array, so the request consists of the header alone.
        return Array.Empty<Byte>();
    }

    #endregion
}
