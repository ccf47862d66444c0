namespace Lanrovel.Engineering.Ldp
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using System.Xml;

	using Lanrovel.Engineering.Compression.FileSystem.File;
	using Lanrovel.Engineering.Compression.FileSystem.Folder;
	using Lanrovel.Engineering.Compression.Zip;
	using Lanrovel.Engineering.Ldp.DocumentArchive;
	using Lanrovel.Engineering.Ldp.DocumentArchive.Model;
	using DorsaVo;

	/// <summary>
	/// LDP - The document package.
	/// </summary>
	public class LDP
	{
		#region Public constants

		/// <summary>
		/// Content type of LDP for an Application.
		/// </summary>
		public const string PackageContentTypeLDPApplication = @"LDP/Application";
		/// <summary>
		/// Content type of LDP for a Device.
		/// </summary>
		public const string PackageContentTypeLDPDevice = @"LDP/Device";
		/// <summary>
		/// Content type of LDP for a DeviceModule.
		/// </summary>
		public const string PackageContentTypeLDPDeviceModule = @"LDP/DeviceModule";
		/// <summary>
		/// Content type of LDP for a FBLibrary.
		/// </summary>
		public const string PackageContentTypeLDPFBLibrary = @"LDP/FBLibrary";
		/// <summary>
		/// Content type of LDP for a Motor.
		/// </summary>
		public const string PackageContentTypeLDPMotor = @"LDP/Motor";
		/// <summary>
		/// Content type of LDP for an Encoder.
		/// </summary>
		public const string PackageContentTypeLDPEncoder = @"LDP/Encoder";

		/// <summary>
		/// Content type of a part with PartType "Engineer/lxd".
		/// </summary>
		public const string PartContentTypeEngineerLXD = @"Engineer/lxd";
		/// <summary>
		/// Content type of a part with PartType "String Table".
		/// </summary>
		public const string PartContentTypeEngineerStringTable = @"Engineer/lxd_strings";
		/// <summary>
		/// Content type of a part with PartType "LXD File".
		/// </summary>
		public const string PartContentTypeLDPLXD = @"LDP/LXD";
		/// <summary>
		/// Content type of a part with PartType "Data File".
		/// </summary>
		public const string PartContentTypeLDPDataFile = @"LDP/DataFile";
		/// <summary>
		/// Content type of a part with PartType "String Table" (not used in general).
		/// </summary>
		public static string PartContentTypeLDPStringTable = @"LDP/StringTable";

		/// <summary>
		/// Relation type for the main document.
		/// </summary>
		public const string RelationTypeMainDocument = @"Rel/LDP/LXD";
		/// <summary>
		/// Relation type for a standard string table of a main document.
		/// </summary>
		public const string RelationTypeStringTable = @"Rel/LXD/StringTable";
		/// <summary>
		/// Relation type for a data file of a main document.
		/// </summary>
		public const string RelationTypeDataFile = @"Rel/LXD/DataFile";
		/// <summary>
		/// Relation type for a additional directory of a main document.
		/// </summary>
		public const string RelationTypeDataDirectory = @"Rel/LXD/DataDirectory";

		/// <summary>
		/// Used to recognize string table files with simple text.
		/// </summary>
		public const string SimpleTxtFragment = @"SimpleTxt";

		/// <summary>
		/// Used to recognize string table files with short text.
		/// </summary>
		public const string ShortTxtFragment = @"ShortTxt";

		#endregion

		/// <summary>
		/// Container for LDP file properties.
		/// </summary>
		public struct LDPFileProperties
		{
			/// <summary>
			/// The size of the file.
			/// </summary>
			public long Size;
			/// <summary>
			/// The date and time, in coordinated universal time (UTC), that file was created.
			/// </summary>
			public DateTime Created;
			/// <summary>
			/// The date and time, in coordinated universal time (UTC), that the file was last written to.
			/// </summary>
			public DateTime Modified;

			/// <summary>
			/// Creates a new LDPFileProperties instance
			/// </summary>
			/// <param name="size">The size of the file.</param>
			/// <param name="created">The date and time, in coordinated universal time (UTC), that file was created.</param>
			/// <param name="modified">The date and time, in coordinated universal time (UTC), that the file was last written to.</param>
			public LDPFileProperties(long size, DateTime created, DateTime modified)
			{
				this.Size = size;
				this.Created = created;
				this.Modified = modified;
			}
		}

		/// <summary>
		/// Type of a string table.
		/// </summary>
		public enum StringTableType
		{
			/// <summary>
			/// Standard string table.
			/// </summary>
			Standard = 0,
			/// <summary>
			/// String table with simple text.
			/// </summary>
			SimpleTxt = 1,
			/// <summary>
			/// String table with short text.
			/// </summary>
			ShortTxt = 2,
			/// <summary>
			/// Standard string table; a culture without a table is left out.
			/// </summary>
			WithOptionalCulture = Standard,
			/// <summary>
			/// Standard string table, the localized strings of the given cultures.
			/// </summary>
			LocalizedStrings = Standard,
			/// <summary>
			/// The I900 error text export's (327) names: the short texts that explain an error,
			/// and the standard table of the document.
			/// </summary>
			ErrorExplanation = ShortTxt,
			Document = Standard
		}

		#region Private member variables

		/// <summary>
		/// Used LDP version (1.1.0.0 or 2.0.0.0).
		/// </summary>
		public Version Version { get; set; } = new Version();
		/// <summary>
		/// LDP version in saved state.
		/// As long as LDP is not saved, this version is used for file extension and structure.
		/// This is ensured by Properties.Version and exclusively providing a readonly property.
		/// </summary>
		public Version SavedPackageVersion { get; private set; } = new Version();

		#endregion

		#region Private data members

		/// <summary>
		/// Document archive of LDP.
		/// </summary>
		private IArchive archive;

		/// <summary>
		/// Provides LXD read operations.
		/// </summary>
		private LXDReader lxdReader;

		#endregion

		#region Public functions

		/// <summary>
		/// Closes the LDP.
		/// </summary>
		public void Close()
		{
			this.IsOpen = false;

			if (this.archive != null)
			{
				// write version
				this.archive.Properties.Version = this.Version;

				// close file
				this.archive.Close();
			}
		}

		/// <summary>
		/// Creates a new LDP with CompressionLevel.Normal; otherwise it works like <see cref="Open"/>.
		/// </summary>
		/// <param name="path">The complete path of the new LDP file.</param>
		/// <param name="contentType">The content type of the LDP, use LDP.PackageContentType*.</param>
		/// <exception cref="System.IO.IOException">An error occurred while writing the archive.
		/// </exception>
		public void Create(string path, string contentType)
		{
			this.Create(path, contentType, DocumentArchive.CompressionLevel.Normal);
		}

		/// <summary>
		/// Creates a new LDP; otherwise it works like <see cref="Open"/>.
		/// </summary>
		/// <param name="path">The complete path of the new LDP file.</param>
		/// <param name="contentType">The content type of the LDP, use LDP.PackageContentType*.</param>
		/// <param name="compressionLevel">CompressionLevel for new Zip file.</param>
		/// <exception cref="System.IO.IOException">An error occurred while writing the archive.
		/// </exception>
		public void Create(string path, string contentType, DocumentArchive.CompressionLevel compressionLevel)
		{
			this.PackageFilePath = path;

			// create archive
			this.archive = LanrovelDocumentArchive.CreateArchive(new FileInfo(this.PackageFilePath), compressionLevel);

			this.archive.Properties.ContentType = contentType;
			this.SavedPackageVersion = new Version(0, 0, 0, 0);
			this.Version = new Version(0, 0, 0, 1);
			this.archive.Properties.Version = this.SavedPackageVersion;
			this.archive.Properties.Created = DateTime.UtcNow;

			if (Environment.UserDomainName.ToUpperInvariant().Contains("LANROVEL"))
			{
				this.archive.Properties.CreatedBy = Environment.MachineName + " (Lanrovel)";
			}
			else
			{
				this.archive.Properties.CreatedBy = Environment.UserName;
			}

			this.archive.Properties.Modified = this.archive.Properties.Created;
			this.archive.Properties.ModifiedBy = this.archive.Properties.CreatedBy;

			this.lxdReader = new LXDReader();

			this.IsOpen = true;
		}

		/// <summary>
		/// Creates a new LDP; otherwise it works like <see cref="Open"/>.
		/// </summary>
		/// <param name="path">The complete path of the new LDP file.</param>
		/// <param name="contentType">The content type of the LDP, use LDP.PackageContentType*.</param>
		/// <param name="createdBy">The name of the creator.</param>
		/// <exception cref="System.IO.IOException">An error occurred while writing the archive.
		/// </exception>
		public void Create(string path, string contentType, string createdBy)
		{
			this.Create(path, contentType);

			if (!string.IsNullOrEmpty(createdBy))
			{
				this.archive.Properties.CreatedBy = createdBy;
			}
		}

		/// <summary>
		/// Opens the LDP; use Create for a new LDP.
		/// </summary>
		/// <param name="path">The complete path of the LDP file.</param>
		/// <param name="fileAccess">Access level of LDP file.</param>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "con:", "com1:", "lpt1:", etc. in an NTFS environment.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "con:", "com1:", "lpt1:", etc. in a non-NTFS environment.  
		/// </exception>
		/// <exception cref="System.FormatException">
		/// Version is wrong in Properties.xml.
		/// </exception>
		/// <exception cref="System.IO.FileLoadException">Containing LXDs does not have same LdpVersion or 
		/// LXD elements have attributes with higher references - see <see cref="Lanrovel.Engineering.Lxd.MissingReferencesException" />.
		/// </exception>
		/// <exception cref="System.IO.FileNotFoundException">The file cannot be found.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The buffer length is less than 0 for LXD string tables;
		/// the buffer length is less than 1 for LXD files. 
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">Lxd.Common.LXD(StringReader)
		/// has been closed for LXD string tables. 
		/// </exception>
		public void Open(string path, FileAccess fileAccess)
		{
			this.PackageFilePath = path;

			// open the archive
			var lanrovelDocumentArchive = new LanrovelDocumentArchive();
			this.archive = lanrovelDocumentArchive.OpenArchive(new FileInfo(this.PackageFilePath), fileAccess);

			// get version, this is used for LDP file extension
			if (this.archive.Properties.Version != null)
			{
				this.SavedPackageVersion = this.archive.Properties.Version;
				this.Version = this.SavedPackageVersion;
			}
			else
			{
				// this will be the first saved version
				this.SavedPackageVersion = new Version(0, 0, 0, 0);
				this.Version = new Version(0, 0, 0, 1);
			}

			// prepare LXD reader
			this.lxdReader = new LXDReader();

			this.IsOpen = true;
		}

		/// <summary>
		/// Adds all files to the LDP, which are listed in LXDFileStructure.
		/// </summary>
		/// <param name="lxdFileStructure">All internal path and cultures of main document and string tables.</param>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		public void Add(LXDFileStructure lxdFileStructure)
		{
			string mainDocumentName = Path.GetFileName(lxdFileStructure.MainDocumentPath);

			// --- main document ---
			this.AddMainDocumentFile(lxdFileStructure.MainDocumentPath);

			// --- standard string tables ---
			foreach (KeyValuePair<CultureInfo, string> s in lxdFileStructure.StringTablePathList)
			{
				this.AddStringTableFile(s.Value, s.Key, StringTableType.Standard, mainDocumentName);
			}

			// --- simpleTxt string tables ---
			foreach (KeyValuePair<CultureInfo, string> s in lxdFileStructure.SimpleTxtStringTablePathList)
			{
				this.AddStringTableFile(s.Value, s.Key, StringTableType.SimpleTxt, mainDocumentName);
			}

			// --- shortTxt string tables ---
			foreach (KeyValuePair<CultureInfo, string> s in lxdFileStructure.ShortTxtStringTablePathList)
			{
				this.AddStringTableFile(s.Value, s.Key, StringTableType.ShortTxt, mainDocumentName);
			}

			// --- Data Files ---
			foreach (string filePath in lxdFileStructure.DataFilePathList)
			{
				this.AddDataFile(filePath, mainDocumentName);
			}

			// update modification data
			this.UpdateModificationData();
		}

		/// <summary>
		/// Gets all main documents with preview only.
		/// Does not call archive.GetPart() - which opens all LXDs - 
		/// but this.archive.Parts  - which only opens the xml-tags of archive/Parts/part in Archive.xml (smarter).
		/// </summary>
		/// <returns>A list of all main documents with preview only.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The buffer length is less than 0 for LXD string tables;
		/// the buffer length is less than 1 for LXD files. 
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">Lxd.Common.LXD(StringReader)
		/// has been closed for LXD string tables. 
		/// </exception>
		public IList<LXD> GetPreviewList()
		{
			return this.GetPreviewListPrivate(null);
		}

		/// <summary>
		/// Gets all main documents with preview only.
		/// Does not call archive.GetPart() - which opens all LXDs - 
		/// but this.archive.Parts  - which only opens the xml-tags of archive/Parts/part in Archive.xml (smarter).
		/// </summary>
		/// <param name="cultures">Cultures for LXD localization.</param>
		/// <returns>A list of all main documents with preview only.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The buffer length is less than 0 for LXD string tables;
		/// the buffer length is less than 1 for LXD files. 
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">Lxd.Common.LXD(StringReader)
		/// has been closed for LXD string tables. 
		/// </exception>
		public IList<LXD> GetPreviewList(ICollection<CultureInfo> cultures)
		{
			return this.GetPreviewListPrivate(cultures);
		}

		/// <summary>
		/// Gets an LXD instance of the main document (without string tables).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>An LXD instance of the main document (maybe null).</returns>
		public LXD GetLXD(string mainDocumentName)
		{
			return this.GetLXDPrivate(this.archive.GetPart(mainDocumentName), false, null, StringTableType.Standard);
		}

		/// <summary>
		/// Gets an LXD instance of the main document (without string tables).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="cultures">Cultures for LXD localization.</param>
		/// <returns>An LXD instance of the main document (maybe null).</returns>
		public LXD GetLXD(string mainDocumentName, ICollection<CultureInfo> cultures)
		{
			return this.GetLXDPrivate(this.archive.GetPart(mainDocumentName), false, cultures, StringTableType.Standard);
		}

		/// <summary>
		/// Gets an LXD instance of the main document (without string tables).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="cultures">Cultures for LXD localization.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <returns>An LXD instance of the main document (maybe null).</returns>
		public LXD GetLXD(string mainDocumentName, ICollection<CultureInfo> cultures, StringTableType stringTableType)
		{
			return this.GetLXDPrivate(this.archive.GetPart(mainDocumentName), false, cultures, stringTableType);
		}

		/// <summary>
		/// Set the new version of the package, usually used for release.
		/// </summary>
		/// <param name="packageVersion">The new version which overwrites the old one.</param>
		public void SetPackageVersion(Version packageVersion)
		{
			// update modified datetime and user
			this.UpdateModificationData();

			this.Version = packageVersion;
		}

		/// <summary>
		/// Exports the LXD of given main document with all string tables to the given path.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="targetDirectory">The target directory for export.</param>
		/// <returns>All internal path and cultures of main document and string tables.</returns>
		/// <exception cref="System.ArgumentNullException">Paths, Cultures or HexNumbers are NULL.
		/// </exception>
		/// <exception cref="ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "con:", "com1:", "lpt1:", etc. in an NTFS environment.
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">The specified path is invalid, such as being on an 
		/// unmapped drive.
		/// </exception>
		/// <exception cref="IOException">The specified pathname is invalid.
		/// </exception>
		public LXDFileStructure ExportLXDFileStructure(string mainDocumentName, string targetDirectory)
		{
			// step 1: export LXD main document

			this.ExportMainDocument(mainDocumentName, targetDirectory);

			// create LXDFileStructure referring to the files exported in step 1 + 2
			var result = new LXDFileStructure(Path.Combine(targetDirectory, mainDocumentName));

			// step 2: all string tables (supported cultures)
			// Note: we always used separate subdirectories for each language in past

			// this export creates a separate subfolder for each language version
			IDictionary<string, CultureInfo> allStringTables = this.ExportStringTables(mainDocumentName, null, targetDirectory, true);

			// sort out the string tables and categorize them in the result object
			foreach (KeyValuePair<string, CultureInfo> value in allStringTables)
			{
				string fileName = Path.GetFileName(value.Key);
				if (string.IsNullOrEmpty(fileName))
				{
					continue;
				}
				else if (fileName.Contains(SimpleTxtFragment))
				{
					result.SimpleTxtStringTablePathList.Add(value.Value, value.Key);
				}
				else if (fileName.Contains(ShortTxtFragment))
				{
					result.ShortTxtStringTablePathList.Add(value.Value, value.Key);
				}
				else
				{
					// everything else is treated as standard string table
					result.StringTablePathList.Add(value.Value, value.Key);
				}
			}

			// step 3: all data files (additional files)

			// create data file folder
			string dataFolderPath = Path.Combine(targetDirectory, Path.GetFileNameWithoutExtension(mainDocumentName));

			IList<string> allDataFiles = this.ExportDataFiles(mainDocumentName, null, dataFolderPath);

			// add the files into the result
			foreach (string dataFile in allDataFiles)
			{
				result.DataFilePathList.Add(dataFile);
			}

			return result;
		}

		/// <summary>
		/// Adds a property in LDP that will be stored as <key>propertyName</key> <value>propertyValue</value>.
		/// If the propertyName already exists the value gets overwritten.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The property value.</param>
		public void AddProperty(string propertyName, string propertyValue)
		{
			if (string.IsNullOrEmpty(propertyName))
			{
				// nothing to do
				return;
			}

			if (this.archive.Properties.PropertyBag.ContainsKey(propertyName))
			{
				this.archive.Properties.PropertyBag[propertyName] = propertyValue;
			}
			else
			{
				this.archive.Properties.PropertyBag.Add(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// Reads a property with the given name from LDP and returns the property value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>Null or the property value.</returns>
		public string GetProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName) && this.archive.Properties.PropertyBag.ContainsKey(propertyName))
			{
				return this.archive.Properties.PropertyBag[propertyName];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Signs all files in the LDP.
		/// </summary>
		/// <param name="rsaParameters">Contains an exported key for signing.</param>
		public void SignContent(RSAParameters rsaParameters)
		{
			// import RSA parameters
			var rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(rsaParameters);

			// clear all existing Signatures
			this.Signatures.Clear();

			// get all main documents
			IList<string> documentNames = this.GetMainDocumentNames();

			var sortedMainDocumentMapping = new SortedDictionary<string, string>();
			foreach (string name in documentNames)
			{
				sortedMainDocumentMapping.Add(name, name);
			}

			foreach (string mainDocumentName in sortedMainDocumentMapping.Values)
			{
				// sign all files of all main documents
				IArchivePart archivePart = this.archive.GetPart(mainDocumentName);

				// sign LXD file
				this.SignArchiveFile(archivePart.DescriptionFile, rsa);

				// sign string tables of all main documents
				foreach (IStringTable stringTable in archivePart.StringTables)
				{
					this.SignArchiveFile(stringTable, rsa);
				}

				// sign all additional files of all main documents
				foreach (IArchiveFile additionalFile in archivePart.AdditionalFiles)
				{
					this.SignArchiveFile(additionalFile, rsa);
				}
			}
		}

		/// <summary>
		/// Signs all files in the LDP.
		/// </summary>
		/// <param name="rsaParameters">Contains an exported key for signing.</param>
		/// <param name="signatureKeyId">Defines a specific key to be used for validation (probably not recorded for one file format version, therefore optional
		/// and not part of LDP instance which is a repository of all LDP versions).</param>
		public void SignContent(RSAParameters rsaParameters, string signatureKeyId)
		{
			// now we can use the same base implementation as for regular content signing
			this.SignContent(rsaParameters);

			// set content information what actually has been signed
			this.SignatureKeyId = signatureKeyId;
		}

		/// <summary>
		/// Verifies the all signatures of given main document.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="rsaParameters">Contains an exported key for verification.</param>
		/// <returns>Invalid when any file is invalid; 
		/// Unknown when no file is invalid and any file misses the Signature; 
		/// otherwise Valid.</returns>
		public SignatureVerificationResult VerifySignaturesOfLxdFileStructure(string mainDocumentName, RSAParameters rsaParameters)
		{
			// import RSA parameters
			var rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(rsaParameters);

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			if (archivePart == null)
			{
				return SignatureVerificationResult.Unknown;
			}

			// get LXD document
			SignatureVerificationResult valid = this.VerifySingleFile(archivePart.DescriptionFile, rsa);

			if (SignatureVerificationResult.Invalid != valid)
			{
				// get all string tables
				foreach (IStringTable stringTable in archivePart.StringTables)
				{
					// verify string table
					SignatureVerificationResult result = this.VerifySingleFile(stringTable, rsa);

					if (SignatureVerificationResult.Invalid == result)
					{
						return SignatureVerificationResult.Invalid;
					}
					else if (SignatureVerificationResult.Unknown == result)
					{
						valid = SignatureVerificationResult.Unknown;
					}
				}

				// get all additional files
				foreach (IArchiveFile additionalFile in archivePart.AdditionalFiles)
				{
					// verify additional file
					SignatureVerificationResult result = this.VerifySingleFile(additionalFile, rsa);

					if (SignatureVerificationResult.Invalid == result)
					{
						return SignatureVerificationResult.Invalid;
					}
					else if (SignatureVerificationResult.Unknown == result)
					{
						valid = SignatureVerificationResult.Unknown;
					}
				}
			}

			return valid;
		}

		/// <summary>
		/// Verifies the signature of given main document.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="rsaParameters">Contains an exported key for verification.</param>
		/// <returns>Unknown when file misses the Signature; 
		/// otherwise the result of verification.</returns>
		public SignatureVerificationResult VerifySignatureOfMainDocument(string mainDocumentName, RSAParameters rsaParameters)
		{
			// import RSA parameters
			var rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(rsaParameters);

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			if (archivePart == null)
			{
				return LDP.SignatureVerificationResult.Unknown;
			}

			// get LXD document
			return this.VerifySingleFile(archivePart.DescriptionFile, rsa);
		}

		/// <summary>
		/// Verifies the signature of given string table.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="culture">Culture of string table.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <param name="rsaParameters">Contains an exported key for verification.</param>
		/// <returns>Unknown when string table does not exist or file misses the Signature; 
		/// otherwise the result of verification.</returns>
		public SignatureVerificationResult VerifySignatureOfStringTable(string mainDocumentName, CultureInfo culture, StringTableType stringTableType, RSAParameters rsaParameters)
		{
			// import RSA parameters
			var rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(rsaParameters);

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			IStringTable stringTable = archivePart?.GetStringTable(culture, this.GetLdaStringTableType(stringTableType));

			if (stringTable == null)
			{
				return SignatureVerificationResult.Unknown;
			}

			// get string table
			return this.VerifySingleFile(stringTable, rsa);
		}

		/// <summary>
		/// Verifies the signature of given additional file.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="dataFileName">Name of data file.</param>
		/// <param name="rsaParameters">Contains an exported key for verification.</param>
		/// <returns>Unknown when data file does not exist or file misses the Signature; 
		/// otherwise the result of verification.</returns>
		public SignatureVerificationResult VerifySignatureOfDataFile(string mainDocumentName, string dataFileName, RSAParameters rsaParameters)
		{
			// import RSA parameters
			var rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(rsaParameters);

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			IArchiveFile archiveFile = archivePart?.GetAdditionalFile(dataFileName);

			if (archiveFile == null)
			{
				return SignatureVerificationResult.Unknown;
			}

			// verify additional file
			return this.VerifySingleFile(archiveFile, rsa);
		}

		/// <summary>
		/// The result of any verification of signatures.
		/// </summary>
		public enum SignatureVerificationResult
		{
			/// <summary>
			/// Verification succeeded, i.e. indicates that a signature is valid.
			/// </summary>
			Valid = 0,
			/// <summary>
			/// Verification failed, i.e. indicates that a signature is invalid.
			/// </summary>
			Invalid = 1,
			/// <summary>
			/// Verification unknown, i.e. indicates that a signature/validation has not taken place yet.
			/// </summary>
			Unknown = 2
		}

		#endregion

		#region Compatibility to older versions - internal

		/// <summary>
		/// This version of LDP requires the new LDA archive format and could no more open some older files. The public members
		/// lost their place in the history of version 1.x (without distinction), however this method is declared public when
		/// this version is posted to the folder for version 1.1 files. There it can be used to reset to LDP meta data that are
		/// stored in the archive file.
		/// </summary>
		/// <param name="creator">Provided with name of creator (owner of resources in packed).</param>
		/// <param name="created">Creation date and time (in UTC).</param>
		/// <param name="lastModifiedBy">If modified: Name of modifier.</param>
		/// <param name="modified">Modification date and time (in UTC).</param>
		/// <param name="ldpVersion">Package version information at least for the main package document.</param>
		internal void ResetMetaData(string creator, DateTime created, string lastModifiedBy, DateTime modified, Version ldpVersion)
		{
			this.Creator = creator;
			this.archive.Properties.Created = created;
			this.LastModifiedBy = lastModifiedBy;
			this.archive.Properties.Modified = modified;
			this.Version = ldpVersion;
		}

		#endregion
		
		#region Handling of main documents

		/// <summary>
		/// Adds a LXD as main document into the LDP.
		/// </summary>
		/// <param name="externalPath">The external full path of the LXD.</param>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		public void AddMainDocumentFile(string externalPath)
		{
			// check if the main document file already exists, 
			// in this case the main document gets overwritten
			if (this.archive.PartExists(Path.GetFileName(externalPath)))
			{
				this.RemoveMainDocument(Path.GetFileName(externalPath));
			}

			this.archive.AddPart(Path.GetFileName(externalPath), new FileInfo(externalPath));

			// update modification data
			this.UpdateModificationData();
		}

		/// <summary>
		/// Gets an LXD instance of the main document (without string tables).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>An LXD instance of the main document (maybe null).</returns>
		public LXD GetMainDocument(string mainDocumentName)
		{
			return this.GetLXDPrivate(this.archive.GetPart(mainDocumentName), false, null, StringTableType.Standard);
		}

		/// <summary>
		/// Gets an LXD instance of the main document (without string tables).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="previewOnly">Determines whether all EngineerExtensionTags are read (false) or not (true).</param>
		/// <returns>An LXD instance of the main document (maybe null).</returns>
		public LXD GetMainDocument(string mainDocumentName, bool previewOnly)
		{
			return this.GetLXDPrivate(this.archive.GetPart(mainDocumentName), previewOnly, null, StringTableType.Standard);
		}

		/// <summary>
		/// Gets all main document names from LDP without extensions.
		/// </summary>
		/// <returns>A list of main document names.</returns>
		public IList<string> GetMainDocumentNames()
		{
			var result = new List<string>();
			if (this.archive.Parts != null && 0 < this.archive.Parts.Count)
			{
				foreach (IArchivePart part in this.archive.Parts)
				{
					result.Add(part.DocumentName);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the properties (size, date and time) of all main document from LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>All main documents with preview only.</returns>
		public LDPFileProperties GetMainDocumentFileProperties(string mainDocumentName)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				// file does not exist, return default properties
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			IArchivePart part = this.archive.GetPart(mainDocumentName);
			return new LDPFileProperties(part.DescriptionFile.Size, part.DescriptionFile.CreationDateTime, part.DescriptionFile.LastWriteDateTime);
		}

		/// <summary>
		/// Exports the LXD of given main document to the given path.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="targetDirectory">The target directory for export.</param>
		public void ExportMainDocument(string mainDocumentName, string targetDirectory)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			if (!Directory.Exists(targetDirectory))
			{
				Directory.CreateDirectory(targetDirectory);
			}

			IArchivePart part = this.archive.GetPart(mainDocumentName);
			part.DescriptionFile.Export(new DirectoryInfo(targetDirectory));
		}

		/// <summary>
		/// Removes given LXD (main document) in LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		public void RemoveMainDocument(string mainDocumentName)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			IArchivePart part = this.archive.GetPart(mainDocumentName);

			// remove LXD-File from signature
			if (this.Signatures != null && this.Signatures.ContainsKey(part.DescriptionFile.FullName))
			{
				this.Signatures.Remove(part.DescriptionFile.FullName);
			}

			// remove string tables from signature
			foreach (IStringTable s in part.StringTables)
			{
				if (this.Signatures != null && this.Signatures.ContainsKey(s.FullName))
				{
					this.Signatures.Remove(s.FullName);
				}
			}

			// remove additional files from signature
			foreach (IArchiveFile d in part.AdditionalFiles)
			{
				if (this.Signatures != null && this.Signatures.ContainsKey(d.FullName))
				{
					this.Signatures.Remove(d.FullName);
				}
			}

			this.archive.RemovePart(mainDocumentName);

			// update modification data
			this.UpdateModificationData();
		}

		#endregion

		#region Handling of string tables

		/// <summary>
		/// Adds a LXD string table of given main document and specific culture as file into the LDP.
		/// </summary>
		/// <param name="externalPath">The external full path of string table file.</param>
		/// <param name="cultureInfo">Culture of the given string table.</param>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		public void AddStringTableFile(string externalPath, CultureInfo cultureInfo, string mainDocumentName)
		{
			this.AddStringTableFile(externalPath, cultureInfo, StringTableType.Standard, mainDocumentName);
		}

		/// <summary>
		/// Adds a LXD string table of given main document and specific culture as file into the LDP.
		/// </summary>
		/// <param name="externalPath">The external full path of string table file.</param>
		/// <param name="cultureInfo">Culture of the given string table.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		public void AddStringTableFile(string externalPath, CultureInfo cultureInfo, StringTableType stringTableType, string mainDocumentName)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			IArchivePart part = this.archive.GetPart(mainDocumentName);
			DocumentArchive.Model.StringTableType ldaStringTableType = this.GetLdaStringTableType(stringTableType);

			// check if the string table file already exists, 
			// in this case the string table gets overwritten
			if (part.StringTableExists(cultureInfo, ldaStringTableType))
			{
				IStringTable stringTable = part.GetStringTable(cultureInfo, ldaStringTableType);
				if (this.Signatures != null)
				{
					if (0 < this.Signatures.Count)
					{
						this.Signatures.Remove(stringTable.FullName);
					}
				}

				part.RemoveStringTable(cultureInfo, ldaStringTableType);
			}

			part.AddStringTable(cultureInfo, ldaStringTableType, new FileInfo(externalPath));

			// update modification data
			this.UpdateModificationData();
		}

		/// <summary>
		/// Returns an LXD instance for given string table name (complete description plus all string tables for current culture).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="tableFileNameValue">String table file name.</param>
		/// <returns>A new LXD instance with string tables.</returns>
		public LXD GetStringTable(string mainDocumentName, string tableFileNameValue)
		{
			return this.GetStringTable(mainDocumentName, tableFileNameValue, false);
		}

		/// <summary>
		/// Returns an LXD instance for given string table name.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="tableFileNameValue">String table file name.</param>
		/// <param name="previewOnly">Determines whether all EngineerExtensionTags are read (false) or not (true).</param>
		/// <returns>A new LXD instance with string tables.</returns>
		public LXD GetStringTable(string mainDocumentName, string tableFileNameValue, bool previewOnly)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return null;
			}

			// Search for the StringTable.
			IStringTable stringTable = null;
			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable at in archivePart.StringTables)
			{
				if (at.Name == tableFileNameValue)
				{
					stringTable = at;
					break;
				}
			}
			if (stringTable == null)
			{
				// file does not exist
				return null;
			}

			Stream stream = stringTable.OpenRead();
			XmlReader reader = XmlReader.Create(stream);
			LXD result = previewOnly ? this.lxdReader.ReadPreview(reader) : this.lxdReader.Read(reader);
			reader.Close();
			stream.Close();
			if (!result.IsStringTable)
			{
				// file does not contain string table
				// a wrongly filled string table can be corrected by add-file action
				return null;
			}
			result.FileName = stringTable.Name;

			return result;
		}

		/// <summary>
		/// Gets all string table file names (standard).
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>A list of string table names.</returns>
		public IList<string> GetStringTableNames(string mainDocumentName)
		{
			return this.GetStringTableNames(mainDocumentName, StringTableType.Standard);
		}

		/// <summary>
		/// Gets all string table file names.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <returns>A list of string table names.</returns>
		public IList<string> GetStringTableNames(string mainDocumentName, StringTableType stringTableType)
		{
			var result = new List<string>();

			if (!this.archive.PartExists(mainDocumentName))
			{
				return result;
			}

			DocumentArchive.Model.StringTableType ldaStringTableType = this.GetLdaStringTableType(stringTableType);

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				if (stringTable.StringTableType == ldaStringTableType)
				{
					result.Add(stringTable.Name);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the name of the first string table file for the given culture.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="culture">Culture of required string table.</param>
		/// <returns>The string table name or null if not found.</returns>
		public string GetStringTableName(string mainDocumentName, CultureInfo culture)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return null;
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				if (stringTable.Culture.Equals(culture))
				{
					return stringTable.Name;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the name of the string table file for the given culture.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="culture">Culture of required string table.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <returns>The string table name or null if not found.</returns>
		public string GetStringTableName(string mainDocumentName, CultureInfo culture, StringTableType stringTableType)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return null;
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				if (!stringTable.Culture.Equals(culture))
				{
					continue;
				}

				if (!stringTable.StringTableType.Equals(this.GetLdaStringTableType(stringTableType)))
				{
					continue;
				}

				return stringTable.Name;
			}

			return null;
		}

		/// <summary>
		/// Gets the cultures of all (documented) string tables inside the LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>A list of cultures of all string tables.</returns>
		public IList<CultureInfo> GetCulturesOfStringTables(string mainDocumentName)
		{
			var result = new List<CultureInfo>();
			if (!this.archive.PartExists(mainDocumentName))
			{
				return result;
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				bool exists = false;
				foreach (CultureInfo ci in result)
				{
					if (ci.Equals(stringTable.Culture))
					{
						exists = true;
						break;
					}
				}

				if (!exists)
				{
					result.Add(stringTable.Culture);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the properties (size, date and time) of given string table from LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="tableFileNameValue">String table file name.</param>
		/// <returns>Requested LDP file properties.</returns>
		public LDPFileProperties GetStringTableFileProperties(string mainDocumentName, string tableFileNameValue)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				// file does not exist, return default properties
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);

			IStringTable stringTable = null;
			foreach (IStringTable at in archivePart.StringTables)
			{
				if (at.Name == tableFileNameValue)
				{
					stringTable = at;
					break;
				}
			}

			if (stringTable == null)
			{
				// file does not exist, return default properties
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			return new LDPFileProperties(stringTable.Size, stringTable.CreationDateTime, stringTable.LastWriteDateTime);
		}

		/// <summary>
		/// Exports the LXD string tables in given list of given main document to the given path.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="stringTableFileNames">List of file names of string tables.</param>
		/// <param name="targetDirectory">The target directory for export.</param>
		/// <param name="separateSubDirectories">Determines whether separate subdirectories for different cultures are used.</param>
		/// <returns>Dictionary with a mapping of path and culture of each export.</returns>
		public IDictionary<string, CultureInfo> ExportStringTables(string mainDocumentName, IList<string> stringTableFileNames, string targetDirectory, bool separateSubDirectories)
		{
			var exportResults = new Dictionary<string, CultureInfo>();
			if (!this.archive.PartExists(mainDocumentName))
			{
				return exportResults;
			}

			if (!Directory.Exists(targetDirectory))
			{
				Directory.CreateDirectory(targetDirectory);
			}

			string currentDirectory = targetDirectory;

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				if (stringTableFileNames == null || stringTableFileNames.Contains(stringTable.Name))
				{
					if (separateSubDirectories)
					{
						// create culture specific subfolder
						currentDirectory = Path.Combine(targetDirectory, stringTable.Culture.Name);
						if (!Directory.Exists(currentDirectory))
						{
							Directory.CreateDirectory(currentDirectory);
						}
					}

					stringTable.Export(new DirectoryInfo(currentDirectory));
					exportResults.Add(Path.Combine(currentDirectory, stringTable.Name), stringTable.Culture);
				}
			}

			return exportResults;
		}

		/// <summary>
		/// Removes the LXD string tables with given file names in given main document.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="stringTableFileNames">List of file names of string tables, which should be deleted.</param>
		public void RemoveStringTables(string mainDocumentName, IList<string> stringTableFileNames)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			var removeList = new List<IStringTable>();
			foreach (IStringTable stringTable in archivePart.StringTables)
			{
				if (stringTableFileNames == null || stringTableFileNames.Contains(stringTable.Name))
				{
					removeList.Add(stringTable);
				}
			}

			foreach (IStringTable stringTable in removeList)
			{
				// remove from signature
				if (this.Signatures != null)
				{
					if (this.Signatures.ContainsKey(stringTable.FullName))
					{
						this.Signatures.Remove(stringTable.FullName);
					}
				}

				archivePart.RemoveStringTable(stringTable.Culture, stringTable.StringTableType);
			}

			// update modification data
			this.UpdateModificationData();
		}

		#endregion

		#region Handling of data files

		/// <summary>
		/// Adds a (extra) data file to given main document into the LDP.
		/// </summary>
		/// <param name="externalDataFilePath">The external full path of the data file.</param>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <exception cref="System.ArgumentNullException">The path parameter is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">The path contains an empty string 
		/// (""), the path contains only white space, or the path contains one or more 
		/// invalid characters. -or-path refers to a non-file device, such as 
		/// "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.NotSupportedException">path refers to a non-file device, 
		/// such as "CON:", "COM1:", "LPT1:", etc..
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		public void AddDataFile(string externalDataFilePath, string mainDocumentName)
		{
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			IArchivePart part = this.archive.GetPart(mainDocumentName);

			// check if the data file already exists, 
			// in this case the data file overwritet with the new file
			if (part.AdditionalFileExists(Path.GetFileName(externalDataFilePath)))
			{
				IArchiveFile archiveFile = part.GetAdditionalFile(Path.GetFileName(externalDataFilePath));
				if (this.Signatures != null)
				{
					if (0 < this.Signatures.Count)
					{
						this.Signatures.Remove(archiveFile.FullName);
					}
				}

				part.RemoveAdditionalFile(Path.GetFileName(externalDataFilePath));
			}

			part.AddAdditionalFile(new FileInfo(externalDataFilePath));

			// update modification data
			this.UpdateModificationData();
		}

		/// <summary>
		/// Exports the data files in given list of given main document to the given path.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="dataFileNames">List of data files</param>
		/// <param name="targetDirectory">The target directory for export.</param>
		/// <returns>List of full paths of all exported files.</returns>
		public IList<string> ExportDataFiles(string mainDocumentName, IList<string> dataFileNames, string targetDirectory)
		{
			var result = new List<string>();

			// get main document
			if (!this.archive.PartExists(mainDocumentName))
			{
				return result;
			}

			// create target directory, if required
			if (!Directory.Exists(targetDirectory))
			{
				Directory.CreateDirectory(targetDirectory);
			}

			// export
			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IArchiveFile additionalFile in archivePart.AdditionalFiles)
			{
				if (dataFileNames == null || dataFileNames.Contains(additionalFile.Name))
				{
					additionalFile.Export(new DirectoryInfo(targetDirectory));
					result.Add(Path.Combine(targetDirectory, additionalFile.Name));
				}
			}

			return result;
		}

		/// <summary>
		/// Gets all data file names of given main document in LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <returns>A list of data file names.</returns>
		public IList<string> GetDataFileNames(string mainDocumentName)
		{
			var result = new List<string>();

			// get main document
			if (!this.archive.PartExists(mainDocumentName))
			{
				return result;
			}

			// add all data file names
			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);
			foreach (IArchiveFile additionalFile in archivePart.AdditionalFiles)
			{
				result.Add(additionalFile.Name);
			}

			return result;
		}

		/// <summary>
		/// Gets the properties (size, date and time) of given data file of given main document from LDP.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="dataFileName">Data file name.</param>
		/// <returns>Requested LDP file properties.</returns>
		public LDPFileProperties GetDataFileProperties(string mainDocumentName, string dataFileName)
		{
			// get main document
			if (!this.archive.PartExists(mainDocumentName))
			{
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			// get data file
			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);

			if (!archivePart.AdditionalFileExists(dataFileName))
			{
				// file does not exist, return default properties
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			IArchiveFile dataFile = archivePart.GetAdditionalFile(dataFileName);
			if (dataFile == null)
			{
				// file does not exist, return default properties
				return new LDPFileProperties(0, DateTime.UtcNow, DateTime.UtcNow);
			}

			return new LDPFileProperties(dataFile.Size, dataFile.CreationDateTime, dataFile.LastWriteDateTime);
		}

		/// <summary>
		/// Removes the given data files in given main document.
		/// </summary>
		/// <param name="mainDocumentName">The main document name without extension.</param>
		/// <param name="dataFileNames">List of file names of data files, which should be deleted.</param>
		public void RemoveDataFiles(string mainDocumentName, IList<string> dataFileNames)
		{
			// get main document
			if (!this.archive.PartExists(mainDocumentName))
			{
				return;
			}

			IArchivePart archivePart = this.archive.GetPart(mainDocumentName);

			// build list of data files to delete
			var removeList = new List<IArchiveFile>();
			foreach (IArchiveFile additionalFile in archivePart.AdditionalFiles)
			{
				if (dataFileNames == null || dataFileNames.Contains(additionalFile.Name))
				{
					removeList.Add(additionalFile);
				}
			}

			// delete given data files
			foreach (IArchiveFile dataFile in removeList)
			{
				// remove from signature
				if (this.Signatures != null)
				{
					if (this.Signatures.ContainsKey(dataFile.FullName))
					{
						this.Signatures.Remove(dataFile.FullName);
					}
				}

				archivePart.RemoveAdditionalFile(dataFile.Name);
			}

			// update modification data
			this.UpdateModificationData();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the content type of LDP.
		/// </summary>
		public string ContentType
		{
			get
			{
				return this.archive.Properties.ContentType;
			}

			set
			{
				this.archive.Properties.ContentType = value;
			}
		}

		#region Created

		/// <summary>
		/// Gets the creation date and time of the LDP.
		/// </summary>
		public DateTime? Created
		{
			get
			{
				return this.archive.Properties.Created;
			}
		}

		/// <summary>
		/// Gets or sets name of creator of LDP.
		/// </summary>
		public string Creator
		{
			get
			{
				return this.archive.Properties.CreatedBy;
			}

			set
			{
				this.archive.Properties.CreatedBy = value;
			}
		}

		#endregion

		#region Modified

		/// <summary>
		/// Gets the last modification date and time of the LDP.
		/// </summary>
		public DateTime? Modified
		{
			get
			{
				return this.archive.Properties.Modified;
			}
		}

		/// <summary>
		/// Gets or sets name of last modified person of LDP.
		/// </summary>
		public string LastModifiedBy
		{
			get
			{
				return this.archive.Properties.ModifiedBy;
			}

			set
			{
				this.archive.Properties.ModifiedBy = value;
			}
		}

		#endregion

		#region PackageFilePath

		/// <summary>
		/// The complete path of the LDP file.
		/// </summary>
		public string PackageFilePath { get; private set; }

		#endregion

		#region PropertyBag

		/// <summary>
		/// Dictionary <string,string> with all stored properties.
		/// </summary>
		public IDictionary<string, string> PropertyBag
		{
			get
			{
				return this.archive.Properties.PropertyBag;
			}
		}

		#endregion

		#region Signatures

		/// <summary>
		/// Gets the signatures.
		/// </summary>
		/// <value>A dictionary of internal names and signature values.</value>
		public IDictionary<string, string> Signatures
		{
			get
			{
				return this.archive.Properties.Signatures;
			}
		}

		/// <summary>
		/// Gets the signature key ID.
		/// </summary>
		/// <value>Identifier of a specific key to be used for validation (optional).</value>
		public string SignatureKeyId
		{
			get
			{
				return this.archive.Properties.SignatureKeyId;
			}

			private set
			{
				this.archive.Properties.SignatureKeyId = value;
			}
		}

		#endregion

		#region IsOpen

		/// <summary>
		/// Gets whether this instance (already) contains a LDP file.
		/// </summary>
		public bool IsOpen { get; private set; }

		#endregion

		#endregion

		#region Helper-Methode

		/// <summary>
		/// Returns the Version as string.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <returns>A string in the format &quot;00.00.00.00&quot;.</returns>
		public static string GetVersionString(Version version)
		{
			return version.Major.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + @"."
				+ version.Minor.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + @"."
				+ version.Build.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + @"."
				+ version.Revision.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
		}

		/// <summary>
		/// Increments the revision of the given version.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <returns>A version with an incremented revision element.</returns>
		public static Version IncrementRevision(Version version)
		{
			int revision = 0;
			if (0 < version.Revision)
			{
				revision = version.Revision;
			}

			int build = 0;
			if (0 < version.Build)
			{
				build = version.Build;
			}

			int minor = 0;
			if (0 < version.Minor)
			{
				minor = version.Minor;
			}

			int major = 0;
			if (0 < version.Major)
			{
				major = version.Major;
			}

			return new Version(major, minor, build, revision + 1);
		}

		/// <summary>
		/// Gets a preview list with filename and preview LXD of all documents in LDP.
		/// </summary>
		/// <param name="cultures">Cultures for LXD localization.</param>
		/// <returns>A list of all LXDs with preview only.</returns>
		private IList<LXD> GetPreviewListPrivate(IEnumerable<CultureInfo> cultures)
		{
			var lxdList = new List<LXD>();

			foreach (IArchivePart archivePart in this.archive.Parts)
			{
				LXD lxd = this.GetLXDPrivate(archivePart, true, cultures, StringTableType.Standard);

				lxdList.Add(lxd);
			}

			return lxdList;
		}

		/// <summary>
		/// Gets an LXD instance of the given string table.
		/// </summary>
		/// <param name="part">Document part includes all resources of given main document.</param>
		/// <param name="previewOnly">Determines whether all EngineerExtensionTags are read (false) or not (true).</param>
		/// <param name="cultures">Cultures for LXD localization.</param>
		/// <param name="stringTableType">String table type.</param>
		/// <returns>An LXD instance.</returns>
		private LXD GetLXDPrivate(IArchivePart part, bool previewOnly, IEnumerable<CultureInfo> cultures, StringTableType stringTableType)
		{
			if (part == null)
			{
				// main document does not exist
				return null;
			}

			// first read the main document
			Stream stream = part.DescriptionFile.OpenRead();
			XmlReader reader = XmlReader.Create(stream);
			LXD result = previewOnly ? this.lxdReader.ReadPreview(reader) : this.lxdReader.Read(reader);
			reader.Close();
			stream.Close();
			result.FileName = part.DocumentName;

			if (cultures == null)
			{
				// no other cases to consider
				return result;
			}

			// for loop read the string tables according to the passed culture string
			foreach (CultureInfo currentClientCulture in cultures)
			{
				CultureInfo currentStringTableCulture = null;

				// search for perfect matching string table
				if (currentClientCulture.Equals(result.Culture))
				{
					// do not read string table required, because LXD is already localized
					currentStringTableCulture = result.Culture;
				}
				else if (part.AvailableStringTableCultures.Contains(currentClientCulture))
				{
					// perfect fit
					currentStringTableCulture = currentClientCulture;
				}
				else
				{
					// if a neutral culture is passed and the descriptionFile is in the same language, then take the "bad" one (i.e. no standard one)
					if (result.Culture.IsNeutralCulture && result.Culture.TwoLetterISOLanguageName.Equals(currentClientCulture.TwoLetterISOLanguageName))
					{
						currentStringTableCulture = result.Culture;
					}
					else
					{
						// search for the neutral string table
						foreach (CultureInfo availableStringTableCulture in part.AvailableStringTableCultures)
						{
							if (availableStringTableCulture.IsNeutralCulture && availableStringTableCulture.TwoLetterISOLanguageName.Equals(currentClientCulture.TwoLetterISOLanguageName))
							{
								currentStringTableCulture = availableStringTableCulture;
								break;
							}
						}
					}

					if (currentStringTableCulture == null)
					{
						// if main document is in the same language, then take the "bad" one (i.e. no standard one)
						if (result.Culture.TwoLetterISOLanguageName.Equals(currentClientCulture.TwoLetterISOLanguageName))
						{
							currentStringTableCulture = result.Culture;
						}
						else
						{
							// search for string table with same language
							foreach (CultureInfo availableStringTableCulture in part.AvailableStringTableCultures)
							{
								if (availableStringTableCulture.TwoLetterISOLanguageName.Equals(currentClientCulture.TwoLetterISOLanguageName))
								{
									currentStringTableCulture = availableStringTableCulture;
									break;
								}
							}
						}
					}
				}

				if (currentStringTableCulture == null)
				{
					// no string table found - give up
					continue;
				}

				// read string table
				IStringTable stringTable = part.GetStringTable(currentStringTableCulture);
				if (stringTable != null)
				{
					this.MergeStringTableForGetLXD(result, stringTable, previewOnly);
				}

				// read string table of special type if required
				if (StringTableType.Standard != stringTableType)
				{
					IStringTable stringTableSpecial = part.GetStringTable(currentStringTableCulture, this.GetLdaStringTableType(stringTableType));
					if (stringTableSpecial != null)
					{
						this.MergeStringTableForGetLXD(result, stringTableSpecial, previewOnly);
					}
				}
			}

			// done
			return result;
		}

		/// <summary>
		/// Gets an LXD instance of the given string table and merge it with the given LXD.
		/// </summary>
		/// <param name="lxd">LXD instance (main document)</param>
		/// <param name="stringTable">String table (.lxd_strings).</param>
		/// <param name="previewOnly">Determines whether all EngineerExtensionTags are read (false) or not (true).</param>
		/// <exception cref="System.IO.IOException">An I/O error occurred.
		/// </exception>
		/// <exception cref="System.IO.FileNotFoundException">The file cannot be found (should not be).
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The buffer length is less than 0 for LXD string tables;
		/// the buffer length is less than 1 for LXD files. 
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">Lxd.Common.LXD(StringReader)
		/// has been closed for LXD string tables. 
		/// </exception>
		private void MergeStringTableForGetLXD(LXD lxd, IStringTable stringTable, bool previewOnly)
		{
			Stream stream = stringTable.OpenRead();
			XmlReader reader = XmlReader.Create(stream);
			LXD mergerLXD = previewOnly ? this.lxdReader.ReadPreview(reader) : this.lxdReader.Read(reader);
			reader.Close();
			stream.Close();

			if (!mergerLXD.IsStringTable)
			{
				// the given stringTable is really only a string table (Caption = "Document" or Culture = "en-US" nonsense)
				return;
			}

			lxd.UpdateDictionaries(mergerLXD);
		}

		/// <summary>
		/// Updates the modification data of this LDP.
		/// </summary>
		private void UpdateModificationData()
		{
			this.archive.Properties.Modified = DateTime.UtcNow;

			if (Environment.UserDomainName.ToUpperInvariant().Contains("LANROVEL"))
			{
				this.archive.Properties.ModifiedBy = Environment.MachineName + " (Lanrovel)";
			}
			else
			{
				this.archive.Properties.ModifiedBy = Environment.UserName;
			}

			// increment revision of LDP document
			this.Version = IncrementRevision(this.Version);
		}

		/// <summary>
		/// Gets an LDA string table type instance from given LDP string table type.
		/// </summary>
		/// <param name="stringTableType">LDP string table type.</param>
		/// <returns>An LDA string table type instance.</returns>
		private DocumentArchive.Model.StringTableType GetLdaStringTableType(StringTableType stringTableType)
		{
			if (stringTableType == StringTableType.SimpleTxt)
			{
				return DocumentArchive.Model.StringTableType.SimpleTxt;
			}

			if (stringTableType == StringTableType.ShortTxt)
			{
				return DocumentArchive.Model.StringTableType.ShortTxt;
			}

			return DocumentArchive.Model.StringTableType.Standard;
		}

		/// <summary>
		/// Signs an ArchiveFile.
		/// </summary>
		/// <param name="archiveFile">The ArchiveFile</param>
		/// <param name="rsa">Contains an imported key for signing.</param>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		/// <exception cref="System.Exception">A general error. This usually indicates that the 
		/// DataDirectory path was bad.
		/// </exception>
		private void SignArchiveFile(IArchiveFile archiveFile, RSACryptoServiceProvider rsa)
		{
			// compute hash value
			Stream stream = archiveFile.OpenRead();
			var memoryStream = new MemoryStream();

			stream.CopyTo(memoryStream);

			byte[] dataArray = memoryStream.ToArray();
			memoryStream.Close();
			stream.Close();
			byte[] signedHashValue = rsa.SignData(dataArray, new SHA1CryptoServiceProvider());
			string signature = ByteArrayToString(signedHashValue);

			this.AddSignature(archiveFile.FullName, signature);
		}

		/// <summary>
		/// Converts a byte array into a hex string.
		/// 0x69, 0x84, 0x58, 0x2E converted into "6984582E".
		/// </summary>
		/// <param name="array">Byte Array.</param>
		/// <returns>Hex string.</returns>
		private static string ByteArrayToString(byte[] array)
		{
			string result = null;

			for (int cnt = 0; cnt < array.Length; cnt++)
			{
				byte b = array[cnt];
				if (b < 0x10)
				{
					result += @"0" + b.ToString("X", LXD.NUMERICFORMATPROVIDER); // because LXD-Reader expects two characters per byte
				}
				else
				{
					result += b.ToString("X", LXD.NUMERICFORMATPROVIDER);
				}
			}

			return result;
		}

		/// <summary>
		/// Converts a hex string into a byte array.
		/// "6984582E" converted into 0x69, 0x84, 0x58, 0x2E.
		/// </summary>
		/// <param name="stringValue">Hex string.</param>
		/// <returns>Byte Array.</returns>
		private static byte[] StringToByteArray(string stringValue)
		{
			int nrBytes, rest;
			nrBytes = Math.DivRem(stringValue.Length, 2, out rest);
			if (rest != 0)
			{
				// the strange leading 0 is not represented by this textual format
				nrBytes += 1;
			}

			var array = new byte[nrBytes];

			int inChr = stringValue.Length - 1;
			int outIdx = nrBytes - 1;
			while (0 <= inChr)
			{
				char curr = stringValue[inChr];
				char prev = '0';
				if (0 <= inChr - 1)
				{
					prev = stringValue[inChr - 1];
				}

				var pair = prev.ToString((IFormatProvider)LXD.NUMERICFORMATPROVIDER) + curr.ToString((IFormatProvider)LXD.NUMERICFORMATPROVIDER);

				array[outIdx] = byte.Parse(pair, NumberStyles.HexNumber, (IFormatProvider)LXD.NUMERICFORMATPROVIDER);

				outIdx -= 1;
				inChr -= 2;
			}

			return array;
		}

		/// <summary>
		/// Verify the signature of given ArchiveFile.
		/// </summary>
		/// <param name="archiveFile">The ArchiveFile.</param>
		/// <param name="rsa">Contains an imported key for verification.</param>
		/// <returns>Invalid when file is invalid; 
		/// Unknown when file misses the Signature; 
		/// otherwise Valid.</returns>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed 
		/// the system-defined maximum length. For example, on Windows-based platforms, 
		/// paths must be less than 248 characters, and file names must be less than 260 characters.
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the 
		/// required permission.
		/// </exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		/// <exception cref="System.Exception">A general error. This usually indicates that the 
		/// DataDirectory path was bad.
		/// </exception>
		private SignatureVerificationResult VerifySingleFile(IArchiveFile archiveFile, RSACryptoServiceProvider rsa)
		{
			if (this.Signatures == null)
			{
				return SignatureVerificationResult.Unknown;
			}

			string fileNameWithWindowsSlashes = archiveFile.FullName.Replace('/', '\\');
			if (!this.Signatures.ContainsKey(fileNameWithWindowsSlashes))
			{
				return SignatureVerificationResult.Unknown;
			}

			string signature = this.Signatures[fileNameWithWindowsSlashes];
			if (signature == null)
			{
				return SignatureVerificationResult.Unknown;
			}

			byte[] signedHashValue = StringToByteArray(signature);

			// compute hash value
			Stream stream = archiveFile.OpenRead();
			var memoryStream = new MemoryStream();

			stream.CopyTo(memoryStream);

			byte[] dataArray = memoryStream.ToArray();
			memoryStream.Close();
			stream.Close();
			if (rsa.VerifyData(dataArray, new SHA1CryptoServiceProvider(), signedHashValue))
			{
				return SignatureVerificationResult.Valid;
			}

			return SignatureVerificationResult.Invalid;
		}

		/// <summary>
		/// Adds a signature in LDP that will be stored as <key>internalFilePath</key> <value>signatureValue</value>.
		/// </summary>
		/// <param name="internalFilePath">The entry path of the file.</param>
		/// <param name="signatureValue">The signature value to store.</param>
		private void AddSignature(string internalFilePath, string signatureValue)
		{
			if (string.IsNullOrEmpty(internalFilePath))
			{
				// nothing to do
				return;
			}

			if (this.archive.Properties.Signatures.ContainsKey(internalFilePath))
			{
				this.archive.Properties.Signatures[internalFilePath] = signatureValue;
			}
			else
			{
				this.archive.Properties.Signatures.Add(internalFilePath, signatureValue);
			}
		}

		#endregion

		#region Ldp Hash

		/// <summary>
		/// Calculates the content hash-string of the given LDP.
		/// A property called:
		/// Version,
		/// Created,
		/// CreatedBy,
		/// Modified,
		/// ModifiedBy,
		/// is always written with "empty" content,
		/// as we do not wish to calculate an hash value with this content.
		/// </summary>
		/// <param name="ldpAbstractFile">The given archive to check.</param>
		/// <returns>This Method always returns an unencrypted hash string.</returns>
		public static string CalculateContentHash(AbstractFile ldpAbstractFile)
		{
			return CalculateContentHash(ldpAbstractFile, null);
		}

		/// <summary>
		/// Calculates the content hash-string of the given LDP.
		/// A property called:
		/// Version,
		/// Created,
		/// CreatedBy,
		/// Modified,
		/// ModifiedBy,
		/// is always written with "empty" content,
		/// as we do not wish to calculate an hash value with this content.
		/// This method also writes the relevant part of the calculation into the given StreamWriter "logwriter".
		/// </summary>
		/// <param name="ldpAbstractFile">The given archive to check.</param>
		/// <param name="logWriter">The given logwriter to work in.</param>
		/// <returns>This Method always returns an unencrypted hash string.</returns>
		public static string CalculateContentHash(AbstractFile ldpAbstractFile, StreamWriter logWriter)
		{
			if (ldpAbstractFile == null)
			{
				throw new ArgumentNullException("ldpAbstractFile");
			}

			var zipArchive = new ZipArchive(ldpAbstractFile);
			AbstractFile[] abstractFiles = zipArchive.RootFolder.GetFiles(true);

			// Store file-hash-calculation-result in an hash-table "hashClutchValueList" for later sortet-and-further processing.
			var hashClutchValueList = new SortedDictionary<string, string>();

			AbstractFile propertiesXml = null;

			foreach (AbstractFile abstractFile in abstractFiles)
			{
				// Separate properties.xml from other files and only work with it later.
				if (abstractFile.Name.ToUpperInvariant().Equals("PROPERTIES.XML"))
				{
					propertiesXml = abstractFile;
					continue;
				}

				string hashValueString;
				string extension = Path.GetExtension(abstractFile.Name);

				// If File is an Lxd, we want to unpack the file, remove the descriptionInformation tag and recalculate the checksum
				if (extension.ToUpperInvariant().Equals(".LXD"))
				{
					hashValueString = CalculateLxdHash(abstractFile);
				}
				else if (extension.ToUpperInvariant().Equals(".ZIP"))
				{
					hashValueString = CalculateZipHash(abstractFile);
				}
				else if (extension.ToUpperInvariant().Equals(".LDP") && abstractFile is ZippedFile)
				{
					var tempLdpFile = new MemoryFile(ldpAbstractFile.FullName, abstractFile.FullName);
					abstractFile.CopyTo(tempLdpFile, true);
					hashValueString = CalculateContentHash(tempLdpFile);
					tempLdpFile.Delete();
				}
				else
				{
					Stream stream = abstractFile.OpenRead();
					hashValueString = CalculateHash(stream);
					stream.Close();
				}

				// Make null-tests and add to list.
				if (hashValueString == null)
				{
					throw new Exception("HashValueString is NULL");
				}

				hashClutchValueList.Add(abstractFile.FullName, hashValueString);

				// Write to given file "logwriter".

				if (logWriter == null)
				{
					continue;
				}

				logWriter.WriteLine(@"Content hash of file """ + abstractFile.FullName + @""" in LDP: " + hashValueString);
			}

			if (propertiesXml == null)
			{
				throw new ArgumentNullException("propertiesXml");
			}

			// Read all properties of properties.xml into an xml document.
			Stream readXmlStream = propertiesXml.OpenRead();
			XmlReader xmlReaderR = XmlReader.Create(readXmlStream);
			var xmlDocument = new XmlDocument();
			xmlDocument.Load(xmlReaderR);
			xmlReaderR.Close();
			readXmlStream.Close();

			if (xmlDocument == null)
			{
				throw new Exception(@"xmlDocument is NULL");
			}

			if (xmlDocument.DocumentElement == null)
			{
				throw new Exception(@"xmlDocument.DocumentElement is NULL");
			}

			// Version = 0.0.0.0
			var xmlElementProperty1 = xmlDocument.DocumentElement.SelectSingleNode(@"Version") as XmlElement;
			if (xmlElementProperty1 != null)
			{
				xmlElementProperty1.InnerText = @"0.0.0.0";
			}

			// Created = "henceforth the creation stays unknown" until new thoughts for verification has added.
			var xmlElementProperty2 = xmlDocument.DocumentElement.SelectSingleNode(@"Created") as XmlElement;
			if (xmlElementProperty2 != null)
			{
				var dateTime = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);
				xmlElementProperty2.InnerText = dateTime.ToString(CultureInfo.InvariantCulture);
			}

			// CreatedBy = Empty;
			var xmlElementProperty3 = xmlDocument.DocumentElement.SelectSingleNode(@"CreatedBy") as XmlElement;
			if (xmlElementProperty3 != null)
			{
				xmlElementProperty3.InnerText = string.Empty;
			}

			// Modified = "henceforth the modification stays unknown" until new thoughts for verification has added.
			var xmlElementProperty4 = xmlDocument.DocumentElement.SelectSingleNode(@"Modified") as XmlElement;
			if (xmlElementProperty4 != null)
			{
				var dateTime = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);
				xmlElementProperty4.InnerText = dateTime.ToString(CultureInfo.InvariantCulture);
			}

			// ModifiedBy = Empty;
			var xmlElementProperty5 = xmlDocument.DocumentElement.SelectSingleNode(@"ModifiedBy") as XmlElement;
			if (xmlElementProperty5 != null)
			{
				xmlElementProperty5.InnerText = string.Empty;
			}

			// Add hash value of every file into properties.xml

			// First, the <ContentHashValues> tag

			XmlElement xmlElementChilds = xmlDocument.CreateElement(@"ContentHashValues");
			xmlDocument.DocumentElement.AppendChild(xmlElementChilds);

			// sort out the file signatures
			foreach (KeyValuePair<string, string> value in hashClutchValueList)
			{
				XmlElement xmlElementChild = xmlDocument.CreateElement(@"File");
				xmlElementChilds.AppendChild(xmlElementChild);

				XmlAttribute xmlAttributeChild = xmlDocument.CreateAttribute(@"Path");
				xmlAttributeChild.Value = value.Key;
				xmlElementChild.Attributes.Append(xmlAttributeChild);
				xmlElementChild.InnerText = value.Value;
			}

			//	When calculating content hash values of an archive, we don't want any digital "lie-detector-tests" (.sign-values of certain Lxd-Files etc.) affect the result.
			xmlDocument = NeutralizeSignaturesOfLdpAndLxdModules(xmlDocument);

			// To calculate the neutral hash code of properties.xml itself we create an memory stream and store the string's bytes there.
			var memoryStream = new MemoryStream();

			// Write the doc String to this memory stream
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Encoding = Encoding.UTF8, Indent = true, IndentChars = "\t", NewLineChars = "\r\n"
			};
			XmlWriter xmlWriter = XmlWriter.Create(memoryStream, settings);
			xmlDocument.WriteTo(xmlWriter);
			xmlWriter.Flush();
			xmlWriter.Close();

			string hashValueStringProperties = CalculateHash(memoryStream);

			// Write to given file "logwriter".
			if (logWriter != null)
			{
				logWriter.WriteLine(@"Neutralized ""Properties.xml"" in LDP:");
				logWriter.WriteLine(@"=================================================");
				xmlDocument.Save(logWriter);
				logWriter.WriteLine(@"=================================================");
				logWriter.WriteLine(@"Content hash of neutralized ""Properties.xml"" in LDP: " + hashValueStringProperties);
			}

			memoryStream.Close();

			return hashValueStringProperties;
		}

		/// <summary>
		/// Empties the signatures of embedded LDP and LXD files in the given document.
		/// </summary>
		/// <param name="xmlDocument">The given document.</param>
		/// <returns>The given xmldocument with emptied file signatures of embedded LDP and LXD files.</returns>
		private static XmlDocument NeutralizeSignaturesOfLdpAndLxdModules(XmlDocument xmlDocument)
		{
			/*
				If <File Path> in <Signatures> has .LDP or .LXD as File-Extension,
				the content of InnerText will be reset to content "empty",
				as those File-Entries usually tend to change on every LDP-Release, for example:
				<File Path="Modules/module.ldp">[empty]</File>
				<File Path="Modules/module.lxd">[empty]</File>
			*/

			if (xmlDocument?.DocumentElement == null)
			{
				return null;
			}

			var xmlSignatures = xmlDocument.DocumentElement.SelectSingleNode(@"Signatures") as XmlElement; // gets the <Signatures> tag

			if (xmlSignatures != null)
			{
				// Pull out any node with Path="/*.ldp" or Path="/*.lxd"
				foreach (object xmlNodeObject in xmlSignatures.ChildNodes)
				{
					// Gets <File Path=?> tag
					if (!(xmlNodeObject is XmlElement xmlNode) || !xmlNode.Name.Equals(@"File"))
					{
						continue;
					}

					string xmlAttribute = xmlNode.GetAttribute(@"Path"); // gets the Attribute in <File Path="">
					if (string.IsNullOrEmpty(xmlAttribute))
					{
						continue;
					}

					if (xmlAttribute.ToUpperInvariant().EndsWith(@".LDP") || xmlAttribute.ToUpperInvariant().EndsWith(@".LXD"))
					{
						xmlNode.InnerText = string.Empty;
					}
				}
			}

			return xmlDocument;
		}

		/// <summary>
		/// Calculates a hash-string based on the content of a folder or a file stream.
		/// </summary>
		/// <param name="stream">The given Stream of any file in any AbstractFolder.</param>
		/// <returns>In this whole class, all content-hashes are unencrypted.</returns>
		/// <exception cref="ArgumentNullException">memoryStream must not be null.
		/// </exception>
		private static string CalculateHash(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (stream.CanSeek)
			{
				stream.Position = 0;
			}

			var hashAlgorithm = SHA256.Create();
			byte[] hashValue = hashAlgorithm.ComputeHash(stream);
			hashAlgorithm.Dispose();

			string hashValueString = Convert.ToBase64String(hashValue);
			return hashValueString;
		}

		/// <summary>
		/// Gets lxd-content-hashString of the given lxd file as an abstractFile.
		/// </summary>
		/// <param name="abstractFile">The abstractFile of the lxd.</param>
		/// <returns>Hash-String representing the content-right of an lxd-file-stream.</returns>
		/// <exception cref="ArgumentNullException">abstractFile must not be null.
		/// </exception>
		private static string CalculateLxdHash(AbstractFile abstractFile)
		{
			if (abstractFile == null)
			{
				throw new ArgumentNullException("abstractFile");
			}

			// First remove <DescriptionInformation>-node, which is irrelevant of content
			Stream stream = abstractFile.OpenRead();
			XmlReader xmlReaderLXD = XmlReader.Create(stream);
			var lxdReader = new LXDReader();
			LXD xmlDocumentLxd = lxdReader.Read(xmlReaderLXD);
			xmlReaderLXD.Close();
			stream.Close();

			if (xmlDocumentLxd.DescriptionInformation != null)
			{
				xmlDocumentLxd.RemoveChild(xmlDocumentLxd.DescriptionInformation);
			}

			var memoryStream = new MemoryStream();

			XmlWriter xmlWriterLxd = XmlWriter.Create(memoryStream);
			var lxdWriter = new LXDWriter();
			lxdWriter.Write(xmlDocumentLxd, xmlWriterLxd);
			xmlWriterLxd.Flush();
			xmlWriterLxd.Close();

			string hashValueZip = CalculateHash(memoryStream);

			memoryStream.Close();
			return hashValueZip;
		}

		public static string CalculateZipHash(AbstractFile abstractFile)
		{
			if (abstractFile == null)
			{
				throw new ArgumentNullException("abstractFile");
			}

			if (abstractFile.Name == null)
			{
				throw new ArgumentNullException("abstractFile.Name is NULL");
			}

			string extension = Path.GetExtension(abstractFile.Name);
			if (!extension.ToUpperInvariant().Equals(@".ZIP"))
			{
				throw new ArgumentException("abstractFile with unexpected extension");
			}

			var tempZipArchiveFile = new ZipArchive(abstractFile);
			var tempZipArchiveRootFolder = new MemoryFolder(abstractFile.Name, abstractFile.Name);
			tempZipArchiveFile.CopyFilesTo(tempZipArchiveRootFolder, true, true);

			var hashClutchValueList = new SortedDictionary<string, string>();
			string hashValueString = GetHash(abstractFile.FullName);
			hashClutchValueList.Add(abstractFile.FullName, hashValueString);

			// Update the hash values if a folder is modified
			CalculateZipFolderHash(tempZipArchiveRootFolder, hashClutchValueList);

			var sb = new StringBuilder();

			foreach (KeyValuePair<string, string> value in hashClutchValueList)
			{
				sb.Append(value.Key);
				sb.Append(value.Value);
			}

			string sumString = sb.ToString();

			// Get a hash string representing the whole content of a folder.
			return GetHash(sumString);
		}

		private static void CalculateZipFolderHash(AbstractFolder abstractFolder, SortedDictionary<string, string> hashData)
		{
			if (hashData == null)
			{
				throw new ArgumentNullException("hashData");
			}

			if (abstractFolder == null)
			{
				throw new ArgumentNullException("abstractFolder");
			}

			if (string.IsNullOrEmpty(abstractFolder.Name))
			{
				throw new ArgumentException("abstractFolder");
			}

			if (!abstractFolder.Exists)
			{
				throw new DirectoryNotFoundException(abstractFolder.Name);
			}

			// hash current directory name
			string hashValueDirectory = GetHash(abstractFolder.FullName);
			hashData.Add(abstractFolder.FullName, hashValueDirectory);

			foreach (AbstractFile fileAbstractFile in abstractFolder.GetFiles(false))
			{
				if (fileAbstractFile.Name.ToUpperInvariant().EndsWith(@".ZIP") && fileAbstractFile is ZippedFile)
				{
					var tempFile = new MemoryFile(abstractFolder.Name, fileAbstractFile.FullName);
					fileAbstractFile.CopyTo(tempFile, true);
					string value = CalculateZipHash(tempFile);
					tempFile.Delete();
					hashData.Add(fileAbstractFile.FullName, value);
				}
				else
				{
					Stream stream = fileAbstractFile.OpenRead();
					string hashValueFile = CalculateHash(stream);
					stream.Close();
					hashData.Add(fileAbstractFile.FullName, hashValueFile);
				}
			}

			// Add all the lower directories' hashes
			foreach (AbstractFolder subfolderAbstractFolder in abstractFolder.GetFolders(false))
			{
				CalculateZipFolderHash(subfolderAbstractFolder, hashData);
			}
		}

		private static string GetHash(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			var bytesToEncode = Encoding.Default.GetBytes(text);
			var hashAlgorithm = SHA256.Create();
			byte[] hashValue = hashAlgorithm.ComputeHash(bytesToEncode);
			hashAlgorithm.Dispose();

			string hashValueString = Convert.ToBase64String(hashValue);
			return hashValueString;
		}

		#endregion
	}
}
