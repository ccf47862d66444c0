using System;
using System.Text;

namespace Lanrovel.Setup.Frame.Contracts.Exceptions
{
    /// <summary>An error that ends the setup: the front end shows its caption and reason, then quits.</summary>
    public class EndOfSetupException : Exception
    {
        public EndOfSetupException(string caption, string reason)
            : base(reason)
        {
            this.Caption = caption;
            this.Reason = reason;
        }

        public string Caption { get; }

        public string Reason { get; }
    }
}

namespace Lanrovel.Setup.Frame.Contracts
{
    public static class ExceptionExtensions
    {
        /// <summary>The messages of the exception and of all its inner exceptions, one a line.</summary>
        public static string GetFullErrorMessage(this Exception exception)
        {
            var text = new StringBuilder();
            for (var e = exception; e != null; e = e.InnerException)
            {
                text.AppendLine(e.Message);
            }

            return text.ToString().TrimEnd();
        }
    }
}
