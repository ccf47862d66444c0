/*
 * Exports and imports visualization styles as project archive items, each identified by the
 * style's display name. GetArchiveItemIds gathers the styles, and their base styles, that the
 * project's visual manager objects reference. SaveArchiveItem zips the files in a style's folder
 * into the caller's stream. ExtractArchiveItem does the reverse: it unpacks the stream into
 * temporary locations, compares the contents with any installed style of the same name, and then
 * installs the style, skips it or stops. Temporary files and folders are deleted in finally blocks
 * whatever the outcome.
 */
namespace PELTELOR.ElreVia.VisualStyles
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ProjectArchive;
	using PELTELOR.ElreVia.UtilitiesNET;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualStyles.Resources;
	using System.IO;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using System.IO.Compression;

	/// <summary>
	/// Provides the ability to save/load visualization styles to/from project archives.
	/// </summary>
	[TypeGuid("{594BD7CF-AEC4-4635-8CAB-D5EA34891332}")]
	public class ProjectArchiveCategory : IProjectArchiveCategory
	{
		/// <summary>
		/// Read buffer shared by every GetFileChecksum call; files are checksummed in chunks of up
		/// to 4096 bytes.
		/// </summary>
		private static readonly byte[] s_buffer = new byte[4096];
		#region IProjectArchiveCategory Members

		/// <summary>
		/// Gets the name of the category.
		/// </summary>
		public string Name
		{
			get { return Strings.ProjectArchiveCategoryName; }
		}

		/// <summary>
		/// Gets a textual description for this category.
		/// </summary>
		public string Description
		{
			get { return Strings.ProjectArchiveCategoryDescription; }
		}

		/// <summary>
		/// <see cref="IProjectArchiveCategory.SelectByDefault"/>
		/// </summary>
		public bool SelectByDefault { get { return true; } }

		/// <summary>
		/// <see cref="IProjectArchiveCategory.GetArchiveItemIds"/>
		/// </summary>
		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// Collect all base styles from xml objects of this project
			List<string> result = new List<string>();
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				// Only objects whose stub reports a visual manager type are loaded; all others are
				// skipped before opening them for reading.
				if (!typeof(IVisualManagerObject).IsAssignableFrom(objectStub.ObjectType))
					continue;

				IVisualManagerObject visualManagerObject = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
				IVisualManagerViewSettings5 settings = visualManagerObject.ViewSettings as IVisualManagerViewSettings5;
				if (settings != null)
				{
					if (settings.VisualizationStyle != null)
					{
						IRepositorySource containingRepository;
						// The style is looked up across all repositories; if none is found,
						// nothing is added and the base-style walk below is skipped too, since the
						// cast yields null.
						IVisualizationStyle visualizationStyle = Repository.Singleton.FindStyle(settings.VisualizationStyle, out containingRepository);
						if (visualizationStyle != null)
							result.Add(visualizationStyle.Identification.DisplayName);

						IVisualizationStyle2 visualizationStyle2 = visualizationStyle as IVisualizationStyle2;
						// apply all base styles
						if (visualizationStyle2 != null)
						{
							// Follows the base chain to its root, adding each ancestor's display
							// name, so importing an archive can later find every style a derived
							// style depends on.
							while (visualizationStyle2.BaseStyleInfo.Base != null)
							{
								visualizationStyle2 = visualizationStyle2.BaseStyleInfo.Base;
								result.Add(((IVisualizationStyle)visualizationStyle2).Identification.DisplayName);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// <see cref="IProjectArchiveCategory.GetArchiveItemDisplayName"/>
		/// </summary>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			// Item ids already are display names, so they are shown unchanged.
			return stArchiveItemId;
		}

		/// <summary>
		/// <see cref="IProjectArchiveCategory.FinishArchiveItems"/>
		/// </summary>
		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds) { }

		/// <summary>
		/// <see cref="IProjectArchiveCategory.SaveArchiveItem"/>
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The stream is provided by our caller.")]
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			IRepositorySource containingRepository;
			IVisualizationStyle visualizationStyle = Repository.Singleton.FindStyleUnchecked(stArchiveItemId, out containingRepository);

			// Takes only the files directly in the style's definition folder; subfolders are not
			// included.
			String[] inFilePath = Directory.GetFiles(Path.GetDirectoryName(containingRepository.GetFilePath(visualizationStyle.Identification)), "*.*");
			String[] inZipFileName = new String[inFilePath.Length];
			for (int i = 0; i < inFilePath.Length; i++)
			{
				// Zip entries use the bare file name, so the archive is flat and extracts directly
				// into one folder.
				inZipFileName[i] = Path.GetFileName(inFilePath[i]);
			}

			// create a temporary file we will pack into the archive
			string stTempFileName = Path.GetRandomFileName();
			try
			{
				PELTELOR.ElreVia.Utilities.AuthFile.PackIntoZip(stTempFileName, inFilePath, inZipFileName);

				using (PELTELOR.ElreVia.Utilities.AuthFileStream zipFile = PELTELOR.ElreVia.Utilities.AuthFile.OpenRead(stTempFileName))
				{
					Utilities.CopyStream(zipFile, stream);
				}
			}
			finally
			{
				// Runs even when packing or copying throws. The caller's stream is never disposed
				// here.
				PELTELOR.ElreVia.Utilities.AuthFile.Delete(stTempFileName);
			}
		}

		#endregion

		private static long GetFileChecksum(string stPath)
		{
			// Checksums let FolderContentsEqual compare files by content without holding both in
			// memory.
			Compression.Checksums.Crc32 crc32 = new Compression.Checksums.Crc32();
			using (Stream file = PELTELOR.ElreVia.Utilities.AuthFile.OpenRead(stPath))
			{
				int nBytesRead;
				while ((nBytesRead = file.Read(s_buffer, 0, s_buffer.Length)) > 0)
				{
					crc32.Update(s_buffer, 0, nBytesRead);
				}
			}
			return crc32.Value;
		}

		private string ExtractStreamToTempFile(Stream stream)
		{
			// The stream is written to disk first because ZipFile.ExtractToDirectory works from a
			// file path.
			string stTempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			using (PELTELOR.ElreVia.Utilities.AuthFileStream tempFile = PELTELOR.ElreVia.Utilities.AuthFile.Open(stTempFileName, FileMode.Create))
			{
				Utilities.CopyStream(stream, tempFile);
			}
			return stTempFileName;
		}

		private string ExtractZipToTempFolder(string stPath)
		{
			// A fresh GUID folder name keeps concurrent extractions apart.
			string stTempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(stTempFolder);
			System.IO.Compression.ZipFile.ExtractToDirectory(stPath, stTempFolder);
			return stTempFolder;
		}

		private bool FolderContentsEqual(string stFolder1, string stFolder2)
		{
			string[] stFiles1 = Directory.GetFiles(stFolder1);
			string[] stFiles2 = Directory.GetFiles(stFolder2);
			// Different file counts end the comparison early. Otherwise both lists are sorted so
			// that files pair up by name; names match ignoring case, and contents must give equal
			// CRC32 values.
			if (stFiles1.Length != stFiles2.Length)
				return false;

			Array.Sort(stFiles1);
			Array.Sort(stFiles2);
			for (int i = 0; i < stFiles1.Length; i++)
			{
				string stFileName1 = Path.GetFileName(stFiles1[i]);
				string stFileName2 = Path.GetFileName(stFiles2[i]);
				if (!stFileName1.Equals(stFileName2, StringComparison.OrdinalIgnoreCase))
					return false;
				if (GetFileChecksum(stFiles1[i]) != GetFileChecksum(stFiles2[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.ProjectArchive.IProjectArchiveCategory.ExtractArchiveItem"/>
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The stream is provided by our caller.")]
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			if (stArchiveItemId == null)
				throw new ArgumentNullException("stArchiveItemId");
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (notifyHandler == null)
				throw new ArgumentNullException("notifyHandler");

			string stTempFileName = null;
			string stTempFolder = null;

			try
			{
				// Extract zip to temp file
				stTempFileName = ExtractStreamToTempFile(stream);

				// Extract folder from zip
				stTempFolder = ExtractZipToTempFolder(stTempFileName);

				// Imported styles always go into the first repository source.
				IRepositorySource source = Repository.Singleton.Sources[0];
				IVisualizationStyle existingStyle = Repository.Singleton.FindStyleUnchecked(stArchiveItemId, source);
				// A new style defaults to Overwrite. An existing style defaults to Cancel, so if
				// its folder is identical to the archive, nothing is installed and the call still
				// succeeds.
				PromptOverwriteResult result = existingStyle == null ? PromptOverwriteResult.Overwrite : PromptOverwriteResult.Cancel;
				if (existingStyle != null && !FolderContentsEqual(stTempFolder, Path.GetDirectoryName(source.GetFilePath(existingStyle.Identification))))
				{
					if (notifyHandler != null)
						result = notifyHandler.PromptOverwrite(stArchiveItemId, null);
					// Cancel skips this item but returns true so the import continues; Abort
					// returns false to stop it. Any other answer falls through to the install
					// below.
					switch (result)
					{
						case PromptOverwriteResult.Cancel:
							return true;
						case PromptOverwriteResult.Abort:
							return false;
					}
				}
				if (result == PromptOverwriteResult.Overwrite)
				{
					// The archive must hold styledef.xml at its root, which matches the flat
					// layout SaveArchiveItem writes.
					Repository.Singleton.InstallVisualizationStyle(source, Path.Combine(stTempFolder, "styledef.xml"));
				}
			}
			finally
			{
				// Delete temp files
				if (stTempFileName != null)
					PELTELOR.ElreVia.Utilities.AuthFile.Delete(stTempFileName);

				if (stTempFolder != null)
					Directory.Delete(stTempFolder, true);
			}

			return true;
		}
	}
}
