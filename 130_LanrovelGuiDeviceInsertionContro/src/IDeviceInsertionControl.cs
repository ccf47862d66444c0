using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Model.ProjectManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.Gui.DeviceInsertionControls
{
    /// <summary>
    /// Device Insertion Control interface
    /// </summary>
    public interface IDeviceInsertionControl : IDisposable
    {
        /// <summary>
        /// Gets the user interface control, this interface belongs to.
        /// </summary>
        UserControl Control { get; }

        /// <summary>
        /// Gets a value indicating whether devices can be inserted.
        /// Can be used in subclasses, that have an insert button, that allows a
        /// different control for inserting devices of different modes. (e.g. PC mode)
        /// </summary>
        bool IsInsertEnabled { get; }

        /// <summary>
        /// Abort connecting to a device.
        /// </summary>
        void Abort();

        /// <summary>
        /// Called when the dialog, in which the control is located, is to be closed.
        /// </summary>
        void Closing();

        /// <summary>
        /// The devices are being inserted.
        /// </summary>
        void StartInsertDevices(bool isKeptOpenAfterInsert);

        /// <summary>
        /// Determines whether the device insertion process is under way.
        /// </summary>
        bool InsertingDevices();

        /// <summary>
        /// Gets the inserted devices.
        /// <para>All inserted devices, even the devices inserted offline from a file,
        /// are returned from this property. Devices from a file are returned only when
        /// they haven't been stored in the project file before. They are not
        /// returned repeatedly. The user has to click OK (save), if these devices shall
        /// be stored in the project file.</para>
        /// </summary>
        IEnumerable<IProjectElement> InsertedDevices { get; }

        #region Events

        /// <summary>
        /// Insertion is finished.
        /// </summary>
        event EventHandler<InsertionFinishedEventArgs> InsertionFinished;

        /// <summary>
        /// Insertion state was changed.
        /// </summary>
        event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        #endregion Events

        /// <summary>
        /// Gets the current state of the insertion.
        /// </summary>
        DeviceInsertionState CurrentState { get; }

        /// <summary>
        /// Called when closing of the dialog is requested.
        /// For example, might be used to check pending states.
        /// </summary>
        /// <returns>Flag, whether dialog can be closed.</returns>
        bool DoCancel();
    }
}
