using System;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// All messages created here use the compiler message category.
  /// </summary>
  public interface ILanrovelUtilitiesMessages
  {
    /// <summary>
    /// get message category for compiler classes
    /// </summary>
    /// <returns>message category object</returns>
    IMessageCategory GetMessageCompilerCategory();

    /// <summary>
    /// create a compiler message
    /// </summary>
    /// <param name="stMessage">message string</param>
    /// <param name="severity">severity of message</param>
    /// <returns>message object</returns>
    IMessage CreateCompilerMessage(
      string stMessage,
      Severity severity);

    /// <summary>
    /// create a project message with context of device and a compiler message category
    /// </summary>
    /// <param name="stMessage">message string</param>
    /// <param name="severity">severity of message</param>
    /// <param name="objectGuid">an object with which the message is to be associated</param>
    /// <returns>message object</returns>
    IMessage CreateCompilerMessage(
      string stMessage,
      Severity severity,
      Guid objectGuid);
  }
}
