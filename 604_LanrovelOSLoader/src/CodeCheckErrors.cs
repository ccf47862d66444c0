/*
 * Lists the result codes of a code check: None for success, generic failures, then Check and
 * Missing codes for each checked property.
 */
using System;

namespace Lanrovel.OSLoader {
  internal enum CodeCheckErrors {
    None,
    InvalidFirmware,
    ArgumentException,

    TypeKeyCheck,
    TypeKeyMissing,
    FirmwareVersionCheck,
    FirmwareVersionMissing,
    FirmwareVersionFormat,
    EthernetModuleVersionCheck,
    EthernetModuleVersionMissing,
    HwRevisionCheck,
    HwRevisionMissing,
  }
}
