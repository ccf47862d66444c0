namespace Lanrovel.Engineering.ApplicationController.Contracts.Services
{
    /// <summary>
    /// The frames (host applications) that the engineering system runs in.
    /// </summary>
    public enum ApplicationFrames
    {
        Standard,
        AllSoftware,
        Desk2,
        Engineering,
        GlobalDriveControl,
        Identification,
        MainFrame,
        MainWindow,
        Modeless,
        ParameterAtLeOne,
        Parameterization,
        ProjectManager,
        SynchronizationAndApplicationControl,
        Target,
        TwinEngineerApplicationFrame,
        UI,
        Vendor,
    }
}
