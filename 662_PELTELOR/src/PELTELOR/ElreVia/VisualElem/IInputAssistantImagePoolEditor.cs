using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Represents an input assistant for editing the image pool entries.
    /// </summary>
    [ReleasedInterface]
    public interface IInputAssistantImagePoolEditor
    {
        /// <summary>
        /// Initializes the input assistant.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>
        /// Opens the image pool input assistent dialog, if no image pool is existent, the new image pool editor (tab) is opened.
        /// </summary>
        /// <param name="owner">The window owner.</param>
        /// <param name="stValue">The element.</param>
        /// <param name="control">The control.</param>
        /// <returns>new variable for edit field or <c>null</c> if canceled.</returns>
        string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue);

        /// <summary>
        /// Registers the EventHandler for the event IntelliSenseDone.
        /// </summary>
        /// <param name="eventH">The event handler.</param>
        void RegisterIntelliSenseDoneEvent(EventHandler eventH);

        /// <summary>
        /// Unregisters the EventHandler for the event IntelliSenseDone.
        /// </summary>
        /// <param name="eventH">The event handler.</param>
        void UnregisterIntelliSenseDoneEvent(EventHandler eventH);

        /// <summary>
        /// Registers the EventHandler for the event extended textbox KeyPressDone.
        /// </summary>
        /// <param name="eventH">The event handler.</param>
        void RegisterTextBoxKeyPressDoneEvent(EventHandler eventH);

        /// <summary>
        /// Unregisters the EventHandler for the event intended textbox KeyPressDone.
        /// </summary>
        /// <param name="eventH">The event handler.</param>
        void UnregisterTextBoxKeyPressDoneEvent(EventHandler eventH);

        /// <summary>
        /// Sets the working textbox.
        /// </summary>
        /// <param name="tbox">The text box.</param>
        void SetWorkingTextBox(TextBox tbox);
    }
}
