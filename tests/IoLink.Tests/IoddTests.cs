/*
 * Tests that read a small IO-Link device description written into a fresh temporary folder and
 * check the parsed identity, variables and process data. They also write an application
 * configuration to a file, read it back and validate it against that description. WriteTestIodd
 * and NewDirectory are shared with the parameter and repository tests, which write the same text
 * and then edit it before reading. Each test works in its own random folder, so no test sees
 * another's files.
 */
using System.IO;
using Iodd;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Xunit;

namespace IoLink.Tests
{
	public class IoddTests
	{
		// A small IODD made for this test: one device, one boolean input signal at bit 0.
		private const string Iodd = @"<?xml version=""1.0"" encoding=""utf-8""?>
<IODevice xmlns=""http://www.io-link.com/IODD/2010/10"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <DocumentInfo version=""V1.0.2"" releaseDate=""2019-02-18"" copyright=""test""/>
  <ProfileHeader><ProfileIdentification>IO Device Profile</ProfileIdentification><ProfileRevision>1.1</ProfileRevision></ProfileHeader>
  <ProfileBody>
    <DeviceIdentity vendorId=""888"" vendorName=""Test Vendor"" deviceId=""4711"">
      <VendorText textId=""TI_VendorText""/><VendorUrl textId=""TI_VendorUrl""/><DeviceName textId=""TI_DeviceName""/><DeviceFamily textId=""TI_DeviceFamily""/>
    </DeviceIdentity>
    <DeviceFunction>
      <VariableCollection>
        <Variable id=""V_Threshold"" index=""64"" accessRights=""rw"" defaultValue=""5"">
          <Datatype xsi:type=""UIntegerT"" bitLength=""8""/><Name textId=""TI_Threshold""/>
        </Variable>
      </VariableCollection>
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
      <Text id=""TI_DeviceName"" value=""Test Sensor""/><Text id=""TI_DeviceFamily"" value=""Sensors""/>
      <Text id=""TI_Threshold"" value=""Threshold""/><Text id=""TI_In"" value=""Switch""/>
    </PrimaryLanguage>
  </ExternalTextCollection>
</IODevice>";

		/// <summary>
		/// Writes the embedded text under a fixed file name and replaces only the exact releaseDate
		/// attribute text with the given value, so the default leaves the text as it is. Calling it
		/// again in the same folder overwrites the same file, which lets the repository tests
		/// install several releases from one source folder.
		/// </summary>
		internal static string WriteTestIodd(string directory, string releaseDate = "2019-02-18")
		{
			string path = Path.Combine(directory, "Test-Sensor-20190218-IODD1.1.xml");
			File.WriteAllText(path, Iodd.Replace("releaseDate=\"2019-02-18\"", "releaseDate=\"" + releaseDate + "\""));
			return path;
		}

		/// <summary>
		/// English is chosen for the abstraction model, so names resolve to the PrimaryLanguage
		/// texts, for example TI_DeviceName to Test Sensor.
		/// </summary>
		private static IoLinkDeviceDescription ReadTestIodd(string directory)
		{
			return new IoddReader().Read(WriteTestIodd(directory), new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });
		}

		internal static string NewDirectory()
		{
			// GetRandomFileName gives a new name on each call, so every caller gets its own empty
			// folder; nothing here deletes it afterwards.
			string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(directory);
			return directory;
		}

		[Fact]
		public void IoddFileIsReadIntoDeviceDescription()
		{
			IoLinkDeviceDescription description = ReadTestIodd(NewDirectory());

			// The identifier combines vendor id 888, device id 4711, the profile revision taken
			// from iolinkRevision and the DocumentInfo version. The release date is not part of
			// it.
			Assert.Equal(new IoddIdentifier(888, 4711, IoddIdentifier.ProfileRevision.OneDotOne, "V1.0.2"), description.Identifier);
			Assert.Equal("Test Sensor", description.DeviceName);
			Assert.Equal("Test Vendor", description.Vendor);
			Assert.True(description.VariableDescriptions.ContainsKey("V_Threshold"));
			// Signal 0 is the boolean input at bit 0 of P_In, inside the process data P_Data.
			Assert.NotNull(description.PdCollectionDescription.GetPdDescription("P_Data").PdiInDescription.GetSignalDescription(0));
		}

