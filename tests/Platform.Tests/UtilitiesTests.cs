/*
 * Checks LongPathFile's write, copy, read, delete and existence calls together with
 * AuthFileStream's signing hook, and checks that FloatFormat writes numbers with a dot whatever
 * the thread culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Platform.Tests
{
   [Collection("AuthFileStream")]
   public class UtilitiesTests
   {
      [Fact]
      public void LongPathFileWritesSignsCopiesAndReadsBack()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "PlatformTests_" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         List<string> signed = new List<string>();
         // The static hook is replaced for this test: it records each signed path and writes the
         // signature bytes to the file that AuthFile.GetSignatureFileName names for that path.
         AuthFileStream.ActionCreateSignatureFile = (stPath, bytes) => { signed.Add(stPath); File.WriteAllBytes(AuthFile.GetSignatureFileName(stPath), bytes); };
         try
         {
            string stSource = Path.Combine(stFolder, "a.txt");
            string stCopy = Path.Combine(stFolder, "b.txt");
            LongPathFile.WriteAllText(stSource, "hello");
            LongPathFile.Copy(stSource, stCopy);

            // Only writing the source goes through the hook; the copy gets its ".p7s" file without
            // a second hook call.
            Assert.Equal(new[] { stSource }, signed);
            Assert.True(File.Exists(stCopy + ".p7s"));
            Assert.Equal("hello", LongPathFile.ReadAllText(stCopy));
            LongPathFile.Delete(stCopy);
            Assert.False(LongPathFile.Exists(stCopy));
            // Reading a deleted file throws FileNotFoundException instead of returning empty text.
            Assert.Throws<FileNotFoundException>(() => LongPathFile.ReadAllText(stCopy));
         }
         finally
         {
            // Resetting the static hook keeps it from acting in later tests.
            AuthFileStream.ActionCreateSignatureFile = null;
            Directory.Delete(stFolder, true);
         }
      }

      [Fact]
      public void FloatFormatWritesAnIecLiteralWhateverTheCulture()
      {
         // The XY chart's code generation writes axis limits with it into the generated IEC code.
         var previous = System.Threading.Thread.CurrentThread.CurrentCulture;
         // German formats 2.4 as "2,4", so this culture shows whether Free ignores the thread
         // culture.
         System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
         try
         {
            Assert.Equal("2.4", FloatFormat.Free(2.4));
            // The text parses back under the invariant culture to exactly 0.1.
            Assert.Equal(0.1, double.Parse(FloatFormat.Free(0.1), System.Globalization.CultureInfo.InvariantCulture));
         }
         finally
         {
            // Restored so other tests on this thread keep their culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = previous;
         }
      }
   }
}
