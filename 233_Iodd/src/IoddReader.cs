/*
 * Reads IODD XML files into description objects. Each public read opens the file through ReadRoot,
 * which accepts it only when the root element's local name matches the element object passed in.
 * ReadDocumentInfo then copies the version, release date and languages. For a device description,
 * the language files beside the main file are merged, the identity texts are localized, and
 * variables and process data are read as far as IoddReaderOptions allows. SearchLanguageFiles and
 * GetAllFiles find, by file name, the files that make up one description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Iodd.Abstractions;

namespace Iodd
{
	/// <summary>
	/// What IoddReader reads besides the device identity.
	/// </summary>
	public class IoddReaderOptions
	{
		/// <summary>
		/// A schema set here turns on validation in ReadRoot for the main file only.
		/// </summary>
		public XmlSchema IoddSchema { get; set; }
		public IEnumerable<string> LanguageIds { get; set; }
		public string LanguageIdForAbstractionModel { get; set; }
		public bool ReadVariablesAbstractions { get; set; } = true;
		public bool ReadProcessDataAbstractions { get; set; } = true;
		public bool ReadEventAbstractions { get; set; } = true;
		public bool ReadUserInterface { get; set; } = true;
		public bool IgnoreLanguageFiles { get; set; }
		public bool ReleaseIodd { get; set; }
	}

	/// <summary>
	/// Reads IODD files (IODevice root) into an IoLinkDeviceDescription, and the IODD standard
	/// definitions (IODDStandardDefinitions root) into IoddStandards.
	/// </summary>
	public class IoddReader
	{
		/// <summary>
		/// Language files lie beside the main file and are named like "Vendor-Device-20190218-IODD1.1-de.xml".
		/// </summary>
		public const string StandardLanguageFileFileNameRegex = @"-IODD\d\.\d-(?<lang>[a-z]{2})\.xml$";

		/// <summary>
		/// Returns null when the file cannot be read or holds no IODevice.
		/// </summary>
		public IoLinkDeviceDescription Read(string path, IoddReaderOptions options)
		{
			// A null options object means the defaults: no schema, every language, language files
			// read, variables and process data read.
			options = options ?? new IoddReaderOptions();
			var fileInfo = new FileInfo(path);
			var ioDevice = ReadRoot(path, options.IoddSchema, new IoDevice()) as IoDevice;
			if (ioDevice == null)
				return null;

			var languageId = options.LanguageIdForAbstractionModel;
			var description = new IoLinkDeviceDescription(fileInfo) { IoDevice = ioDevice };
			ReadDocumentInfo(description, ioDevice);
			if (!options.IgnoreLanguageFiles)
			{
				// Language files are read without a schema, and files whose root is not an
				// ExternalTextDocument are skipped.
				foreach (var languageFile in SearchLanguageFiles(fileInfo, StandardLanguageFileFileNameRegex, options.LanguageIds))
				{
					if (ReadRoot(languageFile.FullName, null, new ExternalTextDocumentT()) is ExternalTextDocumentT externalTextDocument)
						description.AddFromSeparatedFile(externalTextDocument);
				}
			}

			var identity = ioDevice.ProfileBody?.DeviceIdentity;
			// A description without a DeviceIdentity is discarded, even though its language files
			// have already been read.
			if (identity == null)
				return null;

			description.SetIdentifier(identity.VendorId, identity.DeviceId, GetRevision(ioDevice.CommNetworkProfile?.GetAttributeValue(CommNetworkProfileT.ConstIolinkRevision)), description.DocumentVersion);
			description.Vendor = identity.VendorName;
			description.VendorText = description.GetLocalizedText(identity.VendorText, languageId);
			description.DeviceName = description.GetLocalizedText(identity.DeviceName, languageId);
			// The same DeviceName is resolved a second time without a language id, giving a
			// fallback name.
			description.FallbackDeviceName = description.GetLocalizedText(identity.DeviceName);
			description.DeviceFamily = description.GetLocalizedText(identity.DeviceFamily, languageId);
			// Both translation maps get one entry for each language in AvailableTranslations,
			// which was filled from the main file's text collection.
			description.DeviceNameTranslations = description.AvailableTranslations.ToDictionary(l => l, l => description.GetLocalizedText(identity.DeviceName, l));
			description.DeviceFamilyTranslations = description.AvailableTranslations.ToDictionary(l => l, l => description.GetLocalizedText(identity.DeviceFamily, l));

			var deviceFunction = ioDevice.ProfileBody.DeviceFunction;
			if (deviceFunction?.Features != null)
				description.Features = new Features(deviceFunction.Features);
			// Standard variable references and the direct parameter overlay are read only together
			// with the variable collection.
			if (options.ReadVariablesAbstractions && deviceFunction?.VariableCollection != null)
			{
				IoLinkDescriptionBase.ReadVariables(description, deviceFunction.VariableCollection.VariableItems, languageId);
				IoLinkDeviceDescription.ReadStandardVariableReferences(description, deviceFunction.VariableCollection.StdVariableRefItems, languageId);
				IoLinkDeviceDescription.ReadDirectParameterOverlay(description, deviceFunction.VariableCollection.DirectParameterOverlay, languageId);
			}

			if (options.ReadProcessDataAbstractions && deviceFunction?.ProcessDataCollection != null)
			{
				description.PdCollectionDescription = PdCollectionDescription.Read(description, deviceFunction.ProcessDataCollection, languageId);
				// This runs after PdCollectionDescription has been stored on the description.
				IoLinkDeviceDescription.ReadProcessDataVariables(description, languageId);
			}

			return description;
		}

		/// <summary>
		/// The schema path is not used (the standard definitions are not validated); returns null
		/// when the file holds no IODDStandardDefinitions.
		/// </summary>
		public IoddStandards ReadIoddStandards(string path, string schemaPath, IEnumerable<string> languageIds, string languageIdForAbstractionModel)
		{
			// The standard definitions are read without a schema, and their variables use only the
			// abstraction-model language.
			if (!(ReadRoot(path, null, new IoddStandardDefinitionsT()) is IoddStandardDefinitionsT definitions))
				return null;

			var standards = new IoddStandards { IoddStandardDefinitions = definitions };
			ReadDocumentInfo(standards, definitions);
			IoLinkDescriptionBase.ReadVariables(standards, definitions.VariableCollection?.VariableItems, languageIdForAbstractionModel);
			return standards;
		}

		/// <summary>
		/// Reads the standard unit definitions (IODDStandardUnitDefinitions root) like
		/// ReadIoddStandards; returns null when the file holds no such root.
		/// </summary>
		public IoddStandardUnits ReadStandardUnits(string path, string schemaPath, IEnumerable<string> languageIds, string languageIdForAbstractionModel)
		{
			if (!(ReadRoot(path, null, new IoddStandardUnitDefinitionsT()) is IoddStandardUnitDefinitionsT definitions))
				return null;

			var standardUnits = new IoddStandardUnits { IoddStandardUnitDefinitions = definitions };
			ReadDocumentInfo(standardUnits, definitions);
			standardUnits.ReadUnits(languageIdForAbstractionModel);
			return standardUnits;
		}

		/// <summary>
		/// Files beside the main file whose names match the pattern; with languageIds only those
		/// languages.
		/// </summary>
		public static FileInfo[] SearchLanguageFiles(FileInfo mainFile, string fileNameRegex, IEnumerable<string> languageIds)
		{
			if (mainFile?.Directory == null || !mainFile.Directory.Exists)
				return new FileInfo[0];

			var regex = new System.Text.RegularExpressions.Regex(fileNameRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// The prefix is the main file name without its extension and its trailing -IODDx.y.
			// Example: "Vendor-Device-20190218-IODD1.1.xml" gives "Vendor-Device-20190218". The
			// main file itself then fails the language pattern, because that pattern needs a
			// two-letter language after -IODDx.y.
			var prefix = System.Text.RegularExpressions.Regex.Replace(Path.GetFileNameWithoutExtension(mainFile.Name), @"-IODD\d\.\d$", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// The pattern matches regardless of case, but languageIds are compared exactly. So a
			// file ending in "-DE.xml" yields "DE" and is not selected by "de".
			return mainFile.Directory.GetFiles(prefix + "*.xml")
				.Where(f => regex.Match(f.Name) is var m && m.Success && (languageIds == null || languageIds.Contains(m.Groups["lang"].Value)))
				.ToArray();
		}

		/// <summary>
		/// The files an IODD consists of: the main file, its language files and the images it names.
		/// </summary>
		public static IEnumerable<string> GetAllFiles(IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			// Returns null, not an empty sequence, when there is no main file.
			if (ioLinkDeviceDescription?.FileInfo == null)
				return null;

			var files = new List<string> { ioLinkDeviceDescription.FileInfo.FullName };
			files.AddRange(SearchLanguageFiles(ioLinkDeviceDescription.FileInfo, StandardLanguageFileFileNameRegex, null).Select(f => f.FullName));
			files.AddRange(ioLinkDeviceDescription.SearchRelatedImageFiles());
			return files;
		}

		private static ElementT ReadRoot(string path, XmlSchema schema, ElementT root)
		{
			// Comments and whitespace are skipped. With a schema, validation errors are raised as
			// exceptions by the reader, because no validation handler is attached.
			var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
			if (schema != null)
			{
				settings.Schemas.Add(schema);
				settings.ValidationType = ValidationType.Schema;
			}

			using (var xmlReader = XmlReader.Create(path, settings))
			{
				xmlReader.MoveToContent();
				// Only the local name is compared, so the namespace is not checked. A different
				// root returns null before anything is read.
				if (xmlReader.LocalName != root.ElementName)
					return null;
				root.Read(xmlReader);
			}
			return root;
		}

		private static void ReadDocumentInfo(IoLinkDescriptionBase description, RootElementBase root)
		{
			description.RootElement = root;
			description.DocumentVersion = root.DocumentInfo?.Version;
			description.ReleaseDate = root.DocumentInfo?.ReleaseDate;
			// The primary language and each listed language are registered. A missing text
			// collection adds nothing.
			var primaryLanguage = root.ExternalTextCollection?.PrimaryLanguage?.XmlLang;
			description.PrimaryLanguageId = primaryLanguage;
			if (primaryLanguage != null)
				description.AddAvailableTranslation(primaryLanguage);
			foreach (var language in root.ExternalTextCollection?.LanguageItems ?? Enumerable.Empty<LanguageT>())
				description.AddAvailableTranslation(language.XmlLang);
		}

		/// <summary>
		/// "V1.1" gives 1.1, "V1.0" gives 1.0, anything else Unknown.
		/// </summary>
		private static IoddIdentifier.ProfileRevision GetRevision(string iolinkRevision)
		{
			switch (iolinkRevision)
			{
				case "V1.1": return IoddIdentifier.ProfileRevision.OneDotOne;
				case "V1.0": return IoddIdentifier.ProfileRevision.OneDotZero;
				default: return IoddIdentifier.ProfileRevision.Unknown;
			}
		}
	}
}
