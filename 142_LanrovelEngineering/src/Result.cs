namespace Lanrovel.Engineering
{
    /// <summary>
    /// Output of an action; it has an error when an error object is given.
    /// </summary>
    public class Result : IResult
    {
        public Result(object errorObject = null)
        {
            ErrorObject = errorObject;
        }

        public bool HasError => ErrorObject != null;

        public object ErrorObject { get; }
    }

    /// <summary>
    /// Output of an action with its result object.
    /// </summary>
    public class Result<TResultType> : Result, IResult<TResultType>
    {
        public Result(TResultType resultObject, object objError = null)
            : base(objError)
        {
            ResultObject = resultObject;
        }

        public TResultType ResultObject { get; }
    }

    /// <summary>
    /// Output of an action with the context (input) it ran on.
    /// </summary>
    public class Result<TContextType, TResultType> : Result<TResultType>, IResult<TContextType, TResultType>
    {
        public Result(TContextType contextObject, TResultType resultObject, object errorObject = null)
            : base(resultObject, errorObject)
        {
            ContextObject = contextObject;
        }

        public TContextType ContextObject { get; }
    }
}
