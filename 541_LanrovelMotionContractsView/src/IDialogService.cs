using System;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Supported messagetypes in dialogs
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Represents error
        /// </summary>
        Error,

        /// <summary>
        /// Represents warning
        /// </summary>
        Warning,

        /// <summary>
        /// Represents information
        /// </summary>
        Information,

        /// <summary>
        /// Represents question with Ok and Cancel options
        /// </summary>
        OkCancel,

        // The names the dialog service (548) switches on.
        Info = Information,
        YesNo = OkCancel
    }

    /// <summary>
    /// Delegate information for the OverridePaint event handler which traverse to GraphViewHost
    /// </summary>
    /// <param name="view">The View on which the paint will be affected</param>
    /// <param name="isClosing">True if view is about to close(e.g Popping off of the PageView)</param>
    public delegate void OverridePaintHandler(IView view, bool isClosing);

    /// <summary>
    /// Delegate information for the OverridePaint event handler which traverse to GraphViewHost
    /// </summary>
    /// <param name="view">IView array</param>
    /// <param name="isClosing">True if view is about to close(e.g Popping off of the PageView)</param>
    public delegate void OverridePaintHandlerMultiView(IView[] view, bool isClosing);

	/// <summary>
	/// Service interface, used to communicate to the View, indicating a dialog service.
    /// Supports IService
	/// </summary>
	public interface IDialogService : IService
	{
		/// <summary>
		/// Shows a question message with a form as parent.
		/// </summary>
		/// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="sender">The form as parent</param>
        /// <param name="message">The message to show in the dialog</param>
        /// <param name="messageType">The messagetype to display in dialog</param>
        /// <returns>true, if ok has been pushed</returns>
        bool ShowMessage(OverridePaintHandler operation, IView sender, string message, MessageType messageType);

        /// <summary>
        /// Shows a question message with a form as parent.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="sender">The parent of all views</param>
        /// <param name="paintResumeViews">Collection of views to start paint on completion</param>
        /// <param name="message">The message to show in the dialog</param>
        /// <param name="messageType">The messagetype to display in dialog</param>
        /// <returns>true, if ok has been pushed</returns>
        bool ShowMessage(OverridePaintHandlerMultiView operation, IView sender, IView[] paintResumeViews, string message, MessageType messageType);

        /// <summary>
        /// Shows the dialog to save a file with a specific suffix.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="view">Interface which provides opperation overridepaint,the view to open save dialog</param>
        /// <returns>The full filename targeted by the save dialog, empty string if no file selected </returns>
        string OpenSaveDialog(OverridePaintHandler operation, IView view); 

        /// <summary>
        /// Shows the dialog to load a file with a specific suffix.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="view">Interface which provides opperation overridepaint,the view  to open load dialog</param>
        /// <returns>The full filename targeted by the load dialog, empty string if no file selected </returns>
        string OpenLoadDialog(OverridePaintHandler operation, IView view);

        /// <summary>
        /// Shows the Print dialog.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="view">Interface which provides opperation overridepaint,the view  to open Print dialog</param>
        /// <param name="printData">Print data for the view being printed</param>
        void ShowPrintDialog(OverridePaintHandler operation, IView view, ICamTrackData printData);

        /// <summary>
        /// Shows the dialog to save a binary file with a specific suffix.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="view">Interface which provides opperation overridepaint,the view to open save binary dialog</param>
        /// <param name="extension">Extension of the file</param>
        /// <returns>The full filename targeted by the save dialog, empty string if no file selected </returns>
        string OpenSaveBinaryDialog(OverridePaintHandler operation, IView view, string extension);

        /// <summary>
        /// Shows the dialog to load a binary file with a specific suffix.
        /// </summary>
        /// <param name="operation">The overridepaint operation to stop paint in views</param>
        /// <param name="view">Interface which provides opperation overridepaint,the view  to open load binary dialog</param>
        /// <param name="extension">Extension of the file</param>
        /// <returns>The full filename targeted by the load dialog, empty string if no file selected </returns>
        string OpenLoadBinaryDialog(OverridePaintHandler operation, IView view, string extension);
	}
}
