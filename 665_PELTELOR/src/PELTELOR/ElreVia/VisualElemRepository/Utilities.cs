/*
 * Static helpers for the visual element repository, all working through the shared APEnvironment
 * services rather than state of their own. They resolve library placeholders, read OEM settings,
 * and validate profile names and identifiers. They also locate projects, libraries, signatures and
 * objects, report compile or consistency messages, and copy, delete or compare folder trees.
 * Several come in layered pairs: ResolveAllUnboundPlaceholders builds the dictionary that
 * ResolveUnboundPlaceholdersRecursively walks, CheckProfileNameAndThrow throws what
 * CheckProfileName returns, and the folder comparison recurses through its two overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Security.AccessControl;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Utilities
	public abstract partial class Utilities
	{
		/// <summary>
		/// Each key pairs a project handle with a library manager object guid, and each value lists
		/// item ids inside that object. Nothing happens unless the library loader implements
		/// ILibraryLoader15. Ids that are not placeholders, or placeholders with no
		/// EffectiveResolution, are skipped silently.
		/// </summary>
		public static void ResolveUnboundPlaceholdersRecursively(Dictionary<Tuple<int, Guid>, List<long>> libManItems)
		{
			var loader = APEnvironment.LibraryLoader as ILibraryLoader15;
			if (loader != null)
			{
				foreach (var projectToLibManItemIds in libManItems)
				{
					foreach (var libManItemId in projectToLibManItemIds.Value)
					{
						// The library manager object is read again for every item id, using the
						// key's handle and guid.
						var libManObject = APEnvironment.ObjectMgr.GetObjectToRead(projectToLibManItemIds.Key.Item1,
							projectToLibManItemIds.Key.Item2);
						if (libManObject != null)
						{
							var libMan = libManObject.Object as ILibManObject;
							if (libMan != null)
							{
								var libManItemById = libMan.Find(libManItemId);
								var placeholder = libManItemById as IPlaceholderLibManItem;
								if (placeholder != null && placeholder.EffectiveResolution != null)
								{
									loader.ResolveUnboundPlaceholdersRecursively(projectToLibManItemIds.Key.Item1,
										projectToLibManItemIds.Key.Item2, libManItemById, null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only major and minor are compared, so build and revision are ignored: assembly 3.5.1
		/// with base 3.5.17 is relevant, while 3.6.0 is not.
		/// </summary>
		internal static bool IsVisuProfileRelevantForAssemblyVersion(Version assemblyVersion, Version visuElemBaseVersion)
		{
			return visuElemBaseVersion.Major == assemblyVersion.Major 
				&& visuElemBaseVersion.Minor == assemblyVersion.Minor;
		}

		/// <summary>
		/// Every library the manager reports through GetAllLibraries(false) is packed into a
		/// one-entry dictionary, so the recursive overload sees a single project and object.
		/// </summary>
		internal static void ResolveAllUnboundPlaceholders(int projectHandle, Guid libManObjectGuid)
		{
			var libMan = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, libManObjectGuid).Object as ILibManObject;
			var projectToLibManItemIds = new Dictionary<Tuple<int, Guid>, List<long>>();
			var libManItemIds = new List<long>();
			foreach (var libManItem in libMan.GetAllLibraries(false))
			{
				libManItemIds.Add(libManItem.Id);
			}
			projectToLibManItemIds.Add(new Tuple<int, Guid>(projectHandle, libManObjectGuid), libManItemIds);
			ResolveUnboundPlaceholdersRecursively(projectToLibManItemIds);
		}

		/// <summary>
		/// The project-specific key wins over the general one: for handle 3 the "NoPoolObjects_3"
		/// entry is read first, then "NoPoolObjects". When bUseProjectHandle is false only the
		/// general key is consulted, and false is returned when no key exists.
		/// </summary>
		public static bool GetNoPoolObjectsProjectSpecific(int iProjectHandle, bool bUseProjectHandle)
		{
			IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
			if (bUseProjectHandle)
			{
				if (customization.HasValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle)))
				{
					return customization.GetBoolValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle));
				}
				else if (customization.HasValue("Visualization", "NoPoolObjects"))
				{
					return customization.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}
			else
			{
				if (customization.HasValue("Visualization", "NoPoolObjects"))
				{
					return customization.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}
			return false;
		}

		public static bool IsValidIdentifier(string st)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, true, true, true, true);
			Debug.Assert(scanner != null);
			IToken tokIdent;
			// Match returns a positive value when the scanner recognizes an identifier token in
			// the given text.
			return (scanner.Match(TokenType.Ident, true, out tokIdent) > 0);
		}

		/// <summary>
		/// The part of a profile's or extension's name that a name check is for (the type InvalidProfileNameException
		/// names in its message).
		/// </summary>
		public enum ProfileVersionPart
		{
			eCompany = 0,
			eName = 1,
			eVersion = 2,
		}

		/// <summary>
		/// Checks if the profile name is valid and throws an exception otherwise.
		/// </summary>
		/// <param name="stProfileName"></param>
		/// <param name="bExtension"></param>
		/// <param name="nType"></param>
		/// <returns></returns>
		public static void CheckProfileNameAndThrow(string stProfileName, bool bExtension, int nType)
		{
			// The check itself never throws; this wrapper turns a returned exception into a throw.
			Exception exc = CheckProfileName(stProfileName, bExtension, nType);
			if (exc != null)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Checks if the profile name is valid and returns the exception otherwise.
		/// </summary>
		/// <param name="stProfileName"></param>
		/// <param name="bExtension"></param>
		/// <param name="nType"></param>
		/// <returns></returns>
		public static Exception CheckProfileName(string stProfileName, bool bExtension, int nType)
		{
			// Checks run in order and the first failure wins; null gives ArgumentNullException,
			// every other failure gives InvalidProfileNameException. The name must be usable as a
			// file name, so "a/b" fails, and the reserved "__legacy__" is refused in any casing,
			// "__LEGACY__" included.
			if (stProfileName == null)
			{
				return new ArgumentNullException("stProfileName");
			}
			if (stProfileName.Length == 0)
			{
				return new InvalidProfileNameException(stProfileName, bExtension, nType);
			}
			if (stProfileName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
			{
				return new InvalidProfileNameException(stProfileName, bExtension, nType);
			}
			if (stProfileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) != -1)
			{
				return new InvalidProfileNameException(stProfileName, bExtension, nType);
			}
			if (stProfileName.Equals("__legacy__", StringComparison.OrdinalIgnoreCase))
			{
				return new InvalidProfileNameException(stProfileName, bExtension, nType);
			}
			return null;
		}

		public static IManagedLibrary FindLibraryByDisplayName(string stDisplayName)
		{
			IManagedLibraryRepository resolveFrom;
			return APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out resolveFrom);
		}

		/// <summary>
		/// Tries to convert the input path in a relative file system path, returns the input path otherwise. 
		/// </summary>
		/// <param name="stPath"></param>
		/// <returns></returns>
		public static string NormalizePath(string stPath)
		{
			bool bIsValid;
			return NormalizePath(stPath, out bIsValid);
		}
		
		/// <summary>
		/// Tries to convert the input path in a relative file system path, returns the input path otherwise. 
		/// </summary>
		/// <param name="stPath"></param>
		/// <param name="bIsValid"></param>
		/// <returns></returns>
		public static string NormalizePath(string stPath, out bool bIsValid)
		{
			// bIsValid is set before the Uri is built, so the catch is the only place it turns
			// false.
			try 
			{
				bIsValid = true;
				Uri uri = new Uri(stPath);
				return uri.IsFile ? uri.LocalPath : stPath;
			}
			catch
			{
				bIsValid = false;
				return stPath;
			}
		}
	
		/// <summary>
		/// An empty id maps to the primary project. Otherwise the handle comes from
		/// ProjectHandleIfOpened, which yields -1 when no open project matches.
		/// </summary>
		public static int GetProjectById(string stId)
		{
			if (stId == string.Empty)
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			int nProjectHandle;
			ProjectHandleIfOpened(stId, out nProjectHandle);
			return nProjectHandle;
		}

		/// <summary>
		/// Tries to get the project handle from the projects guid in a string representation.
		/// An empty id yields the primary project. If no project can be identified, -1 is returned.
		/// </summary>
		/// <param name="stDisplayName"></param>
		/// <param name="hProject"></param>
		/// <returns></returns>
		public static bool ProjectHandleIfOpened(string stDisplayName, out int hProject)
		{
			if (stDisplayName == string.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				return true;
			}
			// The given string is compared case-insensitively with each open project's Id, and the
			// first match wins. An empty string with no primary project also ends up here.
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (project.Id.Equals(stDisplayName, StringComparison.OrdinalIgnoreCase))
				{
					hProject = project.Handle;
					return true;
				}
			}
			hProject = -1;
			return false;
		}

		/// <summary>
		/// Finds all element signatures with a visualisation attribute in the given library
		/// </summary>
		/// <param name="stLibId"></param>
		/// <returns></returns>
		public static ISignature[] FindVisualElements(string stLibId)
		{
			// Matches are collected untyped and then copied into a typed array. An unknown library
			// yields an empty array rather than null.
			ArrayList result = new ArrayList();

			IPreCompileContext libraryContext = FindLibraryContext(stLibId);
			if (libraryContext != null)
			{
				foreach (ISignature signatur in libraryContext.AllSignatures)
				{
					if (signatur.HasAttribute("VisualElement"))
					{
						result.Add(signatur);
					}
				}
			}
			ISignature[] results = new ISignature[result.Count];
			result.CopyTo(results);
			return results;
		}

		/// <summary>
		/// Searches for a signature in a precompile context
		/// </summary>
		/// <param name="stLibId"></param>
		/// <param name="stSignature"></param>
		/// <returns></returns>
		public static ISignature FindSignatureInLibrary(string stLibId, string stSignature)
		{
			IPreCompileContext context;
			// The context found along the way is discarded; the other overload exposes it.
			return FindSignatureInLibrary(stLibId, stSignature, out context);
		}


		/// <summary>
		/// Searches for a signature in a precompile context
		/// </summary>
		/// <param name="stLibId"></param>
		/// <param name="stSignature"></param>
		/// <returns></returns>
		public static ISignature FindSignatureInLibrary(string stLibId, string stSignature, out IPreCompileContext comcon)
		{
			// The context is handed back even when it has no signature of that name, so a caller
			// can tell "library not loaded" (null context) apart from "signature missing" (null
			// result).
			comcon = FindLibraryContext(stLibId);
			if (comcon != null)
			{
				return comcon.GetSignature(stSignature);
			}
			return null;
		}

		/// <summary></summary>
		/// <param name="messages"></param>
		/// <returns>
		///     Returns the most fatal severity contained in <paramref name="messages" />.
		///     Returns <see cref="F:PELTELOR.ElreVia.Core.Messages.Severity.None" />, if <paramref name="messages" /> is empty.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="messages" /> is null.></exception>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint")]
		public static Severity GetMostFatalSeverity(IEnumerable<IMessage> messages)
		{
			if (messages == null)
				throw new ArgumentNullException("messages");

            // A smaller Severity value counts as more fatal, so the minimum over all messages is
            // kept. A message replaces the result only when it is below None.
            Severity severity = Severity.None;
			foreach (IMessage message in messages)
			{
				if (message.Severity < severity)
					severity = message.Severity;
			}

			return severity;
		}

		/// <summary>
		/// Finds a pre compile context for a library
		/// </summary>
		/// <param name="stLibId"></param>
		/// <returns></returns>
		public static IPreCompileContext FindLibraryContext(string stLibId)
		{
			// The library id is matched case-insensitively against each context's LibraryPath, and
			// the first match is returned.
			foreach (IPreCompileContext comcon in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if (string.Compare(comcon.LibraryPath, stLibId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return comcon;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches for a signature globally
		/// </summary>
		/// <param name="stName"></param>
		/// <returns></returns>
		public static ISignature FindSignatureGlobally(string stName)
		{
			// The first context that knows the name wins, so the order of AllPreCompileContexts
			// decides between duplicates.
			foreach (IPreCompileContext comcon in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
			{
				ISignature signature = comcon.GetSignature(stName);
				if (signature != null)
				{
					return signature;
				}
			}
			return null;
		}

		public static string RepositoryApplicationName(string stRepositoryName)
		{
			// "Repo" becomes "Repo_App".
			return stRepositoryName + "_App";
		}

		public static void HandleUpdateException(Exception ex)
		{
			// Compile errors with attached messages are listed as bullets under the exception
			// text. Other exceptions show only their message, and each case uses its own message
			// key.
			if (ex is CompileErrorException)
			{
				CompileErrorException compileException = (CompileErrorException)ex;
				if (compileException.Messages.Length > 0)
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("{0}:", ex.Message);
					sb.Append(Environment.NewLine);
					sb.Append(Environment.NewLine);
					int count = 0;
					foreach (string message in compileException.Messages)
					{
						sb.Append("• ");
						sb.Append(message);
						sb.Append(Environment.NewLine);
						count++;
						// The marker is appended right after the tenth bullet and the loop stops.
						// With 12 messages, ten bullets appear and then "<...>".
						if (count == 10)
						{
							sb.Append("<...>");
							sb.Append(Environment.NewLine);
							break;
						}
					}
					sb.Append(Environment.NewLine);
                    APEnvironment.MessageService.Error(sb.ToString(), "VisualElemRepository_UpdateCompile_Error");

				}
				else
				{
                    APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_UpdateCompile2_Error");
				}
			}
			else
			{
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_Update_Error");
			}
		}

		public static void ShowConsistencyMessageBox(ICollection<string> collMessages)
		{
			if (collMessages == null)
				throw new ArgumentNullException("collMessages");

			// An empty collection shows nothing.
			if (collMessages.Count > 0)
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendFormat(Strings.CommandConsistencyCheck_Errors);
				builder.Append(Environment.NewLine);
				builder.Append(Environment.NewLine);
				int count = 0;
				bool bTruncated = false;
				foreach (string message in collMessages)
				{
					// The count is tested before the message is appended. A collection of exactly
					// ten prints ten bullets with no marker, while eleven or more print ten
					// bullets followed by "<...>".
					if (count++ == 10)
					{
						bTruncated = true;
						break;
					}
					builder.Append("• ");
					builder.Append(message);
					builder.Append(Environment.NewLine);
				}
				if (bTruncated)
				{
					builder.Append("<...>");
					builder.Append(Environment.NewLine);
				}
				builder.Append(Environment.NewLine);
				builder.AppendFormat(Strings.ConsistencyCheck_Proposal);
				APEnvironment.MessageService.Information(builder.ToString(), "VisualElemRepository_Consistency_Info");
			}
		}

		public static string GetLibraryDefaultNamespace(string stDisplayName)
		{
			if (stDisplayName == null)
			{
				throw new ArgumentNullException("stDisplayName");
			}
			IManagedLibraryRepository resolveFrom;
			IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out resolveFrom);
			if (managedLibrary != null)
			{
				return managedLibrary.DefaultNamespace;
			}
			// An unknown library yields an empty string instead of null.
			return string.Empty;
		}

		/// <summary>
		/// method to delete directory and its content (thats why it is recursive)
		/// </summary>
		/// <param name="stPath">path to folder</param>
		public static void DeleteDirectory(string stPath)
		{
			// Only the contents are removed; the directory at stPath itself stays in place.
			// Subdirectories are emptied recursively before being deleted.
			DirectoryInfo di = new DirectoryInfo(stPath);
			FileSystemInfo[] items = di.GetFileSystemInfos(); // includes hidden files as well
			if (items != null && items.Length > 0)
			{
				for (int nCurrItem = 0;  nCurrItem < items.Length; nCurrItem++)
				{
					if ((items[nCurrItem].Attributes & FileAttributes.Directory) != 0)
					{
						DeleteDirectory(items[nCurrItem].FullName);
						try
						{
							System.IO.Directory.Delete(items[nCurrItem].FullName);
						}
						catch (IOException)
						{
							// One retry after a 300 ms pause; a second IOException propagates to
							// the caller.
							Thread.Sleep(300);
							System.IO.Directory.Delete(items[nCurrItem].FullName);
						}
					}
					else
					{
						AuthFile.Delete(items[nCurrItem].FullName);
					}
				}
			}
		}

		public static Guid GetLibManObjectGuid(int hProject)
		{
			// Returns the first object whose type is a library manager and which has no parent,
			// meaning a top-level one. Guid.Empty is returned when the project has none.
			foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(hProject))
			{
				IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, gdObject);
				if (typeof(ILibManObject).IsAssignableFrom(mosObject.ObjectType) && mosObject.ParentObjectGuid == Guid.Empty)
				{
					return mosObject.ObjectGuid;
				}
			}
			return Guid.Empty;
		}

		internal static void CopyFilesRecursively(string sourcePath, string destPath)
		{
			Debug.Assert(sourcePath != null, "sourcePath != null");
			Debug.Assert(destPath != null, "destPath != null");

			DirectoryInfo source = new DirectoryInfo(sourcePath);
			DirectoryInfo target = new DirectoryInfo(destPath);

			// The destination root is created if missing; subdirectories are created by
			// CreateSubdirectory during the recursive walk.
			if (!target.Exists)
				target.Create();
			CopyFilesRecursively(source, target);
		}

		internal static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
		{
			Debug.Assert(source != null, "source != null");
			Debug.Assert(target != null, "target != null");

			// Subdirectories are copied before the files of the current level.
			foreach (DirectoryInfo directory in source.GetDirectories())
				CopyFilesRecursively(directory, target.CreateSubdirectory(directory.Name));
			foreach (var file in source.GetFiles())
				file.CopyTo(Path.Combine(target.FullName, file.Name));
		}

		/// <summary>
		/// Method to check if all files and subfolders (recursive) in both folders are equal
		/// Folder 1 is contained in folder 2. As well as subfolders and their folder and so on.
		/// </summary>
		/// <param name="folder1">path to directory 1</param>
		/// <param name="folder2">path to directory 2</param>
		/// <param name="contentProvision">Func to get the elements needed in this folder</param>
		/// <param name="singleEntriesEqual">Func to check if files of folders are equal</param>
		private static bool FolderContentsEqual(string folder1, string folder2, Func<string, string[]> contentProvision, Func<string, string, bool> singleEntriesEqual)
		{
			Debug.Assert(folder1 != null, "folder1 != null");
			Debug.Assert(folder2 != null, "folder2 != null");
			Debug.Assert(contentProvision != null, "contentProvision != null");
			Debug.Assert(singleEntriesEqual != null, "singleEntriesEqual != null");

			// contentProvision returns full paths, either files or subdirectories, depending on
			// the caller.
			string[] folder1Content = contentProvision(folder1);
			string[] folder2Content = contentProvision(folder2);

			if (folder1Content.Length != folder2Content.Length)
			{
				return false;
			}
			// Both lists hold full paths under a common parent, so sorting lines entries up by
			// name. For "A\x.txt, A\b.txt" and "B\b.txt, B\x.txt", index 0 pairs the two b.txt and
			// index 1 pairs the two x.txt.
			Array.Sort(folder1Content);
			Array.Sort(folder2Content);

			for (int i = 0; i < folder1Content.Length; i++)
			{
				string stName1 = Path.GetFileName(folder1Content[i]);
				string stName2 = Path.GetFileName(folder2Content[i]);
				// Names are compared case-insensitively; a mismatch at any index means the sets
				// differ.
				if (!stName1.Equals(stName2, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
				if (!singleEntriesEqual(folder1Content[i], folder2Content[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Method to check if two specified directories are equal.
		/// Thereby the contents (files and subfolders and their content - recursive) are checked.
		/// Folder 1 is contained in folder 2. As well as subfolders and their folder and so on.
		/// </summary>
		/// <param name="stFolder1">path to folder 1</param>
		/// <param name="stFolder2">path to folder 2</param>
		/// <returns>true if equal</returns>
		internal static bool FolderContentsEqual(string stFolder1, string stFolder2)
		{
			Debug.Assert(stFolder1 != null, "stFolder1 != null");
			Debug.Assert(Directory.Exists(stFolder1), "Directory.Exists(stFolder1)");
			Debug.Assert(Directory.Exists(stFolder2), "Directory.Exists(stFolder2)");

			// Files are compared first by CRC32 of their contents. Then subdirectories are
			// compared by passing this same overload as the per-entry check, which recurses down
			// the whole tree.
			if (!FolderContentsEqual(stFolder1, stFolder2, Directory.GetFiles, (file1, file2) => GetFileChecksum(file1) == GetFileChecksum(file2)))
			{
				return false;
			}

			if (!FolderContentsEqual(stFolder1, stFolder2, Directory.GetDirectories, FolderContentsEqual))
			{
				return false;
			}

			return true;
		}

		private static long GetFileChecksum(string stPath)
		{
			// The file is read in 4096-byte chunks, and each chunk's actual length is fed to the
			// CRC so a short last read is counted correctly.
			byte[] buffer = new byte[4096];
			// The 'using' statement closes the reader automatically.
			Crc32 crc32 = new Crc32();
			using (Stream fileReader = AuthFile.OpenRead(stPath))
			{
				int bytesRead;
				while ((bytesRead = fileReader.Read(buffer, 0, buffer.Length)) > 0)
				{
					crc32.Update(buffer, 0, bytesRead);
				}
			}
			return crc32.Value;
		}

		internal static IEnumerable<IVariable> GetAllVariables(ISignature sign)
		{
			if (sign == null)
				throw new ArgumentNullException("sign");

			// Signatures implementing ISignature2 get their variable list from the language model
			// manager. Others fall back to their own All collection.
			ISignature2 sign2 = sign as ISignature2;
			if (sign2 != null)
				return APEnvironment.LanguageModelMgr.GetAllVariables(sign2);
			return sign.All;
		}

		private const string TEXT_MEMBER = "m_StaticTexts.pstText";
		private const string TEXT_ID_MEMBER = "_pstTextId";
		private const string TOOLTIP_MEMBER = "m_StaticTexts.pstToolTip";
		private const string TOOLTIP_ID_MEMBER = "_pstTooltipId";

		internal static Guid GlobalTextListGuid
		{
			get
			{
				// Without a primary project the handle is -1, which the assert flags in debug
				// builds.
				int hPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
				Debug.Assert((hPrimaryProject >= 0));
				foreach (Guid projObjGuid in APEnvironment.ObjectMgr.GetAllObjects(hPrimaryProject))
				{
					IMetaObjectStub projObjMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(hPrimaryProject, projObjGuid);
					// The first text list object whose name contains "GLOBALTEXTLIST", in any
					// casing, is taken.
					if (typeof(IGlobalTextListObject).IsAssignableFrom(projObjMetaStub.ObjectType)
						&& projObjMetaStub.Name.ToUpperInvariant().Contains("GLOBALTEXTLIST"))
					{
						return projObjGuid;
					}
				}
				try
				{
					// When no named object matches, the object at the well-known guid is probed.
					// If that lookup throws, the create command is run, provided the command
					// manager supports ICommandManager2.
					APEnvironment.ObjectMgr.GetMetaObjectStub(hPrimaryProject, Guids.GlobalTextListObject);
				}
				catch
				{
					if (APEnvironment.Engine.CommandManager is ICommandManager2)
					{
						((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(Guids.CreateGlobalTextListCommand, false);
					}
				}
				// The final lookup assumes the object now exists; if it still does not, this
				// lookup's failure reaches the caller.
				return APEnvironment.ObjectMgr.GetMetaObjectStub(hPrimaryProject, Guids.GlobalTextListObject).ObjectGuid;
			}
		}

		public static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
		{
			IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			// The walk climbs parent links until it finds an application object. A task three
			// levels below an application returns that application's guid, while an object with no
			// application ancestor yields Guid.Empty.
			while (mosObject != null && !typeof(IApplicationObject).IsAssignableFrom(mosObject.ObjectType))
			{
				if (mosObject.ParentObjectGuid != Guid.Empty)
				{
					mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, mosObject.ParentObjectGuid);
				}
				else
				{
					mosObject = null;
				}
			}
			if (mosObject == null)
			{
				return Guid.Empty;
			}
			return mosObject.ObjectGuid;
		}

		/// <summary>
		/// Searches for a signature
		/// </summary>
		/// <param name="stName"></param>
		/// <returns></returns>
		private static ISignature FindSignature(string stName)
		{
			// Same search as FindSignatureGlobally except that the first flag passed to
			// AllPreCompileContexts is true.
			foreach (IPreCompileContext comcon in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true))
			{
				ISignature signature = comcon.GetSignature(stName);
				if (signature != null)
				{
					return signature;
				}
			}
			return null;
		}
		public static void StartHtml5Editor(string optArgument)
        {
            // A null argument is treated as empty so that the options below can be appended.
            if (optArgument == null)
                optArgument = string.Empty;
            var executeable = "HTML5ControlEditor.exe";
			ProcessStartInfo startInfo = new ProcessStartInfo();
			// The editor executable is expected in the component manager's common folder.
			startInfo.FileName = Path.Combine(ComponentManager.Singleton.CommonFolder, executeable);

            //additional folder must be passed because the "Includes" folder is parent of the common folder

            if (!string.IsNullOrEmpty(ComponentManager.Singleton.AdditionalRootFolder))
                optArgument += string.Format(@" --additionalfolder=""{0}""", ComponentManager.Singleton.AdditionalRootFolder);
            // The active profile name is always appended, quoted so that names with spaces survive
            // as a single argument.
            optArgument += string.Format(@" --profile=""{0}""", ComponentManager.Singleton.ActiveProfileName);

			if (!string.IsNullOrEmpty(optArgument))
			{
				startInfo.Arguments = optArgument;
			}
			// The editor is started without waiting for it to exit.
			Process.Start(startInfo);
        }
    }
	#endregion
}
