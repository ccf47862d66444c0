/*
 * Collects a success flag and a list of messages. Every text passes through AddMessage, which
 * drops null and empty strings, and Message joins the texts that remain. The generic subclass also
 * carries the object produced, and its format constructor builds the message with the current
 * culture before that filter sees it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Outcome of a safety operation: success flag and the messages collected on the way.
    /// </summary>
    public class OperationResult
    {
        private readonly List<string> messages = new List<string>();

        public OperationResult(bool success)
        {
            Success = success;
        }

        public OperationResult(bool operationState, string message)
            : this(operationState)
        {
            AddMessage(message);
        }

        public OperationResult(bool success, IEnumerable<string> messages)
            : this(success)
        {
            AddMessages(messages);
        }

        /// <summary>
        /// Can be set after construction; the collected messages stay unchanged when it changes.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// All messages joined by line breaks; empty when there are none.
        /// </summary>
        public string Message => string.Join(Environment.NewLine, messages);

        /// <summary>
        /// A read-only view over the live list, so messages added later also appear through it.
        /// </summary>
        public IEnumerable<string> Messages => messages.AsReadOnly();

        public Exception InnerException { get; set; }

        public void AddMessage(string message)
        {
            // Null and empty texts are dropped, so they never add blank lines to Message; text
            // made only of whitespace is kept.
            if (!string.IsNullOrEmpty(message))
            {
                messages.Add(message);
            }
        }

        public void AddMessages(IEnumerable<string> newMessages)
        {
            // A null sequence adds nothing instead of throwing.
            foreach (var message in newMessages ?? Enumerable.Empty<string>())
            {
                AddMessage(message);
            }
        }

        public override string ToString() => Message;
    }

    /// <summary>
    /// Operation result that carries the object the operation produced.
    /// </summary>
    public class OperationResult<T> : OperationResult
    {
        public OperationResult(bool success, T resultObject)
            : base(success)
        {
            ResultObject = resultObject;
        }

        public OperationResult(bool success, T resultObject, string message)
            : base(success, message)
        {
            ResultObject = resultObject;
        }

        /// <summary>
        /// A format without placeholders yields the format itself. A null format, or one with more
        /// placeholders than arguments, throws before the result is created.
        /// </summary>
        public OperationResult(bool success, T resultObject, string format, params object[] args)
            : base(success, string.Format(CultureInfo.CurrentCulture, format, args))
        {
            ResultObject = resultObject;
        }

        public OperationResult(bool success, T resultObject, IEnumerable<string> messages)
            : base(success, messages)
        {
            ResultObject = resultObject;
        }

        public T ResultObject { get; set; }
    }
}
