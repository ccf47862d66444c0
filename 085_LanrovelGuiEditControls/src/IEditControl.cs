/*
 * Contract for a WinForms editor of one parameter value: it exposes its hosting Control, is
 * initialized with a parameter and an optional starting value, takes later parameter results
 * through Notify, reports whether the edited value has changed and is valid, and raises events as
 * editing starts, changes, is confirmed or is cancelled.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;

namespace Lanrovel.Gui.EditControls
{
    public interface IEditControl
    {
        Control Control
        {
            get;
        }

        void Initialize(IParameter parameter, IParameterValue initialValue);

        void Initialize(IParameter parameter, IParameterValue initialValue, EditControlOptions options);

        void CancelEdit();

        bool IsValueChanged
        {
            get;
        }

        bool IsValueValid
        {
            get;
        }

        EditMode EditMode
        {
            get;
            set;
        }

        ValueStyle ValueStyle
        {
            get;
            set;
        }

        IParameterValue ParameterValue
        {
            get;
        }

        IParameterValue InitialValue
        {
            get;
        }

        void Notify(IParameterResult parameterResult);

        /// <summary>
        /// Takes the value to show separately from the result that supplies its status.
        /// </summary>
        void Notify(IParameterResult baseParameterResult, IParameterValue parameterValue);

        void ShowLastValue();

        event EventHandler<EventArgs> ValueChanged;

        event EventHandler<EventArgs> ValueConfirmed;

        event EventHandler<EventArgs> EditCanceled;

        event EventHandler<EventArgs> EditStarted;
    }
}
