using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Gives the LXD behind the descriptions of the devices and modules; a preview description is
    /// loaded fully first.
    /// </summary>
    [Component]
    internal class LxdDescriptionManager : ILxdDescriptionManager
    {
        private IDescriptionManager descriptionManager;

        /// <summary>
        /// Gets or sets the <see cref="IDescriptionManager"/> service (injected).
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }

            set { this.descriptionManager = value; }
        }

        public LXDDevice GetLxd(IDevice device)
        {
            var description = this.DescriptionManager.GetDescription(device) as LxdDeviceDescription;
            if (description == null)
            {
                return null;
            }

            Resolve(description);
            return description.LxdDevice;
        }

        public LXDDeviceModuleBase GetLxd(IDeviceModule deviceModule)
        {
            var description = this.DescriptionManager.GetDescription(deviceModule) as LxdDeviceModuleDescription;
            if (description == null)
            {
                return null;
            }

            Resolve(description);
            return description.LxdDeviceModuleBase;
        }

        public LXD GetLxd(IDescription description)
        {
            var lxdDescription = description as LxdDescription;
            if (lxdDescription == null)
            {
                return null;
            }

            Resolve(lxdDescription);
            return lxdDescription.Lxd;
        }

        /// <summary>
        /// Opens the description package of the description for reading; the caller closes it.
        /// </summary>
        public LDP GetLdp(IDescription description)
        {
            var lxdDescription = description as LxdDescription;
            if (lxdDescription == null)
            {
                return null;
            }

            var ldp = new LDP();
            ldp.Open(lxdDescription.EnclosingDocumentPackageFile.FullName, FileAccess.Read);
            return ldp;
        }

        public LXDElement GetLxdElement(IDescription description)
        {
            var lxdDescription = description as LxdDescription;
            if (lxdDescription == null)
            {
                return null;
            }

            Resolve(lxdDescription);
            return lxdDescription.RootElement;
        }

        /// <summary>
        /// The first device document of the package gives the description; null when it holds none.
        /// </summary>
        public IDeviceDescription CreateDeviceDescription(LDP ldp, DescriptionSource descriptionSource = DescriptionSource.Unknown)
        {
            if (ldp == null)
            {
                throw new ArgumentNullException(nameof(ldp));
            }

            foreach (string mainDocumentName in ldp.GetMainDocumentNames())
            {
                LXD lxd = ldp.GetLXD(mainDocumentName);
                if (lxd != null && lxd.IsDeviceDocument)
                {
                    return new LxdDeviceDescription(lxd.Device, new FileInfo(ldp.PackageFilePath), descriptionSource);
                }
            }

            return null;
        }

        /// <summary>
        /// The LXD was built in memory (e.g. from an application's info archive): its file is no
        /// description package, so the description is never resolved from it.
        /// </summary>
        public IDescription CreateDescription(LXD lxd)
        {
            if (lxd == null)
            {
                throw new ArgumentNullException(nameof(lxd));
            }

            return lxd.IsApplicationDocument ? new LxdApplicationDescription(lxd.Application, lxd.FileInfo, null, true) : null;
        }

        /// <summary>
        /// The first application document of the package gives the description (e.g. the parameter
        /// package that a controller holds for its running application); null when it holds none.
        /// </summary>
        public IApplicationDescription CreateApplicationDescription(LDP ldp, bool suppressResolvePreview)
        {
            if (ldp == null)
            {
                throw new ArgumentNullException(nameof(ldp));
            }

            foreach (string mainDocumentName in ldp.GetMainDocumentNames())
            {
                LXD lxd = ldp.GetLXD(mainDocumentName);
                if (lxd != null && lxd.IsApplicationDocument)
                {
                    return new LxdApplicationDescription(lxd.Application, new FileInfo(ldp.PackageFilePath), null, suppressResolvePreview);
                }
            }

            return null;
        }

        /// <summary>
        /// Exports, from every document of the package the device is described in, the data files
        /// whose names match the pattern; nothing for a device without a package description.
        /// </summary>
        public void ExportDataFilesFromRelatedLDP(IDevice device, string fileNamePattern, string targetDirectory)
        {
            var ldp = this.GetLdp(this.DescriptionManager.GetDescription(device));
            if (ldp == null)
            {
                return;
            }

            try
            {
                foreach (string mainDocumentName in ldp.GetMainDocumentNames())
                {
                    var dataFileNames = ldp.GetDataFileNames(mainDocumentName).Where(name => Regex.IsMatch(name, fileNamePattern)).ToList();
                    if (dataFileNames.Count > 0)
                    {
                        ldp.ExportDataFiles(mainDocumentName, dataFileNames, targetDirectory);
                    }
                }
            }
            finally
            {
                ldp.Close();
            }
        }

        private static void Resolve(LxdDescription description)
        {
            if (description.IsPreview)
            {
                description.ResolvePreview();
            }
        }
    }
}
