namespace Lanrovel.Engineering.ParameterGuiManager.Contracts.Model
{
    using System.Windows.Forms;

    using Lanrovel.Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// A dialog that edits the value of one parameter. The caller initializes it with the parameter
    /// and its current value, hands it the notification that receives the results of the writes the
    /// dialog makes, and shows it.
    /// </summary>
    public interface IParameterEditor
    {
        /// <summary>
        /// Gets or sets the notification that receives the result of each write made in the dialog.
        /// </summary>
        IParameterResultNotification ParameterResultNotification { get; set; }

        /// <summary>
        /// Sets the parameter to edit and the value the dialog starts from.
        /// </summary>
        void Initialize(IParameter parameter, IParameterValue parameterValue);

        /// <summary>
        /// The i900 grids' form (351): the parameter that describes the value (its bit field), the parameter the value
        /// belongs to and the value the dialog starts from. The dialog then writes nothing: on OK its value is
        /// <see cref="EditedParameterValue"/>, which the caller writes.
        /// </summary>
        void Initialize(IParameter parameter, IParameter valueParameter, IParameterValue parameterValue);

        /// <summary>
        /// Gets the value edited in the dialog for the value parameter given to the three-argument Initialize; null
        /// before OK.
        /// </summary>
        IParameterValue EditedParameterValue { get; }

        /// <summary>
        /// Shows the editor as a modal dialog.
        /// </summary>
        DialogResult ShowDialog(IWin32Window owner);
    }
}
