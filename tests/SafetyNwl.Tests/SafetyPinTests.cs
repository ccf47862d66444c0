/*
 * Tests safety pins: EditorPinUtil writes them as byte arrays over a list of object entries, each
 * with name, version and CRC, and the host's pin utility and CRC calculator read them back. A pin
 * carries its name, a revision counted on from any previous pin, and a download CRC. Its last four
 * bytes hold a CRC over all the bytes before them. The static constructor points the component
 * manager at the test folder before any component is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>Pins of a safety application: written by the safety code writer, read back by the code reader.</summary>
   public class SafetyPinTests
   {
      private static readonly Guid SafetyPinUtilTypeGuid = new Guid("{4C18A431-4B02-4E4A-8CCA-6BF8861FAB5F}");
      private static readonly Guid SafetyCrcCalculatorTypeGuid = new Guid("{20A6DD3D-FC94-471f-829D-DC1210906ACB}");

      static SafetyPinTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyPinTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Builds a fresh list on every call, so no test shares entries with another; Main's second
      /// value is SafeApp, the first entry's name.
      /// </summary>
      private static List<IObjectEntry> Objects() => new List<IObjectEntry>
      {
         new ObjectEntry("SafeApp", string.Empty, "APP", "1.0.0.0", 0x11223344u),
         new ObjectEntry("Main", "SafeApp", "PRG", "1.0.0.2", 0xCAFEF00Du),
      };

      [Fact]
      public void APinNamesItsObjectsAndTheHostsPinUtilityComparesItByItsCrc()
      {
         byte[] pin = EditorPinUtil.CreatePin("Pin1", null, Objects(), 0xABCDu);

         // Name, version and CRC all match an entry in the pin, and stInfo then starts with the
         // application, the pin name and revision 1.
         Assert.True(EditorPinUtil.GetObjectPinState(pin, new ObjectEntry("Main", "SafeApp", "PRG", "1.0.0.2", 0xCAFEF00Du), out string stInfo));
         Assert.StartsWith("[SafeApp | Pin1 | #1 | CRC", stInfo);
         // Only the version differs here, and that alone fails the match.
         Assert.False(EditorPinUtil.GetObjectPinState(pin, new ObjectEntry("Main", "SafeApp", "PRG", "1.0.0.3", 0xCAFEF00Du), out stInfo));

         var pinUtil = (ISafetyPinUtil)ComponentManager.Singleton.CreateInstance(SafetyPinUtilTypeGuid);
         Assert.True(pinUtil.CompareObjectLists(pin, (byte[])pin.Clone()));
      }

      [Fact]
      public void APinWrittenOverTheCurrentOneTakesTheNextRevision()
      {
         byte[] first = EditorPinUtil.CreatePin("Pin1", null, Objects(), 1u);
         // Because it is written over first, which has revision 1, the new pin takes revision 2,
         // with its own name and download CRC 7.
         byte[] second = EditorPinUtil.CreatePin("Pin2", first, Objects(), 7u);

         EditorPinUtil.GetPinInfoContent(second, out string stName, out uint uRevision, out DateTime dt, out uint uAppPinCrc, out uint uDownloadCrc);
         Assert.Equal("Pin2", stName);
         Assert.Equal(2u, uRevision);
         Assert.Equal(7u, uDownloadCrc);
      }

      [Fact]
      public void APinWithAByteChangedFailsItsCrc()
      {
         byte[] pin = EditorPinUtil.CreatePin("Pin1", null, Objects(), 1u);
         byte[] changed = (byte[])pin.Clone();
         // Flipping one bit of byte 20 breaks the trailing CRC, and the compare throws rather than
         // returning false.
         changed[20] ^= 0x01;

         var pinUtil = (ISafetyPinUtil)ComponentManager.Singleton.CreateInstance(SafetyPinUtilTypeGuid);
         Assert.Throws<ArgumentOutOfRangeException>(() => pinUtil.CompareObjectLists(pin, changed));
      }

      /// <summary>The checker folds an object's code into the host's CRC calculator dword by dword; the result must be
      /// the CRC the code writer put behind the pin, which the code reader computes over the bytes.</summary>
      [Fact]
      public void TheCheckersDwordByDwordCrcIsThePinsOwn()
      {
         byte[] pin = EditorPinUtil.CreatePin("Pin1", null, Objects(), 1u);
         var calculator = (ISafetyCrcCalculator)ComponentManager.Singleton.CreateInstance(SafetyCrcCalculatorTypeGuid);

         uint uCrc = 0u;
         // The loop feeds each four-byte word in order, starting from 0, and stops before the last
         // four bytes, which hold the CRC itself; BitConverter reads in the machine's byte order.
         for (int i = 0; i < pin.Length - 4; i += 4)
         {
            uCrc = calculator.CalculateEther32Crc(uCrc, BitConverter.ToInt32(pin, i));
         }

         // The trailing four bytes, read the same way, must equal the folded result.
         Assert.Equal(BitConverter.ToUInt32(pin, pin.Length - 4), uCrc);
      }
   }
}
