// Stand-in for the binding of the native IEC variable access library (browsing a controller for its symbols) and of
// its 32-bit proxy's pipe protocol. No controller can be reached here: a browsing handle is made and configured, but
// connecting, uploading and browsing answer that the controller is not connected. Called members only.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PELTELOR.ElreVia.IECVarAccessCommon
{
   /// <summary>The result codes of the library; MESSAGENOOPERATION (and OK in the proxy's protocol) means done.</summary>
   public enum ErrorCodes : uint
   {
      OK,
      MESSAGENOOPERATION,
      PARAMETER,
      PLCNOTCONNECTED,
      LOGINFAILED,
      LOADSYMBOLSFAILED,
      COMMUNICATIONFATAL,
      NOCONFIGURATION,
      TARGETIDMISMATCH,
      NOPROJECT,
      ACCESSDENIED,
      DUPLICATEDEVICE,
      PROXY_OBJECTCREATIONFAILED,
      PROXY_UNKNOWNCOMMAND,
      USERACCESSDENIED,
      PROTOCOLMISMATCH,
      LoginRequired,
      AccessPriviledge
   }

   /// <summary>The command tags of the browsing proxy's pipe protocol.</summary>
   public enum ProxyCommandId : uint
   {
      BrowsingCreate = 1,
      BrowsingDestroy,
      BrowsingConfigure,
      BrowsingSetLogFile,
      BrowsingConnect,
      BrowsingDisconnect,
      BrowsingUploadFile,
      BrowseStart,
      BrowseGetVariableInfos,
      BrowseGetApplications,
      BrowseFinish,
      Shutdown
   }

   /// <summary>The library's entry points.</summary>
   public static class PInvoke
   {
      /// <summary>One symbol of a browse result, as the library lays it out.</summary>
      [StructLayout(LayoutKind.Sequential)]
      public struct SymbolInfo
      {
         public IntPtr SymbolNamePtr;
         public uint TypeId;
         public IntPtr TypeNamePtr;
         public uint Size;
         public char Access;
      }

      private static long s_lastHandle;

      /// <summary>A new browsing handle.</summary>
      public static IntPtr Create() => new IntPtr(Interlocked.Increment(ref s_lastHandle));

      public static void Destroy(IntPtr browsing)
      {
      }

      public static ErrorCodes Configure(IntPtr browsing, string stIniContent) => browsing == IntPtr.Zero ? ErrorCodes.PARAMETER : ErrorCodes.MESSAGENOOPERATION;

      public static ErrorCodes SetLogFile(IntPtr browsing, string stPath) => browsing == IntPtr.Zero ? ErrorCodes.PARAMETER : ErrorCodes.MESSAGENOOPERATION;

      /// <summary>No controller answers here.</summary>
      public static ErrorCodes Connect(IntPtr browsing) => ErrorCodes.PLCNOTCONNECTED;

      public static ErrorCodes Disconnect(IntPtr browsing) => ErrorCodes.MESSAGENOOPERATION;

      public static ErrorCodes UploadFile(IntPtr browsing, string stFileNamePlc, string stFileNameHost) => ErrorCodes.PLCNOTCONNECTED;

      /// <summary>A browse result of a connected controller; there is none here.</summary>
      public static IntPtr BrowseStart(IntPtr browsing) => IntPtr.Zero;

      public static ErrorCodes BrowseGetCount(IntPtr browseResult, ref uint nCount) => ErrorCodes.PLCNOTCONNECTED;

      public static ErrorCodes BrowseGetVariableInfo(IntPtr browseResult, uint nStart, uint nCount, SymbolInfo[] infos) => ErrorCodes.PLCNOTCONNECTED;

      public static ErrorCodes BrowseGetApplicationCount(IntPtr browseResult, ref uint nCount) => ErrorCodes.PLCNOTCONNECTED;

      public static ErrorCodes BrowseGetApplicationName(IntPtr browseResult, uint nIndex, ref IntPtr pstName) => ErrorCodes.PLCNOTCONNECTED;

      public static void BrowseFinish(IntPtr browseResult)
      {
      }
   }
}
