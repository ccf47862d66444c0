/*
 * Tracks which running processes share the live options folder by giving each one a small PID file
 * there. InitializeAndRegister builds the folder path under common application data (or the
 * sandbox path), creates the folder if needed and writes this process's file; UnRegister removes
 * that file again. IsLastInstance scans every .pid file, counts those whose process still runs
 * under the recorded name, and deletes files that no longer match a live process. The folder path
 * and PID file location are set only by InitializeAndRegister, so the other methods depend on it
 * having run.
 */
using System;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OptionStorage
{
    internal class LiveOptionHandler
    {
        #region Properties
        internal bool Initialized { get; private set; } = false;
        /// <summary>
        /// In a sandbox the sandbox service supplies the root; otherwise the machine-wide common
        /// application data folder is used.
        /// </summary>
        public static string CommonApplicationDataFolder
        {
            get
            {
                if (APEnvironment.SandboxService.IsSandbox)
                {
                    return APEnvironment.SandboxService.CommonAppDataPath;
                }
                else
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
            }
        }
        #endregion
        internal void InitializeAndRegister()
        {
            // The result is <common data>\<product path component>\Options\LiveOptions, where the
            // product component comes from the OEM customization.
            _stLiveFolder = Path.Combine(CommonApplicationDataFolder, CustomizedELREVIAPath, "Options\\LiveOptions");

            // Both branches register; the check only makes sure the folder exists before the PID
            // file is written into it.
            if (!Directory.Exists(_stLiveFolder))
            {
                Directory.CreateDirectory(_stLiveFolder);
                RegisterInstance();
            }
            else
            {
                RegisterInstance();
            }
            // Set last, so it stays false if creating the folder or writing the PID file throws.
            Initialized = true;
        }

        internal string LiveOptionsFolderPath
        {
            get { return _stLiveFolder; }
        }

        internal void UnRegister()
        {
            // here we delete the PID file
            try
            {
                // Any exception is swallowed, which leaves the file for the stale-file cleanup in
                // IsLastInstance to remove later.
                if (AuthFile.Exists(FileLocationPID))
                    AuthFile.Delete(FileLocationPID);
            }
            catch //can't currently do a lot more than hope this goes through
            {

            }
        }

        #region Properties and Members

        private string CustomizedELREVIAPath => APEnvironment.Engine.OEMCustomization.ProductPathComponent;
        string _stLiveFolder = null;
        string _stProcessName = null;
        string _stProcessID = string.Empty;
        private string FileLocationPID { get; set; }
        #endregion

        #region PID file registration
        /// <summary>
        /// A PID file holds exactly three lines: this version tag, the process name and the process
        /// ID, which is the count PID_FILE_LENGTH_V1 checks.
        /// </summary>
        const string PID_FILE_VERSION = "V1.0";
        const string PID_FILE_PREFIX = "PID_";
        const string PID_FILE_SUFFIX = ".pid";
        const int PID_FILE_LENGTH_V1 = 3;

        private void RegisterInstance()
        {
            // Once the process name is cached, later calls return without rewriting the file, so
            // registration happens at most once per handler.
            if (_stProcessName != null)
                return;

            // get the process name out
            using (var currentProcess = Process.GetCurrentProcess())
            {
                _stProcessName = currentProcess.ProcessName;
                _stProcessID = currentProcess.Id.ToString();
            }
            // create the filename
            var stFileName = PID_FILE_PREFIX + "_" + _stProcessName + "_" + _stProcessID + PID_FILE_SUFFIX;
            // The prefix, the extra "_" separator, the name and the ID give names like
            // PID__myapp_1234.pid, so the ID is the text after the last underscore.
            FileLocationPID = Path.Combine(_stLiveFolder, stFileName);

            // write out the PID file
            AuthFile.WriteAllLines(FileLocationPID,
                        new string[] {
                            PID_FILE_VERSION,
                            _stProcessName,
                            _stProcessID
                        });
        }

        #endregion



        #region LiveOption handling
        /// <summary>
        /// Returns true only when exactly one PID file belongs to a running process with the
        /// recorded name; zero or several give false, and a missing folder counts as zero.
        /// </summary>
        internal bool IsLastInstance()
        {
            int numberOfActiveLiveProcesses = 0;

            if (Directory.Exists(_stLiveFolder))
            {
                foreach (var pidFile in Directory.GetFiles(_stLiveFolder, "*" + PID_FILE_SUFFIX))
                {
                    IsLastInstance_ProcessSingleFile(ref numberOfActiveLiveProcesses, pidFile);
                }
            }
            if (numberOfActiveLiveProcesses == 1)
            {
                return true;
            }
            return false;
        }

        private void IsLastInstance_ProcessSingleFile(ref int numberOfActiveLiveProcesses, string currentPIDFile)
        {
            // With PID__myapp_1234.pid, the text between this last underscore and the stripped
            // .pid suffix is "1234".
            var stIdSection = currentPIDFile.LastIndexOf("_");
            var stFileNameOnly = currentPIDFile.Substring(0, currentPIDFile.Length - PID_FILE_SUFFIX.Length);
            int iInstanceID = 0;

            // A file whose trailing part does not parse as an integer is neither counted nor
            // deleted.
            if (stIdSection > 0
                && int.TryParse(stFileNameOnly.Substring(stIdSection + 1), out iInstanceID)
               )
            // seems to be a PID file with a suitable ID
            {
                try
                {
                    // GetProcessById throws when no process has that ID, which lands in the catch
                    // below and removes the file.
                    using (var instance = Process.GetProcessById(iInstanceID))
                    {
                        // read the file info
                        var arLines = AuthFile.ReadAllLines(currentPIDFile);
                        // process is valid as it didn't throw, so can only be:
                        // an inplace upgrade OR because the exe was renamed; the only
                        // reliable way of handling the inplace updgrade is file/product/... path based notification/cleanup
                        if (arLines.Length == PID_FILE_LENGTH_V1 && arLines[1] == instance.ProcessName)
                        {
                            // A file counts only if it has three lines and the running process has
                            // the recorded name, so a reused ID held by another program is not
                            // counted.
                            numberOfActiveLiveProcesses++;
                        }
                        // the PID belongs to another process, so the file is stale
                        else
                        {
                            // A wrong line count or a different process name marks the file as
                            // stale.
                            AuthFile.Delete(currentPIDFile);
                        }
                    }
                }
                // process no longer exists, so we can try to clean it up
                catch
                {
                    // Any exception in the try, including a failed read or delete, ends up here; a
                    // failure of this second delete is ignored.
                    try
                    {
                        AuthFile.Delete(currentPIDFile);
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
    }
}
