/*
 * Lists the kinds of health events, with zero as the undefined default.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public enum HealthEventType
{
    Undefined     = 0x00,
    SystemStarted = 0x01,
    SystemStopped = 0x02
}
