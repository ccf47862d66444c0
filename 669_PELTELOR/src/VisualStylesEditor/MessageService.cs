using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.VisualStylesEditor
{
    /// <summary>
    /// Implements IMessageService with modal message boxes, all captioned with the application name
    /// and owned by the window chosen in ParentControl.
    /// </summary>
    class MessageService
        : IMessageService
    {
        #region -   Operations   -

        /// <summary>
        /// Pops up an informational message dialog.
        /// </summary>
        /// <param name="stMessage">
        /// The informational message.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="stMessage"/> is a null reference.
        /// </exception>
        public void Information(string stMessage)
        {
            if (stMessage == null)
                throw new ArgumentNullException("stMessage");

            MessageBox.Show(
                ParentControl,
                stMessage,
                this.Caption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Pops up a warning message dialog.
        /// </summary>
        /// <param name="stMessage">
        /// The warning message.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="stMessage"/> is a null reference.
        /// </exception>
        public void Warning(string stMessage)
        {
            if (stMessage == null)
                throw new ArgumentNullException("stMessage");

            MessageBox.Show(
                ParentControl,
                stMessage,
                Caption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Pops up an error message dialog.
        /// </summary>
        /// <param name="stMessage">
        /// The error message.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="stMessage"/> is a null reference.
        /// </exception>
        public void Error(string stMessage)
        {
            if (stMessage == null)
                throw new ArgumentNullException("stMessage");

            MessageBox.Show(
                ParentControl,
                stMessage,
                Caption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Pops up a message dialog with a list of items and a check box per item and lets the user choose.
        /// </summary>
        /// <param name="stMessage">
        /// The message.
        /// </param>
        /// <param name="items">
        /// The items, whose check boxes are initially unchecked.
        /// </param>
        /// <param name="choice">
        /// Specifies, which results the user can choose.
        /// </param>
        /// <param name="defaultResult">
        /// Result, which will be returned, if user closes the dialog hard via close button, the escape key or the result
        /// <paramref name="choice" /> does not contain the appropriate button.
        /// </param>
        /// <param name="selection">
        /// When this method returns, the checkboxes that are checked by the user are set to true, all other elements are
        /// set to false.
        /// </param>
        /// <returns>
        /// The result (button) which the user has selected.
        /// </returns>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice,
            PromptResult defaultResult, out bool[] selection)
        {
            // Always returns Cancel with every selection entry false; items must not be null
            // because its length sizes the selection array.
            MessageBox.Show("Not supported prompt operation: " + stMessage);
            selection = new bool[items.Length];
            return PromptResult.Cancel;
        }

        /// <summary>
        /// Pops up a message dialog with a message and lets the user questions.
        /// </summary>
        /// <param name="stMessage">
        /// The message.
        /// </param>
        /// <param name="choice">
        /// Specifies, which results the user can choose.
        /// </param>
        /// <param name="defaultResult">
        /// Result, which will be returned, if user closes the dialog hard via close button, the escape key or the result
        /// <paramref name="choice" /> does not contain the appropriate button.
        /// </param>
        /// <returns>
        /// The result (button) which the user has selected.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="stMessage"/> is a null reference.
        /// </exception>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            if (stMessage == null)
                throw new ArgumentNullException("stMessage");

            // map ElreVia.Core.PromptChoice to MessageBox.MessageBoxButtons
            MessageBoxButtons buttons;
            // Each PromptChoice maps to one MessageBoxButtons value; an unknown value throws
            // before any dialog is shown.
            switch (choice)
            {
                case PromptChoice.AbortRetryIgnore:
                    buttons = MessageBoxButtons.AbortRetryIgnore;
                    break;

                case PromptChoice.Ok:
                    buttons = MessageBoxButtons.OK;
                    break;

                case PromptChoice.OkCancel:
                    buttons = MessageBoxButtons.OKCancel;
                    break;

                case PromptChoice.RetryCancel:
                    buttons = MessageBoxButtons.RetryCancel;
                    break;

                case PromptChoice.YesNo:
                    buttons = MessageBoxButtons.YesNo;
                    break;

                case PromptChoice.YesNoCancel:
                    buttons = MessageBoxButtons.YesNoCancel;
                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            //	check default result 
            MessageBoxDefaultButton defaultButton;
            // Default buttons are chosen by position, with Button1 the leftmost. Cancel is second
            // in OkCancel and RetryCancel, and third in YesNoCancel and AbortRetryIgnore. Retry is
            // second in AbortRetryIgnore and first in RetryCancel.
            switch (defaultResult)
            {
                //	Abort
                case PromptResult.Abort:
                    defaultButton = MessageBoxDefaultButton.Button1;
                    break;

                //	Cancel
                case PromptResult.Cancel:
                    if ((choice == PromptChoice.OkCancel) || (choice == PromptChoice.RetryCancel))
                    {
                        defaultButton = MessageBoxDefaultButton.Button2;
                    }
                    else
                    {
                        defaultButton = MessageBoxDefaultButton.Button3;
                    }
                    break;

                //	Ignore
                case PromptResult.Ignore:
                    // Ignore appears only in AbortRetryIgnore, where it is the third button.
                    defaultButton = MessageBoxDefaultButton.Button3;
                    break;

                //	No
                case PromptResult.No:
                    // No is the second button in both YesNo and YesNoCancel.
                    defaultButton = MessageBoxDefaultButton.Button2;
                    break;

                //	Ok
                case PromptResult.Ok:
                    defaultButton = MessageBoxDefaultButton.Button1;
                    break;

                //	Retry
                case PromptResult.Retry:
                    if (choice == PromptChoice.AbortRetryIgnore)
                    {
                        defaultButton = MessageBoxDefaultButton.Button2;
                    }
                    else
                    {
                        defaultButton = MessageBoxDefaultButton.Button1;
                    }
                    break;

                //	Yes
                case PromptResult.Yes:
                    defaultButton = MessageBoxDefaultButton.Button1;
                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            //	popup MessageBox
            DialogResult dlgResult = MessageBox.Show(
                ParentControl,
                stMessage,
                Caption,
                buttons,
                MessageBoxIcon.Question,
                defaultButton);

            // map DialogResult to PromptResult
            switch (dlgResult)
            {
                case DialogResult.Abort:
                    return PromptResult.Abort;

                case DialogResult.Cancel:
                    return PromptResult.Cancel;

                case DialogResult.Ignore:
                    return PromptResult.Ignore;

                case DialogResult.No:
                    return PromptResult.No;

                case DialogResult.OK:
                    return PromptResult.Ok;

                case DialogResult.Retry:
                    return PromptResult.Retry;

                case DialogResult.Yes:
                    return PromptResult.Yes;

                // Any other dialog result, such as None, is reported as Cancel.
                default:
                    return PromptResult.Cancel;
            }
        }

        
        /// <summary>
        /// The owner window is chosen in this order. First comes an OEM customization value under
        /// "Frame"/"MessageServiceParentControl", if it is an IWin32Window. Next comes the active
        /// form, then the frame form. Values of other types are ignored.
        /// </summary>
        private IWin32Window ParentControl
        {
            get
            {
                // Only IEngine3 exposes OEM customization; other engines go straight to the
                // fallbacks.
                var extEngine = SystemInstances.Engine as IEngine3;
                if (extEngine != null)
                {
                    if (extEngine.OEMCustomization.HasValue("Frame", "MessageServiceParentControl"))
                    {
                        var parentControl = extEngine.OEMCustomization.GetValue("Frame", "MessageServiceParentControl") as IWin32Window;
                        if (parentControl != null)
                        {
                            return parentControl;
                        }
                    }
                }

                if (Form.ActiveForm != null)
                {
                    return Form.ActiveForm;
                }

                return SystemInstances.FrameForm;
            }
        }

        /// <summary>
        /// Matches the main window's application name, so dialogs and the main window share one
        /// title.
        /// </summary>
        private string Caption
        {
            get
            {
                return MainForm.AppNameStatic;
            }
        }
        #endregion
    }
}
