using System;
using System.Windows.Forms;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Gui.Common;

namespace Engineering.IoLink.Gui.Parametrization.EditControls
{
    /// <summary>
    /// Defines methods that must be implemented in order to provide a control capable to edit 
    /// IoLink <see cref="IolParameterListEntry"/> values.
    /// </summary>
    public interface IEditControl
    {
        /// <summary>
        /// The Windows Forms control that a host places in its layout to show this editor.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Supplies the parameter entry to edit together with its starting value, which
        /// InitialParameterListEntryValue exposes so changes can be judged against it.
        /// </summary>
        void Initialize(IolParameterListEntry parameterListEntry, IolParameterListEntryValue initialParameterListEntryValue);

        /// <summary>
        /// Lets a host abandon an edit from outside the control.
        /// </summary>
        void CancelEdit();

        bool IsValueChanged { get; }
        
        /// <summary>
        /// Lets a host check the edited value before accepting it.
        /// </summary>
        bool IsValueValid { get; }

        EditMode EditMode { get; set; }

        /// <summary>
        /// The value as currently edited, which may differ from InitialParameterListEntryValue.
        /// </summary>
        IolParameterListEntryValue ParameterListEntryValue { get; }

        IolParameterListEntryValue InitialParameterListEntryValue { get; }

        /// <summary>
        /// In edit mode, indicates that the value of the edit control has changed.
        /// </summary>
        event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// In edit mode, indicates that the value of the edit control is confirmed.
        /// </summary>
        event EventHandler<EventArgs> ValueConfirmed;

        /// <summary>
        /// In edit mode, indicates that the user has cancelled the edit.
        /// </summary>
        event EventHandler<EventArgs> EditCanceled;

        /// <summary>
        /// In edit mode, indicates that the editing has started.
        /// </summary>
        event EventHandler<EventArgs> EditStarted;
    }
}
