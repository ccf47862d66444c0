/*
 * Packs the device descriptions used by open projects into a project archive and restores them
 * into a device repository when the archive is extracted. Each archive item id joins a device's
 * name, id, version, type and ".zip" with five-space separators; AddArchiveItems builds these ids
 * and the Get...FromItemId helpers parse them back. Saving finds the device's repository folder,
 * zips its files flat into a temp file and copies that into the archive stream. Extracting writes
 * the stream to a temp zip, unpacks it, compares the files by CRC with the installed device, and
 * imports device.xml when the device is new or the user agrees to overwrite it. FinishArchiveItems
 * saves the device cache, because imports skip that step, and clears the static _htInserted map.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	#region Using directives
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Help;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Device;

	using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ProjectArchive;
    #endregion
	/// <summary>
	/// Implements the methods for the DeviceRepositoryHandler
	/// </summary>
	[TypeGuid("{0C63867F-2B92-4c54-9F06-A94C6A675069}")]
	public class ProjectArchiveCategory : IProjectArchiveCategory2
	{
        //buffer for file copy
		private static readonly byte[] s_buffer = new byte[65536];
        /// <summary>
        /// Maps a device name to the first id and version that CheckOverwrite saw for it, as a
        /// two-element array. It is static, so it lasts across archive items until
        /// FinishArchiveItems clears it.
        /// </summary>
        private static LDictionary<string, string[]> _htInserted = new LDictionary<string, string[]>();

		#region Implementation of IProjectArchiveCategory

		/// <summary>
		/// Localized name of the category, read from the Strings resources through the engine's
		/// resource manager.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName");
			}
		}

		/// <summary>
		/// Localized description of the category, read from the Strings resources in the same way
		/// as Name.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription");
			}
		}

		/// <summary>
		/// Always true, so the category starts out selected.
		/// </summary>
		public bool SelectByDefault
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Implementation of IProjectArchiveProvider
		/// <summary>
		/// Returns one item id for each distinct installed device description that a device object
		/// in the open projects uses. The list stays empty unless the given handle is that of the
		/// primary project.
		/// </summary>
		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			LList<String> result = new LList<string>();
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
                return result; // Only supports the primary project

            IDeviceCollection devs = APEnvironment.DeviceRepository.GetAllDevices();

		    // Once the primary project check passes, objects of every open project are scanned,
		    // not only those of the primary one.
		    for (int i = 0; i < APEnvironment.Engine.Projects.Projects.Length; i++)
		    {
		        IProject project = APEnvironment.Engine.Projects.Projects[i];
		        foreach (Guid obj in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
		        {
		            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, obj);
		            if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
		            {
		                IDeviceObject5 device = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, obj)?.Object as IDeviceObject5;
		                // Objects that fail to load are skipped, as are devices with an empty
		                // namespace and devices identified as modules.
		                if (device != null && device.Namespace != Guid.Empty && !(device.DeviceIdentification is IModuleIdentification))
						{
							AddArchiveItems(devs, device, result);
						}
		            }
		        }
		    }

			return result;
		}

		/// <summary>
		/// Looks for repository descriptions whose name, id and version match the device, ignoring
		/// case, and adds an id for each match. The identification without simulation is used for
		/// the id and version.
		/// </summary>
		private void AddArchiveItems(IDeviceCollection devs, IDeviceObject5 device, LList<string> result)
		{
			IDeviceIdentification devid = device.DeviceIdentificationNoSimulation;
			foreach (IDeviceDescription dd in devs)
			{
				if (String.Compare(dd.DeviceInfo.Name, device.DeviceInfo.Name, StringComparison.InvariantCultureIgnoreCase)==0
					&& String.Compare(dd.DeviceIdentification.Id, devid.Id, StringComparison.InvariantCultureIgnoreCase)==0
					&& String.Compare(dd.DeviceIdentification.Version, devid.Version, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// For example, name "PLC", id "MyId", version "1.0" and type 4096 give "PLC
					// MyId     1.0     4096     .zip". RemoveSpaces strips five-space runs from
					// the fields, so the separators can be found again without ambiguity.
					string info = String.Format("{0}     {1}     {2}     {3}     {4}", RemoveSpaces(device.DeviceInfo.Name), RemoveSpaces(devid.Id), RemoveSpaces(devid.Version), devid.Type, ".zip");
					// Several matching descriptions, or several devices of the same kind, produce
					// the same string, and this check keeps only one copy.
					if (!result.Contains(info))
						result.Add(info);
				}
			}
		}

		/// <summary>
		/// For "PLC     MyId     1.0     4096     .zip" this returns "PLC, 1.0".
		/// </summary>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			return GetDeviceNameFromItemId(stArchiveItemId) + ", " + GetDeviceVersionFromItemId(stArchiveItemId);
		}

		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
			// Both repository paths are null, and the longer overload does not use them.
			FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
		}

		/// <summary>
		/// Runs after all items are processed. Extraction imports with
		/// ImportDeviceNoSaveDeviceCache, so the cache is saved here once, and the per-session map
		/// is reset.
		/// </summary>
		public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
		{
			APEnvironment.DeviceRepository.SaveDeviceCache();
            _htInserted.Clear();
		}

		/// <summary>
		/// Returns the text before the first separator, or the whole id if it has none.
		/// </summary>
		private static string GetDeviceNameFromItemId(string stArchiveItemId)
		{
			int firstSpace = stArchiveItemId.IndexOf("     ");
			if (firstSpace >= 0)
				return stArchiveItemId.Substring(0, firstSpace);
			else
				return stArchiveItemId;
		}

		/// <summary>
		/// With "PLC     MyId     1.0     4096     .zip", the first separator is at 3 and the
		/// second at 12, so Substring(8, 4) gives "MyId". The whole id is returned if a separator
		/// is missing.
		/// </summary>
		private static string GetDeviceIDFromItemId(string stArchiveItemId)
		{
			int firstSpace = stArchiveItemId.IndexOf("     ");
			int secondSpace = stArchiveItemId.IndexOf("     ", firstSpace + 1);
			if (firstSpace >= 0 && secondSpace >= firstSpace + 5)
				return stArchiveItemId.Substring(firstSpace + 5, secondSpace - firstSpace - 5);
			else
				return stArchiveItemId;
		}

		/// <summary>
		/// In the same example, the second separator is at 12 and the third at 20, so Substring(17,
		/// 3) gives "1.0".
		/// </summary>
		private static string GetDeviceVersionFromItemId(string stArchiveItemId)
		{
			int firstSpace = stArchiveItemId.IndexOf("     ");
			int secondSpace = stArchiveItemId.IndexOf("     ", firstSpace + 1);
			int thirdSpace = stArchiveItemId.IndexOf("     ", secondSpace + 1);
			if (secondSpace >= 0 && thirdSpace >= secondSpace + 5)
				return stArchiveItemId.Substring(secondSpace + 5, thirdSpace - secondSpace - 5);
			else
				return stArchiveItemId;
		}
        
		/// <summary>
		/// The fourth field gives "4096" in the example. It returns null when the separators are
		/// missing, and callers then treat the type as -1, which matches any type.
		/// </summary>
		private static string GetDeviceTypeFromItemId(string stArchiveItemId)
		{
			int firstSpace = stArchiveItemId.IndexOf("     ");
			int secondSpace = stArchiveItemId.IndexOf("     ", firstSpace + 1);
			int thirdSpace = stArchiveItemId.IndexOf("     ", secondSpace + 1);
			int fourSpace = stArchiveItemId.IndexOf("     ", thirdSpace + 1);
			if (thirdSpace >= 0 && fourSpace >= thirdSpace + 5)
				return stArchiveItemId.Substring(thirdSpace + 5, fourSpace - thirdSpace - 5);
			else
				return null;
		}


        /// <summary>
        /// Builds a folder-name segment: ASCII letters, digits, underscore, hyphen, dot and space
        /// are kept, and every other character becomes its UTF-8 bytes as %XX in upper-case hex.
        /// For example, "A/B" gives "A%2FB" and 'ä' gives "%C3%A4".
        /// </summary>
        private static string EscapeString(string stName)
		{
			char[] chara = new char[1];
			LStringBuilder result = new LStringBuilder(stName.Length*2);
			foreach (char ch in stName)
			{
				if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9' || "_-. ".IndexOf(ch) >= 0)
				{
					result.Append(ch);
				}
				else
				{
					chara[0] = ch;
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(chara);
					for (int i = 0; i < bytes.Length; i++)
						result.AppendFormat("%{0:X2}", bytes[i]);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Writes the zipped repository folder of the device named by the item id into the archive
		/// stream. If no matching description is found, nothing is written.
		/// </summary>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			IDeviceCollection devs = APEnvironment.DeviceRepository.GetAllDevices();

			string stDeviceName = GetDeviceNameFromItemId(stArchiveItemId);
			int iDeviceType;
			if (!int.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out iDeviceType))
				iDeviceType = -1;
			string stDeviceId = GetDeviceIDFromItemId(stArchiveItemId);
			string stDeviceVersion = GetDeviceVersionFromItemId(stArchiveItemId);

			string stDevicePath = string.Empty;
			foreach (IDeviceDescription dd in devs)
			{
				// Repository values go through RemoveSpaces here because the id was built from
				// values stripped the same way.
				if (String.Compare(RemoveSpaces(dd.DeviceInfo.Name), stDeviceName, StringComparison.InvariantCultureIgnoreCase) == 0 )
				{
					if (iDeviceType == -1 || dd.DeviceIdentification.Type == iDeviceType)
					{
						if (String.Compare(RemoveSpaces(dd.DeviceIdentification.Id), stDeviceId, StringComparison.InvariantCultureIgnoreCase) == 0
							&& String.Compare(RemoveSpaces(dd.DeviceIdentification.Version), stDeviceVersion, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							stDevicePath = GetDevicePath(dd.DeviceIdentification);
							break;
						}
					}
				}
			}

			if (string.IsNullOrEmpty(stDevicePath))
				return;

            // Files are collected from all subfolders, but each zip entry is named by its file
            // name alone, so the archive is flat.
            string[] files = LongPathDirectory.GetFiles(stDevicePath, "*.*", SearchOption.AllDirectories);

            string[] relaFiles = new string[files.Length];
            for (int i = 0; i < files.Length; i++)   
                relaFiles[i] = LongPath.GetFileName(files[i]);

            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // If packing fails, the partial temp file is removed and the exception is passed on to
            // the caller.
            try
            {
                AuthFile.PackIntoZip(tempFile, files, relaFiles);
            }
            catch
            {
                DeleteFile(tempFile);
                throw;
            }

            FileStream fs = FileSystemRepository.OpenRead(tempFile);
            int length;
            // Copies the zip in chunks of 64 KiB through the shared static buffer.
            while ((length = fs.Read(s_buffer, 0, s_buffer.Length)) > 0)
            {
                stream.Write(s_buffer, 0, length);
            }
            if (fs != null)
                fs.Close();

            DeleteFile(tempFile);
		}

        /// <summary>
        /// Deletes the folder recursively, with up to 10 attempts 250 ms apart, about 2.5 seconds
        /// at most. The loop ends as soon as the folder no longer exists.
        /// </summary>
        private void DeleteDirectory(string stDirectory)
		{
			if (string.IsNullOrEmpty(stDirectory))
				return;
            for (int i = 0; i < 10; i++)
            {
                if (LongPathDirectory.Exists(stDirectory))
                    LongPathDirectory.Delete(stDirectory, true, false, false, false);
                if (!LongPathDirectory.Exists(stDirectory))
                    break;
                System.Threading.Thread.Sleep(250);
            }
		}

        /// <summary>
        /// Uses the same retry loop as DeleteDirectory, for a single file.
        /// </summary>
        private void DeleteFile(string stTemp)
        {
            if (string.IsNullOrEmpty(stTemp))
                return;

            for (int i = 0; i < 10; i++)
            {
                if (LongPathFile.Exists(stTemp))
                    LongPathFile.Delete(stTemp, false, false);
                if (!LongPathFile.Exists(stTemp))
                    break;
                System.Threading.Thread.Sleep(250);
            }
        }

		/// <summary>
		/// Builds the folder of a device inside a given repository as
		/// root\type\escapedId\escapedVersion\. The root is the local path of the source's
		/// LocationUrl. For example, type 4096, id "A/B" and version "1.0" give
		/// root\4096\A%2FB\1.0\.
		/// </summary>
		private string GetDevicePath(IRepositorySource source, IDeviceIdentification devId)
		{
            Uri uri = new Uri(source.LocationUrl);
            string stPath = uri.LocalPath;

			string stEscapedId = EscapeString(devId.Id);
			string stEscapedVersion = EscapeString(devId.Version);
            return LongPath.Combine(stPath, devId.Type + @"\" + stEscapedId + @"\" + stEscapedVersion + @"\");
		}

		/// <summary>
		/// Same layout as the overload above, but the repository source is the one that GetDevice
		/// reports for the identification.
		/// </summary>
		internal static string GetDevicePath(IDeviceIdentification devId)
		{
			IRepositorySource source;
			DeviceDescriptionBase dd = (DeviceDescriptionBase)APEnvironment.DeviceRepository.GetDevice(devId, out source);

            Uri uri = new Uri(source.LocationUrl);
            string stPath = uri.LocalPath;
            
            string stEscapedId = EscapeString(devId.Id);
			string stEscapedVersion = EscapeString(devId.Version);
            return LongPath.Combine(stPath, devId.Type + @"\" + stEscapedId + @"\" + stEscapedVersion + @"\");
		}

        /// <summary>
        /// Computes a CRC32 over the whole file, read in chunks through the shared buffer.
        /// CheckDeviceCrc uses it to tell whether an archived file matches the installed one.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {   
            CRC32 crc = new CRC32();
            using (Stream s = FileSystemRepository.OpenRead(stPath))
            {
                int length;
                while ((length = s.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    crc.Update(s_buffer, length);
                }
            }
            return crc.Finish(); ;
        }

		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			// Passes null for both repository paths, so FindDeviceRepository returns null and the
			// default repository is used.
			return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
		}

        /// <summary>
        /// Trims the value and removes each run of exactly five spaces, so no field can contain the
        /// item id separator.
        /// </summary>
        internal string RemoveSpaces(string stData)
        {
            return stData.Trim().Replace("     ", "");
        }

		/// <summary>
		/// Returns false only when the user cancels at the overwrite prompt. When the device is
		/// already present and identical, or the user declines to overwrite, it returns true
		/// without importing.
		/// </summary>
		public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			int iDeviceType;
            if (!int.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out iDeviceType))
				iDeviceType = -1;
			string stDeviceName = GetDeviceNameFromItemId(stArchiveItemId);
			string stDeviceID = GetDeviceIDFromItemId(stArchiveItemId);
			string stDeviceVersion = GetDeviceVersionFromItemId(stArchiveItemId);

			// A repository name or location URL selects a source. With none, the lookup and the
			// import work on the whole default repository.
			IRepositorySource reposource = FindDeviceRepository(stDeviceRepositoryPath);

			IDeviceCollection devs;
            if (reposource != null)
                devs = APEnvironment.DeviceRepository.GetAllDevices(reposource);
            else
                devs = APEnvironment.DeviceRepository.GetAllDevices();
			bool bOverwrite;
			IDeviceDescription devInRepos;

            //检查devs与iDeviceType，stDeviceName，stDeviceID和stDeviceVersion中是否有相同的节点，如有相同节点，则bOverwrite赋值为true
			bOverwrite = CheckOverwrite(devs, iDeviceType, stDeviceName, stDeviceID, stDeviceVersion, out devInRepos);

			string stTemp = null;
			string stTempDir = null;
			try
			{
                //从stream中读出数据写入临时压缩包到临时文件表中
				stTemp = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), "zip"));
                FileStream fs = FileSystemRepository.OpenWrite(stTemp);
				int length;
                while ((length = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
				{
					fs.Write(s_buffer, 0, length);
				}
				fs.Close();
			}
			catch
			{
			}

            try
            {
                // Each call unpacks into its own GUID-named temp folder, so files from different
                // items do not mix.
                stTempDir = Path.GetTempPath();
                stTempDir = LongPath.Combine(stTempDir, Guid.NewGuid().ToString());
                FileSystemRepository.CreateDirectoryIfNotExisting(stTempDir);
                System.IO.Compression.ZipFile.ExtractToDirectory(stTemp, stTempDir);

                bool bCrc;
                string stReposPath;
                string stDevPath;

				// Also finds device.xml among the extracted files. If the archive has none,
				// stDevPath stays null and no import happens.
				bCrc = CheckDeviceCrc(devInRepos, reposource, stTempDir, out stReposPath, out stDevPath);
				if (bOverwrite && bCrc)
					return true;

                if (bOverwrite)
                {
                    // Without a notify handler, the answer stays No and the installed device is
                    // kept.
                    PromptOverwriteResult res = PromptOverwriteResult.No;
                    if (notifyHandler != null)
                        res = notifyHandler.PromptOverwrite(stDeviceName, null);
                    switch (res)
                    {
                    case PromptOverwriteResult.Yes: 
                        break;
                    case PromptOverwriteResult.Cancel:
                        return false;
                    case PromptOverwriteResult.No:
                    default:
                        return true;
                    }
                }

				if (!string.IsNullOrEmpty(stDevPath))
				{
					try
					{
						// Import errors are reported through the handler instead of being thrown,
						// so the other archive items can still be extracted.
						APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stDevPath, reposource);
					}
					catch (Exception ex)
					{
						if (notifyHandler != null)
						{
							string s = ex.ToString();
							notifyHandler.PromptError(stDevPath, s);
						}
					}
				}
            }
			finally
			{
				// Runs on every path, including the early returns above, so the temp folder and
				// temp zip are always cleaned up.
				DeleteDirectory(stTempDir);
				DeleteFile(stTemp);
			}
			return true;
		}

		/// <summary>
		/// Returns true whenever a repository description matches the name, id and version, and the
		/// type or any type when the type is -1, and sets devInRepos to it. The first id and
		/// version seen for each device name are also recorded in _htInserted.
		/// </summary>
		private bool CheckOverwrite(IDeviceCollection devs, int iDeviceType, string stDeviceName, string stDeviceID, string stDeviceVersion, out IDeviceDescription devInRepos)
		{
			devInRepos = null;
			bool bFound = false;
			foreach (IDeviceDescription dd in devs)
			{
				if (String.Compare(RemoveSpaces(dd.DeviceInfo.Name), stDeviceName, StringComparison.InvariantCultureIgnoreCase) == 0 &&
					String.Compare( RemoveSpaces( dd.DeviceIdentification.Id), stDeviceID, StringComparison.InvariantCultureIgnoreCase) == 0 &&
					String.Compare( RemoveSpaces( dd.DeviceIdentification.Version), stDeviceVersion, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					if (dd.DeviceIdentification.Type == iDeviceType || iDeviceType == -1)
					{
						devInRepos = dd;
						string[] list;
						if (_htInserted.TryGetValue(stDeviceName, out list) && list[0] == stDeviceID && list[1] == stDeviceVersion)
						{
							return true;
						}
						bFound = true;
						break;
					}
				}
			}
			if (!_htInserted.ContainsKey(stDeviceName))
				_htInserted.Add(stDeviceName, new string[] { stDeviceID, stDeviceVersion });
			return bFound;
		}

		/// <summary>
		/// bCrc becomes true only when a matching device exists and every extracted top-level file
		/// exists in its repository folder with an equal CRC. Files that exist only in the
		/// repository are not checked.
		/// </summary>
		private bool CheckDeviceCrc(IDeviceDescription devInRepos, IRepositorySource source, string stTempDir, out string stReposPath, out string stDevPath)
		{
            stReposPath = null;
			stDevPath = null;
			bool bCrc = false;
			if (devInRepos != null)
			{
				bCrc = true;
                if (source != null)
                    stReposPath = GetDevicePath(source, devInRepos.DeviceIdentification);
                else
                    stReposPath = GetDevicePath(devInRepos.DeviceIdentification);
            }

			foreach (string stFile in Directory.EnumerateFiles(stTempDir))
			{
				string stFileName = LongPath.GetFileName(stFile);
				if (string.Compare(stFileName, "device.xml", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					stDevPath = stFile;
				}
				if (!string.IsNullOrEmpty(stReposPath))
				{
					string stOrigFile = LongPath.Combine(stReposPath, stFileName);
					if (LongPathFile.Exists(stOrigFile))
					{
						long crcOrig = GetFileChecksum(stOrigFile);
						long crc = GetFileChecksum(stFile);
						if (crcOrig != crc)
							bCrc = false;
					}
					else
					{
						bCrc = false;
					}
				}
			}
			return bCrc;
		}

        /// <summary>
        /// Returns the first source whose repository name or location URL equals the argument,
        /// ignoring case. It returns null when the argument is null or nothing matches.
        /// </summary>
        private static IRepositorySource FindDeviceRepository(string stRootPathOrName)
		{
            foreach (IRepositorySource src in APEnvironment.DeviceRepository.Sources)
			{
				if (stRootPathOrName != null && string.Compare(src.RepositoryName, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
					return src;
				if (stRootPathOrName != null && string.Compare(src.LocationUrl, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
					return src;
			}
			return null;
		}

        #endregion
    }
}
