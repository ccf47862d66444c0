using System;

namespace Iodd
{
    /// <summary>
    /// Execption for validating an Iodd-file
    /// </summary>
    public class IoddValidationException:Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Exception"></see> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public IoddValidationException(string message) : base(message)
        {
        }
    }
}
