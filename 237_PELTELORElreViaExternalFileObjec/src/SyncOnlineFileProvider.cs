using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;


namespace PELTELOR.ElreVia.ExternalFileObject
{
	/// <summary>
	/// Communications plugin that provides the list of files that have to be downloaded to the device,
	/// when they are referenced from an application using an external file object.
	/// </summary>
	[TypeGuid("{F8536AD8-7569-45F6-999D-14BD77C18DC2}")]
	public class SyncOnlineFileProvider : ISyncOnlineFileProvider2
	{
		#region ISyncOnlineFileProvider Members

		/// <inheritdoc />
		public string Name
		{
			// The name is looked up on every call, so it follows the current UI culture.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyncFileProvider"); }
		}

		/// <summary>
		/// Unique identifier of this sync file provider.
		/// </summary>
		internal static readonly Guid PROVIDER_GUID = new Guid("{F8536AD8-7569-45F6-999D-14BD77C18DC2}");

		/// <summary>
		/// Informs whether the files are already downloaded to the device.
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device object</param>
		/// <returns>True if the files are already downloaded to the device, otherwise False</returns>
		public bool IsUpToDate(Guid guidDeviceObject)
		{
			// This always reports not up to date, so the files are offered again on every
			// download.
			return false;
		}

		/// <summary>
		/// Gets the list of all files that have to be downloaded to the device.
		/// </summary>
		/// <param name="guidDeviceObject">GUID of the device object that is being downloaded.</param>
		/// <returns>A list of <c>ISyncOnlineFile</c> objects.</returns>
		public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
		{
			LList<ISyncOnlineFile> results = new LList<ISyncOnlineFile>();

			// An empty list, never null, is returned when there is no device or no primary
			// project.
			if (guidDeviceObject == Guid.Empty || APEnvironment.Engine.Projects.PrimaryProject == null)
				return results;

			var objects = APEnvironment.ObjectMgrUtilities.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IExternalFileObject));
			// A null or empty object list also yields an empty result.
			if (objects != null && objects.Count > 0)
			{
				foreach (IObject obj in objects)
				{
					SyncOnlineFile syncFile = null;
					// A true result can still leave syncFile null, when the file passes the skip
					// checks but belongs to no matching device or application. That is why both
					// conditions are tested.
					if (UpdateFileInformation_SingleFile(obj, guidDeviceObject, ref syncFile))
						if (syncFile != null)
							results.Add(syncFile);
				}
			}			
			return results;
		}

		/// <summary>
		/// fileObject is assigned only when obj implements IExternalFileObject. Otherwise it keeps
		/// the value passed in, which is null from the only caller.
		/// </summary>
		bool UpdateFileInformation_SingleFile_Skipconditions(IObject obj, ref IExternalFileObject fileObject)
		{			
			if (obj is IExternalFileObject)
				fileObject = obj as IExternalFileObject;				

			if (fileObject == null || fileObject.FileReference == null)
				return false;
			
			// skip this file if it doesn't exist
			if (fileObject.FileReference.Embedded && (false == AuthFile.Exists(fileObject.FileReference.GetEditPath())))
				return false;
			// A linked file is skipped only when no absolute path can be resolved. Whether the
			// file can be read is checked later, in GetSafeFilePath.
			if (!fileObject.FileReference.Embedded && string.IsNullOrEmpty(fileObject.FileReference.GetAbsolutePath(true)))
				return false;

			// #19841 don't create online files for external files without a configuration
			IExternalFileObject4 externalFileObject4 = fileObject as IExternalFileObject4;
			// Objects without a configuration are still included; only a configuration with
			// Download turned off excludes the file.
			if (externalFileObject4 != null && externalFileObject4.ExternalFileConfiguration != null)
			{
				if (!externalFileObject4.ExternalFileConfiguration.Download)
					return false;
			}
			return true;
		}

		bool UpdateFileInformation_SingleFile(IObject obj, Guid guidDeviceObject, ref SyncOnlineFile syncFile)
		{
			IExternalFileObject fileObject = null;

			if (!UpdateFileInformation_SingleFile_Skipconditions(obj, ref fileObject))
			{
				syncFile = null;
				return false;
			}			

			// first check the parent: if the parent of the external file object is the device, we found a global file
			if (fileObject.MetaObject.ParentObjectGuid == guidDeviceObject)
				// we take the guid of the external file object (not of the device object) as the application guid:
				// this way the task tree can decide that this sync file is stored inside the project, not inside the boot project
				syncFile = new SyncOnlineFile(this, fileObject, guidDeviceObject, fileObject.MetaObject.ObjectGuid, SyncOnlineFileTiming.RightAfterApplicationDownloaded);
			// otherwise check all parents if one of them is the device --> this means that we found a local file
			else if(fileObject.MetaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(fileObject.MetaObject.ProjectHandle, fileObject.MetaObject.ParentObjectGuid);
				// A file counts as local only when its direct parent is an application. Any other
				// parent type produces no sync file, although the method still returns true.
				if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
				{
					// This walks up to the root object, and only the root is compared with the
					// device. An application under a different device is therefore ignored.
					while (parent.ParentObjectGuid != Guid.Empty)
						parent = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ParentObjectGuid);

					if (parent.ObjectGuid == guidDeviceObject)
						syncFile = new SyncOnlineFile(this, fileObject, guidDeviceObject, fileObject.MetaObject.ParentObjectGuid, SyncOnlineFileTiming.RightAfterApplicationDownloaded);
				}
			}
			// if the parent doesn't specify a device or pou, we check for the external configuration
			else
			{
				IExternalFileObject4 externalObject4 = fileObject as IExternalFileObject4;
				// An object at the project root is included only if it has an external file
				// configuration. Without one, syncFile stays null.
				if (externalObject4 != null && externalObject4.ExternalFileConfiguration != null)
					// #225147 on cmd DC the file will stay in package directory so we take the application guid
					syncFile = new SyncOnlineFile(this, fileObject, guidDeviceObject, Guid.Empty, SyncOnlineFileTiming.RightAfterApplicationDownloaded);
			}

			return true;
		}

		/// <summary>
		/// Prepare an online transfer of the specified files.
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device object</param>
		/// <param name="guidApplication">Guid of the pou (can be IID_NULL)</param>
		/// <param name="timing">Timing of the file transfer</param>
		/// <returns>True if successful</returns>
		public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
		{
			// Preparation always succeeds, because there is nothing to prepare.
			return true;
		}

		/// <summary>
		/// Clean up the transfer of the specified files.
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device object</param>
		/// <param name="guidApplication">Guid of the pou (can be IID_NULL)</param>
		public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
		{
		}

		/// <summary>
		/// Gets the stream of the specific file. Has to be used instead of <see cref="ISyncOnlineFileProvider.GetStream"/>
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device objects to the specific file belongs to</param>
		/// <param name="guidApplication">Guid of the application object the specific file belongs to</param>
		/// <param name="stFileName">File name of the file</param>
		/// <param name="tag">Additional tag which describes the file and which can be changed by the provider</param>
		/// <returns><c>FileStream</c> or null</returns>
		public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
		{
			// This always returns null, whatever arguments are passed.
			return null; 
		}

		/// <inheritdoc />
		public bool IsVisible
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the stream of the specific file. Has to be used instead of <see cref="ISyncOnlineFileProvider.GetStream"/>
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device objects to the specific file belongs to</param>
		/// <param name="guidApplication">Guid of the application object the specific file belongs to</param>
		/// <param name="stFileName">File name of the file</param>
		/// <param name="tag">Additional tag which describes the file and which can be changed by the provider</param>
		/// <returns>Stream or null</returns>
		public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
		{
			// This always returns null, whatever arguments are passed.
			return null;
		}

		/// <summary>
		/// Prepare an online transfer of the specified files.
		/// </summary>
		/// <param name="guidDeviceObject">Guid of the device object</param>
		/// <param name="guidApplication">Guid of the pou (can be IID_NULL)</param>
		/// <param name="timing">Timing of the file transfer</param>
		/// <param name="bIsOnlineChange">If the change is an online change, or a "normal" download</param>
		/// <returns>True if successful</returns>
		public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
		{
			// This always succeeds, whether or not it is an online change.
			return true;
		}
		#endregion
	}

	/// <summary>
	/// Represents a sync file.
	/// </summary>
	public class SyncOnlineFile : ISyncOnlineFile 
	{
		readonly ISyncOnlineFileProvider _provider = null;
		readonly string _stDescription = null;
		readonly string _stRtsPath = null;
		readonly string _stHostPath = null;
		readonly bool _bIsDynamicStream = false;
		readonly SyncOnlineFileTiming _timing = SyncOnlineFileTiming.Unknown;
		readonly string _stName = string.Empty;
		readonly string _stRtsFileName = string.Empty;
		Guid _guidDevice = Guid.Empty;
		Guid _guidApplication = Guid.Empty;

		/// <summary>
		/// Creates a new instance of the <c>SyncOnlineFile</c> class.
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="fileObject"></param>
		/// <param name="guidDevice"></param>
		/// <param name="guidApplication"></param>
		/// <param name="timing"></param>
		public SyncOnlineFile(ISyncOnlineFileProvider provider, IExternalFileObject fileObject, Guid guidDevice, 
			Guid guidApplication, SyncOnlineFileTiming timing)
		{
			string stAbsolutePath, stRtsFileNameToOverride;
			stAbsolutePath = GetSafeFilePath(fileObject, out stRtsFileNameToOverride);
			// A null or empty override keeps the default empty RtsFileName.
			if (!string.IsNullOrEmpty(stRtsFileNameToOverride))
				_stRtsFileName = stRtsFileNameToOverride;

			// set stuff
			_provider = provider;
			// For example, "C:\data\cfg.txt" gives Name "cfg.txt" and HostFilePath "C:\data".
			_stName = Path.GetFileName(stAbsolutePath);
			_stHostPath = Path.GetDirectoryName(stAbsolutePath);
			_guidDevice = guidDevice;
			_guidApplication = guidApplication;
			_timing = timing;
			_stRtsPath = string.Empty;

			// no external file --> cannot get target path
			bool bExternalFileWithoutConfig = false;

			// get target path
			IExternalFileObject4 externalObject4 = fileObject as IExternalFileObject4;
			if (externalObject4 != null)
			{
				// A null configuration marks a plain external file; the RTS path then stays empty
				// unless the application branch below sets it.
				bExternalFileWithoutConfig = (externalObject4.ExternalFileConfiguration == null);
				if (!bExternalFileWithoutConfig)
					_stRtsPath = externalObject4.ExternalFileConfiguration.DefinedTargetPath;
			}

			// set description
			_stDescription = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyncFileObject") + ": " + fileObject.MetaObject.Name;

			// check if there is a POU as child of the device and set the guidApplication and RTS-path accordingly
			if (guidApplication != Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null && 
				APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication))
			{
				// The application name becomes the RTS path only when there is no external file
				// configuration. With a configuration, its DefinedTargetPath is kept even when the
				// application exists.
				if (!(fileObject is IExternalFileObject4) || bExternalFileWithoutConfig)
				{
					string stApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication).Name;
					_stRtsPath = stApplication;
				}

				// The timing is forced whenever the application exists in the primary project,
				// whatever timing the caller passed.
				_timing = SyncOnlineFileTiming.RightAfterApplicationDownloaded;
			}		

		}    

		/// <inheritdoc />
		public ISyncOnlineFileProvider Provider
		{
			get { return _provider; }
		}

		/// <inheritdoc />
		public string Name
		{
			get { return _stName; }
		}

		/// <inheritdoc />
		public string RtsFileName
		{
			get { return _stRtsFileName; }
		}

		/// <inheritdoc />
		public string Description
		{
			get {return _stDescription;}
		}

		/// <inheritdoc />
		public string RtsFilePath
		{
			get { return _stRtsPath; }
		}

		/// <inheritdoc />
		public string HostFilePath
		{
			get { return _stHostPath; }
		}
    
		/// <inheritdoc />
		public Guid DeviceObject
		{
			get { return _guidDevice; }
		}

		/// <inheritdoc />
		public Guid Application
		{
			get { return _guidApplication; }
		}

		/// <inheritdoc />
		public bool IsDynamicStream
		{
			get { return _bIsDynamicStream; }
		}

		/// <inheritdoc />
		public SyncOnlineFileTiming Timing
		{
			get { return _timing; }
		}

		/// <inheritdoc />
		public object Tag
		{
			get { return null; }
		}

		/// <summary>
		/// Returns the path the file is read from on the host. A linked file is used only if it can
		/// be opened for reading. Otherwise the package copy from GetEditPath is used. In that case
		/// rtsFileNameToOverride carries the linked file's own name, so the device sees the
		/// original name rather than the package file name.
		/// </summary>
		private string GetSafeFilePath(IExternalFileObject fileObject, out string rtsFileNameToOverride)
		{
			rtsFileNameToOverride = null;
			string stAbsolutePath = string.Empty;

			// except after "cancel" is pressed: fileObject.FileReference is null
			if (!fileObject.FileReference.Embedded)
			{
				stAbsolutePath = fileObject.FileReference.GetAbsolutePath(true);

				// check if the path is OK: maybe the user is not the one specified by the rtsFileCopyInformation.RelativePath
				bool bCanRead = false;
				if (!string.IsNullOrEmpty(stAbsolutePath))
				{
					try
					{
						// The file is opened only to prove read access. Access and I/O errors
						// from opening are caught here, so the package copy is used instead.
						using (AuthFileStream stream = AuthFile.OpenRead(stAbsolutePath))
							bCanRead = stream.CanRead;
					}
					catch (UnauthorizedAccessException)
					{
						// do nothing
					}
					catch (IOException)
					{
						// do nothing
					}							
				}

				// An unreadable or empty linked path is cleared, so the code below falls back to
				// the package copy.
				if(!bCanRead)
					stAbsolutePath = string.Empty;
			}

			// if there is no correct absolute path, we use the file in the package directory
			if (string.IsNullOrEmpty(stAbsolutePath))
			{
				stAbsolutePath = fileObject.FileReference.GetEditPath();

				if (!string.IsNullOrEmpty(fileObject.FileReference.RelativePath))
					rtsFileNameToOverride = Path.GetFileName(fileObject.FileReference.RelativePath);
			}
			return stAbsolutePath;
		}
	}
}
