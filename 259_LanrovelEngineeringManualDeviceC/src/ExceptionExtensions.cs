using System;
using System.Text;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services
{
    /// <summary>
    /// Status texts of exceptions for the manual device control views.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The messages of the exception and of all its inner exceptions, one per line.
        /// </summary>
        public static string GetFullExceptionText(this Exception exception)
        {
            var text = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (text.Length > 0)
                {
                    text.AppendLine();
                }

                text.Append(current.Message);
            }

            return text.ToString();
        }
    }
}
