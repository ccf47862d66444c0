namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// Обекти от този клас използваме за подаване на информация при възникване на изключение.
  /// </summary>
  [Serializable]
  public class CommunicationException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CommunicationException"/> class.
    /// </summary>
    public CommunicationException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommunicationException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public CommunicationException(string message) : base(message) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommunicationException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public CommunicationException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommunicationException"/> class with a specified
    /// error message and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
    /// <exception cref="SerializationException">The class name is <c>null</c> or <see cref="Exception.HResult" /> is zero(0).</exception>
    /// <exception cref="ArgumentNullException">
    /// The <paramref name="info" /> parameter is <c>null</c>.
    /// </exception>
    protected CommunicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
