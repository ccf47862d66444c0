namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;

    using Lanrovel.Model.Device;

    /// <summary>
    /// Interface of a mechanism to store the links between two axes to form a double axis.
    /// </summary>
    [Service]
    public interface IDoubleAxes
    {
        /// <summary>
        /// Is raised after a new double axis link was added.
        /// </summary>
        event EventHandler<DoubleAxisEventArgs> DoubleAxisLinkChanged;

        /// <summary>
        /// Adds a link.
        /// </summary>
        /// <param name="axisA">The first axis of the double axes.</param>
        /// <param name="axisB">The second axis of the double axes.</param>
        void AddDoubleAxis(IDevice axisA, IDevice axisB);

        /// <summary>
        /// Deletes double axis links from both axes by setting the axis type parameter to single axis.
        /// </summary>
        /// <param name="device">The device.</param>
        void WriteAxisTypeSingleAxis(IDevice device);

        /// <summary>
        /// Determines if the axes can form a double axis.
        /// </summary>
        /// <param name="deviceDescription">Device description of an online or offline axis.</param>
        /// <returns><c>true</c> if the axes can form a double axis; otherwise <c>false</c>.</returns>
        bool CanBeDoubleAxis(IDeviceDescription deviceDescription);

        /// <summary>
        /// Determines if the axes can form a double axis.
        /// </summary>
        /// <param name="axisA">The first axis.</param>
        /// <param name="axisB">The second axis.</param>
        /// <returns><c>true</c> if the axes lead to a compatible configuration; otherwise <c>false</c>.</returns>
        bool CanFormDoubleAxis(IDevice axisA, IDevice axisB);

        /// <summary>
        /// Gets the linked double axis.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The linked double axis or <c>null</c>.</returns>
        IDevice GetLinkedAxis(IDevice device);

        /// <summary>
        /// Determines if the device has a link.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if device has a link; otherwise <c>false</c>.</returns>
        bool IsPartOfDoubleAxis(IDevice device);

        /// <summary>
        /// Removes a link.
        /// </summary>
        /// <param name="device">The device.</param>
        void RemoveDoubleAxis(IDevice device);
    }
}
