/*
 * The flags combine, so an archive can be, for example, Verified | Timestamped = 0x12; Undefined
 * means no flag is set.
 */
using System;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Verification state of authzip archives
   /// </summary>
   [Flags]
   public enum EAuthZipArchiveVerificationState
   {
      Undefined = 0,
      Corrupted = 0x1,
      Verified = 0x2,
      Expired = 0x4,
      SelfSigned = 0x8,
      Timestamped = 0x10,
      TSACertificateExpired = 0x20,
      RevocationStatusUnknown = 0x40,
      RevocationStatusUnknownOffline = 0x80
   }
}
