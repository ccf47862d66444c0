// Stand-in for the licence dongle runtime's .NET API (namespace CodeMeter), continued: the time stamp, network
// and licence-transfer (borrowing) members that the licence manager (part 575) calls. As in Api.cs, no container
// is attached and no licence server answers: every access to a server licence, every borrow, return or transfer
// is refused (last error BoxNotFound or NoServer); no licence is ever granted. Only the time stamp arithmetic is
// done for real. Called members only.
using System;

namespace CodeMeter
{
   /// <summary>
   /// A time stamp of the runtime: seconds since 01/01/2000 00:00:00 UTC and the same moment as date and time
   /// fields.
   /// </summary>
   public class CmTime
   {
      private static readonly DateTime s_epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

      public CmTime()
      {
      }

      public CmTime(uint nSeconds)
      {
         SetTime(nSeconds);
      }

      public CmTime(CmTime other)
      {
         if (other != null)
            SetTime(other.GetTime());
      }

      public uint SecondsSince01_01_2000 { get; set; }

      public ushort Year { get; set; }

      public ushort Month { get; set; }

      public ushort Day { get; set; }

      public ushort Hours { get; set; }

      public ushort Minutes { get; set; }

      public ushort Seconds { get; set; }

      /// <summary>Sets the seconds and the date and time fields that they give.</summary>
      public void SetTime(uint nSeconds)
      {
         SecondsSince01_01_2000 = nSeconds;
         DateTime time = s_epoch.AddSeconds(nSeconds);
         Year = (ushort)time.Year;
         Month = (ushort)time.Month;
         Day = (ushort)time.Day;
         Hours = (ushort)time.Hour;
         Minutes = (ushort)time.Minute;
         Seconds = (ushort)time.Second;
      }

      /// <summary>The seconds since 01/01/2000 that the date and time fields give; without a date, the seconds as set.</summary>
      public uint GetTime()
      {
         if (Year < 2000 || Month < 1 || Month > 12 || Day < 1 || Day > DateTime.DaysInMonth(Year, Month))
            return SecondsSince01_01_2000;
         DateTime time = new DateTime(Year, Month, Day, Hours, Minutes, Seconds, DateTimeKind.Utc);
         return (uint)(time - s_epoch).TotalSeconds;
      }

      /// <summary>The moment as a UTC date.</summary>
      public DateTime GetDateTime()
      {
         return s_epoch.AddSeconds(GetTime());
      }
   }
}

namespace CodeMeter
{
   /// <summary>The global option code of an entry datum's kind.</summary>
   public static class CmConvert
   {
      public static uint ToGlobalEntryOption(CmEntryData.Kind kind)
      {
         return (uint)kind;
      }
   }

   [Flags]
   public enum CmLtFlags : uint { None = 0, ReserveLicense = 1, NoLicenseEncryption = 2, ClearExpired = 4, LicenseIsSender = 8 }

   public enum CmLtCleanupOption { AllInvalid }

   /// <summary>The request of a licence transfer: the firm code whose licences move.</summary>
   public class CmLtRequest
   {
      public uint FirmCode { get; set; }
   }

   /// <summary>A licence transfer (a borrow or its return) with the borrowed licence's expiry.</summary>
   public class CmLtTransfer
   {
      public enum Option : uint { None = 0, ClearExpiredBorrows = 1 }
      public Option Ctrl { get; set; }
      public CmTime BorrowExpirationTime { get; set; }
   }

   /// <summary>How a licence may be transferred: borrowed, how deep and how long.</summary>
   public class CmLtTransferOptions
   {
      public enum eTransferType { LT_NONE, LT_BORROW }
      public eTransferType TransferType { get; set; }
      public uint TransferDepth { get; set; }
      public uint MaxBorrowPeriod { get; set; }
   }

   /// <summary>One transfer of a licence server's licence.</summary>
   public class CmLtHistory
   {
      public enum HistoryStatus { Borrowed, Returned }
      public HistoryStatus Status { get; set; }
      public byte[] TransferId { get; set; }
   }

   /// <summary>The seats of one network licence of a licence server.</summary>
   public class CmNetInfoCluster
   {
      public uint FirmCode { get; set; }
      public ushort ProductItemRef { get; set; }
      public ushort Mask { get; set; }
      public uint Serial { get; set; }
      public uint TotalLicenses { get; set; }
      public uint UsedLicenses { get; set; }
      public uint FreeLicenses { get; set; }
   }

   public class CmCredential
   {
      public string Username { get; set; }
   }

   /// <summary>One user of a licence server's network licence.</summary>
   public class CmNetInfoUserExt
   {
      public uint FirmCode { get; set; }
      public ushort ProductItemRef { get; set; }
      public ushort Mask { get; set; }
      public uint Serial { get; set; }
      public CmCredential Credential { get; set; } = new CmCredential();
      public string ClientAddress { get; set; }
   }

   /// <summary>The system parameters of a container's runtime.</summary>
   public class CmSystem
   {
   }

   /// <summary>The activation of a soft container: its activation id and telephone id.</summary>
   public class CmActLicenseInfo2
   {
      public uint FirmCode { get; set; }
      public string CmActId { get; set; }
      public uint TelephoneId { get; set; }
   }

   public partial class Api
   {
      /// <summary>The runtime's version; no runtime answers here, so there is none.</summary>
      public Version CmGetVersion(HCMSysEntry entry) { return Fail<Version>(entry == null ? CmErrorCode.WrongHandle : CmErrorCode.EntryNotFound, null); }

      public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry) { return CmGetBoxes(entry, CmGetBoxesOption.AllPorts); }

      public bool CmLtCleanup(HCMSysEntry entry, CmLtCleanupOption option) { return Fail(CmErrorCode.BoxNotFound, false); }

      /// <summary>Asks a container for a transfer context (a borrow or return request); refused, no container is attached.</summary>
      public bool CmLtCreateContext(HCMSysEntry entry, CmLtFlags flags, CmLtRequest request, object reserved, out byte[] context)
      {
         context = null;
         return Fail(CmErrorCode.BoxNotFound, false);
      }

      /// <summary>Has a licence server transfer (lend or take back) a licence; refused, no licence server answers.</summary>
      public bool CmLtDoTransfer(HCMSysEntry entry, CmLtFlags flags, CmLtTransfer transfer, byte[] request, out byte[] update)
      {
         update = null;
         return Fail(CmErrorCode.BoxNotFound, false);
      }

      public bool CmLtImportUpdate(HCMSysEntry entry, CmLtFlags flags, byte[] update) { return Fail(CmErrorCode.BoxNotFound, false); }

      public bool CmLtCreateReceipt(HCMSysEntry entry, CmLtFlags flags, CmLtRequest request, out byte[] receipt)
      {
         receipt = null;
         return Fail(CmErrorCode.BoxNotFound, false);
      }

      public bool CmLtConfirmTransfer(HCMSysEntry entry, CmLtFlags flags, byte[] receipt) { return Fail(CmErrorCode.BoxNotFound, false); }
   }
}
