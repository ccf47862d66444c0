/*
 * Defines column indexes for a diagnostic alarm table and two interfaces that split a status page
 * into a controller and a view. The controller registers with a device object and connector,
 * builds submodule nodes and sets up watchpoints. The view displays alarms, diagnosis data, device
 * state changes and errors.
 */
namespace _3S.ElreVia.ProfinetIO.OnlineStatus
{
    using SubmoduleNode = PELTELOR.ElreVia.ProfinetIO.OnlineStatus.SubmoduleNode;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.DeviceObject;
    using _3S.ElreVia.ProfinetIO.Online;
    using _3S.ElreVia.ProfinetIO.OnlineServices;
    using _3S.ElreVia.ProfinetIO.PNStructures;

    /// <summary>
    /// Contiguous indexes from 0 to 6, so inserting a column means shifting every later index by
    /// one.
    /// </summary>
    internal static class DiagColumn
    {
        internal const int AlarmSequence = 0;
        internal const int AlarmTime = 1;
        internal const int Subslot = 2;
        internal const int Channel = 3;
        internal const int AlarmType = 4;
        internal const int Severity = 5;
        internal const int Message = 6;
    }

    internal interface IStatusPageController
    {
        int ModuleType { get; }
        bool IsCIFX { get; }
        bool HasModule { get; set; }
        ushort ModuleState { get; set; }
        List<SubmoduleNode> CreateSubmoduleNodes();
        void Register(IDeviceObject deviceObject, IConnector con);
        void Unregister();
        void ClearAlarms();
        void RegisterWatchpoints();
    }

    internal interface IStatusPageView
    {
        void DisplayAlarms(List<AlarmNotification> alarms);
        void ClearAlarms();
        void ChangeDeviceState(DiagController.DeviceStates deviceState, bool moduleStatesUpdated);
        void DisplayDiag(DeviceStatusData data);
        void ShowError(string message);
    }
}
