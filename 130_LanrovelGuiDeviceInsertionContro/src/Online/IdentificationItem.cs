using System;
using System.Drawing;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>
    /// One row of an identification list: the connection a device is looked for on (in no part,
    /// written from the identification list's host and the list, which creates it from an
    /// identification info).
    /// </summary>
    public class IdentificationItem
    {
        public IdentificationItem(IdentificationInfo identificationInfo)
        {
            this.IdentificationInfo = identificationInfo;
        }

        public IdentificationInfo IdentificationInfo { get; }

        public IConnection Connection => this.IdentificationInfo?.Connection;

        /// <summary>True when the identification of this connection was cancelled.</summary>
        public bool Aborted { get; set; }

        /// <summary>The result of the identification; null until it ran or when it failed.</summary>
        public IIdentificationResult IdentificationResult { get; set; }

        /// <summary>True for the second axis of a double-axis device, found beside the connections asked for.</summary>
        public bool DoubleAxisCheck { get; set; }

        /// <summary>The device created from the result, when the device may be created.</summary>
        public IDevice Device { get; set; }

        /// <summary>True when the login on this item's connection was refused.</summary>
        public bool AuthenticationFailed { get; set; }

        // The row the identification list shows: icon, name, type, version, address, progress (0..100), message.
        public Image Icon { get; private set; }

        public string DeviceName { get; private set; }

        public string TypeText => this.IdentificationResult?.SelectedDescription?.ProductName ?? string.Empty;

        public string VersionText => this.IdentificationResult?.SelectedDescription?.Identity?.Version?.ToString() ?? string.Empty;

        public string AddressText => this.Connection?.Id ?? string.Empty;

        public int Progress { get; private set; }

        public string Message { get; private set; }

        /// <summary>Clears the results of an earlier run, so that the item can be identified again.</summary>
        public void Reset()
        {
            this.Aborted = false;
            this.AuthenticationFailed = false;
            this.IdentificationResult = null;
            this.Device = null;
            this.DeviceName = null;
            this.Icon = null;
            this.Progress = 0;
            this.Message = null;
        }

        public void Abort()
        {
            this.Aborted = true;
            this.Progress = 0;
            this.Message = Online.Resource.finished;
        }

        public void NotifyConnectionOpened()
        {
            this.Progress = 1;
        }

        public void NotifyIdentificationProgress(Percentage percentage, string message)
        {
            this.Progress = Convert.ToInt32(percentage.Value);
            this.Message = message;
        }

        /// <summary>Takes the result in; the message is the connection's error text, or empty.</summary>
        public void NotifyIdentificationFinished(IIdentificationResult identificationResult, string message)
        {
            this.IdentificationResult = identificationResult;
            this.Progress = 100;
            this.Message = message;
        }

        public void NotifyDeviceCreated(IDevice device, string deviceName)
        {
            this.Device = device;
            this.DeviceName = deviceName;
        }

        public void NotifyError(Exception exception)
        {
            this.Progress = 100;
            this.Message = exception.Message;
        }
    }
}
