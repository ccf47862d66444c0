using System;

namespace Lanrovel.Engineering.ApplicationController.Contracts.Services
{
    /// <summary>
    /// Switches that change how the application behaves; several may be set at once.
    /// </summary>
    [Flags]
    public enum ApplicationSwitches : long
    {
        None = 0,
        Administrator = 1L << 0,
        AppReadOnly = 1L << 1,
        ApplicationStatefulGsdmlProjectLoaded = 1L << 2,
        BlockParameterSet = 1L << 3,
        CommissioningMode = 1L << 4,
        ControlByDeBc = 1L << 5,
        DeviceReplacementDetected = 1L << 6,
        DragAndDropModeActive = 1L << 7,
        FixOnlineDeviceList = 1L << 8,
        IgnoreWriteProtection = 1L << 9,
        InAction = 1L << 10,
        Interrupted = 1L << 11,
        IsInSimpleView = 1L << 12,
        IsLiveMode = 1L << 13,
        IsRunning = 1L << 14,
        NoWriteAccess = 1L << 15,
        Offline = 1L << 16,
        OfflineMode = 1L << 17,
        PermanentWriteProtection = 1L << 18,
        Pico = 1L << 19,
        PlanningMode = 1L << 20,
        ReadOnly = 1L << 21,
        SimulationMode = 1L << 22,
        Step7WorkFlow = 1L << 23,
        SuppressWapDialog = 1L << 24,
        Viewer = 1L << 25,
        ViewOnlyMode = 1L << 26,
        WorkInPlugAndWorkMode = 1L << 27,

        // The view-only mode is set under ViewOnlyMode and read under these names as well.
        ViewOnly = ViewOnlyMode,
        ViewOnlySwitch = ViewOnlyMode,
        ParameterSetViewOnly = ViewOnlyMode,
    }
}
