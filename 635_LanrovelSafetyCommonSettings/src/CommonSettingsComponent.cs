/*
 * Holds shared settings for safety tooling: report header use, a default download password, device
 * information, read-only state and the last selected parameter group. It finds the directory of
 * its own assembly and caches it for all instances. From that directory it reads an optional
 * SafetyParameterEditor.dll.config to decide whether validation is skipped.
 */
using System;
using System.Configuration;
using System.IO;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.CommonSettings
{
    public class CommonSettingsComponent : ICommonSettings, IDisposable
    {        
        /// <summary>
        /// Static, so the first instance to resolve the directory fills it for every instance in
        /// the process.
        /// </summary>
        private static DirectoryInfo safetyInstallationDirectory; 

        public bool UseReportHeader { get; set; } = true;

        public string DefaultDownloadPassword { get; set; } = "DEFAULT_DOWNLOAD_PASSWORD";

        public CommonSettingsComponent()
        {
        }

        public ISafetyDeviceInformation DeviceInformation { get; set; }

        public DirectoryInfo BaseSafetyDirectory
        {
            get
            {
                if (safetyInstallationDirectory == null)
                {                    
                    var safetyDirectory = Path.GetDirectoryName(new Uri(typeof(CommonSettingsComponent).Assembly.CodeBase).LocalPath);

                    if(safetyDirectory != null)
                    {
                        safetyInstallationDirectory = new DirectoryInfo(safetyDirectory);
                    }
                }                

                return safetyInstallationDirectory;
            }
        }

        public bool SkipValidation()
        {
            bool skipValidation = false;

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();

            FileInfo fileInfo = new FileInfo(Path.Combine(BaseSafetyDirectory.FullName, "SafetyParameterEditor.dll.config"));

            // When the config file is missing, validation stays on.
            if (fileInfo.Exists)
            {
                map.ExeConfigFilename = fileInfo.FullName;

                var configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                //Get the SkipValidation value. 
                //If configured to skip then skipValidation = true. 
                //else skipValidation = false.
                var config = configuration.AppSettings.Settings["Validation"];

                // The comparison is exact and case-sensitive: a value of "Skip" gives true, while
                // "skip" or a missing key gives false.
                if (config != null && config.Value == "Skip")
                {
                    skipValidation = true;
                }
            }

            return skipValidation;
        }

        public bool IsReadOnly { get; set; }

        public object LastSelectedParameterGroup { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposal only drops the reference to the device information and releases nothing
                // else.
                DeviceInformation = null;
            }
        }
    }
}
