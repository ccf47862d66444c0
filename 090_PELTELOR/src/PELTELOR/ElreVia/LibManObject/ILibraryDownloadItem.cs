using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The kind of library file that a download address serves.
	/// </summary>
	public enum LibraryType
	{
		Unknow,
		Source,
		Compiled,
		CompiledGE33,
		CompiledV3
	}

	/// <summary>
	/// Where an item of a library download stands.
	/// </summary>
	public enum ELibraryDownloadState
	{
		Undefined,
		Pending,
		Downloading,
		Downloaded,
		Extracting,
		Installed,
		InstallFailed,
		Cancelled,
		Error,
		// The names the library manager editor's download dialog (573) gives these states.
		DownloadFailed = Error,
		InstallationFailed = InstallFailed,
		STATE_NONE = Undefined,
		STATE_PENDING = Pending,
		STATE_DOWNLOADING = Downloading,
		STATE_DOWNLOADED = Downloaded,
		STATE_DOWNLOADERROR = Error,
		STATE_INSTALLING = Extracting,
		STATE_INSTALLED = Installed,
		STATE_INSTALLERROR = InstallFailed,
		STATE_CANCELED = Cancelled,
		/// <summary>The library gives no address to download it from.</summary>
		DownloadNotSupported = 4150
	}

	/// <summary>
	/// One address that a library can be downloaded from.
	/// </summary>
	public interface ILibraryDownloadInfo
	{
		Uri DownloadUrl { get; }

		LibraryType LibraryType { get; }
	}

	/// <summary>
	/// A library to be downloaded and installed, with the addresses the providers give for it.
	/// </summary>
	public interface ILibraryDownloadItem
	{
		event EventHandler DownloadStateChanged;

		string Title { get; set; }

		string Version { get; set; }

		string Company { get; set; }

		ILibraryDownloadInfo[] DownloadInfo { get; }

		ELibraryDownloadState DownloadState { get; set; }

		IManagedLibrary Library { get; set; }

		IManagedLibraryRepository Repository { get; set; }
	}

	/// <summary>
	/// Downloads and installs library items, reporting through the progress callback.
	/// </summary>
	public interface ILibraryDownloadManager
	{
		void Download(ILibraryDownloadItem[] items, IProgressCallback cb);
	}

	/// <summary>
	/// Gives the download addresses of a library.
	/// </summary>
	public interface ILibraryDownloadUrlProvider
	{
		ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor);
	}

	/// <summary>
	/// Opens the library download dialog from a message's details action.
	/// </summary>
	public interface ILibraryDownloadDialogLauncher
	{
		MessageDetailsHandler DetailsHandler { get; }
	}
}
