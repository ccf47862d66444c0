/*
 * Adds emptiness checks for three handle types, each true when the handle's Value is 0, and
 * formats an item address from its Major and Minor parts.
 */
namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;

using Ld2.Service.Contracts.Handles;

public static class Extensions
{
    public static bool IsEmpty(this ItemHandle h) => h.Value == 0;

    public static bool IsEmpty(this ItemDefinitionHandle h) => h.Value == 0;

    public static bool IsEmpty(this ItemGroupHandle h) => h.Value == 0;

    public static string ToAddressString(this ItemAddress adr) => string.Format(TextData.ToStringLesAddress, adr.Major, adr.Minor);
}
