namespace Lanrovel.Engineering.ParameterGuiManager.Contracts.Services
{
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;

    /// <summary>
    /// Hands out the dialog editor that fits a parameter.
    /// </summary>
    [Service]
    public interface IParameterGuiManager
    {
        /// <summary>
        /// Returns a new editor for the parameter, or null when the parameter has no dialog editor.
        /// </summary>
        IParameterEditor GetParameterEditor(IParameter parameter);
    }
}
