/*
 * Declares uint-backed error identifiers written in hex, with gaps between the values rather than
 * a consecutive run.
 */
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
    using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

    [ConditionalActivateMessages("AP.Safety")]
    internal enum ErrorID : uint
    {
        /// <summary>
        /// Zero matches default(ErrorID), so an unset field reads as Undefined.
        /// </summary>
        Undefined = 0x00000000,
        InvalidParameter = 0x00000001,
        FileCreateError = 0x0000000B,
        FileDeleteError = 0x0000000C,
        XMLError = 0x0000000D,
        ESICrcError = 0x00000015,
        ESIChannelError = 0x00000017,
        ESIXmlError = 0x00000018,
        ESITelegramLengthError = 0x00000019
    }
}
