/*
 * Builds an in-memory index of device, module and application descriptions by scanning the
 * description packages under a configured folder, and answers queries against it.
 * LoadDescriptionIndex fills three new lists and then swaps them in under indexLock, so readers
 * see either the old index or the new one, never a half-built one. The collection properties and
 * the module query read the lists under the same lock. The description of a single device, module
 * or application comes from the DescriptionDataElement attached to it, not from the index. Slot
 * and module queries resolve a preview description to the full one before reading it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Holds the index of the descriptions found in the description packages (*.ldp) of the
    /// description folder, and the description each device and module was created from.
    /// </summary>
    [Component]
    internal class DescriptionManager : IDescriptionManager
    {
        /// <summary>
        /// The configuration key of the description folder (the Application Loader sets it to the
        /// LXD folder beside the program).
        /// </summary>
        internal const string DescriptionFileFolderPathKey = "DescriptionFileFolderPath";

        private readonly ITracing tracing;
        /// <summary>
        /// Guards the three list fields below. LoadDescriptionIndex replaces the lists whole rather
        /// than editing them, so a reader holding the lock sees one consistent index.
        /// </summary>
        private readonly object indexLock = new object();
        private List<IDeviceDescription> deviceDescriptions = new List<IDeviceDescription>();
        private List<IDeviceModuleDescription> deviceModuleDescriptions = new List<IDeviceModuleDescription>();
        private List<IApplicationDescription> applicationDescriptions = new List<IApplicationDescription>();
        private IConfiguration configuration;

        public DescriptionManager()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the <see cref="IConfiguration"/> service (injected).
        /// </summary>
        [Dependency]
        public IConfiguration Configuration
        {
            get
            {
                // When the field is still null, SystemManager is asked to inject the services.
                // Whatever the field holds afterwards is returned, possibly null, which
                // LoadDescriptionIndex allows for with ?.
                if (this.configuration == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.configuration;
            }

            set { this.configuration = value; }
        }

        public ReadOnlyCollection<IDeviceDescription> DeviceDescriptions
        {
            get
            {
                lock (this.indexLock)
                {
                    // Copies to an array under the lock, so the caller keeps a snapshot that a
                    // later reload does not change.
                    return new ReadOnlyCollection<IDeviceDescription>(this.deviceDescriptions.ToArray());
                }
            }
        }

        public ReadOnlyCollection<IApplicationDescription> ApplicationDescriptions
        {
            get
            {
                lock (this.indexLock)
                {
                    return new ReadOnlyCollection<IApplicationDescription>(this.applicationDescriptions.ToArray());
                }
            }
        }

        /// <summary>
        /// Reads the previews of all documents of the description packages in the description folder
        /// and its subfolders; the index loaded before is replaced. A package that cannot be read is
        /// traced and skipped.
        /// </summary>
        public void LoadDescriptionIndex()
        {
            this.tracing.EnterService();

            // The scan fills local lists, so the fields change only once, in the swap at the end.
            var devices = new List<IDeviceDescription>();
            var modules = new List<IDeviceModuleDescription>();
            var applications = new List<IApplicationDescription>();

            // A missing configuration, a missing key or a folder that does not exist skips the
            // scan. The swap then replaces the index with three empty lists.
            string folder = this.Configuration?.GetValue(DescriptionFileFolderPathKey, string.Empty);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (string fileName in Directory.GetFiles(folder, "*.ldp", SearchOption.AllDirectories))
                {
                    var file = new FileInfo(fileName);
                    var ldp = new LDP();
                    try
                    {
                        ldp.Open(file.FullName, FileAccess.Read);
                        // Only the previews for the single current language are read. The full
                        // document is loaded later through ResolvePreview.
                        foreach (LXD lxd in ldp.GetPreviewList(new List<CultureInfo> { CultureSettings.Language }))
                        {
                            // A document that is not a device, module or application document is
                            // ignored. Each description keeps the package file it came from.
                            if (lxd.IsDeviceDocument)
                            {
                                devices.Add(new LxdDeviceDescription(lxd.Device, file));
                            }
                            else if (lxd.IsDeviceModuleDocument)
                            {
                                modules.Add(new LxdActiveDeviceModuleDescription(lxd.DeviceModule, file));
                            }
                            else if (lxd.IsApplicationDocument)
                            {
                                applications.Add(new LxdApplicationDescription(lxd.Application, file, ldp.PropertyBag));
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Descriptions already added from this package before the failure stay in
                        // the lists; scanning goes on with the next file.
                        this.tracing.Exception("Error reading description package " + file.FullName, exception);
                    }
                    finally
                    {
                        // Open may have thrown before the package was opened, so it is closed only
                        // when it is open.
                        if (ldp.IsOpen)
                        {
                            ldp.Close();
                        }
                    }
                }
            }

            lock (this.indexLock)
            {
                this.deviceDescriptions = devices;
                this.deviceModuleDescriptions = modules;
                this.applicationDescriptions = applications;
            }

            // Traces only the number of device descriptions found.
            this.tracing.LeaveService(devices.Count);
        }

        public IDeviceDescription GetDescription(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The as cast gives null when the description attached to the device is not a device
            // description.
            return DescriptionDataElement.GetInstance(device).Description as IDeviceDescription;
        }

        public IDeviceModuleDescription GetDescription(IDeviceModule deviceModule)
        {
            if (deviceModule == null)
            {
                throw new ArgumentNullException(nameof(deviceModule));
            }

            return DescriptionDataElement.GetInstance(deviceModule).Description as IDeviceModuleDescription;
        }

        public IApplicationDescription GetDescription(IApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            return DescriptionDataElement.GetInstance(application).Description as IApplicationDescription;
        }

        /// <summary>
        /// The modules that fit a slot of the device: the module descriptions of the index whose slot
        /// type one of its slots has, and the passive modules the device description holds itself.
        /// </summary>
        public ReadOnlyCollection<IDeviceModuleDescription> GetDeviceModuleDescriptions(IDeviceDescription deviceDescription)
        {
            var result = new List<IDeviceModuleDescription>();
            var lxdDeviceDescription = deviceDescription as LxdDeviceDescription;
            // Descriptions not read from an LXD have no slots, so they yield an empty collection.
            if (lxdDeviceDescription == null)
            {
                return new ReadOnlyCollection<IDeviceModuleDescription>(result);
            }

            // The slots and passive modules are read from the full description, not the preview.
            this.ResolvePreview(lxdDeviceDescription);
            // Slot types are compared ignoring case, so a slot of type "IO" accepts a module of
            // type "io". Slots without a type match nothing.
            var slotTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (LxdSlotDescription slotDescription in lxdDeviceDescription.SlotDescriptions)
            {
                if (slotDescription.SlotType != null)
                {
                    slotTypes.Add(slotDescription.SlotType);
                }
            }

            lock (this.indexLock)
            {
                // A module description without a slot type never matches.
                foreach (IDeviceModuleDescription moduleDescription in this.deviceModuleDescriptions)
                {
                    if (moduleDescription.SlotType != null && slotTypes.Contains(moduleDescription.SlotType))
                    {
                        result.Add(moduleDescription);
                    }
                }
            }

            // Passive modules are appended without a slot type check, and no duplicates are
            // removed.
            result.AddRange(lxdDeviceDescription.PassiveDeviceModuleDescriptions);
            return new ReadOnlyCollection<IDeviceModuleDescription>(result);
        }

        public ReadOnlyCollection<ISlotDescription> GetSlotDescriptions(IDeviceDescription deviceDescription)
        {
            var lxdDeviceDescription = deviceDescription as LxdDeviceDescription;
            var result = new List<ISlotDescription>();
            if (lxdDeviceDescription != null)
            {
                // The slots are read from the full description, so the preview is resolved first.
                this.ResolvePreview(lxdDeviceDescription);
                result.AddRange(lxdDeviceDescription.SlotDescriptions);
            }

            return new ReadOnlyCollection<ISlotDescription>(result);
        }

        public void ResolvePreview(IDescription description)
        {
            var lxdDescription = description as LxdDescription;
            // The description is resolved only while it is still a preview, so repeated calls do
            // nothing. Descriptions not read from an LXD are left alone.
            if (lxdDescription != null && lxdDescription.IsPreview)
            {
                lxdDescription.ResolvePreview();
            }
        }

        public FileInfo GetDescriptionFile(IDescription description)
        {
            // Null for a description not read from an LXD.
            return (description as LxdDescription)?.EnclosingDocumentPackageFile;
        }
    }
}
