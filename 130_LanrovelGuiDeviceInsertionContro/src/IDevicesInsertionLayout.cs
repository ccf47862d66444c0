namespace Lanrovel.Gui.DeviceInsertionControls
{
    /// <summary>
    /// Layout of the insert device control belonging to a dialog
    /// </summary>
    public interface IDevicesInsertionLayout
    {
        /// <summary>
        /// Gets the title of the UI control
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the text for the insert button in the UI.
        /// </summary>
        string InsertButtonText { get; }

        /// <summary>
        /// Flag to show/hide offline devices from packages in the UI.
        /// </summary>
        bool ShowOfflineFromPackages { get; }

        /// <summary>
        /// Flag to show/hide offline devices from files in the UI.
        /// </summary>
        bool ShowOfflineFromFiles { get; }

        /// <summary>
        /// Flag to show/hide online devices in the UI.
        /// </summary>
        bool ShowOnline { get; }

        /// <summary>
        /// Name of the option for the width of the UI.
        /// </summary>
        string OptionWidthName { get; }

        /// <summary>
        /// Name of the option for the height of the UI.
        /// </summary>
        string OptionHeightName { get; }

        /// <summary>
        /// Default with of the UI.
        /// </summary>
        int DefaultWidth { get; }

        /// <summary>
        /// The "Stay Open" option is visible.
        /// </summary>
        bool StayOpenedEnabled { get; }
    }
}
