namespace Lanrovel.Engineering.GciManager.Contracts.Model
{
    /// <summary>The message type in byte 0 of a GCI frame; a reply keeps the request's type.</summary>
    public enum GciMessageType : byte
    {
        Request = 1,
        Reply = Request
    }

    /// <summary>The state a GCI reply carries in bytes 8 and 9.</summary>
    public enum GciServiceReplyState : ushort
    {
        Success = 0
    }

    /// <summary>The flags of the message qualifier in byte 2 of a GCI frame.</summary>
    [System.Flags]
    public enum GciMessageQualifierFlag : byte
    {
        /// <summary>Set by the device in a reply whose parameters (P3 among them) are valid.</summary>
        P3 = 0x80
    }

    /// <summary>The GCI data services, by their service number in byte 1.</summary>
    public enum GciDataService : byte
    {
        MaximumSizeSegment = 209
    }
}
