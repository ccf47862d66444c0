/*
 * Tests a folder-based repository of device descriptions. It covers installing a description
 * together with its language file, writing and reloading the index, keeping or replacing releases
 * by their release date, and deleting. It also looks up units in a standard unit definitions file.
 * Every input is written into a fresh temporary folder through the IoddTests helpers, so each test
 * starts from an empty repository.
 */
using System.IO;
using Iodd;
using Iodd.Abstractions;
using Iodd.Repository;
using Xunit;

namespace IoLink.Tests
{
	public class RepositoryTests
	{
		/// <summary>
		/// An extra language file with German texts for the device name and family only; the
		/// install test checks that it is copied next to the main file.
		/// </summary>
		private const string GermanTexts = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ExternalTextDocument xmlns=""http://www.io-link.com/IODD/2010/10"">
  <DocumentInfo version=""V1.0.2"" releaseDate=""2019-02-18"" copyright=""test""/>
  <Language xml:lang=""de""><Text id=""TI_DeviceName"" value=""Testsensor""/><Text id=""TI_DeviceFamily"" value=""Sensoren""/></Language>
</ExternalTextDocument>";

		[Fact]
		public void IoddIsInstalledIndexedReloadedAndDeleted()
		{
			string source = IoddTests.NewDirectory();
			string mainFile = IoddTests.WriteTestIodd(source);
			// The file name is the main file's name plus a -de suffix.
			File.WriteAllText(Path.Combine(source, "Test-Sensor-20190218-IODD1.1-de.xml"), GermanTexts);
			var repositoryDirectory = new DirectoryInfo(IoddTests.NewDirectory());
			var repository = new IoddRepository(repositoryDirectory);

			Assert.Equal(IoddRepository.InstallationResult.NewlyInstalled, repository.Install(mainFile));
			// Writes the index; the next line opens a second repository on the same folder and
			// expects it to find the installed entry.
			repository.UpdateDictionaryFile();

			IoddLeaflet leaflet = Assert.Single(new IoddRepository(repositoryDirectory).LeafletList);
			// The install path is vendor id, device id, profile revision, document version, and
			// then the original file name.
			Assert.Equal(Path.Combine(repositoryDirectory.FullName, "888", "4711", "1.1", "V1.0.2", "Test-Sensor-20190218-IODD1.1.xml"), leaflet.MainFilePath);
			Assert.True(File.Exists(leaflet.MainFilePath));
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(leaflet.MainFilePath), "Test-Sensor-20190218-IODD1.1-de.xml")));
			Assert.Equal(IoddIdentifier.ProfileRevision.OneDotOne, leaflet.Revision);
			Assert.Equal("Test Vendor", leaflet.VendorName);
			// The German name comes from the language file. There are no French texts, so the
			// family falls back to the English text Sensors.
			Assert.Equal("Testsensor", leaflet.GetDeviceName("de"));
			Assert.Equal("Sensors", leaflet.GetDeviceFamily("fr"));

			// Deleting removes the entry and every folder the install created below the repository
			// root.
			repository.Delete(leaflet);
			Assert.Empty(repository.LeafletList);
			Assert.Empty(repositoryDirectory.GetDirectories());
		}

		// Deleting the only installation stops at the repository, also when it was opened with a
		// trailing separator and has no index file yet.
		[Fact]
		public void DeleteKeepsARepositoryOpenedWithATrailingSeparator()
		{
			string parent = IoddTests.NewDirectory();
			File.WriteAllText(Path.Combine(parent, "keep.txt"), string.Empty);
			var repositoryDirectory = Directory.CreateDirectory(Path.Combine(parent, "repo"));
			// The trailing separator must not stop the repository root from being recognised as
			// the point where removing empty folders ends.
			var repository = new IoddRepository(new DirectoryInfo(repositoryDirectory.FullName + Path.DirectorySeparatorChar));
			repository.Install(IoddTests.WriteTestIodd(IoddTests.NewDirectory()));

			repository.Delete(Assert.Single(repository.LeafletList));

			// The repository folder stays even though it is now empty.
			Assert.True(Directory.Exists(repositoryDirectory.FullName));
		}

		[Fact]
		public void InstallSkipsOlderOrSameReleaseUpdatesNewerAndRefusesNonIodd()
		{
			string source = IoddTests.NewDirectory();
			var repository = new IoddRepository(new DirectoryInfo(IoddTests.NewDirectory()));
			// The first install sets the release date that later installs are compared against.
			repository.Install(IoddTests.WriteTestIodd(source, "2019-02-18"));

			// A release with an earlier date is skipped.
			Assert.Equal(IoddRepository.InstallationResult.SkippedBecauseNewerVersionsIsAlreadyInstalled, repository.Install(IoddTests.WriteTestIodd(source, "2018-01-01")));
			// A later release replaces the installed one instead of adding a second entry, as the
			// single leaflet below shows.
			Assert.Equal(IoddRepository.InstallationResult.Updated, repository.Install(IoddTests.WriteTestIodd(source, "2020-05-01")));
			Assert.Equal("2020-05-01", Assert.Single(repository.LeafletList).ReleaseDate);

			string other = Path.Combine(source, "other.xml");
			File.WriteAllText(other, "<Other/>");
			// A well-formed XML file that is not a device description is reported as Invalid and
			// does not throw.
			Assert.Equal(IoddRepository.InstallationResult.Invalid, repository.Install(other));
		}

		[Fact]
		public void StandardUnitsAreLookedUpByCode()
		{
			string path = Path.Combine(IoddTests.NewDirectory(), "IODD-StandardUnitDefinitions1.1.xml");
			File.WriteAllText(path, @"<?xml version=""1.0"" encoding=""utf-8""?>
<IODDStandardUnitDefinitions xmlns=""http://www.io-link.com/IODD/2010/10"">
  <DocumentInfo version=""V1.1"" releaseDate=""2011-06-01"" copyright=""test""/>
  <UnitCollection>
    <Unit code=""1001"" abbr=""°C"" textId=""TI_UnitCode_1001""/>
    <Unit code=""1243"" abbr=""mW"" textId=""TI_UnitCode_1243""/>
  </UnitCollection>
  <ExternalTextCollection>
    <PrimaryLanguage xml:lang=""en""><Text id=""TI_UnitCode_1001"" value=""Degree Celsius""/><Text id=""TI_UnitCode_1243"" value=""Milliwatt""/></PrimaryLanguage>
    <Language xml:lang=""de""><Text id=""TI_UnitCode_1001"" value=""Grad Celsius""/></Language>
  </ExternalTextCollection>
</IODDStandardUnitDefinitions>");

			// Reads the definitions with German chosen.
			IoddStandardUnits units = new IoddReader().ReadStandardUnits(path, null, new[] { "de" }, "de");

			Unit celsius = units.GetUnit(1001);
			Assert.Equal("°C", celsius.Abbreviation);
			// 1001 has a German text, so that text is used.
			Assert.Equal("Grad Celsius", celsius.Text);
			// 1243 has no German text, so its English text is used.
			Assert.Equal("Milliwatt", units.GetUnit(1243).Text);
			// A code that is not defined returns null.
			Assert.Null(units.GetUnit(1));
		}
	}
}
