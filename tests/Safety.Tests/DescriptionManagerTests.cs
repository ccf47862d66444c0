/*
 * Builds a throwaway safety package (a zip holding a main description, a German resource document
 * and a PNG) and checks that the description manager loads it with localized names, decoded data
 * types, select texts, visibility and a checked group image. It also checks that the manager
 * refuses a copy whose stored default was changed. MakePackage writes the package twice. The first
 * pass puts "0" in every placeholder so the package can be opened and checksums computed over its
 * parsed documents. The second pass fills in those checksums, the image CRC and the requested
 * default. Other test classes reuse MakePackage to get a loadable package.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.DescriptionManager;
using Lanrovel.Safety.Documents;
using Lanrovel.Safety.Model;
using Xunit;

namespace Safety.Tests
{
    public class DescriptionManagerTests
    {
        /// <summary>
        /// Placeholders {0} to {2} take the parameter data, default and name checksums, {3} the
        /// default of C15201 and {4} the image CRC. Group General holds C15201, C15202 and a nested
        /// group Motion, while hidden C15203 is in no group.
        /// </summary>
        private const string MainDocument = @"<LanrovelSafetyDocument Lang='en' SchemaVersion='1.0'>
  <ChecksumList><ChecksumParameters CRC='{0}'/><ChecksumParameterDefaultValues CRC='{1}'/><ChecksumParameterNames CRC='{2}'/></ChecksumList>
  <SafetyOption>
    <Identity><ProductName RID='pn'>Safety module</ProductName><LanrovelSoftwareIdentification Version='1.2' InternalVersion='1.2.3'/></Identity>
    <StrategyList><Strategy Name='AddressVerification' Implementation='AddressConfirmationISeries'/><Strategy Name='MutingStrategy' Implementation='MutingStrategyISeries'/></StrategyList>
    <SafetyParameterList>
      <SafetyParameter Id='C15201'><Name RID='p1'>Motion function</Name><DataType Value='UNSIGNED_8'/><Default Value='{3}'/>
        <SelectList><SelectText RID='s0' Value='0'>Off</SelectText><SelectText RID='s1' Value='11'>OMS</SelectText></SelectList></SafetyParameter>
      <SafetyParameter Id='C15202'><Name RID='p2'>Delay</Name><DataType Value='INTEGER_32'/><Default Value='100'/><Unit RID='u'>ms</Unit><Limits LowLimit='0' HighLimit='5000' Step='10'/></SafetyParameter>
      <SafetyParameter Id='C15203' IsVisible='false'><Name RID='p3'>Enabled</Name><DataType Value='BOOLEAN'/><Default Value='1'/></SafetyParameter>
    </SafetyParameterList>
    <ParameterGroupList><SafetyParameterGroup><Name RID='g'>General</Name><Image RID='i' Filename='images/group.png' CRC='{4}'/><SafetyParameter Id='C15201'/><SafetyParameter Id='C15202'/><SafetyParameterGroup><Name RID='g2'>Motion</Name><SafetyParameter Id='C15201'/></SafetyParameterGroup></SafetyParameterGroup></ParameterGroupList>
  </SafetyOption>
</LanrovelSafetyDocument>";

        /// <summary>
        /// Only the RIDs p1, p2 and g are translated, so other texts such as the select texts keep
        /// their main-document wording; {0} takes the resource's own checksum.
        /// </summary>
        private const string GermanResource = @"<LanrovelSafetyDocument Lang='de' SchemaVersion='1.0'>
  <ChecksumList><ChecksumParameterNames CRC='{0}'/></ChecksumList>
  <Resource><Entry RID='p1'>Bewegungsfunktion</Entry><Entry RID='p2'>Verzoegerung</Entry><Entry RID='g'>Allgemein</Entry></Resource>
</LanrovelSafetyDocument>";

        private static void WritePackage(string path, string main, string resource, byte[] image)
        {
            // ZipArchiveMode.Create opens the file with FileMode.CreateNew, which fails on an
            // existing file, so the second write of the same path needs this delete.
            File.Delete(path);
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The image entry name must equal the Filename attribute in the main document's
                // group Image element for GetImage to find it.
                foreach (var (name, bytes) in new[] { ("main.lsd", System.Text.Encoding.UTF8.GetBytes(main)), ("de.lsd", System.Text.Encoding.UTF8.GetBytes(resource)), ("images/group.png", image) })
                {
                    using (var stream = archive.CreateEntry(name).Open())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a package whose checksums are those the manager computes over its documents,
        /// then gives the default of the first parameter as <paramref name="storedDefault"/>.
        /// </summary>
        internal static FileInfo MakePackage(string storedDefault)
        {
            var checksums = new ChecksumCalculation();
            // Settings are null here because this manager only computes checksums and never loads
            // a package.
            var manager = new DescriptionManager(checksums, null);
            byte[] image;
            // A 2x2 bitmap gives a small valid PNG whose width the test later checks as 2.
            using (var bitmap = new Bitmap(2, 2))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                image = memory.ToArray();
            }

            var path = Path.Combine(Path.GetTempPath(), "safety-" + Guid.NewGuid().ToString("N") + ".lsp");
            string Main(params object[] crcs) => string.Format(CultureInfo.InvariantCulture, MainDocument, crcs);
            // The first pass always uses default "0", so the defaults checksum is computed over 0
            // whatever storedDefault is; a storedDefault other than "0" yields a package whose
            // defaults no longer match, as MakeFalsified relies on.
            WritePackage(path, Main("0", "0", "0", "0", "0"), string.Format(GermanResource, "0"), image);
            var document = SafetyPackage.Open(new FileInfo(path)).SafetyDocument;
            var resource = document.GetResourceDocument(new CultureInfo("de-DE"));
            // The image CRC is taken over the raw PNG bytes, the same bytes stored in the package.
            var main = Main(manager.CalculateChecksum(document.MainDocument, ChecksumSource.ParameterData),
                            manager.CalculateChecksum(document.MainDocument, ChecksumSource.ParameterDefaults),
                            manager.CalculateChecksum(document.MainDocument, ChecksumSource.ParameterNames),
                            storedDefault, checksums.CalculateChecksum(image, null));
            // The resource checksum is computed from the resource together with the main document
            // and written into the second German resource.
            WritePackage(path, main, string.Format(GermanResource, manager.CalculateResourceChecksum(resource, document.MainDocument)), image);
            return new FileInfo(path);
        }

        [Fact]
        public void LoadsPackageWithLocalizedTextsAndCheckedImageAndRejectsFalsifiedDefaults()
        {
            var package = MakePackage("0");
            var manager = new DescriptionManager(new ChecksumCalculation(), null);
            // A bare object serves as the engineering device key under which the loaded
            // description is stored and later fetched.
            var device = new object();

            var result = manager.LoadSafetyOptionDescription(device, package, new CultureInfo("de-DE"));

            Assert.True(result.Success, manager.ErrorMessage);
            var description = manager.GetSafetyOptionDescription(device);
            // InternalVersion comes from the 1.2.3 InternalVersion attribute, not from
            // Version='1.2'.
            Assert.Equal(new Version(1, 2, 3), description.InternalVersion);
            var motion = manager.GetParameter(description, "C15201");
            Assert.Equal("Bewegungsfunktion", motion.DisplayName);
            // UNSIGNED_8 in the document becomes ParameterDataType.Byte, so the select value below
            // is passed as a byte.
            Assert.Equal(ParameterDataType.Byte, motion.DataType);
            Assert.Equal("OMS", manager.GetSelectText(motion, (byte)11));
            Assert.False(manager.GetParameter(description, "C15203").IsVisible);
            // Only top-level groups are listed, so the nested Motion group does not count here.
            var group = description.ParameterGroups.Single();
            Assert.Equal("Allgemein", group.DisplayName);
            var image = manager.GetImage(description, group);
            Assert.True(image.Success);
            Assert.Equal(2, image.ResultObject.Width);

            // The checksums were computed over default 0; a package that says 11 is refused.
            var falsified = manager.LoadSafetyOptionDescription(new object(), MakeFalsified(package), new CultureInfo("de-DE"));
            Assert.False(falsified.Success);
            Assert.Equal("The checksum verification failed. The description has been falsified.", manager.ErrorMessage);
        }

        private static FileInfo MakeFalsified(FileInfo package)
        {
            var copy = new FileInfo(package.FullName + ".falsified.lsp");
            package.CopyTo(copy.FullName, true);
            using (var archive = ZipFile.Open(copy.FullName, ZipArchiveMode.Update))
            {
                var entry = archive.GetEntry("main.lsd");
                string text;
                using (var reader = new StreamReader(entry.Open()))
                {
                    text = reader.ReadToEnd();
                }
                // Deleting and recreating the entry replaces its whole content, including the one
                // character the longer '11' adds.
                entry.Delete();
                using (var writer = new StreamWriter(archive.CreateEntry("main.lsd").Open()))
                {
                    // Only C15201 has a default of exactly '0' (C15202 has 100, C15203 has 1), so
                    // just that default changes while the stored checksums stay those computed for
                    // 0.
                    writer.Write(text.Replace("<Default Value='0'/>", "<Default Value='11'/>"));
                }
            }
            return copy;
        }
    }
}
