using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;

namespace Lanrovel.Gui.ParameterDialogs
{
    /// <summary>
    /// Interface for <see cref="ParameterDialogForm"/> communication with its container (form that implements this interface)
    /// </summary>
    public interface IParameterDialogContainer
    {
        /// <summary>
        /// Navigates to specific parameter dialog
        /// </summary>
        /// <param name="descriptionId">Id of the parameter dialog</param>
        void NavigateTo(string descriptionId);

        /// <summary>
        /// Gets the Full name (Path) of the parameter dialog.
        /// </summary>
        /// <returns>The Full name (Path) of the parameter dialog.</returns>
        string GetFullName();

        /// <summary>
        /// Gets the write protection state of the parameter dialog
        /// </summary>
        WriteProtectionState WriteProtectionState { get; }

        /// <summary>
        /// Gets if an Dialog is existing with a given id
        /// </summary>
        /// <param name="pdId">Parameter dialog Id</param>
        bool ExistsDialog(string pdId);
    }
}
