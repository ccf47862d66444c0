using System;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// A per-project, per-root instance is obtained through GetInstance, so state for one multidrop
    /// scan does not leak into another root device.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerFactory3: IDeviceScannerFactory2, IDeviceScannerFactory
    {
        /// <summary>
        /// An instance of the scanner factory is needed for multidrop scanning.
        /// </summary>
        /// <param name="projectHandle">Handle of the project the factory will be used for</param>
        /// <param name="rootGuid"><see cref="System.Guid"/> of the root device to identify subdevices</param>
        /// <returns></returns>
        IDeviceScannerFactory3 GetInstance(int projectHandle, Guid rootGuid);

    }

    /// <summary>
    /// Extends the instance factory with a dialog service and IDisposable, so each instance
    /// returned by GetInstance should be disposed by its caller.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerFactory4 : IDeviceScannerFactory3, IDeviceScannerFactory2, IDeviceScannerFactory, IDisposable
    {
        /// <summary>
        /// Same as the GetInstance in IDeviceScannerFactory3, but hands the instance the dialog
        /// service it may use to trigger scans, nomination or identification.
        /// </summary>
        IDeviceScannerFactory4 GetInstance(int projectHandle, Guid rootGuid, IScanDialogService dialogService);
    }

}
