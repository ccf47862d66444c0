/*
 * Tests the application data provider through its service interface: each test writes a file into
 * its own temporary folder, asks the provider to determine the file's kind, and checks what the
 * resulting data file reports. The provider is built once and shared by all tests of the class,
 * while the folder is created per test instance and removed in Dispose. The loader application
 * written by WriteLoaderApplication is a zip archive, used both to check the data read from it and
 * to check the data set's duplicate handling.
 */
using System;
using System.IO;
using System.IO.Compression;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Implementations.ApplicationData;
using Xunit;

namespace ApplicationData.Tests
{
    /// <summary>
    /// The application data provider (354) as the Application Loader's download uses it: it
    /// determines the kind of an application file, reads its data, and collects files in a set.
    /// </summary>
    public class ApplicationDataProviderTests : IDisposable
    {
        /// <summary>
        /// The provider as the loader gets it: its implementation assembly, loaded from the folder
        /// beside the tests, registers it with the system manager.
        /// </summary>
        private static readonly Lazy<IApplicationDataProvider> Provider = new Lazy<IApplicationDataProvider>(() =>
        {
            // Initialization, startup and the service lookup run once, on the first access to
            // Provider.Value; every later test reuses the same provider and system manager state.
            SystemManager.Initialize();
            // The empty callback discards any exception raised while loading an implementation
            // assembly, so a load failure shows up only later, as a missing service or a failing
            // type check.
            SystemManager.LoadImplementations(Path.GetDirectoryName(typeof(ApplicationDataProviderTests).Assembly.Location), ex => { });
            SystemManager.Startup();
            return SystemManager.GetService<IApplicationDataProvider>();
        });

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a fresh folder named
        /// by a new GUID in "N" form (32 hex digits, no dashes), and no test sees another's files.
        /// </summary>
        private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ApplicationDataTests", Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            // Deletes recursively, removing the files the test wrote along with the folder.
            folder.Delete(true);
        }

        /// <summary>
        /// Writes a loader application (.lfl): the project export list and the device password file.
        /// </summary>
        private string WriteLoaderApplication()
        {
            string fileName = Path.Combine(folder.FullName, "Conveyor.lfl");
            using (ZipArchive zip = ZipFile.Open(fileName, ZipArchiveMode.Create))
            {
                // Each writer is disposed before the next entry is created and before the archive
                // closes, so its text is flushed into the entry; a Create-mode archive allows only
                // one entry open for writing at a time.
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("ProjectExportList.xml").Open()))
                {
                    writer.Write("<ProjectExportList><Ident Firmware=\"E84AVTCE\" /><Version Firmware=\"1.2.3.4\" />" +
                                 "<FileListInfo ApplName=\"Conveyor\" NumberOfFiles=\"1\" /><ParamSet Communication=\"1\" Motor=\"0\" /></ProjectExportList>");
                }
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("UserPar.xml").Open()))
                {
                    // The test expects the provider to read this entry as the file's password,
                    // giving HasPassword true and Password "4711".
                    writer.Write("<Security><Password>4711</Password></Security>");
                }
            }
            return fileName;
        }

        [Fact]
        public void ProviderReadsLoaderApplicationFile()
        {
            IApplicationDataFile file = Provider.Value.DetermineApplicationDataType(WriteLoaderApplication());

            // Confirms the registered service is the concrete ApplicationDataProvider from the
            // loaded implementation.
            Assert.IsType<ApplicationDataProvider>(Provider.Value);
            Assert.Equal(ApplicationIndexes.LflApplication, file.DataType.Index);
            Assert.True(file.FileState);
            Assert.Equal("Conveyor", file.GetDataText(ApplicationDataIndex.LorlatixLoaderApplicationName));
            Assert.Equal("1.2.3.4", file.GetDataText(ApplicationDataIndex.LorlatixLoaderFirmwareVersion));
            // The subtype comes back as an index string, which the static helper turns into the
            // archive subtype compared here.
            Assert.Equal(ApplicationArchiveSubType.LflClassic,
                ApplicationDataType.GetLflSubTypeFromApplicationDataIndexString(file.GetDataText(ApplicationDataIndex.LorlatixLoaderSubType)));
            Assert.True(file.HasPassword);
            Assert.Equal("4711", file.Password);
        }

        [Fact]
        public void BinProgramCheckGivesErrorCodeForUnreadableFile()
        {
            string fileName = Path.Combine(folder.FullName, "Program.bin");
            // The name ends in .bin while the three bytes cannot be parsed: the test expects the
            // kind BinProgram and yet an error from the addability check.
            File.WriteAllBytes(fileName, new byte[] { 1, 2, 3 });

            IApplicationDataFile file = Provider.Value.DetermineApplicationDataType(fileName);
            // Called with a null argument; the result carries a generic error code in ResultObject
            // and, at index 1 of the string array in ErrorObject, the parse error code as decimal
            // text.
            IResult<int> result = file.Addable(null);

            Assert.Equal(ApplicationIndexes.BinProgram, file.DataType.Index);
            Assert.True(result.HasError);
            Assert.Equal((int)BasicApplicationDataErrors.GenericProblemInAnyFile, result.ResultObject);
            Assert.Equal(((int)TechnologyErrorcodes.ParseError).ToString(), ((string[])result.ErrorObject)[1]);
        }

        [Fact]
        public void DataSetHoldsEachFileOnce()
        {
            IApplicationDataProvider provider = Provider.Value;
            IApplicationDataSet set = provider.CreateDataSet();
            string fileName = WriteLoaderApplication();

            // The same path determined twice gives two data file objects; the test expects the set
            // to accept the first and return false for the second as the same file.
            Assert.True(set.AddDataFile(provider.DetermineApplicationDataType(fileName)));
            Assert.False(set.AddDataFile(provider.DetermineApplicationDataType(fileName)));
            Assert.Single(set.Content);
            // Lookup by path and lookup by application index must yield the very same object.
            Assert.Same(set.GetDataFile(fileName), set.GetApplicationDataFile(ApplicationIndexes.LflApplication));
        }
    }
}
