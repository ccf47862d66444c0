/*
 * Holds the outcome of writing one parameter: the parameter written and an error object, with
 * HasError true whenever that error object is non-null.
 */
namespace Lanrovel.Adapters.Communication.GDD.Contracts
{
    public class WriteParameterResult
    {
        public WriteParameterResult(ParameterId parameter, object errorValue)
        {
            Parameter = parameter;
            ErrorObject = errorValue;
        }

        public ParameterId Parameter { get; private set; }

        public bool HasError => ErrorObject != null;

        public object ErrorObject { get; private set; }
    }
}
