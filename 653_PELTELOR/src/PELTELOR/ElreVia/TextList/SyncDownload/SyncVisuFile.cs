/*
 * Describes one visualization definition file for a synchronized online transfer. The constructor
 * captures the provider, device, application, target runtime version and both file names, and the
 * properties hand these to the transfer machinery. Name gives the target file name and Tag gives
 * the local file name. The runtime version decides whether the legacy "visu" host path is used.
 * Only AlreadyUpToDate can change after construction.
 */
namespace PELTELOR.ElreVia.TextList.SyncDownload
{
	using System;
	using PELTELOR.ElreVia.Core.Online;

	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Provides the visualization definition file.
	/// </summary>
	internal class SyncVisuFile : ISyncOnlineFile2
	{
		private readonly ISyncOnlineFileProvider _provider;
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
		private readonly Version _version;
		private readonly string _stTargetFilename;
		private readonly string _stLocalFilename;
		private bool _bAlreadyUpToDate;

		internal SyncVisuFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, string stTargetFilename, string stLocalFilename)
		{
			_provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
			_version = version;
			_stTargetFilename = stTargetFilename;
			_stLocalFilename = stLocalFilename;
		}

		public ISyncOnlineFileProvider Provider
		{
			get { return _provider; }
		}

		public string Name
		{
			get { return _stTargetFilename; }
		}

		public string RtsFileName
		{
			// Not used, RTSs don't have access to the "visu" directory
			get { return String.Empty; }
		}

		public string Description
		{
			get { return Strings.DownloadTextListFiles_SyncFileDescription; }
		}

		/// <summary>
		/// Path inside and outside the PLC
		/// </summary>
		public string RtsFilePath
		{
			get { return "$visu$"; }
		}

		/// <summary>
		/// Path w/o file name in the LocalService or Gateway
		/// </summary>
		public string HostFilePath
		{
			get { return String.Empty; }
		}


        public Guid DeviceObject
		{
            get { return _gdDevice; }
        }

        public Guid Application
        {
            get { return _gdApplication; }
        }

		public bool IsDynamicStream
		{
			get { return true; }
		}

		public SyncOnlineFileTiming Timing
		{
            get { return SyncOnlineFileTiming.BeforeReplaceAfterStopApplicaton; }
		}

		public object Tag
		{
			// Tag returns the local source file name, which is distinct from the target name
			// returned by Name.
			get { return _stLocalFilename; }
		}


		public bool UseLegacyHostPath
		{
            // Runtimes older than RTS_VERSION_3580 need the legacy host path, and LegacyHostPath
            // returns "visu" in exactly that case, so the two properties always agree.
            get { return (_version < DownloadTransferHelper.RTS_VERSION_3580); }
		}

		public string LegacyHostPath
		{
			get
			{
                // This is the same version test as UseLegacyHostPath: newer runtimes get an empty
                // legacy path.
                if (_version >= DownloadTransferHelper.RTS_VERSION_3580)
				{
					return String.Empty;
				}

				return "visu";
			}
		}

		public bool AlreadyUpToDate
		{
			get { return _bAlreadyUpToDate; }
			// This is the only value settable after construction; it records whether the file is
			// already current.
			set { _bAlreadyUpToDate = value; }
		}
	}
}
