using System;


namespace Lanrovel.Engineering
{
  /// <summary>
  /// Enumeration of different error codes that possibly will be provided during start up.
  /// </summary>
  /// <remarks>
  /// NOTE: The values can be added (--> OR operation).
  /// Therefore they have to be "2^x".
  /// </remarks>
  [Flags]
  public enum ExitCode
  {
    /// <summary>
    /// Each value is a distinct bit, so several startup failures can be combined and tested with
    /// HasFlag.
    /// </summary>
    None = 0,

    ConnectionsFileNotDefined    = 0x01,
    ConnectionsFileNotExist      = 0x02,
    ConnectionsFileInvalidFormat = 0x04,
    ConnectionsFileLoadingError  = 0x08,

    ConnectionInvalid            = 0x10,
  }
}
