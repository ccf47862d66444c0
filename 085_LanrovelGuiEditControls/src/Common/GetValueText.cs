using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Gives the text an edit control shows for a parameter value.
    /// </summary>
    public delegate string GetValueText(IParameterValue parameterValue);
}
