namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// Tracks what the save dialog shows: idle, running (abort offered) or failed.
    /// </summary>
    internal enum CurrentStatusSavingParametersets : uint
    {
        None = 0,
        Busy = 1,
        Error = 2
    }
}
