/*
 * Immutable pair of a setup variable name and the value to set it to.
 */
namespace Lanrovel.Setup.Frame.Silent
{
    public class VariableOverride
    {
        public VariableOverride(string variableName, string value)
        {
            this.VariableName = variableName;
            this.Value = value;
        }

        public string Value { get; }

        public string VariableName { get; }
    }
}
