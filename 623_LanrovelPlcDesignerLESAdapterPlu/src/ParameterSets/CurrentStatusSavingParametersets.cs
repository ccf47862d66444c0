namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// Tracks what the save dialog shows: idle, running (abort offered) or failed.
    /// </summary>
    internal enum CurrentStatusSavingParametersets : uint
    {
        None = 0,
        Busy = 1,
        Error = 2,
        // The device's code after the last parameter set was saved (the step's IsFinishedSuccesful reads it).
        Finished = 3
    }
}
