/*
 * Lists the three states a control request can take, numbered zero to two.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public enum ControlRequestState
    {
        ShowConditions,
        
        ShowMovementExecution,

        ShowHome
    }
}
