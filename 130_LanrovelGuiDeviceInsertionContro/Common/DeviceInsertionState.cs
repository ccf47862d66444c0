using System;

namespace Lanrovel.Gui.DeviceInsertion.Common
{
    /// <summary>What an insertion page offers its dialog: nothing, a text, an error, a browse or an insertion.</summary>
    public enum DialogState
    {
        Rejected,
        Disabled,
        DescriptionText,
        Error,
        BrowsingConnection,
        InsertingDevice
    }

    /// <summary>The steps of a browse for devices on a connection.</summary>
    public enum BrowsingState
    {
        None,
        Working,
        BrowsingError,
        BrowsingFinished
    }

    /// <summary>The steps of an insertion of devices into the project.</summary>
    public enum InsertionState
    {
        None,
        IsInserting,
        InsertionDone,
        InsertionError
    }

    /// <summary>
    /// The state of an insertion page that its dialog shows in its buttons (written from its
    /// callers: the action button's text and the browse or insertion step).
    /// </summary>
    public class DeviceInsertionState
    {
        public DeviceInsertionState(DialogState dialogState, string actionText = null)
        {
            this.DialogState = dialogState;
            this.ActionText = actionText;
        }

        public DeviceInsertionState(BrowsingState browsingState, string actionText)
            : this(DialogState.BrowsingConnection, actionText)
        {
            this.BrowsingState = browsingState;
        }

        public DeviceInsertionState(InsertionState insertionState, string actionText)
            : this(DialogState.InsertingDevice, actionText)
        {
            this.InsertionState = insertionState;
        }

        public DialogState DialogState { get; }

        public BrowsingState BrowsingState { get; }

        public InsertionState InsertionState { get; }

        public string ActionText { get; }
    }

    public class DialogStateChangedEventsArgs : EventArgs
    {
        public DialogStateChangedEventsArgs(DeviceInsertionState deviceInsertionState)
        {
            this.DeviceInsertionState = deviceInsertionState;
        }

        public DeviceInsertionState DeviceInsertionState { get; }
    }

    public class InsertionFinishedEventArgs : EventArgs
    {
        public InsertionFinishedEventArgs(bool hasError)
        {
            this.HasError = hasError;
        }

        public bool HasError { get; }
    }
}
