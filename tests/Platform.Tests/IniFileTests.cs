/*
 * Checks IniFile against real temporary files: loading, reading strings and hex values, changing
 * and writing back, deleting sections and looking up missing names. Each test writes its own
 * uniquely named file and deletes it in finally, whether the asserts pass or not.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.IniFiles;
using Xunit;

namespace Platform.Tests
{
   /// <summary>
   /// Sharing the "AuthFileStream" collection with UtilitiesTests makes xUnit run these tests one
   /// after another with those, never in parallel.
   /// </summary>
   [Collection("AuthFileStream")]
   public class IniFileTests
   {
      [Fact]
      public void IniFileLoadsChangesAndWritesBack()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformTests_" + Guid.NewGuid().ToString("N") + ".ini");
         // The "; device" line is a comment, the Name value holds a second equals sign, and the
         // [Empty] section has no keys.
         File.WriteAllText(stPath, "; device\n[Drive]\nName=Axis=1\nMask=0x1F\n[Empty]\n");
         try
         {
            IniFile ini = new IniFile();
            ini.Load(stPath);
            // Only the first "=" splits key from value, so "Axis=1" stays whole as the value.
            Assert.Equal("Axis=1", ini.ReadString("Drive", "Name"));
            // The "0x1F" text is read as the number 31.
            Assert.Equal(0x1Fu, ini.ReadHex("Drive", "Mask"));

            ini.WriteHex("Drive", "Mask", 255);
            ini.Write(stPath);
            IniFile reloaded = new IniFile();
            reloaded.Load(stPath);
            Assert.Equal(255u, reloaded.ReadHex("Drive", "Mask"));
            // A missing section returns the given default instead of failing.
            Assert.Equal("fallback", reloaded.ReadString("Missing", "Name", "fallback"));
         }
         finally
         {
            File.Delete(stPath);
         }
      }

      [Fact]
      public void IniFileWriteOverALongerFileLeavesNoOldText()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformTests_" + Guid.NewGuid().ToString("N") + ".ini");
         // The file written back is shorter than this one, so any old text left after its new end
         // would still show "Speed".
         File.WriteAllText(stPath, "[Drive]\nName=Axis\n[Motor]\nSpeed=1500\n");
         try
         {
            IniFile ini = new IniFile();
            ini.Load(stPath);
            ini.DeleteSection("Motor");
            ini.Write(stPath);
            Assert.DoesNotContain("Speed", File.ReadAllText(stPath));
         }
         finally
         {
            File.Delete(stPath);
         }
      }

      [Fact]
      public void IniFileDeleteSectionOfMissingNameLeavesSections()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformTests_" + Guid.NewGuid().ToString("N") + ".ini");
         File.WriteAllText(stPath, "[Drive]\nName=Axis\n");
         try
         {
            IniFile ini = new IniFile();
            ini.Load(stPath);
            ini.DeleteSection("Missing");
            // The one existing section still counts after deleting a name that is not there.
            Assert.Equal(1, ini.GetCount());
            // -1 means no line carries that name.
            Assert.Equal(-1, ini.FindLine("Missing"));
         }
         finally
         {
            File.Delete(stPath);
         }
      }
   }
}
