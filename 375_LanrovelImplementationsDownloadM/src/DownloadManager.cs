using System;
using System.Configuration;
using System.IO;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageDictionaries.PackageGroups;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.Implementations.DownloadManagement
{
	/// <summary>
	/// Downloads the package dictionary, its hash, the tool hints and the packages from the package
	/// server (any address the web client reads, a file URI included) into the temporary folder.
	/// </summary>
	[Component]
	internal class DownloadManager : IDownloadManager
	{
		private const string DictionaryFileName = "packages.dictionary";
		private const string DictionaryHashFileName = "packages.dictionary.chk";
		private const string PackageGroupInformationFileName = "PackageGroupInformation.xml";
		private const string ToolHintFileName = "ToolHintFile.xml";
		private const string InstalledContentHashFileName = "packages.dictionary.installed.chk";

		private readonly ITracing tracing;
		private DirectoryInfo tempFolder;
		private FileSystemWatcher toolHintsFileWatcher;
		private string serverAddress;
		private bool searchForUpdates = true;
		private DownloadState state = DownloadState.NoPackagesAvailable;

		public DownloadManager()
		{
			this.tracing = SystemManager.GetTracing(this);
		}

		public event EventHandler<DownloadEventArgs> DownloadStarting;

		public event EventHandler<DownloadEventArgs> DownloadProgressChanged;

		public event EventHandler<DownloadEventArgs> DownloadCompleted;

		public event EventHandler<DownloadContentEventArgs> DownloadContentCompleted;

		public event EventHandler<DownloadManagerStateEventArgs> StateChanged;

		public event EventHandler OptionsChanged;

		/// <summary>
		/// Gets the state of the last hash comparison.
		/// </summary>
		public DownloadState State
		{
			get { return this.state; }
			private set
			{
				if (this.state == value)
				{
					return;
				}
				this.state = value;
				this.StateChanged?.Invoke(this, new DownloadManagerStateEventArgs(value));
			}
		}

		public ToolsState ToolState { get; private set; } = ToolsState.None;

		/// <summary>
		/// Gets a value indicating whether the server can be reached: a file address whose folder
		/// exists, or any other well-formed absolute address.
		/// </summary>
		public bool Connected
		{
			get
			{
				Uri server = this.ServerUri;
				if (server == null)
				{
					return false;
				}
				return !server.IsFile || Directory.Exists(server.LocalPath);
			}
		}

		public bool SearchForUpdates
		{
			get { return this.searchForUpdates; }
			set
			{
				if (this.searchForUpdates == value)
				{
					return;
				}
				this.searchForUpdates = value;
				this.OptionsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the package server; by default the app setting PackageServerAddress, else the
		/// customization's package server address.
		/// </summary>
		public string ServerAddress
		{
			get
			{
				if (this.serverAddress == null)
				{
					this.serverAddress = ConfigurationManager.AppSettings["PackageServerAddress"]
						?? SystemManager.GetService<ICustomization>()?.PackageManager?.PackageServerAddress;
				}
				return this.serverAddress;
			}
			set
			{
				if (this.serverAddress == value)
				{
					return;
				}
				this.serverAddress = value;
				this.OptionsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public string CurrentPackagesFilterId { get; set; }

		public bool ActualStateInstallAutomatically { get; set; }

		public DirectoryInfo TempFolder
		{
			get
			{
				if (this.tempFolder == null)
				{
					this.tempFolder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "Lanrovel", "PackageManagerDownload"));
				}
				if (!this.tempFolder.Exists)
				{
					this.tempFolder.Create();
					this.tempFolder.Refresh();
				}
				return this.tempFolder;
			}
		}

		/// <summary>
		/// Gets the watcher of the local tool hint file, the one of the installation folder that the
		/// tools hint manager pauses it around writing; a change reads the tool state again.
		/// </summary>
		public FileSystemWatcher ToolHintsFileWatcher
		{
			get
			{
				if (this.toolHintsFileWatcher == null)
				{
					this.toolHintsFileWatcher = new FileSystemWatcher(SystemManager.GetService<IModuleRepository>().GlobalInstallationFolder.FullName, ToolHintFileName);
					this.toolHintsFileWatcher.Changed += (sender, e) => this.UpdateToolState();
				}
				return this.toolHintsFileWatcher;
			}
		}

		private Uri ServerUri
		{
			get
			{
				string address = this.ServerAddress;
				if (string.IsNullOrEmpty(address))
				{
					return null;
				}
				Uri uri;
				if (!Uri.TryCreate(address.EndsWith("/", StringComparison.Ordinal) ? address : address + "/", UriKind.Absolute, out uri))
				{
					return null;
				}
				return uri;
			}
		}

		/// <summary>
		/// Downloads the file of that name from the server into the temporary folder; completion is
		/// told by <see cref="DownloadCompleted"/> before this returns.
		/// </summary>
		public void DownloadFileAsync(string fileName)
		{
			this.DownloadFile(fileName, this.TempFolder.AddFileName(fileName), null, null, true);
		}

		/// <summary>
		/// Downloads the server's dictionary hash and compares it with the hash last taken
		/// (<see cref="ResetHash"/>): a different or new hash means there are packages to download.
		/// </summary>
		public void DownloadHash()
		{
			this.tracing.EnterMethod();
			DownloadState newState = DownloadState.NoPackagesAvailable;
			this.State = DownloadState.Busy;
			try
			{
				FileInfo serverHashFile = this.TempFolder.AddFileName(DictionaryHashFileName);
				if (this.DownloadFile(DictionaryHashFileName, serverHashFile, null, null, false) == null)
				{
					FileInfo installedHashFile = this.TempFolder.AddFileName(InstalledContentHashFileName);
					HashValue serverHash = HashValueReader.Read(serverHashFile);
					HashValue installedHash = installedHashFile.Exists ? HashValueReader.Read(installedHashFile) : null;
					if (installedHash == null || !installedHash.Equals(serverHash))
					{
						newState = DownloadState.DownloadPackage;
					}
				}
			}
			catch (Exception ex)
			{
				this.tracing.Exception(ex);
			}
			finally
			{
				this.State = newState;
				this.tracing.LeaveMethod();
			}
		}

		/// <summary>
		/// Takes the last downloaded server hash as the known one, so the next check finds no new
		/// packages until the server content changes.
		/// </summary>
		public void ResetHash()
		{
			FileInfo serverHashFile = this.TempFolder.AddFileName(DictionaryHashFileName);
			if (serverHashFile.Exists)
			{
				serverHashFile.CopyTo(this.TempFolder.AddFileName(InstalledContentHashFileName).FullName, true);
			}
			this.State = DownloadState.NoPackagesAvailable;
		}

		public void DownloadPackageDictionaryAsync()
		{
			this.DownloadPackageDictionaryAsync(null);
		}

		/// <summary>
		/// Downloads the server's package dictionary and package group information; the result is
		/// handed to the callback and told by <see cref="DownloadContentCompleted"/>.
		/// </summary>
		public void DownloadPackageDictionaryAsync(Action<PackageDictionary, PackageGroupInformation, bool> callbackDownloadFinished)
		{
			this.tracing.EnterMethod();
			PackageDictionary dictionary = null;
			PackageGroupInformation packageGroupInformation = null;
			bool success = false;
			try
			{
				FileInfo dictionaryFile = this.TempFolder.AddFileName(DictionaryFileName);
				if (this.DownloadFile(DictionaryFileName, dictionaryFile, null, null, false) == null)
				{
					dictionary = new PackageDictionary();
					PackageDictionaryReader.Read(dictionary, dictionaryFile);
					dictionary.SetContentFolder(this.ServerUri.ToString());
					// The group information is optional: a server without it gives empty groups.
					FileInfo groupFile = this.TempFolder.AddFileName(PackageGroupInformationFileName);
					packageGroupInformation = this.DownloadFile(PackageGroupInformationFileName, groupFile, null, null, false) == null
						? PackageGroupInformationReader.Read(groupFile)
						: new PackageGroupInformation();
					success = true;
				}
			}
			catch (Exception ex)
			{
				this.tracing.Exception(ex);
			}
			callbackDownloadFinished?.Invoke(dictionary, packageGroupInformation, success);
			this.DownloadContentCompleted?.Invoke(this, new DownloadContentEventArgs(dictionary, packageGroupInformation, success));
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Downloads the package file of the manifest (in its content folder on the server) into
		/// the target folder; its hash is checked against the dictionary's.
		/// </summary>
		public FileInfo DownloadPackage(PackageDictionary dictionary, PackageManifest manifest, DirectoryInfo targetFolder)
		{
			this.tracing.EnterMethod(manifest);
			PackageFileInfo packageFileInfo = dictionary.GetPackageFileInfo(manifest);
			string relativePath = string.IsNullOrEmpty(manifest.Content)
				? packageFileInfo.Name
				: manifest.Content.Replace('\\', '/').TrimEnd('/') + "/" + packageFileInfo.Name;
			if (!targetFolder.Exists)
			{
				targetFolder.Create();
			}
			FileInfo targetFile = targetFolder.AddFileName(packageFileInfo.Name);
			this.DownloadFile(relativePath, targetFile, manifest.PackageName?.Text ?? packageFileInfo.Name, packageFileInfo, true);
			this.tracing.LeaveMethod(targetFile);
			return targetFile;
		}

		/// <summary>
		/// Downloads the server's tool hint file and reads the tool state from it.
		/// </summary>
		public void DownloadToolHintFile()
		{
			if (this.DownloadFile(ToolHintFileName, this.TempFolder.AddFileName(ToolHintFileName), null, null, false) == null)
			{
				this.UpdateToolState();
			}
			else
			{
				this.ToolState = ToolsState.None;
			}
		}

		private void UpdateToolState()
		{
			IToolsHintManager toolsHintManager = SystemManager.GetService<IToolsHintManager>();
			this.ToolState = toolsHintManager != null && toolsHintManager.IsToolsUpdateAvailable()
				? ToolsState.LibrariesAvailable
				: ToolsState.ToolsInstalled;
		}

		/// <summary>
		/// Downloads one file of the server on a thread of its own (so that a caller on the user
		/// interface thread does not wait for a callback posted to itself) and returns its error.
		/// </summary>
		private Exception DownloadFile(string relativePath, FileInfo targetFile, string packageName, PackageFileInfo packageFileInfo, bool raiseEvents)
		{
			Uri server = this.ServerUri;
			if (server == null)
			{
				var error = new InvalidOperationException("No package server address is set.");
				if (raiseEvents)
				{
					this.DownloadCompleted?.Invoke(this, new DownloadEventArgs(this.ServerAddress, packageName, 100, 0L, targetFile, error));
				}
				return error;
			}
			using (var download = packageFileInfo == null
				? new Download(new Uri(server, relativePath), targetFile)
				: new Download(new Uri(server, relativePath), targetFile, packageName, packageFileInfo))
			{
				if (raiseEvents)
				{
					download.DownloadStarting += (sender, e) => this.DownloadStarting?.Invoke(this, e);
					download.DownloadProgressChanged += (sender, e) => this.DownloadProgressChanged?.Invoke(this, e);
					download.DownloadCompleted += (sender, e) => this.DownloadCompleted?.Invoke(this,
						new DownloadEventArgs(this.ServerAddress, e.PackageName, e.ProgressPercentage, e.BytesReceived, e.DownloadedFile, e.Error));
				}
				var thread = new Thread(download.DoDownload) { IsBackground = true };
				thread.Start();
				thread.Join();
				targetFile.Refresh();
				return download.Error;
			}
		}
	}
}
