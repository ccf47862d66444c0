/*
 * Turns a project database file into a user device description package. Import reads the PDB and
 * finds a base device description in the module repository with the same software identification
 * type and major/minor revision. It then builds an LXD from the PDB merged with that base, wraps
 * it in a temporary LDP and adds that LDP as the package's only module. The private steps share
 * state in instance fields that Init resets at the start of every import. Each step runs only if
 * the one before it returned true, and leaves its error text in ErrorMessage. Temporary files are
 * collected in a list and deleted at the end, whether the import succeeded or not.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using SelleVik;
using JalmeNia;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
	/// <summary>
	/// This class extends the default import strategy capable of importing Lanrovel project database files.
	/// </summary>
	public class PDBImportStrategy : DefaultImportStrategy
	{
		#region public methods

		/// <summary>
		/// This method is needed to check whether the given file can be processed by the current import strategy.
		/// </summary>
		/// <param name="import">File that should be checked.</param>
		/// <returns><c>True</c> if file can be processed, otherwise <c>false</c>.</returns>
		public override bool IsSupported(FileInfo import)
		{
			// A null or missing file is rejected before its extension is read; the comparison
			// ignores case, so "DATA.PDB" is accepted.
			if (import != null && import.Exists)
			{
				return string.Compare(Path.GetExtension(import.Name), ".pdb", StringComparison.OrdinalIgnoreCase) == 0;
			}
			return false;
		}

		/// <summary>
		/// Returns a value indicating whether the import strategy is public triggered by user.
		/// </summary>
		public override bool IsPublic
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Name to show for import options.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return Resources.PDBImportText;
			}
		}

		/// <summary>
		/// Defines the text that is used in a file selection dialog to select the files that will get imported.
		/// </summary>
		public override string ImportFileSelectText
		{
			get { return Resources.PDBSelectText; }
		}

		/// <summary>
		/// 	Gets the import file pattern.
		/// </summary>
		/// <value>
		/// 	The import file pattern.
		/// </value>
		public override string ImportFilePattern
		{
			get
			{
				return "*.pdb";
			}
		}

		/// <summary>
		/// This method is used to import a single Project Database and integrate it in an lpk package.
		/// </summary>
		/// <param name="package">Package the importer should use to extend its modules.</param>
		/// <param name="forceImport">Defines if import should be forced for trial modus.</param>
		/// <param name="importInfo">Defines Project Database that needs to be integrated into the package.</param>
		/// <returns>Package to which the PackageImporter added the Project Database.</returns>
		public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
		{
			if (package == null)
			{
				throw new ArgumentNullException(nameof(package));
			}

			// A missing input gives a Failed result instead of an exception; Init has not run yet,
			// so no work state is touched.
			if (importInfo == null || !importInfo.Exists)
			{
				return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.ParsingPDBFailed);
			}

			// initialize the work variables
			this.Init(importInfo);

			var success = false;

			// read needed configuration variables
		    try
		    {
		        // Temporary files go under CommonApplicationData in a Lanrovel\Temp folder,
		        // created on demand; if creation throws, the exception text becomes the error
		        // message and every later step is skipped.
		        var appData = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel"));
		        if (!appData.Exists)
		        {
		            appData.Create();
		        }
		        this.tempDirectory = Path.Combine(appData.FullName, "Temp");
                if (!Directory.Exists(this.tempDirectory))
                {
                    Directory.CreateDirectory(this.tempDirectory);
                }

		        success = true;
		    }
		    catch (Exception e)
		    {
		        this.ErrorMessage = e.Message;
		    }

			// preset package manifest
			package.PackageManifest.Content = "UserDeviceDescription";
			package.PackageManifest.InstallStrategyName = "UserDevicePdbStrategy";

			// parsing PDB file
			if (success)
			{
				// Parsing writes into tempDirectory, so it runs only after the folder step
				// succeeded; the manifest content and install strategy set just above remain even
				// on a failed result.
				success = this.ReadPDB();
			}

			// searching base device description
			if (success)
			{
				success = this.SearchRelatedBaseDeviceDescription();
			}

			// use file name as package name on failure
			if (!success)
			{
				package.PackageManifest.PackageName.Text = importInfo.Name;
			}

			// create user device description lxd file structure from pdb
			if (success)
			{
				// Only failures up to the base description search rename the package to the file
				// name; a failure from here on keeps whatever name the package already had.
				success = this.CreateLXDFileStructure();
			}

			// create ldp file with this file structure
			if (success)
			{
				success = this.CreateLDP();
			}

			// update the package
			if (success)
			{
				// Must run before RemoveTemporaryFiles, which deletes the LDP that is added here
				// as module.
				success = this.UpdatePackage(package);
			}

			// remove the temporary files
			this.RemoveTemporaryFiles();

			if (!success)
			{
				return new ImportResultObject(importInfo, package, ImportResult.Failed, this.ErrorMessage);
			}
			else
			{
				return new ImportResultObject(importInfo, package, ImportResult.Ok);
			}
		}

		#endregion public methods

		#region private members

		/// <summary>
		/// Shared culture-independent format info; only its SortableDateTimePattern is used, for
		/// the modification timestamp.
		/// </summary>
		private static readonly DateTimeFormatInfo dtfi = new DateTimeFormatInfo();

		/// <summary>
		/// Paths queued by the steps (parser log, LXD, string tables, LDP) for
		/// RemoveTemporaryFiles; Init creates it fresh for each import.
		/// </summary>
		private List<String> listOfTemporaryFilePaths;
		private FileInfo pdbFileInfo;
		private PDB pdb;
		private String tempDirectory;
		private LXD userLXD;
		private LXD baseDeviceLXD;
		private LXDFileStructure lxdFileStructure;
		private LDP ldp;
		private String tempLdpPath;

		/// <summary>
		/// Holds the message of the failing step; Init resets it to empty.
		/// </summary>
		private String ErrorMessage { get; set; }

		/// <summary>
		/// Runs after every import attempt whichever step failed; entries whose file is already
		/// gone are ignored.
		/// </summary>
		private void RemoveTemporaryFiles()
		{
			foreach (var file in this.listOfTemporaryFilePaths)
			{
				if (File.Exists(file))
				{
					File.Delete(file);
				}
			}
		}

		/// <summary>
		/// Accepts the PDB only if parsing succeeded, the character at index 4 of the SWIdB control
		/// unit is "I" or "i", and SWIdE is set. Any exception, including a control unit shorter
		/// than five characters, becomes the generic parsing error.
		/// </summary>
		private bool ReadPDB()
		{
			bool success = false;
			try
			{
				var parser = new PDBParser();
				this.pdb = parser.Read(this.pdbFileInfo, this.tempDirectory);
				// The parser log is queued for cleanup before the success check, so it is deleted
				// even when parsing failed.
				this.listOfTemporaryFilePaths.Add(Path.Combine(parser.PathOfLastLogFile, parser.NameOfLastLogFile));

				if (!parser.LastParsingSuccessful)
				{
					{ this.ErrorMessage = string.Format(CultureSettings.Language, Resources.ParsingPDBFailed, this.pdbFileInfo.Name); }
					return false;
				}
				if (!this.pdb.Drive.SWIdB.ControlUnit.Substring(4, 1).ToUpperInvariant().Equals("I")
					|| this.pdb.Drive.SWIdE == null)
				{
					{ this.ErrorMessage = string.Format(CultureSettings.Language, Resources.PDBNotAcceptedText, this.pdbFileInfo.Name); }
					return false;
				}

				// everything is ok -> read successfull
				success = true;
			}
			catch
			{
				this.ErrorMessage = string.Format(CultureSettings.Language, Resources.ParsingPDBFailed, this.pdbFileInfo.Name);
			}
			return success;
		}

		/// <summary>
		/// Converts the PDB into userLXD and overlays base device data. It writes the LXD and its
		/// localized string tables to tempDirectory and records them in lxdFileStructure, with the
		/// PDB itself attached as data file.
		/// </summary>
		private bool CreateLXDFileStructure()
		{
			try
			{
				var converter = new PDB2LXDConverter();
				this.userLXD = converter.Convert(this.pdb);
				// The LXD is tagged with LXD.CiEnUs; for a header language id of "049" the
				// LXD.CiDeDe string table is exported and merged back into its dictionaries.
				this.userLXD.Lang = LXD.CiEnUs.ToString();

				if (this.pdb.PDBHeader.LanguageId.AsString.Equals("049"))
				{
					{ var lxdDe = LXDServiceProvider.ExportStringTable(this.userLXD, LXD.CiDeDe); this.userLXD.UpdateDictionaries(lxdDe); }
				}
				// Builds a modification entry from the description information, stamped with the
				// current UTC time in the sortable pattern and naming the source PDB; the object
				// is not kept locally.
				new LXDModification(this.userLXD.DescriptionInformation) { DateTime = DateTime.UtcNow.ToString(PDBImportStrategy.dtfi.SortableDateTimePattern, CultureInfo.InvariantCulture), Text = "Generated from project PDB \"" + this.pdb.FullFileName + "\"" };

				// Runs before the writer so the merged identity, adapter and slot data are in the
				// written file.
				this.UseBaseDeviceDescriptionData();

				LXDWriter writer = new LXDWriter();
				// The name is SWIdE, an underscore and the SWIdB string, e.g. SWIdE "Proj" and
				// SWIdB "X1" give "Proj_X1.lxd".
				string lxdPath = Path.Combine(this.tempDirectory, pdb.Drive.SWIdE + "_" + pdb.Drive.SWIdB.AsString + ".lxd");
				var stringTableFiles = writer.WriteWithAllLocalizations(this.userLXD, lxdPath, false);
				// add lxd main file
				this.listOfTemporaryFilePaths.Add(lxdPath);

				this.lxdFileStructure = new LXDFileStructure(lxdPath);
				// Each culture key maps to its string table path, which is both listed in the
				// structure and queued for deletion.
				foreach (var culture in stringTableFiles)
				{
					this.lxdFileStructure.StringTablePathList.Add(culture.Key, culture.Value);
					// add string table main files
					this.listOfTemporaryFilePaths.Add(culture.Value);
				}
				this.lxdFileStructure.DataFilePathList.Add(this.pdbFileInfo.FullName);
			}
			catch (Exception e)
			{
				this.ErrorMessage = Resources.ErrorWhileConvertingPDB2LXD + e.Message;
				return false;
			}
			return true;
		}

		private bool CreateLDP()
		{
			try
			{
				this.tempLdpPath = Path.Combine(this.tempDirectory, this.GetLDPFileName);
				this.ldp = new LDP();
				this.ldp.Create(this.tempLdpPath, "LDP/Device");
				this.ldp.SetPackageVersion(new Version(1, 0, 0, 0));
				this.ldp.Add(this.lxdFileStructure);
				this.ldp.Close();
				// add ldp file
				this.listOfTemporaryFilePaths.Add(this.tempLdpPath);
			}
			catch (Exception e)
			{
				this.ErrorMessage = Resources.ErrorWhileCreatingTemporaryLDP + e.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes project, device name and SWIdB properties into the manifest, names the package
		/// "SWIdE - device name", and replaces all modules with the temporary LDP.
		/// </summary>
		private bool UpdatePackage(LPK package)
		{
			try
			{
				// add properties
				package.PackageManifest.Properties["ProjectName"] = this.pdb.Drive.SWIdE;
				package.PackageManifest.Properties["DeviceName"] = this.pdb.PDBHeader.Name.AsString;
				package.PackageManifest.Properties["PDB_SWID_B"] = this.pdb.Drive.SWIdB.AsString;

				LXDIdentity identity = this.userLXD.Device.Identity;
				package.PackageManifest.PackageName.Text = this.pdb.Drive.SWIdE + " - " + this.pdb.PDBHeader.Name.AsString;
				// A ProductInfoText of "---" leaves the info level out, so the display path holds
				// only the product family.
				if (identity.ProductInfoText != "---")
				{
					package.PackageManifest.SetDisplayNodes(new[] { identity.ProductFamily, identity.ProductInfoText }, CultureInfo.InvariantCulture);
				}
				else
				{
					package.PackageManifest.SetDisplayNodes(new[] { identity.ProductFamily }, CultureInfo.InvariantCulture);
				}

				var moduleInfo = new FileInfo(this.tempLdpPath);
				package.ClearModules();
				var pm = SystemManager.GetService<IPackageManager>();
				// The module version comes from the LXD document version; without one the module
				// is registered as 0.0.0.0.
				if (this.userLXD.DescriptionInformation?.DocumentVersion != null)
				{
					pm.AddModule(package, moduleInfo, this.userLXD.DescriptionInformation.TypedDocumentVersion);
				}
				else
				{
					pm.AddModule(package, moduleInfo, new Version(0, 0, 0, 0));
				}
			}
			catch (Exception e)
			{
				this.ErrorMessage = Resources.ErrorWhileCreatingTemporaryLPK + e.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clears all per-import state so a reused instance carries nothing over from a previous
		/// file; it must run before any step because RemoveTemporaryFiles walks the list created
		/// here.
		/// </summary>
		private void Init(FileInfo file)
		{
			this.pdbFileInfo = file;
			this.ErrorMessage = String.Empty;
			this.listOfTemporaryFilePaths = new List<string>();
			this.pdb = null;
			this.tempDirectory = null;
			this.userLXD = null;
			this.baseDeviceLXD = null;
			this.lxdFileStructure = null;
			this.ldp = null;
			this.tempLdpPath = null;
		}

		/// <summary>
		/// Same SWIdE_SWIdB naming as the LXD with an .ldp extension; returns an empty string if
		/// any link of the chain is null.
		/// </summary>
		private string GetLDPFileName
		{
			get
			{
				if (this.pdb != null
					&& this.pdb.Drive != null
					&& this.pdb.Drive.SWIdE != null
					&& this.pdb.Drive.SWIdB != null)
				{
					return pdb.Drive.SWIdE + "_" + pdb.Drive.SWIdB.AsString + ".ldp";
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Looks through every .ldp DeviceDescription module for a device document whose software
		/// identification matches the PDB. The encoded type must equal ControlUnit + MemoryType,
		/// the major and minor versions must match, and ProjectName must be absent or empty.
		/// Example: revisions "3" and "12" need version 3.12. Non-numeric revisions make
		/// Convert.ToInt32 throw, which is caught into the search error message.
		/// </summary>
		private bool SearchRelatedBaseDeviceDescription()
		{
			bool success = false;
			try
			{
				var foundBaseDescription = false;
				var swidType = this.pdb.Drive.SWIdB.ControlUnit + this.pdb.Drive.SWIdB.MemoryType;
				var versionMajor = Convert.ToInt32(this.pdb.Drive.SWIdB.SWRevisionMain, CultureInfo.InvariantCulture);
				var versionMinor = Convert.ToInt32(this.pdb.Drive.SWIdB.SWRevisionSub, CultureInfo.InvariantCulture);

				// search in all available device description files
				var pm = SystemManager.GetService<IModuleRepositoryAccess>();
				foreach (var ldpFile in pm.GetModules(".ldp", "DeviceDescription", null))
				{
					var ldp = new LDP();
					ldp.Open(ldpFile.FullName, FileAccess.Read);
					// All previews of a file are checked even after a match, so the last matching
					// document in that LDP becomes baseDeviceLXD; the outer loop stops after that
					// file.
					foreach (var lxdInPreview in ldp.GetPreviewList())
					{
						if (lxdInPreview.IsDeviceDocument)
						{
							if (lxdInPreview.Device.Identity?.LanrovelSoftwareIdentification != null
									&& lxdInPreview.Device.Identity.LanrovelSoftwareIdentification.EncodedType.Equals(swidType)
									&& lxdInPreview.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major.Equals(versionMajor)
									&& lxdInPreview.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor.Equals(versionMinor))
							{
								var projectName = lxdInPreview.Device.Identity.LanrovelSoftwareIdentification.GetProperty("ProjectName");
								if (projectName == null || string.IsNullOrEmpty(projectName.Value))
								{
									this.baseDeviceLXD = ldp.GetLXD(lxdInPreview.FileName);
									foundBaseDescription = true;
								}
							}
						}
					}
					ldp.Close();
					if (foundBaseDescription)
					{
						break;
					}
				}

				if (foundBaseDescription)
				{
					success = true;
				}
				else
				{
					this.ErrorMessage = string.Format(CultureSettings.RegionalSettings, Resources.MissingBaseDeviceDescriptionText);
				}
			}
			catch
			{
				this.ErrorMessage = string.Format(CultureSettings.Language, Resources.ErrorWhileSearchingBaseDeviceDescription, this.pdb.PDBHeader.Name.AsString);
			}
			return success;
		}

		/// <summary>
		/// Replaces each identity child of userLXD, except the software identification, with a
		/// clone of the first base identity child of the same element name at the same index.
		/// Children with no counterpart in the base are dropped. The adapter usage is then taken
		/// from the base, pointed at the base PDBID and moved first, and the base slot list is
		/// cloned in.
		/// </summary>
		private void UseBaseDeviceDescriptionData()
		{
			if (this.userLXD == null || this.baseDeviceLXD == null)
			{
				return;
			}
			for (int i = 0; i < this.userLXD.Device.Identity.ChildCount; i++)
			{
				LXDElement child = this.userLXD.Device.Identity.GetChild(i);
				if (child is LXDLanrovelSoftwareIdentification)
				{
					continue;
				}
				int indexOfChild = this.userLXD.Device.Identity.IndexOfChild(child);
				this.userLXD.Device.Identity.RemoveChild(child);
				LXDElement firstChildWith = this.baseDeviceLXD.Device.Identity.GetFirstChildWith(child.ElementName);
				if (firstChildWith != null)
				{
					LXDElement lXDElement = firstChildWith.CloneTo(this.userLXD.Device.Identity);
					this.userLXD.Device.Identity.SetIndexOfChild(lXDElement, indexOfChild);
				}
				else
				{
					// Removal shifted later children down one place, so the index steps back to
					// visit the child now at i. Example: children [A, B] with no base match for A:
					// A is removed, B moves to 0, i becomes -1 and the loop increments it back to
					// 0.
					i--;
				}
			}

			this.userLXD.Device.RemoveChild(this.userLXD.Device.AdapterUsing);
			this.baseDeviceLXD.Device.AdapterUsing.CloneTo(this.userLXD.Device);
			this.userLXD.Device.AdapterUsing.Reference = this.baseDeviceLXD.DescriptionInformation.PDBID;
			this.userLXD.Device.SetIndexOfChild(this.userLXD.Device.AdapterUsing, 0);
			this.baseDeviceLXD.Device.SlotList.CloneTo(this.userLXD.Device);
		}

		#endregion private members
	}
}
