using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device editor.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceController
    {
        /// <summary>
        /// Provides the status of a module ( connector )
        /// </summary>
        /// <param name="nProjectHandle">Identifies the project</param>
        /// <param name="guidObject">Identifies the parent device object</param>
        /// <param name="nConnectorId">The connector Id</param>
        /// <param name="status">the connector status</param>
        /// <returns><see langword="true" /> on success; else <see langword="false" /></returns>
        bool GetModuleStatus(int nProjectHandle, Guid guidObject, int nConnectorId, out ModuleStatus status);

        /// <summary>
        /// Provides the runtime attributes of a device
        /// </summary>
        /// <param name="nProjectHandle">Identifies the project</param>
        /// <param name="guidObject">Identifies the instance of the device</param>
        /// <returns>the runtime device infos</returns>
        IModuleRuntimeInfo[] GetDeviceInfo(int nProjectHandle, Guid guidObject);

        /// <summary>
        /// Occures when a module status changes ( e.g. when the PLC has been started or stopped ).
        /// </summary>
        event ModuleStatusEventHandler ModuleStatusChanged;
    }

    /// <summary>
    /// Adds notification when a device provides its language model.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceController2:IDeviceController
    {

        event DeviceProvidingLanguageModelHandler DeviceProvidingLanguageModel;
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceController3:IDeviceController2
    {
        /// <summary>
        /// Suspending and resuming monitoring is keyed by application GUID, so each application is
        /// controlled on its own.
        /// </summary>
        void SuspendMonitoring(Guid appGuid);
        void ResumeMonitoring(Guid appGuid);
        bool IsMonitoringSuspended(Guid appGuid);
    }

}
