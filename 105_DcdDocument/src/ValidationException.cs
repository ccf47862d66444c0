using System;
namespace DcdDocument
{
    /// <summary>
    /// Thrown by <see cref="DcdReader"/> when a drive commissioning data file
    /// does not conform to the XML schema definition.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message)
            : base(message)
        {
        }
    }
}
