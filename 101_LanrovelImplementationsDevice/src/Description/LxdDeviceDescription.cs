/*
 * Wraps one device element of a loaded description and exposes its identity, slots, passive
 * modules, parameters, menus and strategy names. It can also merge module descriptions into its
 * own description and repackage the result. Slot and passive module lists are built lazily from
 * the current device element, with separate locks for building a list and for swapping its
 * reference. A merge calls Merge for each module, which first resolves any preview so the full
 * description is edited; MergeFinished then writes the edited description into a new package under
 * the temporary directory and copies data files from the original package. LoadNewInstance reads a
 * fresh copy from that original package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a <see cref="LXDDevice"/> from an LanrovelXmlDescription-File
    /// to be handled from an assembly independent to the LanrovelXmlDescription-Format.
    /// </summary>
    internal class LxdDeviceDescription : LxdDescription, IMergeableDeviceDescription
    {
        /// <summary>
        /// Held by ResolvePreview so that loading the full description and building the lists
        /// happen as one step per caller.
        /// </summary>
        private readonly object identifyModuleLock = new object();
        /// <summary>
        /// Serialises building the passive module list so that concurrent first reads build it only
        /// once.
        /// </summary>
        private readonly object initializePassiveModuleLock = new object();
        /// <summary>
        /// Guards only the list reference: it is taken when a newly built list is published and
        /// when a reader wraps it.
        /// </summary>
        private readonly object assigningPassiveModuleLock = new object();
        private readonly object initializeSlotDescriptionsLock = new object();
        private readonly object assigningSlotDescriptionsLock = new object();
        /// <summary>
        /// Null until first built; once set, the initializers leave it as it is, so a later
        /// ResolvePreview does not rebuild it.
        /// </summary>
        private List<LxdPassiveDeviceModuleDescription> passiveDeviceModuleDescriptions;
        private List<LxdSlotDescription> slotDescriptions;

        /// <summary>
        /// The identity is taken from the element passed here and is not recomputed when
        /// ResolvePreview later replaces LxdDevice.
        /// </summary>
        internal LxdDeviceDescription(LXDDevice lxdDevice, FileInfo descriptionFile)
            : base(lxdDevice.EnclosingLXD, descriptionFile)
        {
            Identity = new DescriptionIdentity(lxdDevice.Identity.LanrovelSoftwareIdentification);

            LxdDevice = lxdDevice;
            Source = DescriptionSource.Lxd;
        }

        internal LxdDeviceDescription(LXDDevice lxdDevice, FileInfo descriptionFile, DescriptionSource source)
            : this(lxdDevice, descriptionFile)
        {
            // Runs after the other constructor, so it overrides the default Lxd source.
            Source = source;
        }

        public IDescriptionIdentity Identity
        {
            get;
        }

        public string ProductName
        {
            get { return LxdDevice.Identity.ProductName; }
        }

        /// <inheritdoc />
        public DescriptionSource Source
        {
            get;
        }

        /// <summary>
        /// Access to the lxd description from which this object is created.
        /// </summary>
        public LXDDevice LxdDevice
        {
            get; private set;
        }

        public override LXDElement RootElement
        {
            get { return LxdDevice; }
        }

        /// <summary>
        /// Recomputed from the current identification element on every read; GetChecksum yields 0
        /// when that element is null.
        /// </summary>
        public uint IdentificationChecksum
        {
            get { return GetChecksum(LxdDevice.Identity.LanrovelSoftwareIdentification); }
        }

        public override void ResolvePreview()
        {
            lock (identifyModuleLock)
            {
                // The base keeps the preview Lxd if loading fails, so LxdDevice below then points
                // at the preview device again.
                base.ResolvePreview();

                LxdDevice = Lxd.Device;

                // Only lists that are still null are built here; lists created before the preview
                // was resolved stay as they were.
                InitializeSlotDescriptions();
                InitializePassiveDeviceModuleDescriptions();
            }
        }

        public ReadOnlyCollection<LxdPassiveDeviceModuleDescription> PassiveDeviceModuleDescriptions
        {
            get
            {
                // This null check is unlocked; the initializer repeats it under its own lock.
                if (passiveDeviceModuleDescriptions == null)
                {
                    InitializePassiveDeviceModuleDescriptions();
                }
                ReadOnlyCollection<LxdPassiveDeviceModuleDescription> result;
                lock (assigningPassiveModuleLock)
                {
                    // Each read returns a new read-only wrapper over the shared list, not a copy
                    // of it.
                    result = new ReadOnlyCollection<LxdPassiveDeviceModuleDescription>(passiveDeviceModuleDescriptions);
                }
                return result;
            }
        }

        private void InitializePassiveDeviceModuleDescriptions()
        {
            lock (initializePassiveModuleLock)
            {
                if (passiveDeviceModuleDescriptions == null)
                {
                    List<LxdPassiveDeviceModuleDescription> descriptions = new List<LxdPassiveDeviceModuleDescription>();
                    // A device without a passive module list yields an empty list rather than
                    // null, so the getter has a list to wrap.
                    if (LxdDevice.PassiveDeviceModuleList != null)
                    {
                        foreach (LXDPassiveDeviceModule lxdPassiveDeviceModule in LxdDevice.PassiveDeviceModuleList.PassiveDeviceModules)
                        {
                            // Each module description points at this description's package file,
                            // so resolving its preview reads from the same package.
                            LxdPassiveDeviceModuleDescription passiveDescription = new LxdPassiveDeviceModuleDescription(lxdPassiveDeviceModule, EnclosingDocumentPackageFile);
                            descriptions.Add(passiveDescription);
                        }
                    }
                    lock (assigningPassiveModuleLock)
                    {
                        passiveDeviceModuleDescriptions = descriptions;
                    }
                }
            }
        }

        public ReadOnlyCollection<LxdSlotDescription> SlotDescriptions
        {
            get
            {
                if (slotDescriptions == null)
                {
                    InitializeSlotDescriptions();
                }
                ReadOnlyCollection<LxdSlotDescription> result;
                lock (assigningSlotDescriptionsLock)
                {
                    result = new ReadOnlyCollection<LxdSlotDescription>(slotDescriptions);
                }
                return result;
            }
        }

        private void InitializeSlotDescriptions()
        {
            lock (initializeSlotDescriptionsLock)
            {
                if (slotDescriptions == null)
                {
                    List<LxdSlotDescription> descriptions = new List<LxdSlotDescription>();
                    LXDSlotList slotList = LxdDevice.SlotList;

                    if (slotList != null)
                    {
                        foreach (LXDSlot slot in slotList.Slots)
                        {
                            // A multiple slot expands into MaxCount descriptions numbered from 1.
                            // For example, MaxCount 3 gives offsets 1, 2 and 3 and ids where
                            // %SlotIndex% becomes [1], [2] and [3]; MaxCount 0 gives none.
                            if (slot.Multiple)
                            {
                                for (int i = 1; i <= slot.MaxCount; i++)
                                {
                                    descriptions.Add(new LxdSlotDescription(slot, i));
                                }
                            }
                            else
                            {
                                // Without an offset argument, the slot description uses the slot's
                                // own Offset and removes %SlotIndex% from the id.
                                descriptions.Add(new LxdSlotDescription(slot));
                            }
                        }
                    }
                    lock (assigningSlotDescriptionsLock)
                    {
                        slotDescriptions = descriptions;
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the package this description came from, before MergeFinished points
        /// EnclosingDocumentPackageFile at a temporary package; it is null until LoadNewInstance
        /// sets it.
        /// </summary>
        private FileInfo OriginalEnclosingDocumentPackageFile { get; set; }

        public IDeviceDescription LoadNewInstance()
        {
            // On the first call the current package file becomes the original; later calls, and
            // copies made here, keep reading from it.
            if (OriginalEnclosingDocumentPackageFile == null)
            {
                OriginalEnclosingDocumentPackageFile = EnclosingDocumentPackageFile;
            }
            LXD newInstance = LoadLxdFromFile(OriginalEnclosingDocumentPackageFile.FullName);
            if (newInstance != null)
            {
                // The copy inherits the original package file, so its own MergeFinished can still
                // copy data files from that package.
                return new LxdDeviceDescription(newInstance.Device, OriginalEnclosingDocumentPackageFile)
                {
                    OriginalEnclosingDocumentPackageFile = OriginalEnclosingDocumentPackageFile
                };
            }
            // LoadLxdFromFile traces read errors and returns null, so a failed load surfaces here
            // as null.
            return null;
        }

        public void MergeFinished()
        {
            // Writes the merged description, with all its localizations, under its own file name
            // into a fresh GUID-named temporary subdirectory.
            String tempFileName = Path.Combine(SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString()).FullName, Lxd.FileName);
            new LXDWriter().WriteWithAllLocalizations(Lxd, tempFileName, true);

            DirectoryInfo dataTempDir = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());

            // The package is redirected to a file of the same name in a second temporary directory
            // before copying, because CopyDataFiles does nothing while the current and original
            // package paths are equal.
            EnclosingDocumentPackageFile = new FileInfo(Path.Combine(dataTempDir.FullName, EnclosingDocumentPackageFile.Name));

            LXDFileStructure source = LXDFileStructure.IdentifyLXDFileStructure(tempFileName);

            LDP ldp = new LDP();
            ldp.Open(EnclosingDocumentPackageFile.FullName, FileAccess.ReadWrite);
            // The written description is added to the new package, and the data files of that main
            // document are copied in before closing.
            ldp.Add(source);
            CopyDataFiles(ldp, Lxd.FileName, dataTempDir);

            ldp.Close();
        }

        private void CopyDataFiles(LDP targetLdp, string mainDocumentName, DirectoryInfo tempDirectory)
        {
            if (targetLdp == null || string.IsNullOrEmpty(mainDocumentName))
            {
                return;
            }

            // Copying runs only when both package paths are known and differ. Without a prior
            // LoadNewInstance the original path is null, and no data files are copied.
            if (string.IsNullOrEmpty(OriginalEnclosingDocumentPackageFile?.FullName) ||
                string.IsNullOrEmpty(EnclosingDocumentPackageFile?.FullName) ||
                EnclosingDocumentPackageFile.FullName.Equals(OriginalEnclosingDocumentPackageFile.FullName))
            {
                return;
            }

            LDP sourceLdp = new LDP();

            try
            {
                sourceLdp.Open(OriginalEnclosingDocumentPackageFile.FullName, FileAccess.Read);

                // Data files are looked up by the main document's name in the original package and
                // exported into the temporary directory; each exported path is then added to the
                // target under the same document name.
                IList<string> dataFileNames = sourceLdp.GetDataFileNames(mainDocumentName);
                if (dataFileNames != null && 0 < dataFileNames.Count)
                {
                    IList<string> tempDataFileNames = sourceLdp.ExportDataFiles(mainDocumentName, dataFileNames, tempDirectory.FullName);

                    foreach (string tempDataFileName in tempDataFileNames)
                    {
                        targetLdp.AddDataFile(tempDataFileName, mainDocumentName);
                    }
                }
            }
            finally
            {
                // The source is closed only if Open succeeded, and this also runs when Open or the
                // export throws.
                if (sourceLdp.IsOpen)
                {
                    sourceLdp.Close();
                }
            }
        }

        public void Merge(IDeviceModuleDescription moduleDescription, int slotIndex)
        {
            // Active and passive module descriptions are separate classes, so at most one branch
            // below runs; any other description type is ignored.
            LxdActiveDeviceModuleDescription lxdActiveDeviceModuleDescription = moduleDescription as LxdActiveDeviceModuleDescription;
            if (lxdActiveDeviceModuleDescription != null)
            {
                // Both this description and the module are resolved first, so the merge edits the
                // full description rather than the preview.
                if (IsPreview)
                {
                    // We need to be sure that <see cref="LxdDescription.Lxd"/> is loaded correctly.<seealso cref="LXD.IsPreviewOnly"/>
                    ResolvePreview();
                }
                if (lxdActiveDeviceModuleDescription.IsPreview)
                {
                    // We need to be sure that <see cref="LxdDescription.Lxd"/> is loaded correctly.<seealso cref="LXD.IsPreviewOnly"/>
                    lxdActiveDeviceModuleDescription.ResolvePreview();
                }

                LXDDeviceModule deviceModule = lxdActiveDeviceModuleDescription.LxdDeviceModule;

                // A module whose element is missing after resolving is skipped without merging.
                if (deviceModule == null)
                {
                    return;
                }
                LXDServiceProvider.MergeModule(LxdDevice.EnclosingLXD, deviceModule, slotIndex);
            }
            LxdPassiveDeviceModuleDescription lxdPassiveDeviceModuleDescription = moduleDescription as LxdPassiveDeviceModuleDescription;
            if (lxdPassiveDeviceModuleDescription != null)
            {
                if (IsPreview)
                {
                    // We need to be sure that <see cref="LxdDescription.Lxd"/> is loaded correctly.<seealso cref="LXD.IsPreviewOnly"/>
                    ResolvePreview();
                }
                if (lxdPassiveDeviceModuleDescription.IsPreview)
                {
                    // We need to be sure that <see cref="LxdDescription.Lxd"/> is loaded correctly.<seealso cref="LXD.IsPreviewOnly"/>
                    lxdPassiveDeviceModuleDescription.ResolvePreview();
                }

                LXDPassiveDeviceModule deviceModule = lxdPassiveDeviceModuleDescription.LxdPassiveDeviceModule;

                if (deviceModule == null)
                {
                    return;
                }
                LXDServiceProvider.MergeModule(LxdDevice.EnclosingLXD, deviceModule, slotIndex);
            }
        }

        /// <inheritdoc />
        public void CreateMenuEntry(string menuName, int menuIndex, string subMenuName, int subMenuIndex, int index, int subIndex)
        {
            // The object reference is added only when index and subIndex match an array or record
            // sub-object, so the submenu may be created with no entry.
            LXDSubMenu subMenu = FindOrCreateSubMenu(LxdDevice, menuName, menuIndex, subMenuName, subMenuIndex);
            if (HasIndexParameter(index, subIndex))
            {
                LXDObjectRef objectRef = subMenu.CreateChild<LXDObjectRef>();
                objectRef.Index = index;
                objectRef.SubIndex = subIndex;
            }
        }

        /// <inheritdoc />
        public bool HasIndexParameter(int index, int subIndex)
            => FindSingleArraySubObject(LxdDevice, index, subIndex) != null || FindSingleRecordSubObject(LxdDevice, index, subIndex) != null;

        /// <inheritdoc />
        public string GetIndexParameterValue(int index, int subIndex)
        {
            // Only array sub-objects are searched, so a record sub-object at the same index gives
            // null even though HasIndexParameter is true.
            LXDSingleArraySubObject subObject = FindSingleArraySubObject(LxdDevice, index, subIndex);
            return subObject?.ActualValue;
        }

        /// <inheritdoc />
        public LXDParameterGroup GetParameterGroup(string name)
        {
            return LxdDevice.ParameterGroupList.GetParameterGroup(name);
        }

        private static LXDSubMenu FindOrCreateSubMenu(LXDDevice device, string menuName, int menuIndex, string subMenuName, int subMenuIndex)
        {
            // Names are compared by exact string equality on the Name element text. The first menu
            // with a matching name is used, and menus without a Name element are passed over.
            foreach (LXDSubMenu menu in device.Menu.SubMenus)
            {
                if (menu.NameElement != null && menu.NameElement.CDATA == menuName)
                {
                    foreach (LXDSubMenu subMenu in menu.SubMenus)
                    {
                        if (subMenu.NameElement != null && subMenu.NameElement.CDATA == subMenuName)
                        {
                            return subMenu;
                        }
                    }
                    // The menu exists but lacks the submenu, so only the submenu is created under
                    // it.
                    return CreateSubMenu(menu, subMenuName, subMenuIndex);
                }
            }
            // No menu matched, so a new menu and a new submenu under it are both created with the
            // given names and indexes.
            return CreateSubMenu(CreateSubMenu(device.Menu, menuName, menuIndex), subMenuName, subMenuIndex);
        }

        private static LXDSubMenu CreateSubMenu(LXDElement parent, string name, int index)
        {
            LXDSubMenu result = new LXDSubMenu(parent) { Index = index };

            LXDLocalizedElement nameElement = result.CreateChild<LXDLocalizedElement>("Name");
            // Each created name gets a fresh GUID as its RID, with the given text as its content.
            nameElement.RID = Guid.NewGuid().ToString();
            nameElement.CDATA = name;

            return result;
        }

        private static LXDSingleArraySubObject FindSingleArraySubObject(LXDDevice device, int index, int subIndex)
        {
            // Returns the array sub-object with the given subIndex from the first object, in list
            // order, that has the index and contains one; objects without an array are skipped.
            foreach (LXDObject lxdObject in device.ObjectList.Objects)
            {
                if (lxdObject.Index == index
                    && lxdObject.SubObjectArray?.SubObjects != null)
                {
                    foreach (LXDSingleArraySubObject subObject in lxdObject.SubObjectArray.SubObjects.Where(subObject => subObject.SubIndex == subIndex))
                    {
                        return subObject;
                    }
                }
            }
            return null;
        }

        private static LXDSingleRecordSubObject FindSingleRecordSubObject(LXDDevice device, int index, int subIndex)
        {
            // Same search as for arrays, but over record sub-objects.
            foreach (LXDObject lxdObject in device.ObjectList.Objects)
            {
                if (lxdObject.Index == index
                    && lxdObject.SubObjectRecord?.SubObjects != null)
                {
                    foreach (LXDSingleRecordSubObject subObject in lxdObject.SubObjectRecord.SubObjects.Where(subObject => subObject.SubIndex == subIndex))
                    {
                        return subObject;
                    }
                }
            }
            return null;
        }

        public IList<String> GetStrategyImplementationNames(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            string typeName = type.Name;

            // The type name is the default. A StrategyAttribute with a non-null Name replaces it,
            // and if several are present the last one enumerated wins.
            foreach (object attribute in type.GetCustomAttributes(false))
            {
                if (attribute is StrategyAttribute strategyAttribute && strategyAttribute.Name != null)
                {
                    typeName = strategyAttribute.Name;
                }
            }

            return GetStrategyImplementationNames(typeName);
        }

        public IList<String> GetStrategyImplementationNames(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(nameof(typeName));
            }

            // Without a loaded device there are no strategies, so null is returned instead of an
            // empty list.
            if (Lxd?.Device == null)
            {
                return null;
            }

            // A strategy entry takes precedence; only when none exists is the adapter's service
            // implementation used, wrapped as a one-element list.
            LXDStrategy lxdStrategy = Lxd.Device.StrategyList?.GetStrategy(typeName);
            if (lxdStrategy != null)
            {
                return lxdStrategy.ImplementationNames;
            }

            string serviceImplementation = Lxd.Device.AdapterUsing?.GetServiceImplementation(typeName);
            if (serviceImplementation == null)
            {
                return null;
            }

            return new List<string> { serviceImplementation };
        }

        public override string ToString()
        {
            // After MergeFinished this stays the same file name, since the temporary package keeps
            // the original name.
            return EnclosingDocumentPackageFile.Name;
        }
    }
}
