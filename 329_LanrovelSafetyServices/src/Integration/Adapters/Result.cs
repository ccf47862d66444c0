namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// The outcome of a call of the editor's host interface, with a message when it failed.
    /// </summary>
    public class Result
    {
        public Result(bool success, string message = null)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }
    }

    /// <summary>
    /// The outcome of a call that hands back a value.
    /// </summary>
    public class Result<T> : Result
    {
        public Result(bool success, T value, string message = null)
            : base(success, message)
        {
            ResultObject = value;
        }

        public T ResultObject { get; }
    }
}
