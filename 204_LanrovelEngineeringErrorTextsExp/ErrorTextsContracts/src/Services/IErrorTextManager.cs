namespace Lanrovel.Engineering.ErrorTexts.Contracts.Services
{
  /// <summary>
  /// Turns an error class and code into the error object shown to the user.
  /// </summary>
  [Service]
  public interface IErrorTextManager
  {
    /// <summary>
    /// Gets the error class of OPC server errors.
    /// </summary>
    uint ErrorClassOpc { get; }

    /// <summary>
    /// Gets the error class of device errors.
    /// </summary>
    uint ErrorClassDevice { get; }

    /// <summary>
    /// Gets the error object for the given error class and code.
    /// </summary>
    object GetErrorObject(uint errorClass, uint errorCode);

    /// <summary>
    /// Gets the error text for the given error class and code.
    /// </summary>
    string GetErrorText(uint errorClass, uint errorCode);
  }
}
