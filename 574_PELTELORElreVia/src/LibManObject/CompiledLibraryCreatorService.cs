using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Writes the primary project into a compiled library file: an archive that holds every object of the
	/// project (meta object and object data, one entry each, named by the object guid) and the auxiliary
	/// entries that the handlers of SavingCompiledLibrary put in.
	/// </summary>
	internal sealed class CompiledLibraryCreatorService
	{
		private readonly UnderlyingManagedLibraryManager _manager;
		private readonly Profile _profile;
		private readonly IArchiveReporter _reporter;
		private readonly RSA _strongName;
		private readonly string _stSignatureThumbprint;
		private readonly string _stTimestampingServerUrl;
		private readonly DocumentationProvider _documentationProvider;

		internal CompiledLibraryCreatorService(UnderlyingManagedLibraryManager manager, Profile profile, IArchiveReporter reporter, RSA strongName, string stSignatureThumbprint, string stTimestampingServerUrl, DocumentationProvider documentationProvider)
		{
			_manager = manager;
			_profile = profile;
			_reporter = reporter;
			_strongName = strongName;
			_stSignatureThumbprint = stSignatureThumbprint;
			_stTimestampingServerUrl = stTimestampingServerUrl;
			_documentationProvider = documentationProvider;
		}

		/// <summary>
		/// Writes the primary project to stPath; an existing file is overwritten.
		/// </summary>
		/// <exception cref="InvalidOperationException">No primary project is open.</exception>
		internal void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				throw new InvalidOperationException("No primary project available");
			bool bLegacyFormat = !UnderlyingManagedLibraryManager.IsSignedCompiledLibraryInNewFormat(project.Handle, _stSignatureThumbprint);
			using (FileStream fileStream = new FileStream(stPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
			using (AuthZipArchive zipArchive = new AuthZipArchive(fileStream, ZipArchiveMode.Create, true, _stTimestampingServerUrl))
			{
				foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
				{
					APEnvironment.ObjectMgr.ExportObject(project.Handle, objectGuid, out byte[] metaObjectData, out byte[] objectData);
					WriteEntry(zipArchive, objectGuid.ToString() + ".meta", metaObjectData);
					WriteEntry(zipArchive, objectGuid.ToString() + ".object", objectData);
				}
				_manager.OnManagedLibrarySaving(new ImplementedCompiledLibrarySavingEventArgs(zipArchive, project.Handle, stPath, bLegacyFormat, _profile, _reporter, _strongName));
			}
		}

		private static void WriteEntry(AuthZipArchive zipArchive, string stName, byte[] data)
		{
			using (Stream entryStream = zipArchive.CreateEntry(stName).Open())
			{
				if (data != null)
					entryStream.Write(data, 0, data.Length);
			}
		}
	}
}
