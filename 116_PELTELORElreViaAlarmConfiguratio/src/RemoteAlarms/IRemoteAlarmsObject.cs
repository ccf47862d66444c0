using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>
    /// Interface for remote alarms object.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IRemoteAlarmsObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable
    {
        /// <summary>
        /// Gets the remote devices.
        /// </summary>
        System.Collections.Generic.IEnumerable<IRemoteDevice> RemoteDevices { get; }

        /// <summary>
        /// Adds a remote device with the given name.
        /// </summary>
        /// <param name="stName">The name of the remote device to add.</param>
        /// <returns>The interface of the added remote device.</returns>
        IRemoteDevice AddRemoteDevice(string stName);
        
        /// <summary>
        /// Adds a remote device with the given name.
        /// </summary>
        /// <param name="stName">The name of the remote device.</param>
        /// <param name="alarmConfigInfo">The alarm configuration info of the remote device to add.</param>
        /// <returns>The interface of the added remote device.</returns>
        IRemoteDevice AddRemoteDevice(string stName, IRemoteAlarmConfigInfo alarmConfigInfo);

        /// <summary>
        /// Inserts a remote device with the given name at the given index.
        /// </summary>
        /// <param name="nIndex">The index of the new remote device item.</param>
        /// <param name="stName">The name of the remote device to add.</param>
        /// <returns>The added remote device.</returns>
        IRemoteDevice InsertRemoteDevice(int nIndex, string stName);

        /// <summary>
        /// Inserts a remote device with the given name at the given index.
        /// </summary>
        /// <param name="nIndex">The index of the new remote device item.</param>
        /// <param name="stName">The name of the remote device to add.</param>
        /// <param name="alarmConfigInfo">The alarm configuration info of the remote device to add.</param>
        /// <returns>The added remote device.</returns>
        IRemoteDevice InsertRemoteDevice(int nIndex, string stName, IRemoteAlarmConfigInfo alarmConfigInfo);

        /// <summary>
        /// Removes the i'th remote device.
        /// </summary>
        /// <param name="nIndex">Index of item to remove.</param>
        void RemoveRemoteDevice(int nIndex);

        /// <summary>
        /// Removes all remote devices.
        /// </summary>
        void RemoveRemoteDevices();
    }
}
