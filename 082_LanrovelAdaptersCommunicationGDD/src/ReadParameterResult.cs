/*
 * Holds the outcome of reading one parameter: the parameter requested, the value read and an error
 * object; HasError is true whenever that error object is non-null.
 */
namespace Lanrovel.Adapters.Communication.GDD.Contracts
{
    public class ReadParameterResult
    {
        public ReadParameterResult(ParameterId parameter, object value, object errorValue)
        {
            Parameter = parameter;
            Value = value;
            ErrorObject = errorValue;
        }

        public ParameterId Parameter { get; private set; }

        public object Value { get; private set; }

        public bool HasError => ErrorObject != null;

        public object ErrorObject { get; private set; }
    }
}
