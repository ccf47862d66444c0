/*
 * Ranks health severity from Ok at zero up to Error at two.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public enum HealthLevel
{
    Ok      = 0x00,
    Warning = 0x01,
    Error   = 0x02
}