		// Float32 array elements declare no bit length; the array is still as long as its elements.
		[Fact]
		public void FloatArrayVariableIsAsLongAsItsElements()
		{
			string path = Path.Combine(NewDirectory(), "Test-Sensor-20190218-IODD1.1.xml");
			// Inserts a second variable just before the closing tag: an array of two Float32
			// items, with no bitLength on either the array or its items.
			File.WriteAllText(path, Iodd.Replace("</VariableCollection>", @"<Variable id=""V_Gains"" index=""65"" accessRights=""rw"">
          <Datatype xsi:type=""ArrayT"" count=""2""><SimpleDatatype xsi:type=""Float32T""/></Datatype><Name textId=""TI_Threshold""/>
        </Variable>
      </VariableCollection>"));

			IoLinkDeviceDescription description = new IoddReader().Read(path, new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });

			// Two elements of 32 bits each give 64 bits.
			Assert.Equal(64, description.VariableDescriptions["V_Gains"].BitLength);
		}

		[Fact]
		public void ApplicationConfigurationIsWrittenReadAndValidatedAgainstIodd()
		{
			string directory = NewDirectory();
			IoLinkDeviceDescription description = ReadTestIodd(directory);

			// The assertions below show how the arguments end up: the 2 becomes the subindex
			// offset and the 1 the value text, with 0 and 1 allowed and named off and on.
			var pool = new InputSignalPool(SignalPoolType.Binary)
			{
				Inversion = new ConfigurationSettingAllowedValue(2, null, 1, 0, new System.Collections.Generic.SortedDictionary<int, string> { { 0, "off" }, { 1, "on" } }, typeof(byte))
			};
			var pdInUsage = new PdInUsage { Id = "P_In" };
			// Feeds signal 0 of P_In into the binary pool.
			pdInUsage.AddSignalFlow(new InputSignalFlow(0, pool, null));
			var collection = new PdCollectionUsage();
			collection.AddPdUsage(new PdUsage("P_Data", pdInUsage, null));
			// P_Data has to be added before it can be made active; the read-back check reaches the
			// signal through ActivePdUsage.
			collection.SetActivePdUsage("P_Data");
			var configuration = new ApplicationConfiguration(null, new System.Version(1, 0), "2019-02-18") { PdCollectionUsage = collection };
			// Gives the configuration the same vendor, device and revision as the description, so
			// validation can succeed.
			configuration.SetIdentifier(888, 4711, IoddIdentifier.ProfileRevision.OneDotOne, "2019-02-18");
			configuration.ReInitializeGenericData();
			var file = new FileInfo(Path.Combine(directory, "config.xml"));
			ApplicationConfiguration.Write(configuration, file);

			ApplicationConfiguration read = ApplicationConfiguration.Read(file, null, true);

			// Validate returns null when the configuration fits the description, and a message
			// text when it does not, as the last assertion shows.
			Assert.Null(read.Validate(description));
			Assert.True(read.ValidationState.ValidatedAgainstIodd);
			// Exactly one setting, the inversion, survives the file round trip, and its value and
			// offset are kept.
			ConfigurationSetting setting = Assert.Single(read.PdCollectionUsage.ActivePdUsage.ProcessDataInUsage.GetSignalFlow(0).SignalPool.ConfigurationSettingList);
			Assert.Equal("1", setting.ValueText);
			Assert.Equal(2, setting.SubIndexOffset);

			// Changing only the device id from 4711 to 4712 is enough to make validation fail.
			read.SetIdentifier(888, 4712, IoddIdentifier.ProfileRevision.OneDotOne, "2019-02-18");
			Assert.Equal("Application configuration does not fit to given Iodd", read.Validate(description));
		}
	}
}
