/*
 * Installs a small IODD into a fresh repository and checks the export and delete commands against
 * it. InstallOne writes the IODD text into a source folder of a unique temp root and installs it
 * into the root's Repository folder. Each test builds its command on that repository, waits on
 * Execute's task and collects the ProgressMessage texts through Messages, which also become the
 * failure text.
 */
namespace PackageManagerProgram.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Iodd.Repository;
    using Ionic.Zip;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.PackageManager.Commands;
    using Xunit;

    public class IoddCommandsTests
    {
        // A small IODD made for this test.
        private const string Iodd = @"<?xml version=""1.0"" encoding=""utf-8""?>
<IODevice xmlns=""http://www.io-link.com/IODD/2010/10"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <DocumentInfo version=""V1.0.2"" releaseDate=""2019-02-18"" copyright=""test""/>
  <ProfileHeader><ProfileIdentification>IO Device Profile</ProfileIdentification><ProfileRevision>1.1</ProfileRevision></ProfileHeader>
  <ProfileBody>
    <DeviceIdentity vendorId=""310"" vendorName=""Vendor"" deviceId=""4711"">
      <VendorText textId=""TI_VendorText""/><VendorUrl textId=""TI_VendorUrl""/><DeviceName textId=""TI_DeviceName""/><DeviceFamily textId=""TI_DeviceFamily""/>
    </DeviceIdentity>
    <DeviceFunction>
      <ProcessDataCollection>
        <ProcessData id=""P_Data"">
          <ProcessDataIn id=""P_In"" bitLength=""1""><Datatype xsi:type=""BooleanT""/><Name textId=""TI_In""/></ProcessDataIn>
        </ProcessData>
      </ProcessDataCollection>
    </DeviceFunction>
  </ProfileBody>
  <CommNetworkProfile xsi:type=""IOLinkCommNetworkProfileT"" iolinkRevision=""V1.1""/>
  <ExternalTextCollection>
    <PrimaryLanguage xml:lang=""en"">
      <Text id=""TI_VendorText"" value=""Vendor text""/><Text id=""TI_VendorUrl"" value=""url""/>
      <Text id=""TI_DeviceName"" value=""Sensor""/><Text id=""TI_DeviceFamily"" value=""Sensors""/><Text id=""TI_In"" value=""Switch""/>
    </PrimaryLanguage>
  </ExternalTextCollection>
</IODevice>";

        /// <summary>
        /// Keeps only the texts of ProgressMessage reports and drops other progress kinds. Each Add
        /// is made under a lock on the list.
        /// </summary>
        private sealed class Messages : IProgress<ProgressBase>
        {
            public readonly List<string> Lines = new List<string>();

            public void Report(ProgressBase value)
            {
                if (value is ProgressMessage message)
                {
                    lock (Lines)
                    {
                        Lines.Add(message.Message);
                    }
                }
            }
        }

        private static DirectoryInfo NewRoot()
        {
            // A GUID per call keeps each test's repository apart; the folder is left in the temp
            // path.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pmp-" + Guid.NewGuid().ToString("N")));
        }

        private static IoddRepository InstallOne(DirectoryInfo root)
        {
            var source = root.CreateSubdirectory("source");
            var file = Path.Combine(source.FullName, "Device-IODD1.1.xml");
            File.WriteAllText(file, Iodd);
            var repository = new IoddRepository(root.CreateSubdirectory("Repository"));
            // A fresh repository must report NewlyInstalled, so each test starts from exactly one
            // installed leaflet.
            Assert.Equal(IoddRepository.InstallationResult.NewlyInstalled, repository.Install(file));
            return repository;
        }

        [Fact]
        public void ExportWritesEachLeafletIntoItsFolderOfTheZip()
        {
            var root = NewRoot();
            var repository = InstallOne(root);
            var target = new FileInfo(Path.Combine(root.FullName, "iodds.zip"));
            var messages = new Messages();

            var command = new ExportIoddsCommand(repository, root.CreateSubdirectory("temp"), repository.LeafletList, target);
            // .Result blocks until the command's task ends and rethrows a failure wrapped in an
            // AggregateException.
            var result = command.Execute(default, messages).Result;

            Assert.False(result.HasError, string.Join(Environment.NewLine, messages.Lines));
            using (var zip = ZipFile.Read(target.FullName))
            {
                // The entry's folder name begins with the IODD's vendorId and deviceId, 310 and
                // 4711, joined by underscores, and the file keeps its installed name.
                Assert.Contains(zip.Entries, entry => entry.FileName.StartsWith("310_4711_", StringComparison.Ordinal) && entry.FileName.EndsWith("Device-IODD1.1.xml", StringComparison.Ordinal));
            }

            // With one leaflet installed and exported, the last message reads 1 of 1.
            Assert.Contains("1 of 1", messages.Lines.Last());
        }

        [Fact]
        public void DeleteRemovesTheLeafletAndRewritesTheDictionary()
        {
            var root = NewRoot();
            var repository = InstallOne(root);
            var messages = new Messages();

            // ToList hands the command a list of its own, separate from repository.LeafletList.
            var result = new DeleteIoddsCommand(repository, repository.LeafletList.ToList()).Execute(default, messages).Result;

            Assert.False(result.HasError, string.Join(Environment.NewLine, messages.Lines));
            // A new repository on the same folder reads what is on disk, so an empty list shows
            // the deletion was written out and not only held by the first repository object.
            Assert.Empty(new IoddRepository(new DirectoryInfo(Path.Combine(root.FullName, "Repository"))).LeafletList);
        }
    }
}
