/*
 * Parses the reply to a supported-services query. Four 32-bit words are read from the payload and
 * wrapped in a SupportedServicesData.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class GetSupportedServicesResponse : MessageResponse
{
    #region Constructors

    public GetSupportedServicesResponse(IHeader header)
        : base(header)
    {
    }

    #endregion

    #region Properties

    public SupportedServicesData ServicesInfo { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        UInt32 list1 = BitConverter.ToUInt32(payload, 4);
        UInt32 list2 = BitConverter.ToUInt32(payload, 8);
        UInt32 list3 = BitConverter.ToUInt32(payload, 12);
        UInt32 list4 = BitConverter.ToUInt32(payload, 16);

        // The words are read from offsets 4, 8, 12 and 16 and passed in that order, so the payload
        // must hold at least 20 bytes or BitConverter throws.
        this.ServicesInfo = new(new[] { list1, list2, list3, list4 });
    }

    #endregion
}
