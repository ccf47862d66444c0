/*
 * Installs, uninstalls and loads HTML5 control elements kept in a repository folder tree laid out
 * as html5controls/company/name/version. Installation routes every file-system change through an
 * UndoManager, so a failure or a declined overwrite restores the earlier state. Loading walks the
 * three folder levels and reads each version folder's description, persistent texts, inputs and
 * icons. Uninstalling deletes the matching version folder and then removes name and company
 * folders left without subfolders. An instance comes from the public constructor or ForReading,
 * and both take a RepositorySource whose RootFolder anchors every path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ObjectsWin;
using System.Xml.Serialization;
using System.Drawing;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region class Htlm5ControlsFileSystemRepositorySourceWrapper
	public class Htlm5ControlsFileSystemRepositorySourceWrapper : FileSystemRepositorySourceProfileWrapper
	{
		#region constants
		public const string ElementDecriptionHtml5 = "ElementDescription.html5control.xml";
		public const string LargeIconBmp = "largeicon0.bmp";
		public const string SmallIconBmp = "smallicon0.bmp";
		#endregion

        #region members
		/// <summary>
		/// Source assigned to every identification this class creates; its RootFolder is the base
		/// of all paths built here.
		/// </summary>
		private RepositorySource _repositorySource;
        #endregion

        #region short profile classes
        /// <summary>
        /// Pairs a repository profile with a list of element identifications; the list starts empty
        /// and is returned by reference, so callers fill it in place.
        /// </summary>
        private class ChangeInstallationInformation
        {
            private RepositoryProfile _profile;
            private List<IVisualElementIdentification> _elementsToWorkOn = new List<IVisualElementIdentification>();

            public ChangeInstallationInformation(RepositoryProfile profileToChange)
            {
                Debug.Assert(profileToChange != null);
                _profile = profileToChange;
            }

            /// <summary>
            /// Leaves Profile null.
            /// </summary>
            public ChangeInstallationInformation()
            {
            }

            public RepositoryProfile Profile { get { return _profile; } }
            public List<IVisualElementIdentification> Elements
            {
                get { return _elementsToWorkOn; }
            }
        }
        #endregion


		/// <summary>
		/// The null check is only a debug assertion; ForReading throws instead.
		/// </summary>
		public Htlm5ControlsFileSystemRepositorySourceWrapper(RepositorySource src)
		{
			Debug.Assert(src != null);
			_repositorySource = src;
		}

		#region constructors
		/// <summary>
		/// Only ForReading calls this; it sets the source through an object initializer.
		/// </summary>
		private Htlm5ControlsFileSystemRepositorySourceWrapper()
		{
		}
		#endregion

		/// <summary>
		/// Root "R", company "C", name "N", version "1.0" give R\html5controls\C\N\1.0. Company and
		/// Version come from the HTML5 identification interface; Name and the root folder come from
		/// the base identification.
		/// </summary>
		internal static string GetElementFolder(IVisualElementIdentification elem)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			IHtml5VisualElementIdentification element = elem as IHtml5VisualElementIdentification;
			string stFolder = Path.Combine(Path.Combine(Path.Combine(Path.Combine(elem.Source.RootFolder, "html5controls"), element.Company), elem.Name), element.Version);
			return stFolder;
		}
		#region methods

		/// <summary>
		/// stElementPath is the element description file; its directory is the base for the
		/// element's additional files. Returns null when the user declines to overwrite; any other
		/// failure rolls back and rethrows.
		/// </summary>
		internal IVisualElementIdentification InstallElement(string stElementPath)
		{
			Debug.Assert(stElementPath != null, "stElementPath != null");
			Html5ControlVisualElementIdentification elementIdentification = new Html5ControlVisualElementIdentification(stElementPath);
			string stSourcePath = Path.GetDirectoryName(stElementPath);
			elementIdentification.Source = _repositorySource;

			// Every change below goes through this manager so that RestoreState can undo all
			// earlier steps.
			UndoManager undoMan = new UndoManager();

			try
			{
				//make sure that the html5controls folder exists
				string stHtml5ControlsFolder = Html5ControlsRelativePath("");
				// On first install the html5controls folder is created together with a description
				// file and two icon files with index 0.
				if (!Directory.Exists(stHtml5ControlsFolder))
				{
					undoMan.DoAction(new CreateFolderAction(stHtml5ControlsFolder));
					undoMan.DoAction(new CreateFileAction(Path.Combine(stHtml5ControlsFolder, ElementDescriptionFileName)));
					// provide simple BMP files
					string smallIcon = string.Format("{0}{1}.bmp", SmallIconBase, 0);
					string largeIcon = string.Format("{0}{1}.bmp", LargeIconBase, 0);
					undoMan.DoAction(new CreateFileAction(Path.Combine(stHtml5ControlsFolder, smallIcon)));
					undoMan.DoAction(new CreateFileAction(Path.Combine(stHtml5ControlsFolder, largeIcon)));
				}

				//make sure that the element's company folder exists:
				string stCompanyFolder = EnsurePathBelowFolder(stHtml5ControlsFolder, Path.Combine(stHtml5ControlsFolder, elementIdentification.Company));
				if (!Directory.Exists(stCompanyFolder))
				{
					undoMan.DoAction(new CreateFolderAction(stCompanyFolder));
				}

				//make sure that the element's folder exists:
				string stElementNameFolder = EnsurePathBelowFolder(stCompanyFolder, Path.Combine(stCompanyFolder, elementIdentification.Name));
				// True when the name folder already existed, meaning some version of this element
				// is installed, possibly the same one.
				bool bHasOverwritten = true;
				if (!Directory.Exists(stElementNameFolder))
				{
					undoMan.DoAction(new CreateFolderAction(stElementNameFolder));
					bHasOverwritten = false;
				}

				//make sure that the element's version folder exists:
				string stElementVersionFolder = EnsurePathBelowFolder(stElementNameFolder, Path.Combine(stElementNameFolder, elementIdentification.Version));
				if (!Directory.Exists(stElementVersionFolder))
				{
					undoMan.DoAction(new CreateFolderAction(stElementVersionFolder));
				}

				// check if other version of element is installed
				if (bHasOverwritten)
				{
					// Declining undoes the folders created so far; the finally block still runs
					// Finish.
					if (!this.PromptOverwrite(elementIdentification.Name))
					{
						undoMan.RestoreState();
						return null;
					}
					else
					{
						// Runs after the new version folder exists and keeps only the folder whose
						// name equals the new version.
						InstallElementRemoveOtherInstalledVersions(stElementNameFolder, elementIdentification.Version, undoMan);
					}
				}

				// Add the complete path to the Html5ControlVisualElementIdentification
				elementIdentification.ElementRootPath = stElementVersionFolder;

				//write folder content
				WriteElementFolders(undoMan, elementIdentification);

				//copy element description file
				string stSource = stElementPath;
				string stDestination = Path.Combine(stElementVersionFolder, ElementDecriptionHtml5);
				// The description is stored under a fixed file name, whatever the source file is
				// called.
				undoMan.DoAction(new FileCopyAction(stSource, stDestination));


                //copy element resource files:
                foreach (string stFile in elementIdentification.AdditionalFiles)
				{
					// Relative subpaths of additional files are kept, but each one must resolve
					// inside the version folder.
					string stFileDestination = EnsurePathBelowFolder(stElementVersionFolder, Path.Combine(stElementVersionFolder, stFile));
					undoMan.DoAction(new FileCopyAction(Path.Combine(stSourcePath, stFile), stFileDestination));
				}

				// write a formatinfo file into the version folder
                undoMan.DoAction(new WriteFormatInfoFileAction(Path.Combine(stElementVersionFolder, "formatinfo"), 3, 4));

				// write persistant texts:
				WritePersistantTexts(undoMan, Path.Combine(stElementVersionFolder, PersistantTextsTable),
					elementIdentification);

				// write inputs:
				WriteInputInformation(undoMan, Path.Combine(stElementVersionFolder, InputsFileName), elementIdentification);

                // A second formatinfo file is written at the repository root, with values separate
                // from the per-version one.
                undoMan.DoAction(new WriteFormatInfoFileAction(Path.Combine(_repositorySource.RootFolder, "formatinfo"), 1, 1));
            }
            catch (Exception x)
            {
                Debug.WriteLine(x.Message);
                // Rolls back before the rethrow, so the caller sees the original exception with
                // the folders already restored.
                undoMan.RestoreState();
                throw;
            }
            finally
            {
                // Runs on every exit, including the declined-overwrite return; afterwards the
                // primary project's undo history, if there is a project, is cleared.
                undoMan.Finish();
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle).Clear();
            }

			return elementIdentification;
		}

		static private string EnsurePathBelowFolder(string stBaseFolder, string stPath)
		{
			// The base ends with exactly one separator, so base "C:\a\b" does not accept
			// "C:\a\bc\x". A path equal to the base itself is rejected.
			string stFullBase = Path.GetFullPath(stBaseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string stFullPath = Path.GetFullPath(stPath);
			if (!stFullPath.StartsWith(stFullBase, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Path is not located below the folder " + stBaseFolder, "stPath");
			// The check compares full paths case-insensitively but returns the unnormalized input.
			return stPath;
		}

		/// <summary>
		/// Only direct subfolders are examined; each deletion goes through the undo manager so it
		/// can be restored.
		/// </summary>
		static private void InstallElementRemoveOtherInstalledVersions(string stControlNameFolder, string stVersion, UndoManager undoMan)
		{
			// look for other versions of the element:
			foreach (string eachVersionFolder in Directory.GetDirectories(stControlNameFolder))
            {
				if (!(stVersion.Equals(Path.GetFileName(eachVersionFolder), StringComparison.OrdinalIgnoreCase)))
				{
					//delete the folder:
					undoMan.DoAction(new DeleteFolderAction(eachVersionFolder));
				}
			}
		}

		/// <summary>
		/// Throws for a null or non-HTML5 identification. Scans every company/name/version folder
		/// and deletes those whose three names match case-insensitively; the deletion bypasses any
		/// undo manager.
		/// </summary>
		internal void UninstallElement(IVisualElementIdentification identification)
		{
			if (identification == null)
				throw new ArgumentNullException("identification");
			if (!(identification is IHtml5VisualElementIdentification))
				throw new ArgumentException("wrong type", "identification");
			IHtml5VisualElementIdentification html5ControlName = (IHtml5VisualElementIdentification)identification;

			string[] stHtml5ControlsRootFolders = GetHtml5ControlsRootFolders();
			// The helper returns an empty array rather than null when the folder is missing, so in
			// that case the loop below simply does not run.
			if (stHtml5ControlsRootFolders == null)
				return;

			foreach (string eachPath in stHtml5ControlsRootFolders)
			{
				string stCompanyFolderName = Path.GetFileName(eachPath);
				string[] stSubFolders = GetHtml5ControlsRelativeFolders(stCompanyFolderName);
				foreach (string eachStSubFolders in stSubFolders)
				{
					string stControlFolderName = Path.GetFileName(eachStSubFolders);
					string[] stVersionFolders = GetHtml5ControlsRelativeFolders(Path.Combine(stCompanyFolderName, stControlFolderName));
					foreach (string eachStVersionFolder in stVersionFolders)
					{
						string stVersion = Path.GetFileName(eachStVersionFolder);
						if (html5ControlName.Company.Equals(stCompanyFolderName, StringComparison.OrdinalIgnoreCase)
							&& identification.Name.Equals(stControlFolderName, StringComparison.OrdinalIgnoreCase)
							&& html5ControlName.Version.Equals(stVersion, StringComparison.OrdinalIgnoreCase)
							)
						{
							//uninstall element:
							UninstallElementDeleteFolders(stCompanyFolderName, stControlFolderName, stVersion);
						}

					}
				}
			}
		}

		/// <summary>
		/// Removes the version folder, then the name folder only if it has no subfolders left, then
		/// the company folder likewise. Files alone do not keep a parent folder, because the
		/// deletes are recursive. Errors are swallowed, so a partial removal can remain without
		/// notice.
		/// </summary>
		private void UninstallElementDeleteFolders(string stCompany, string stControlName, string stVersion)
		{
			try
			{
				string stCompanyFolder = Path.Combine(Html5ControlsRootFolder(), stCompany);
				string stControlNameFolder = Path.Combine(stCompanyFolder, stControlName);

				Directory.Delete(Path.Combine(stControlNameFolder, stVersion), true);

				if (Directory.GetDirectories(stControlNameFolder).Length != 0)
					return;
				Directory.Delete(stControlNameFolder, true);

				if (Directory.GetDirectories(stCompanyFolder).Length != 0)
					return;
				Directory.Delete(stCompanyFolder, true);
			}
			catch (Exception)
			{
			}
		}

		public bool PromptOverwrite(string stElementName)
        {
            string stText = string.Format(Strings.PromptOverwrite, stElementName);

            // The default answer is No, and any result other than Yes counts as refusal.
            switch (APEnvironment.MessageService.Prompt(stText, PromptChoice.YesNo, PromptResult.No, "PromptOverwrite", null))
            {
                case PromptResult.Yes:
                    return true;
                default:
                    return false;
            }
        }

        private void WriteElementFolders(UndoManager undoMan, IVisualElementIdentification element)
		{
			Debug.Assert(_repositorySource != null);
			// The action receives the html5controls root rather than the version folder, plus the
			// undo manager itself.
			undoMan.DoAction(new WriteElementFolderAction(Html5ControlsRelativePath(""),
				element, undoMan));
			// project info not written, because engine needs to be available for that!
		}

		private void WritePersistantTexts(UndoManager undoMan, string stFileName, Html5ControlVisualElementIdentification element)
		{
			PersistantTextListObject ptext = new PersistantTextListObject(element.ElementTextList);
			undoMan.DoAction(new WritePersistantTextListObjectAction(stFileName, ptext));
		}

		private void WriteInputInformation(UndoManager undoMan, string stFileName, Html5ControlVisualElementIdentification element)
        {
            undoMan.DoAction(new WriteInputInformationAction( stFileName, element.AvailableInputs));
		}

		/// <summary>
		/// Unlike the public constructor, this throws for a null source.
		/// </summary>
		public static Htlm5ControlsFileSystemRepositorySourceWrapper ForReading(RepositorySource src)
		{
			if (src == null)
				throw new ArgumentNullException("src");
			return new Htlm5ControlsFileSystemRepositorySourceWrapper() { _repositorySource = src };
		}

		/// <summary>
		/// Returns null when no element loads. The inputs of all elements are collected in one flat
		/// array that is passed to RepositoryContent alongside the elements.
		/// </summary>
		public RepositoryContent LoadHtml5Controls()
		{
			List<IVisualElementIdentification> visElemList = new List<IVisualElementIdentification>();
			List<IVisualElementInputInformation> inputs = new List<IVisualElementInputInformation>();

			string[] stHtml5ControlsRootFolders = GetHtml5ControlsRootFolders();
			if (stHtml5ControlsRootFolders != null)
            {
				foreach (string eachStPath in stHtml5ControlsRootFolders)
				{
					string stCompanyFolderName = Path.GetFileName(eachStPath);

					foreach(string eachStFolder in GetHtml5ControlsRelativeFolders(stCompanyFolderName))
					{
						string stControlNameFolderName = Path.GetFileName(eachStFolder);
					
						foreach(string eachStVersion in GetHtml5ControlsRelativeFolders(Path.Combine(stCompanyFolderName, stControlNameFolderName)))
						{
							string stHtml5ControlNameFolder;
							string stVersion = Path.GetFileName(stHtml5ControlNameFolder = eachStVersion);
							
							try
							{
								// The list collects the inputs of all elements; each element gets
								// only the inputs added for it.
								int iFirstInput = inputs.Count;

								// check for formatversion!
                                new VersionInfo(Path.Combine(stHtml5ControlNameFolder, "formatinfo"), FileSystemRepositorySourceWrapper.ENCODING);

								#region find element and its elementdescription file
								// Null when the description file is missing or cannot be
								// deserialized.
								Html5ControlVisualElementIdentification element = ReadElementFromFolder(stCompanyFolderName, stVersion, stHtml5ControlNameFolder);
								#endregion

								#region find persistent texts
								PersistantTextListObject ptext = ReadPersistantTextListObject(stHtml5ControlNameFolder);
								if (ptext != null)
									element.PersistantTexts = ptext;
								#endregion

								if (element != null)
								{
									visElemList.Add(element);

									#region find inputs
									AllInputsPersistentInfo inputInfo = ReadInputsInfo(stHtml5ControlNameFolder);
									if (inputInfo != null)
									{
										inputs.AddRange(inputInfo.AllInputs);
									}
									else
									{
										// An element without an inputs file still gets exactly one
										// default input.
										inputs.Add(new VisualElementInputInformation());
									}
									// If earlier elements added 3 inputs and this one adds 2,
									// iFirstInput is 3 and the range is (3, 2).
									element.AvailableInputs = inputs.GetRange(iFirstInput, inputs.Count - iFirstInput).ToArray();
									#endregion
								}
							}
							catch
							{ }
						}
					}
				}
			}
			
			if (visElemList.Count > 0)
				return new RepositoryContent(_repositorySource, visElemList.ToArray(), inputs.ToArray());
			return null;
		}

		protected override string ElementFolder(IVisualElementIdentification elem)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			return GetElementFolder(elem);
		}

		protected override bool IsElementFolder(string stElementFolder)
		{
			// look for element's description file (its existence makes it an element folder)
			DirectoryInfo diFolder = new DirectoryInfo(stElementFolder);
			// Only files directly in the folder are checked, and names are compared
			// case-insensitively.
			foreach (FileInfo file in diFolder.GetFiles())
			{
				if (string.Compare(file.Name, ElementDescriptionFileName, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}
			return false;
		}

		private Html5ControlVisualElementIdentification ReadElementFromFolder(string stCompany, string stVersion, string stElementFolder)
		{
			Debug.Assert(IsElementFolder(stElementFolder));
			Html5ControlVisualElementIdentification info = new Html5ControlVisualElementIdentification();
			info.Source = _repositorySource;
			// The type name is the last segment of the folder, which is the version folder when
			// called from LoadHtml5Controls.
			info.TypeName = System.IO.Path.GetFileName(stElementFolder);

			VisualElementPersistentInfo pInfo = ReadElementPersistentInfo(info, stElementFolder);
			if (pInfo != null)
				info.ForPersistency = pInfo;
			else
				return null;

			#region read icons
			// One icon pair per sub-element type, with at least one: 0 sub-types give 1 slot, and
			// 3 give slots 0 to 2.
			int iFinalLoop = info.SubElementTypes.Length == 0 ? 1 : info.SubElementTypes.Length;
			info.SmallIcons = new Icon[iFinalLoop];
			info.LargeIcons = new Icon[iFinalLoop];
			for (int i = 0; i < iFinalLoop; i++)
			{
				try
				{
					// A missing or unreadable bitmap falls back to the default icon; the bitmap is
					// disposed after conversion.
					using (Bitmap b = new Bitmap(Path.Combine(stElementFolder, IconFileName(i, true))))
						info.SmallIcons[i] = ImageHelper.IconFromBitmap(b);
				}
				catch
				{
					info.SmallIcons[i] = Common.Icons.VisualElemSmall;
				}
				try
				{
					using (Bitmap b = new Bitmap(Path.Combine(stElementFolder, IconFileName(i, false))))
						info.LargeIcons[i] = ImageHelper.IconFromBitmap(b);
				}
				catch
				{
					info.LargeIcons[i] = Common.Icons.VisualElemLarge;
				}
			}
			#endregion

			return info;
		}

		private VisualElementPersistentInfo ReadElementPersistentInfo(IVisualElementIdentification info, string stElementFolder)
		{
			string stPath = Path.Combine(stElementFolder, ElementDescriptionFileName);
			if (AuthFile.Exists(stPath))
			{
				using (AuthFileStream stream = new AuthFileStream(stPath, FileMode.Open, FileAccess.Read))
				{
					try
					{
						// The cast sits inside the try, so a payload of the wrong type also yields
						// null.
						VisualElementPersistentInfo p = (VisualElementPersistentInfo)LoadSaveHelper.LoadObject(stream);
						Html5ControlVisualElementPersistentInfo c = p as Html5ControlVisualElementPersistentInfo;
						if(c != null){
							// Only HTML5 descriptions get the folder path; other types are
							// returned unchanged.
							c.ElementRootPath = stElementFolder; // add additional information for future purposes
						}
						return p;
					}
					catch
					{
					}
				}
			}
			return null;
		}

		private PersistantTextListObject ReadPersistantTextListObject(string stElementFolder)
		{
			string stPath = Path.Combine(stElementFolder, PersistantTextsTable);
			if (AuthFile.Exists(stPath))
			{
				using (AuthFileStream stream = new AuthFileStream(stPath, FileMode.Open, FileAccess.Read))
				{
					try
					{
						// A missing file, a failed load or a wrong type all give null.
						return (PersistantTextListObject)LoadSaveHelper.LoadObject(stream);
					}
					catch
					{
						return null;
					}
				}
			}
			return null;
		}

		private AllInputsPersistentInfo ReadInputsInfo(string stElementFolder){
			string stPath = Path.Combine(stElementFolder, InputsFileName);
			AuthFileStream stream;
			if (AuthFile.Exists(stPath))
			{
				using (stream = new AuthFileStream(stPath, FileMode.Open, FileAccess.Read)){
					// This method has no catch, so deserialization errors go to the caller.
					return((AllInputsPersistentInfo)LoadSaveHelper.LoadObject(stream));
                }
			}
			return null;
		}

		/// <summary>
		/// Deletes all files or folders below the html5controls folder of the repository
		/// </summary>
		internal void DestroyRepository()
		{
			FileUtilities.DeleteFolderContents(this.Html5ControlsRootFolder());
		}

		private string Html5ControlsRootFolder()
		{
			return Path.Combine(_repositorySource.RootFolder, "html5controls");
		}

		private string Html5ControlsRelativePath(string stRootFoler, string stFile)
		{
			// The result is always below the html5controls folder; an empty stFile gives that
			// folder itself.
			return Path.Combine(this.Html5ControlsRootFolder(), stFile);
		}
		private string Html5ControlsRelativePath(string stFile)
		{
			return Html5ControlsRelativePath(_repositorySource.RootFolder, stFile);
		}

		private string[] GetHtml5ControlsRootFolders()
		{
			string html5ControlsFolder = this.Html5ControlsRootFolder();
			if (!Directory.Exists(html5ControlsFolder))
				return new string[0];
			// These are the company-level folders.
			return Directory.GetDirectories(html5ControlsFolder);
		}

		private string[] GetHtml5ControlsRelativeFolders(string stSubDir)
		{
			// stSubDir is relative to html5controls; a missing folder makes
			// Directory.GetDirectories throw.
			return Directory.GetDirectories(this.Html5ControlsRelativePath(this.Html5ControlsRootFolder(), stSubDir));
		}


		#endregion
	}
	#endregion
}
