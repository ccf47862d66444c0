// Test helper: the host services that the licence manager's dependency bag requires (the IDE host is not
// rebuilt); the message service keeps the last error it was given.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace LicenseManager.Tests
{
   /// <summary>
   /// The attribute gives the implemented interface's full name as a string, so it has to be kept
   /// in step by hand if IMessageServiceWithKeys moves.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static, so it is shared by every instance and every test; it holds only the latest error
      /// and nothing here clears it, so a reader should reset it before the call under test.
      /// </summary>
      public static string LastError;

      /// <summary>
      /// Only errors are recorded; warnings and information are dropped.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { LastError = stMessage; }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every Prompt overload answers with the caller's default result; the multi-item overload
      /// also hands back a null selection array.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The device selection, where the user picks no device.</summary>
   [TypeGuid("{5F0C2B8E-0D43-4C55-9E57-5750B1A5C575}")]
   public class TestSelectDeviceService : ISelectDeviceService2
   {
      /// <summary>
      /// Both overloads set the gateway, the address or target description, and the identification
      /// to null, the outcome of picking no device.
      /// </summary>
      public void Invoke(System.Windows.Forms.IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent) { stGateway = null; address = null; deviceIdent = null; }
      public void Invoke(System.Windows.Forms.IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent) { stGateway = null; targetDesc = null; deviceIdent = null; }
   }
}
