using System;

namespace ElviLia.Model
{
    /// <summary>
    /// The result of opening an LDA file: the opened object, or the error why it could not be opened.
    /// </summary>
    public class LDAResult<T> where T : class
    {
        public LDAResult(T resultObject, Exception error)
        {
            ResultObject = resultObject;
            Error = error;
        }

        public T ResultObject { get; }

        public Exception Error { get; }

        public bool Success => ResultObject != null;
    }
}
