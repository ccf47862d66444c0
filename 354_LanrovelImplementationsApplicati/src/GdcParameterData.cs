/*
 * Wraps one GDC parameter file as application data. The constructor reads the file through the
 * parameter file manager into a dictionary keyed by ApplicationDataIndex. It classifies where the
 * data came from by the description file's extension or the device name, and it may import and
 * install a matching pdb file found beside the GDC file. That dictionary then drives the display
 * rows, text lookups and the checks that run against other files in a data set. Services are
 * resolved lazily through SystemManager, and ParameterChangeable and the exclude flags depend on
 * the Source chosen during construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Lpk;
using DorsaVo;
using DorsaVo.Common;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Implementations.ApplicationData
{
	using Lanrovel.Engineering;

	public class GdcParameterData : IApplicationDataFileGdc, IApplicationDataFile, IApplicationDataParameterChangeable
	{
		/// <summary>
		/// Filled through the [Dependency] setter when the ParameterFileManager getter triggers
		/// injection.
		/// </summary>
		private IParameterFileManager parameterFileManager;
		private IPackageManager packageManager;
		private IModuleRepository moduleRepository;
		private readonly ApplicationDataType dataType = new ApplicationDataType();
		/// <summary>
		/// Returned by NumberOfAppearance; one GDC data file counts as a single appearance.
		/// </summary>
		private const Int32 NumberOfGdcParameterData = 1;
		/// <summary>
		/// Stays null until SetFileData runs, which replaces it with an empty dictionary even when
		/// the file does not exist.
		/// </summary>
		private IDictionary<ApplicationDataIndex, String> data;

		#region Local Services

		#region Services for file operations handling

		[Dependency]
		public IParameterFileManager ParameterFileManager
		{
			// Resolves lazily: InjectServices writes the field back through the setter. On a
			// resolution failure it returns null, and SetFileData then skips reading the file
			// entirely.
			get
			{
				if (parameterFileManager == null)
				{
					try
					{
						SystemManager.InjectServices(this);
					}
					catch (global::Unity.ResolutionFailedException)
					{
						return null;
					}
				}
				return parameterFileManager;
			}
			set
			{
				parameterFileManager = value;
			}
		}
		#endregion

		#region Services for "SOC safety data handling"
		protected IPackageManager PackageManager
		{
			get
			{
				// Cached after the first lookup, so later calls reuse the same service instance.
				return packageManager ?? (packageManager = SystemManager.GetService<IPackageManager>());
			}
		}
		protected IModuleRepository ModuleRepository
		{
			get
			{
				return moduleRepository ?? (moduleRepository = SystemManager.GetService<IModuleRepository>());
			}
		}
		#endregion

		#endregion


		#region IApplicationDataFileGdc Members
		public GdcDataSource Source { get; internal set; }
		public Boolean? LoadLanrovelDefault { get; internal set; }

		#endregion

		#region IApplicationDataFile Members

		public IReadOnlyCollection<String> ApplicationDataFiles
		{
			get
			{
				// Returns null rather than an empty collection when no file name is set.
				return !String.IsNullOrEmpty(FullFileName) ? new ReadOnlyCollection<String>(new[] { FullFileName }) : null;
			}
		}

		public IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
		{
			get
			{
				return
					!String.IsNullOrEmpty(FullFileName)
						? new ReadOnlyCollection<AbstractFile>(new AbstractFile[] { new DiskFile(FullFileName) })
							: null;
			}
		}

		public IDictionary<AbstractFile, String> SafetyDataAbstractFiles
		{
			get
			{
				return null;
			}
		}

		public Int32 NumberOfAppearance
		{
			get
			{
				return NumberOfGdcParameterData;
			}
		}

		public String FullFileName { get; set; }

		public ApplicationDataType DataType
		{
			get
			{
				return dataType;
			}
		}
		/// <summary>
		/// Returns null when the data set holds no conflict. Otherwise it returns a code for the
		/// first conflicting other file, with res carrying two formatted pdb ids for the 5003 case
		/// only. For example, an own id "PDB1234 " and a device id "pdb1234" both format to "1234",
		/// so they compare equal ignoring case and no conflict is reported.
		/// </summary>
		public IResult<int> Addable(IApplicationDataSet applicationDataFiles)
		{
			if (applicationDataFiles == null)
				return null;

			var res = new string[2];

			foreach (IApplicationDataFile adf in applicationDataFiles.Content)
			{
				// Skips this instance so a set that already contains it does not conflict with
				// itself.
				if (!adf.Equals(this))
				{
					if (adf.DataType.Index == ApplicationIndexes.ParameterData)
						return new Result<int>(2, res);

					if (adf.DataType.Index == ApplicationIndexes.GdcParameter)
						return new Result<int>(6, res);

					if (adf.DataType.Index == ApplicationIndexes.BinProgram)
					{
						var desc = ((IApplicationDataFileBin)adf).DeviceDescription;
						if (desc != null)
						{
							// Reads the pdb id from the description of the device that the bin
							// program targets.
							var pdb = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(desc).Device.EnclosingLXD.DescriptionInformation.PDBID;
							if (String.Compare(FormatPdbId(GetDataText(ApplicationDataIndex.ParameterFileInfoPdbId)), FormatPdbId(pdb), StringComparison.OrdinalIgnoreCase) != 0)
							{
								res[0] = FormatPdbId(pdb);
								res[1] = FormatPdbId(GetDataText(ApplicationDataIndex.ParameterFileInfoPdbId));
								return new Result<int>(5003, res);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A null set counts as addable. Otherwise a motor encoder file alone blocks adding, as
		/// does the combination of a communication encoder file with a bin program.
		/// </summary>
		public bool SomethingAddable(IApplicationDataSet applicationDataFiles)
		{
			if (applicationDataFiles == null)
				return true;
			var temp = new List<IApplicationDataFile>(applicationDataFiles.Content);

			// Removes only the first element equal to this instance, so the loop below sees just
			// the other files.
			temp.Remove(this);

			var foundMot = false;
			var foundCom = false;
			var foundBin = false;


			foreach (IApplicationDataFile adf in temp)
			{
				if (adf.DataType.Index == ApplicationIndexes.OLD_ENCODER_MOTOR)
					foundMot = true;

				if (adf.DataType.Index == ApplicationIndexes.OLD_ENCODER_COM)
					foundCom = true;

				if (adf.DataType.Index == ApplicationIndexes.BinProgram)
					foundBin = true;
			}

			if (foundMot || (foundCom && foundBin))
			{
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Order matters here. SetFileData must run first because CheckIfOldStylePdbIsAvailable
		/// relies on the Source and dictionary entries it produces. The description index is
		/// reloaded only when a pdb package was newly installed.
		/// </summary>
		public GdcParameterData(String fileName)
		{
			FullFileName = fileName;

			DataType.Name = "GDC parameter data file";
			DataType.Index = ApplicationIndexes.GdcParameter;
			DataType.InternalIndex = ApplicationIndexes.GdcParameter;
			DataType.Extension = "gdc";
			Source = GdcDataSource.None;
			LoadLanrovelDefault = null;
			SetFileData(fileName);

			if (CheckIfOldStylePdbIsAvailable())
			{
				var ds = SystemManager.GetService<IDescriptionManager>();
				if (ds != null)
					ds.LoadDescriptionIndex();
			}

			// HasExcludeMotorParameter is computed only for pdb-based data and otherwise keeps its
			// default of false.
			if (Source == GdcDataSource.GdcOrEqual)
			{
				HasExcludeMotorParameter = IsC58Writable;
				return;
			}
		}

		public Boolean FileState { get; set; }

		public int FileStateErrorIndex { get; set; }

		public Boolean HasPassword { get; set; }

		public String Password { get; set; }

		public Boolean RequiresLoaderPassword { get; set; }

		public Boolean LdaHasSocSafetyData { get { return false; } }

		public Boolean SafetyFilesConfigured { get { return false; } }

		public Boolean HasLoaderPassword { get; set; }

		public byte[] LoaderPassword { get; set; }

		public VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload { get { return VersionInCompatibleReasons.None; } }

		public DiskFolder TemporaryFolder { get; set; }

		public String GetDataText(ApplicationDataIndex index)
		{
			String dt;
			// Yields null both when the file was never read and when the key is absent.
			return data != null && data.TryGetValue(index, out dt) ? dt : null;
		}

		public ParameterChangeTypes ParameterChangeable
		{
			get
			{
				// Data whose source is ldp-based (or recognised by device name) allows no
				// parameter exclusion. Every other source, including None, reports motor and
				// communication exclusion as possible.
				return Source == GdcDataSource.EngineerEasyStarterOrEqual ? ParameterChangeTypes.None : ParameterChangeTypes.MotorCommunication;
			}
		}

		public Boolean HasExcludeCommunicationParameter
		{
			get
			{
				return ParameterChangeable == ParameterChangeTypes.MotorCommunication;
			}
		}

		public Boolean HasExcludeMotorParameter { get; internal set; }

		public Boolean ExcludeCommunicationParameter { get; set; }

		public Boolean ExcludeMotorParameter { get; set; }

		private void SetFileData(String fileName)
		{
			data = new Dictionary<ApplicationDataIndex, String>();
			// The dictionary is reset before the existence check, so GetDataText and FileInfo work
			// on an empty map for a missing file.
			FileInfo fi = new FileInfo(fileName);
			if (!fi.Exists)
				return;

			if (ParameterFileManager != null)
			{
				// Set gdc file data
				data.Add(ApplicationDataIndex.FileName, fi.Name);
				data.Add(ApplicationDataIndex.FilePath, fi.FullName);
				DateTime dt = File.GetCreationTime(fi.FullName);
				// Produces day.month.year hour:minute, with two-digit fields and a four-digit
				// year, using the regional culture settings.
				String date = String.Format(CultureSettings.RegionalSettings,
											"{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}",
											dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute);
				data.Add(ApplicationDataIndex.FileCreationDate, date);



				// The dictionary is freshly created above, so each Add below inserts its key once.
				IParameterFileInfo pdi = ParameterFileManager.ReadParameterFile(fi);

				// Set pdb/ldp  data
				data.Add(ApplicationDataIndex.ParameterFileInfoName, pdi.Name);
				data.Add(ApplicationDataIndex.ParameterFileInfoPdbId, pdi.PdbId);
				data.Add(ApplicationDataIndex.ParameterFileInfoPdbName, pdi.PdbName);
				data.Add(ApplicationDataIndex.ParameterFileInfoValueCount, pdi.ParameterValueCount.ToString(CultureInfo.InvariantCulture));

				// The extension of the description file name decides the source. A name ending in
				// "ldp" and one ending in "pdb" cannot both match, so at most one of these two
				// branches sets it.
				if (pdi.PdbName.EndsWith("ldp", StringComparison.OrdinalIgnoreCase))
				{
					Source = GdcDataSource.EngineerEasyStarterOrEqual;
				}

				if (pdi.PdbName.EndsWith("pdb", StringComparison.OrdinalIgnoreCase))
				{
					Source = GdcDataSource.GdcOrEqual;
				}

				// Fallback when neither extension matched: the source is recognised by device
				// names contained in the parameter file name.
				if (Source == GdcDataSource.None)
				{
					if (pdi.Name.Contains("8400") ||
						pdi.Name.Contains("9400") ||
						pdi.Name.Contains("i950"))
					{
						Source = GdcDataSource.EngineerEasyStarterOrEqual;
					}
				}

				// Set Exclude Lanrovel Default element
				if (pdi.LoadLanrovelDefaultSetting.HasValue)
				{
					if (pdi.LoadLanrovelDefaultSetting.Value)
					{
						LoadLanrovelDefault = true;
						data.Add(ApplicationDataIndex.LoadLanrovelDefaultSettings, "1");
					}
					else
					{
						LoadLanrovelDefault = false;
						data.Add(ApplicationDataIndex.LoadLanrovelDefaultSettings, "0");
					}
				}
			}
		}

		private bool CheckIfOldStylePdbIsAvailable()
		{
			var source = Source as GdcDataSource?;
			// Only pdb-based data with file path, pdb name and pdb id entries proceeds; anything
			// else returns false.
			if (source == null || source != GdcDataSource.GdcOrEqual) // if not old pdb do nothing
				return false;
			if (!data.ContainsKey(ApplicationDataIndex.FilePath)) // if full file name is not available do nothing
				return false;
			if (!data.ContainsKey(ApplicationDataIndex.ParameterFileInfoPdbName)) // if descriptionfile name is not available do nothing
				return false;
			if (!data.ContainsKey(ApplicationDataIndex.ParameterFileInfoPdbId)) // drive must exists
				return false;

			var gdc = new FileInfo(data[ApplicationDataIndex.FilePath]);
			if (gdc.Directory != null)
			{
				var packageFilesAvailable = false;
				// A pdb file qualifies when the stored pdb name contains its file name and the id
				// read from its header equals the stored pdb id exactly (ordinal, case-sensitive).
				foreach (var pdb in gdc.Directory.GetFiles("*.pdb")) // search for pdb files in the same directory as the gdc
				{
					if (data[ApplicationDataIndex.ParameterFileInfoPdbName].Contains(pdb.Name))
					{
						var drive = GetPdbIdPParser(pdb);
						if (!string.IsNullOrEmpty(drive) && string.CompareOrdinal(drive, data[ApplicationDataIndex.ParameterFileInfoPdbId]) == 0)
						// found the pdb file for the gdc file
						{
							if (pdb.DirectoryName != null)
							{
								// create and import a new package from the pdb file
								LPK createdPackage = PackageManager.CreatePackage();
								var importResult = PackageManager.Import(createdPackage, pdb);
								// packageFilesAvailable becomes true only when the package is
								// installed here. Success, failure and an already installed
								// package leave it unchanged, and the latter two only record text
								// under PdbInstalled.
								switch (importResult.Result)
								{
									case ImportResult.Success:
										break;
									case ImportResult.Failed:
										if (!string.IsNullOrEmpty(importResult.ErrorMessage))
											data.Add(ApplicationDataIndex.PdbInstalled, importResult.ErrorMessage);
										break;
									default:
										if (ModuleRepository.GetInstallationState(createdPackage).IsInstalled)
											// the new created package file is already installed, just add the name in the list
											data.Add(ApplicationDataIndex.PdbInstalled, createdPackage.PackageManifest.PackageName.Text);
										else // install the package
										{
											var installedfile = ModuleRepository.InstallPackage(createdPackage, pdb.FullName);
											// Records the path returned by the install, or the pdb
											// file name when none is returned.
											data.Add(ApplicationDataIndex.PdbInstalled, string.IsNullOrEmpty(installedfile) ? pdb.Name : installedfile);
											packageFilesAvailable = true;
										}
										break;
								}
							}
						}
					}
				}
				return packageFilesAvailable;
			}

			return false;
		}

		/// <summary>
		/// Scans lines until one contains "ID=PDB" and returns the text between the first and
		/// second '='. For example, "ID=PDB1234" splits into "ID" and "PDB1234", giving "PDB1234".
		/// Scanning stops with null at an empty line, at end of file, after a line exactly equal to
		/// "Drive", or on any read error.
		/// </summary>
		private static string GetPdbIdPParser(FileInfo pdbFile)
		{
			if (pdbFile.Exists)
			{
				try
				{
					using (TextReader tr = File.OpenText(pdbFile.FullName))
					{
						string line;
						do
						{
							line = tr.ReadLine();
							if (string.IsNullOrEmpty(line)) return null;
							if (line.Contains("ID=PDB"))
							{
								var drive1 = line.Split('=')[1];
								return drive1;
							}
						} while (string.CompareOrdinal(line, "Drive") != 0);
					}
				}
				catch (Exception) { return null; }
			}
			return null;
		}

		/// <summary>
		/// Builds display rows in a fixed order, skipping keys that were never stored.
		/// </summary>
		private ReadOnlyCollection<IApplicationFileDisplayData> GetFileInfoData()
		{
			var list = new List<IApplicationFileDisplayData>();
			if (data != null)
			{
				ApplicationFileDisplayData temp = SetDataText(ApplicationDataIndex.FileName);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.FilePath);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.FileCreationDate);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.ParameterFileInfoName);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.ParameterFileInfoPdbName);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.ParameterFileInfoPdbId);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.ParameterFileInfoValueCount);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.PdbInstalled);
				if (temp != null)
					list.Add(temp);
				temp = SetDataText(ApplicationDataIndex.LoadLanrovelDefaultSettings);
				if (temp != null)
					list.Add(temp);
			}

			return new ReadOnlyCollection<IApplicationFileDisplayData>(list);
		}

		private ApplicationFileDisplayData SetDataText(ApplicationDataIndex index)
		{
			var afdd = new ApplicationFileDisplayData();
			String dt;

			if (data.TryGetValue(index, out dt))
			{
				afdd.DataText = dt;
				// DataIndex holds the integer value of the ApplicationDataIndex key.
				afdd.DataIndex = (int)index;
				return afdd;
			}
			return null;
		}

		/// <summary>
		/// Null becomes empty. A "PDB" prefix (any case) is removed, and the rest is cut to 14
		/// characters, so "PDB" followed by 20 characters keeps only the first 14 of them. Trailing
		/// whitespace is trimmed in every case.
		/// </summary>
		private static String FormatPdbId(String pdbid)
		{
			var pidb = pdbid ?? String.Empty;
			if (pidb.StartsWith("PDB", StringComparison.OrdinalIgnoreCase))
			{
				pidb = pidb.Remove(0, 3);
				if (pidb.Length > 14)
				{
					pidb = pidb.Remove(14, pidb.Length - 14);
				}
			}
			return pidb.TrimEnd();
		}

		/// <summary>
		/// Defaults to true whenever the answer cannot be determined: no pdb name, an invalid path,
		/// a non-pdb file, no matching description, or a device without a code list. It returns
		/// false when the first matching description lacks code 58, lacks its attributes, or does
		/// not grant write access.
		/// </summary>
		private bool IsC58Writable
		{
			get
			{
				// c58 can't be write only
				var ldm = SystemManager.GetService<ILxdDescriptionManager>();
				var ds = SystemManager.GetService<IDescriptionManager>();

				var pdbFile = GetDataText(ApplicationDataIndex.ParameterFileInfoPdbName);

				if (string.IsNullOrEmpty(pdbFile)) // we have no file name we return true;
				{
					return true;
				}

				// Only the part before the first " / " separator is treated as the pdb file name.
				var pdbFileArray = pdbFile.Split(new[] { " / " }, StringSplitOptions.RemoveEmptyEntries);
				var file = pdbFile;
				if (pdbFileArray.Length > 0)
					file = pdbFileArray[0];

				FileInfo fi;
				try
				{
					fi = new FileInfo(file);
				}
				catch (Exception)
				{
					return true;
				}

				if (string.IsNullOrEmpty(fi.Name) || !fi.Name.EndsWith(".pdb", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}

				// Derives the description name to search for. For example, "De_abc.pdb" becomes
				// "de_abc.ldp", with "en_abc.ldp" accepted as an alternative because the name
				// starts with "de".
				var ldpFile = fi.Name.ToLower(CultureInfo.InvariantCulture).Replace(".pdb", ".ldp");
				var ldpFileEn = string.Empty;

				if (ldpFile.StartsWith("De", StringComparison.OrdinalIgnoreCase))
				{
					ldpFileEn = "en" + ldpFile.Substring(2);
				}

				// Only the first description matching either name decides the result, since every
				// path inside the match returns.
				foreach (var desc in ds.DeviceDescriptions)
				{
					if (string.Compare(desc.Name, ldpFile, StringComparison.OrdinalIgnoreCase) == 0 ||
						(!string.IsNullOrEmpty(ldpFileEn) && string.Compare(desc.Name, ldpFileEn, StringComparison.OrdinalIgnoreCase) == 0))
					{
						ds.ResolvePreview(desc);
						var lxd = ldm.GetLxd(desc);

						if (lxd.Device == null || lxd.Device.CodeList == null)
						{
							return true;
						}

						var c58 = lxd.Device.CodeList.GetCode(58);
						if (c58 == null)
						{
							return false;
						}

						var c58Att = c58.ResolveTemplateElement<LXDCodeAttributes>();
						if (c58Att == null)
						{
							return false;
						}

						if (c58Att.HasAccessWrite && c58Att.AccessWrite)
						{
							return true;
						}

						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Rebuilt from the dictionary on every read, so callers get a fresh collection each time.
		/// </summary>
		public IReadOnlyCollection<IApplicationFileDisplayData> FileInfo
		{
			get
			{
				return GetFileInfoData();
			}
		}

		#region nonimplement
		public IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles => null;

		public string LdaEncodedType => null;
		#endregion

		/// <summary>
		/// Does nothing; the file is read once in the constructor.
		/// </summary>
		public void ActivateFileCaching(bool readFilesNow = false)
		{
		}
	}
}
