// Stand-in for Microsoft.Practices.Unity's resolver overrides: a value handed to the constructor parameter of that name
// instead of one the container resolves.
namespace Microsoft.Practices.Unity
{
    public abstract class ResolverOverride
    {
    }

    public class ParameterOverride : ResolverOverride
    {
        public ParameterOverride(string parameterName, object parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
