/*
 * Holds what was read from an .lfl file and resolves on demand the device, communication module
 * and safety module descriptions it names. GetDescription first finds the device description by
 * encoded type and version, then searches only that device's module descriptions for a requested
 * module. Each successful result is cached in a dictionary keyed by description type. Versions
 * match when major and minor agree, and when build and revision agree wherever both are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Engineering.LflManagement.Contracts.Services;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.LflManagement
{
    internal class LflPreview : ILflPreview
    {
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Holds resolved or explicitly set descriptions; failed lookups are not stored, so they
        /// are repeated on the next call.
        /// </summary>
        private readonly Dictionary<DescriptionType, IDescription> descriptions = new Dictionary<DescriptionType, IDescription>();

        public LflPreview(FileInfo file)
        {
            File = file;
        }

        #region ILflPreview Members

        public FileInfo File { get; private set; }

        public string PdbId { get; internal set; }

        public string Name { get; internal set; }

        public int ParameterCount { get; internal set; }

        public string EncodedType { get; internal set; }

        /// <summary>
        /// Reading this may trigger a description search through the managers; it gives null when
        /// the device cannot be matched.
        /// </summary>
        public string DeviceProductName
        {
            get
            {
                var description = GetDescription(DescriptionType.Device) as IDeviceDescription;
                if (description != null)
                {
                    return description.ProductName;
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Set by GetPreview; when it is null, every description lookup returns null.
        /// </summary>
        public ProjectExportList ProjectExportList { get; set; }

        /// <summary>
        /// Overwrites any cached description for the type, and later GetDescription calls return it
        /// without a lookup.
        /// </summary>
        public void SetDescription(DescriptionType type, IDescription description)
        {
            descriptions[type] = description;
        }

        public IDescription GetDescription(DescriptionType type)
        {
            if (descriptions.ContainsKey(type))
            {
                return descriptions[type];
            }

            // Without a project list there are no type codes to match.
            if (ProjectExportList == null)
            {
                return null;
            }

            // Resolve device description first
            IDeviceDescription deviceDescription = null;
            // Module lookups need the device description, so it is resolved and cached even when a
            // module type is requested.
            if (descriptions.ContainsKey(DescriptionType.Device))
            {
                deviceDescription = descriptions[DescriptionType.Device] as IDeviceDescription;
            }
            else
            {
                deviceDescription = GetDeviceDescription(ProjectExportList.DeviceTypeCode, ProjectExportList.DeviceVersion);
                if (deviceDescription != null)
                {
                    descriptions[DescriptionType.Device] = deviceDescription;
                }
            }

            // Resolve module descriptions
            IDescription description = null;
            switch (type)
            {
                case DescriptionType.Device:
                    description = deviceDescription;
                    break;
                case DescriptionType.CommunicationModule:
                    description = this.GetDeviceModuleDescription(ProjectExportList.ModuleTypeCode, ProjectExportList.ModuleVersion, deviceDescription);
                    break;
                case DescriptionType.SafetyModule:
                    description = this.GetDeviceModuleDescription(ProjectExportList.SafetyModuleTypeCode, ProjectExportList.SafetyModuleVersion, deviceDescription);
                    break;
            }

            // Only non-null results are cached.
            if (description != null)
            {
                descriptions[type] = description;
            }

            return description;
        }

        #region Private methods

        /// <summary>
        /// Returns the first device description whose LXD is a device document with the same
        /// encoded type and a compatible version, and calls ResolvePreview on it before returning;
        /// null when either argument is empty or nothing matches.
        /// </summary>
        private IDeviceDescription GetDeviceDescription(string typeCode, string version)
        {
            if (string.IsNullOrEmpty(typeCode) || string.IsNullOrEmpty(version))
            {
                return null;
            }

            foreach (IDeviceDescription description in this.DescriptionManager.DeviceDescriptions)
            {
                LXD lxd = this.LxdDescriptionManager.GetLxd(description);
                if (lxd != null && lxd.IsDeviceDocument)
                {
                    LXDLanrovelSoftwareIdentification identity = lxd.Device.Identity.LanrovelSoftwareIdentification;
                    if (identity.EncodedType == typeCode)
                    {
                        if (this.CompareVersions(identity.Version, version))
                        {
                            this.DescriptionManager.ResolvePreview(description);
                            return description;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Works like GetDeviceDescription but searches only the module descriptions offered for
        /// the given device and matches module documents; null when any argument is missing. Before
        /// comparing, every 'x' in the type code is replaced by '.', so a code written AxB is
        /// compared as A.B.
        /// </summary>
        private IDeviceModuleDescription GetDeviceModuleDescription(string typeCode, string version, IDeviceDescription deviceDescription)
        {
            if (string.IsNullOrEmpty(typeCode) || string.IsNullOrEmpty(version) || deviceDescription == null)
            {
                return null;
            }

            // Adjust type codes
            typeCode = typeCode.Replace('x', '.');

            // Get module descriptions
            foreach (IDeviceModuleDescription description in this.DescriptionManager.GetDeviceModuleDescriptions(deviceDescription))
            {
                LXD lxd = this.LxdDescriptionManager.GetLxd(description);
                if (lxd != null && lxd.IsDeviceModuleDocument)
                {
                    LXDLanrovelSoftwareIdentification identity = ((LXDDeviceModuleBase)lxd.DeviceModule).Identity.LanrovelSoftwareIdentification;
                    if (identity.EncodedType == typeCode)
                    {
                        if (this.CompareVersions(identity.Version, version))
                        {
                            this.DescriptionManager.ResolvePreview(description);
                            return description;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example: 1.2 and 1.2.5 match because the first has no build, while 1.2.3 and 1.2.4 do
        /// not. A null or malformed string makes System.Version throw, which is caught and reported
        /// as no match.
        /// </summary>
        private bool CompareVersions(string value1, string value2)
        {
            try
            {
                // The idea is to return true if
                //     - the major, minor version are the same and
                //     - either of them did not specify a build or the build number is the same
                //     - either of them did not specify a revision or the revision number is the same
                var v1 = new System.Version(value1);
                var v2 = new System.Version(value2);

                if (v1.Major != v2.Major)
                {
                    return false;
                }

                if (v1.Minor != v2.Minor)
                {
                    return false;
                }

                // System.Version reports an absent build or revision as -1, which the >= 0 tests
                // treat as matching anything.
                if (v1.Build >= 0 && v2.Build >= 0 && v1.Build != v2.Build)
                {
                    return false;
                }

                if (v1.Revision >= 0 && v2.Revision >= 0 && v1.Revision != v2.Revision)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion

        #region Service accessors

        /// <summary>
        /// Fetched from SystemManager on first use and then kept for the life of the preview.
        /// </summary>
        private IDescriptionManager DescriptionManager
        {
            get { return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>()); }
        }

        private ILxdDescriptionManager LxdDescriptionManager
        {
            get { return lxdDescriptionManager ?? (lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>()); }
        }

        #endregion
    }
}
