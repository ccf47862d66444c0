/*
 * Names the values 0 to 2: StartTrackProgramming, Status and Restart.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{

    public enum InternalProgrammingParameter
    {
        StartTrackProgramming = 0,

        Status = 1,

        Restart = 2
    }
}
