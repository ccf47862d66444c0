/*
 * Plain property holders describing one backup. BackupAndRestoreInformation carries the mode,
 * device identification, comment, file name and a list of file entries. Each BackupFileEntry gives
 * a file's component, device path, size and flags. Neither class validates what it stores;
 * GetValidBootApplications reads each entry's Path.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region namespaces

	using System;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Utilities;
	using System.Collections.Generic;
	using System.IO;
	#endregion

	#region descriptions

	/// <summary>
	/// The list and strings start empty, so FileEntries, Comment and FileName are not null on a new
	/// object; Mode keeps its enum default and DeviceIdentification stays null until set.
	/// </summary>
	internal class BackupAndRestoreInformation : IBackupAndRestoreInformation
	{
		private BackupAndRestoreMode _mode;
		private IDeviceIdentification _deviceident;
		private IList<IBackupFileEntry> _fileEntries = new LList<IBackupFileEntry>();
		private string _stComment = string.Empty;
		private string _stFileName = string.Empty;

		public BackupAndRestoreInformation()
		{
		}

		#region properties
		#region Mode property
		public BackupAndRestoreMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}
		#endregion

		#region DeviceIdentification property
		public IDeviceIdentification DeviceIdentification
		{
			get { return _deviceident; }
			set { _deviceident = value; }
		}
		#endregion

		#region FileEntries property

		/// <summary>
		/// Has no setter but returns the stored list itself, so callers fill a backup by adding to
		/// it.
		/// </summary>
		public IList<IBackupFileEntry> FileEntries
		{
			get { return _fileEntries; }
		}
		#endregion

		#region Comment property
		public string Comment
		{
			get { return _stComment; }
			set { _stComment = value; }
		}
		#endregion

		#region FileName property
		public string FileName
		{
			get { return _stFileName; }
			set { _stFileName = value; }
		}
		#endregion

		#endregion

		#region public methods

		/// <summary>
		/// Stores the given list reference in place of the current one. Lists fetched earlier
		/// through FileEntries are no longer attached, and a null argument makes FileEntries return
		/// null.
		/// </summary>
		public void SetFileEntries(IList<IBackupFileEntry> fileEntries)
		{
			_fileEntries = fileEntries;
		}

		#endregion
	}

	/// <summary>
	/// Implements the IBackupFileEntry interface as a helper class for the BackupAndRestoreInformation object.
	/// </summary>
	public class BackupFileEntry : IBackupFileEntry
	{
		private string _stComponent;
		private long _nFileSize;
		private BackupAndRestoreFlags _flags;
		private string _stPath;

		/// <summary>
		/// Leaves every field at its default, to be filled through the setters.
		/// </summary>
		public BackupFileEntry()
		{
		}

		/// <summary>
		/// Arguments come in the order component, path, size, flags.
		/// </summary>
		public BackupFileEntry(string stComponent, string stPath, long nFileSize, BackupAndRestoreFlags flags)
		{
			_stPath = stPath;
			_nFileSize = nFileSize;
			_flags = flags;
			_stComponent = stComponent;
		}

		#region IBackupFileEntry interface implementation

		public string Component
		{
			get { return _stComponent; }
			set { _stComponent = value; }
		}

		public long FileSize
		{
			get { return _nFileSize; }
			set { _nFileSize = value; }
		}

		public BackupAndRestoreFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public string Path
		{
			get { return _stPath; }
			set { _stPath = value; }
		}

		#endregion
	}
	#endregion
}
