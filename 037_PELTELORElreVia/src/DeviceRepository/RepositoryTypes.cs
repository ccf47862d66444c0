using System;
using System.IO;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A file that a description refers to, opened from the repository.
	/// </summary>
	internal interface IRepositoryFile
	{
		Stream OpenFileStream();
	}

	/// <summary>
	/// State of one entry in the devices download dialog.
	/// </summary>
	public enum DevicesDownloadState
	{
		Pending,
		Downloading,
		DownloadFinished,
		DownloadError,
		FileNotFound,
		Installing,
		InstallationFinished,
		InstallationError,
		Canceled
	}

	/// <summary>
	/// A description that cannot be stored in the repository.
	/// </summary>
	[Serializable]
	public class DeviceReopositoryException : Exception
	{
		public DeviceReopositoryException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
