namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Creates the text list files for the offline boot application.
    /// </summary>
    internal class TextListDownloadOffline : TextListDownloadBase.TextListDownloadOfflineBase
    {
        protected readonly IMetaObjectStub _mosApp;

        /// <summary>
        /// Constructor of this plugin.
        /// </summary>
        /// <param name="mosApp">Application object for download of text lists.</param>
        internal TextListDownloadOffline(IMetaObjectStub mosApp)
            : base(mosApp)
        {
            _mosApp = mosApp;
        }

        #region In file transfer
        /// <summary>
        /// Creates files for the bootapplication of text lists.
        /// </summary>
        /// <param name="stPath">Path to store the text list files.</param>
        /// <param name="bWithSubDirectory">Flag value for text list sub directory.</param>
        /// <param name="bUsePLCLogicFolder">Use the PLC logic directory.</param>
        /// <returns>True if files are successful created.</returns>
        internal bool CreateTextListFiles(string stPath, bool bWithSubDirectory, bool bUsePLCLogicFolder)
        {
            // A trailing backslash is added so that Path.GetDirectoryName in CreateBootAppFiles
            // returns this folder itself rather than its parent.
            if (!stPath.EndsWith("\\"))
            {
                stPath = stPath + "\\";
            }

            var pc = APEnvironment.Engine.StartLengthyOperation();

            // MemoryDataFiles for files which must be vote before download. For example, text list files are voted and parsed for download.
            List<TextListDownloadBase.MemoryDataFile> memoryDataFiles = new List<TextListDownloadBase.MemoryDataFile>();

            try
            {
                // Aborting is disabled, because a partial abort would leave the visualization
                // folder half written.
                pc.Abortable = false;

                // Files that don't have to be changed. These files exists under the path.
                List<string> files = new List<string>();

                var textListFilesCollector = new TextListDownloadFilesCollector(_mosApp);
                textListFilesCollector.CollectTextListDownloadFiles(files, memoryDataFiles);

                // The files list is passed along but is never filled by the collector, so only
                // memory files are written.
                var deviceGuid = DeviceGuid;

                CreateBootAppFiles(stPath, bWithSubDirectory, bUsePLCLogicFolder, memoryDataFiles, files, deviceGuid);
            }
            finally
            {
                // The memory streams are disposed even if writing fails, because the collector
                // leaves them open.
                foreach (var memoryDataFile in memoryDataFiles)
                {
                    if (memoryDataFile.Stream != null)
                    {
                        memoryDataFile.Stream.Dispose();
                    }
                }

                pc.Finish();
            }

            // This always returns true; write errors surface as exceptions, not as false.
            return true;
        }

        private static void CreateBootAppFiles(string stPath, bool bWithSubDirectory, bool bUsePLCLogicFolder, List<TextListDownloadBase.MemoryDataFile> memoryDataFiles, List<string> files, Guid guidDevice)
        {
            Debug.Assert(!String.IsNullOrEmpty(stPath), "!String.IsNullOrEmpty(stPath)");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(files != null, "files != null");

            if (bWithSubDirectory)
            {
                if (bUsePLCLogicFolder)
                {
                    // The output goes into the visu folder: PlcLogic\visu when synchronized
                    // transfer is used, otherwise the device's default visu directory, both next
                    // to stPath.
                    stPath = Path.Combine(Path.GetDirectoryName(stPath), "PlcLogic\\visu");
                }
                else
                {
                    stPath = Path.Combine(Path.GetDirectoryName(stPath), DownloadTransferHelper.GetDefaultVisuDir(guidDevice));
                }
                stPath = stPath + "\\";
                DirectoryInfo di = Directory.CreateDirectory(stPath);
            }

            // Copy text list files.
            foreach (string st in files)
            {
                // Paths are lowercased before comparing, so a file whose source and target differ
                // only in case is not copied onto itself.
                string sourceTmp = st.ToLowerInvariant();
                string destTmp = Path.Combine(stPath, Path.GetFileName(st)).ToLowerInvariant();

                // Avoid self copy
                if (!(sourceTmp.Equals(destTmp)))
                {
                    AuthFile.Copy(sourceTmp, destTmp, true);
                }
            }

            // Create text list files.
            foreach (TextListDownloadBase.MemoryDataFile mdf in memoryDataFiles)
            {
                Stream sourceStream = mdf.Stream;
                // Only the file name of the memory file is kept, so every text list lands flat in
                // one folder, and files with equal names overwrite each other.
                string destTmp = Path.Combine(stPath, Path.GetFileName(mdf.FileName)).ToLowerInvariant();

                // The stream is rewound because it was left at its end after the dump.
                sourceStream.Position = 0;
                using (AuthFileStream si = new AuthFileStream(destTmp, FileMode.Create, FileAccess.Write))
                {
                    ObjectUtilities.CopyStream(sourceStream, si);
                }
            } 
        }
        #endregion

        #region online
        
		protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
		{
			// Offline creation writes files directly and never downloads, so a call here reports
			// aborted and failed.
			Debug.Fail("Unexpected call to DownloadStream (" + GetType().Name + ")");
			bAborted = true;
			return false;
		}        
        #endregion
    }
}
