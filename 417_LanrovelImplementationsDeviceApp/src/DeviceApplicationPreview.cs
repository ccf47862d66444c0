/*
 * Builds a read-only preview of an LDA archive from the parsed LDAXml. It fills the identification
 * fields, resolves the matching device description and one module description per slot, composes a
 * display name, and asks a device strategy for the application description, the IO-Link terminals
 * and the device password. The device description comes either from an LPK embedded in the
 * archive's description area, which is registered through the private module repository, or from
 * the installed descriptions whose encoded type, version and identification constraints match the
 * archive. All of this work runs in the constructor through ReadLdaXml, so the description
 * managers must be set before it starts. Archive entries that callers need as files are copied to
 * a fresh temporary folder on each request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.DeviceApplication.DeviceStrategies;
using Lanrovel.Model.Device;
using ElviLia;
using ElviLia.Model;

namespace Lanrovel.Implementations.DeviceApplication
{
    // ReSharper disable once InconsistentNaming
    internal class DeviceApplicationPreview : IDeviceApplicationPreview
    {
        /// <summary>
        /// Parsed XML of the archive, taken from the preview; every identification value read in
        /// ReadLdaXml and CompareConstraints comes from it.
        /// </summary>
        internal readonly LDAXml ldaXml;
        /// <summary>
        /// Maps each slot name listed in the archive to its resolved module description. The value
        /// is null when no installed module matched, so a slot can appear in UsedSlots and still
        /// yield no module.
        /// </summary>
        private readonly Dictionary<string, IDeviceModuleDescription> deviceModuleDescriptions = new Dictionary<string, IDeviceModuleDescription>();
        /// <summary>
        /// Cached device description, filled by ReadLdaXml or otherwise lazily by the
        /// DeviceDescription getter; the module lookup requires it to be set first.
        /// </summary>
        private IDeviceDescription deviceDescription;

        public DeviceApplicationPreview(FileInfo ldaFile, LDAPreview ldaPreview)
        {
            LDAPreview = ldaPreview;
            ldaXml = ldaPreview.LDAXml;
            File = ldaFile;

            // Injection must happen before ReadLdaXml, because ReadLdaXml calls the description
            // managers and the builder through these properties.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            // Reading the XML fills every other property. The password is read last, so the
            // strategy sees a preview whose name, slots and application description are already
            // set.
            ReadLdaXml();
            DevicePassword = ReadDevicePassword();
        }

        /// <summary>
        /// Takes the managers as arguments instead of relying on injection, so the preview can be
        /// built without an initialized SystemManager; the file comes from the preview itself.
        /// </summary>
        internal DeviceApplicationPreview(LDAPreview ldaPreview, IDescriptionManager descriptionManager, ILxdDescriptionManager lxdDescriptionManager, IDeviceApplicationBuilder deviceApplicationBuilder)
        {
            DescriptionManager = descriptionManager;
            LxdDescriptionManager = lxdDescriptionManager;
            DeviceApplicationBuilder = deviceApplicationBuilder;
            LDAPreview = ldaPreview;
            ldaXml = ldaPreview.LDAXml;
            File = ldaPreview.LdaFile;

            ReadLdaXml();
            DevicePassword = ReadDevicePassword();
        }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Dependency]
        public IPrivateModuleRepository PrivateModuleRepository { get; set; }

        public LDAPreview LDAPreview { get; }
        public FileInfo File { get; internal set; }

        public string PdbId { get; internal set; }

        public string Name { get; internal set; }

        public int ParameterCount { get; internal set; }

        public string EncodedType { get; internal set; }

        /// <summary>
        /// Stays null when the archive lists no code value patterns and no object value patterns.
        /// </summary>
        public IDictionary<ParameterId, string> SoftwareIdentificationPatterns { get; private set; }

        public Version Version { get; internal set; }

        public string DeviceProductName
        {
            // Reads the DeviceDescription property first so the lazy lookup runs, then reads the
            // cached field; returns null when no description was found.
            get { return DeviceDescription != null ? deviceDescription.ProductName : null; }
        }

        public bool HasSafetyFiles
        {
            get { return LDAPreview.HasSafetyFiles; }
        }

        public ulong SafetyParameterChecksum
        {
            get
            {
                // Without safety files there is no supplement to read, so 0 is returned.
                if (!HasSafetyFiles)
                {
                    return 0;
                }

                string stringValue = LDAPreview.LDAArchive.GetSupplement("SafetyParameters.bin", FileArea.Safety, "SafetyParameterCrc");

                ulong value;

                // AllowHexSpecifier parses hex digits without a 0x prefix, so "1A2B" yields 6699,
                // while a missing or non-hex supplement yields 0.
                if (!ulong.TryParse(stringValue, NumberStyles.AllowHexSpecifier, CultureSettings.InvariantSettings, out value))
                {
                    return 0;
                }

                return value;
            }
        }

        /// <summary>
        /// Returns the value of the first program property whose name matches exactly
        /// (case-sensitive), or null when the description, its program section or a matching
        /// property is absent.
        /// </summary>
        public string GetProgramDescriptionProperty(string propertyName)
        {
            if (LDAPreview?.LDAXml?.Description?.Program == null)
            {
                return null;
            }

            string result = null;
            foreach (LDAProperty property in LDAPreview.LDAXml.Description.Program.Properties)
            {
                if (property.Name != propertyName) continue;
                result = property.Value;
                break;
            }

            return result;
        }

        public string DevicePassword { get; }

        public ConnectionInformation ConnectionInformation
        {
            get
            {
                // Built anew on every read from the tooling communication path, with the stored
                // password passed through the builder's Decrypt; returns null when the archive has
                // no communication path.
                LDACommunicationPath communicationPath = LDAPreview?.LDAXml?.Tooling?.CommunicationPath;
                if (communicationPath != null)
                {
                    string name = communicationPath.Authentication?.UserName;
                    string password = DeviceApplicationBuilder.Decrypt(communicationPath.Authentication?.Password);
                    return new ConnectionInformation(communicationPath.Connection, communicationPath.Channel, name, password);
                }

                return null;
            }
        }

        public IDeviceDescription DeviceDescription
        {
            // A null result is not cached, so each read repeats the search until a description is
            // found.
            get { return deviceDescription ?? (deviceDescription = GetDeviceDescription()); }
        }

        public IEnumerable<string> UsedSlots
        {
            // Includes slots whose module could not be resolved. It is empty when no device
            // description was found, because ReadLdaXml then returns before the slot loop.
            get { return deviceModuleDescriptions.Keys; }
        }

        public IApplicationDescription ApplicationDescription { get; private set; }

        /// <summary>
        /// Matches the name exactly against the load-area entries and copies the hit into a new
        /// temporary folder on each call; returns null when the area is empty or holds no such
        /// entry.
        /// </summary>
        internal FileInfo GetFileFromLoadFolder(string fileName)
        {
            if (!LDAPreview.ContainsFiles(FileArea.Load))
            {
                return null;
            }

            foreach (string loadFileName in LDAPreview.GetFileNames(FileArea.Load))
            {
                if (fileName.Equals(loadFileName))
                {
                    return CopyFileFromLdaToTempDirectory(FileArea.Load, fileName);
                }
            }

            return null;
        }

        public IDeviceModuleDescription GetDeviceModuleDescription(string slotName)
        {
            return deviceModuleDescriptions.ContainsKey(slotName) ? deviceModuleDescriptions[slotName] : null;
        }

        /// <summary>
        /// Set only when a strategy exists and reports the device as an IO-Link master; otherwise
        /// it stays null.
        /// </summary>
        internal IList<int> TerminalsWithActivatedIoLink { get; private set; }


        /// <summary>
        /// Never returns null: an archive without an IO-Link area yields an empty list.
        /// </summary>
        internal List<string> GetNamesOfFilesInIoLinkFolder()
        {
            List<string> files = new List<string>();
            if (!LDAPreview.ContainsFiles(FileArea.IoLink))
            {
                return files;
            }

            foreach (string ioLinkFileName in LDAPreview.GetFileNames(FileArea.IoLink))
            {
                files.Add(ioLinkFileName);
            }
            return files;
        }

        /// <summary>
        /// Uses the same exact-name lookup and per-call copy as GetFileFromLoadFolder, but over the
        /// IO-Link area.
        /// </summary>
        internal FileInfo GetFileFromIoLinkFolder(string fileName)
        {
            if (!LDAPreview.ContainsFiles(FileArea.IoLink))
            {
                return null;
            }

            foreach (string ioLinkFileName in LDAPreview.GetFileNames(FileArea.IoLink))
            {
                if (fileName.Equals(ioLinkFileName))
                {
                    return CopyFileFromLdaToTempDirectory(FileArea.IoLink, fileName);
                }
            }

            return null;
        }

        /// <summary>
        /// Fills the properties in a fixed order: identification and patterns, parameter count,
        /// device description, PDB id, per-slot modules and name, then strategy results. The device
        /// description must be resolved before the slot loop, because module lookups search only
        /// within it.
        /// </summary>
        private void ReadLdaXml()
        {
            EncodedType = ldaXml.Description.Device.LanrovelSoftwareIdentification.EncodedType;

            Version version;
            // A version string that does not parse leaves Version null instead of failing.
            if (Version.TryParse(ldaXml.Description.Device.LanrovelSoftwareIdentification.Version, out version))
            {
                Version = version;
            }

            if(ldaXml.Description.Device.LanrovelSoftwareIdentification.CodeValuePatterns != null)
            {
                // Code value patterns are keyed by a CodeId built from code and subcode; the
                // object value patterns below are keyed by an IndexId built from index and
                // subindex.
                foreach (LDACodeValuePattern pattern in ldaXml.Description.Device.LanrovelSoftwareIdentification.CodeValuePatterns)
                {
                    if(SoftwareIdentificationPatterns == null)
                    {
                        SoftwareIdentificationPatterns = new Dictionary<ParameterId, string>();
                    }
                    SoftwareIdentificationPatterns.Add(new CodeId(pattern.Code, pattern.SubCode), pattern.Pattern);
                }
            }

            if (ldaXml.Description.Device.LanrovelSoftwareIdentification.ObjectValuePatterns != null)
            {
                SoftwareIdentificationPatterns = new Dictionary<ParameterId, string>();

                foreach (LDAObjectValuePattern pattern in ldaXml.Description.Device.LanrovelSoftwareIdentification.ObjectValuePatterns)
                {
                    if (SoftwareIdentificationPatterns == null)
                    {
                        SoftwareIdentificationPatterns = new Dictionary<ParameterId, string>();
                    }
                    SoftwareIdentificationPatterns.Add(new IndexId(pattern.Index, pattern.SubIndex), pattern.Pattern);
                }
            }

            // Name starts empty, so a preview without a device description still has a non-null
            // name.
            Name = string.Empty;

            if (ldaXml.ParameterValues != null)
            {
                // Counts the code values when the archive has them and the object values
                // otherwise; ParameterCount stays 0 when there are no parameter values.
                ParameterCount = ldaXml.ParameterValues.HasCodeValues ? ldaXml.ParameterValues.CodeValues.Count : ldaXml.ParameterValues.ObjectValues.Count;
            }

            // Assigns the field directly, so the DeviceDescription getter later reuses this result
            // instead of searching again.
            deviceDescription = GetDeviceDescription();

            // Without a device description the remaining fields keep their defaults: PdbId null,
            // no slots, no application description and no IO-Link terminals.
            if (deviceDescription == null)
            {
                return;
            }

            LXD deviceLdx = LxdDescriptionManager.GetLxd(deviceDescription);

            // PdbId becomes an empty string, not null, when the description carries no PDB id.
            if(deviceLdx.DescriptionInformation != null && deviceLdx.DescriptionInformation.PDBID != null)
            {
                PdbId = deviceLdx.DescriptionInformation.PDBID;
            }
            else
            {
                PdbId = string.Empty;
            }

            // The name is the device product name followed by one " / " part per slot. For
            // example, product P with an unresolved module of encoded type E1 and a resolved
            // module M gives "P / E1 / M".
            StringBuilder nameBuilder = new StringBuilder(deviceDescription.ProductName);

            // Fill device module descriptions to know which modules are used

            foreach (LDADescriptionDeviceModule deviceModuleDescription in ldaXml.Description.DeviceModules)
            {
                LDALanrovelSoftwareIdentification softwareIdentification = deviceModuleDescription.LanrovelSoftwareIdentification;
                IDeviceModuleDescription moduleDescription = GetDeviceModuleDescription(softwareIdentification.EncodedType, softwareIdentification.Version);
                // Dictionary.Add throws ArgumentException if the archive lists the same slot name
                // twice. The entry is added even when the module is null.
                deviceModuleDescriptions.Add(deviceModuleDescription.SlotName, moduleDescription);

                // An unresolved module is named by its raw encoded type. A resolved module adds
                // its product name only when its LXD is a device module document, and adds nothing
                // otherwise.
                if (moduleDescription == null)
                {
                    nameBuilder.AppendFormat(" / {0}", softwareIdentification.EncodedType);
                }
                else
                {
                    LXD moduleLdx = LxdDescriptionManager.GetLxd(moduleDescription);
                    if (moduleLdx.IsDeviceModuleDocument)
                    {
                        nameBuilder.AppendFormat(" / {0}", ((LXDDeviceModuleBase)moduleLdx.DeviceModule).Identity.ProductName);
                    }
                }
            }

            Name = nameBuilder.ToString();

            // Initialize application description

            LdaDeviceStrategyBase deviceStrategy = LdaDeviceStrategyFactory.GetStrategy(this);
            // The strategy chosen for this preview may be null, in which case no application
            // description or IO-Link data is read.
            if (deviceStrategy != null)
            {
                ApplicationDescription = deviceStrategy.GetApplicationDescription(this);
            }

            // Check IO-Link getting actived by this lda file and store the indexes

            if (deviceStrategy != null && deviceStrategy.IsIoLinkMaster(this))
            {
                TerminalsWithActivatedIoLink = deviceStrategy.IdentifyTerminalsWithActivatedIoLink(this);
            }
        }

        /// <summary>
        /// Prefers a description embedded in the archive. Otherwise it returns the first installed
        /// device document whose encoded type matches exactly, whose version agrees per
        /// CompareVersions and whose identification constraints agree in both directions; that
        /// match is resolved through ResolvePreview before it is returned.
        /// </summary>
        private IDeviceDescription GetDeviceDescription()
        {
            if (LdaContainsDeviceDescription())
            {
                return CreateDeviceDescriptionFromLda();
            }

            string version = ldaXml.Description.Device.LanrovelSoftwareIdentification.Version;

            // Without both an encoded type and a version nothing can be matched, so null is
            // returned.
            if (string.IsNullOrEmpty(EncodedType) || string.IsNullOrEmpty(version))
            {
                return null;
            }

            foreach (IDeviceDescription deviceDescription in DescriptionManager.DeviceDescriptions)
            {
                var lxd = LxdDescriptionManager.GetLxd(deviceDescription);
                if (lxd != null)
                {
                    if (lxd.IsDeviceDocument &&
                        lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType.Equals(EncodedType) &&
                        CompareVersions(lxd.Device.Identity.LanrovelSoftwareIdentification.Version, version)
                        && CompareConstraints(lxd.Device.Identity.LanrovelSoftwareIdentification))
                    {
                        DescriptionManager.ResolvePreview(deviceDescription);
                        return deviceDescription;
                    }
                }
            }

            return null;
        }

        private bool LdaContainsDeviceDescription()
        {
            return LDAPreview.ContainsFiles(FileArea.Description);
        }

        /// <summary>
        /// Uses only the first description-area entry ending in .lpk (case-insensitive); returns
        /// null if there is none.
        /// </summary>
        private IDeviceDescription CreateDeviceDescriptionFromLda()
        {
            if (LDAPreview.ContainsFiles(FileArea.Description))
            {
                foreach (string fileName in LDAPreview.GetFileNames(FileArea.Description))
                {
                    if (fileName.EndsWith(".lpk", StringComparison.OrdinalIgnoreCase))
                    {
                        FileInfo tempLpkFile = CopyFileFromLdaToTempDirectory(FileArea.Description, fileName);
                        return CreateDeviceDescription(tempLpkFile);
                    }
                }
            }

            return null;
        }

        private FileInfo CopyFileFromLdaToTempDirectory(FileArea fileArea, string fileName)
        {
            // file must be a temporary file, because it is used for async load operation later
            // and wont be available in the project dir from there any longer
            // -> the LDA archive file and the LXD-files will be deleted after import

            string tempDir = Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString());
            // Each call creates its own GUID-named folder under the system temporary directory, so
            // repeated copies of the same entry never overwrite each other.
            DirectoryInfo directoryInfo = new DirectoryInfo(tempDir);

            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
                directoryInfo.Refresh();
            }

            // The trailing separator stops a sibling folder whose name starts with the same GUID
            // from passing the prefix test.
            string basePath = directoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            FileInfo outputFile = new FileInfo(Path.Combine(directoryInfo.FullName, fileName));

            // An entry name that resolves outside the new folder, such as "..\a.lpk" or a rooted
            // path (which Path.Combine returns unchanged), is rejected with InvalidDataException
            // before anything is written.
            if (!outputFile.FullName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "LDA archive entry '{0}' does not resolve to a location inside the extraction folder.", fileName));
            }

            // Copies the archive entry byte for byte; FileMode.Create overwrites any existing file
            // of that name.
            Stream inputStream = LDAPreview.OpenFile(fileName, fileArea);
            FileStream outputStream = new FileStream(outputFile.FullName, FileMode.Create);
            inputStream.CopyTo(outputStream);
            inputStream.Close();
            outputStream.Close();

            return outputFile;
        }

        /// <summary>
        /// Registers the LPK in the private module repository and builds the description from the
        /// first package module ending in .ldp. Returns null when the package has no such module or
        /// the manager cannot create a description.
        /// </summary>
        private IDeviceDescription CreateDeviceDescription(FileInfo lpkTempFile)
        {
            // Extract the LDA-device-file from LDA-file, they can also be part of a LPK-file
            // add it to lpk-library and extract ldp-files
            // import ldp-file into LPK-library and get a device Ldx
            
            PackageManifest packageManifest = PrivateModuleRepository.AddPackage(lpkTempFile);

            IDeviceDescription deviceDescription = null;
            List<FileInfo> ldpPackageModuleFiles = PrivateModuleRepository.GetPackageModuleFiles(packageManifest, packageModule => packageModule.Name.EndsWith(".ldp", StringComparison.OrdinalIgnoreCase)).ToList();
            if (ldpPackageModuleFiles.Any())
            {
                // ldp file found within lpk -> create integrated device description from this ldp
                FileInfo ldpFile = ldpPackageModuleFiles.First();
                // The LDP is opened read-only and closed after the description has been created.
                LDP ldp = new LDP();
                ldp.Open(ldpFile.FullName, FileAccess.Read);
                deviceDescription = LxdDescriptionManager.CreateDeviceDescription(ldp);
                if (deviceDescription != null)
                {
                    // we use the package name for the product name of the device description here
                    if (!string.IsNullOrEmpty(packageManifest?.PackageName.Text))
                    {
                        // A non-empty package name replaces the name of the created description.
                        deviceDescription.Name = packageManifest.PackageName.Text;
                    }
                }
                ldp.Close();
            }

            return deviceDescription;
        }

        /// <summary>
        /// If neither side has child elements, the constraints match. Otherwise code value
        /// patterns, object value patterns and properties must each match in both directions,
        /// checked in that order, and the first mismatch returns false.
        /// </summary>
        private bool CompareConstraints(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            LDALanrovelSoftwareIdentification ldaLanrovelSoftwareIdentification = ldaXml.Description.Device.LanrovelSoftwareIdentification;

            if(ldaLanrovelSoftwareIdentification.ChildCount == 0 && lxdLanrovelSoftwareIdentification.ChildCount == 0)
            {
                return true;
            }

            if (!CompareCodeValuePatterns(lxdLanrovelSoftwareIdentification, ldaLanrovelSoftwareIdentification))
            {
                return false;
            }

            if (!CompareObjectValuePatterns(lxdLanrovelSoftwareIdentification, ldaLanrovelSoftwareIdentification))
            {
                return false;
            }

            if (!CompareIdentificationProperties(lxdLanrovelSoftwareIdentification, ldaLanrovelSoftwareIdentification))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each LDA property needs an LXD property with equal name and value, and then each LXD
        /// property needs one in the LDA, so an extra entry on either side fails. For example, LDA
        /// {A=1} against LXD {A=1, B=2} passes the first loop but fails on B. Counts are not
        /// compared, so duplicates on one side still match.
        /// </summary>
        private static bool CompareIdentificationProperties(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, LDALanrovelSoftwareIdentification ldaLanrovelSoftwareIdentification)
        {
            foreach (LDAProperty property in ldaLanrovelSoftwareIdentification.Properties)
            {
                bool equal = false;

                foreach (LXDProperty lxdProperty in lxdLanrovelSoftwareIdentification.Properties)
                {
                    if(property.Name != lxdProperty.Name)
                    {
                        // does not fit - try next property
                        continue;
                    }

                    if (property.Value != lxdProperty.Value)
                    {
                        continue;
                    }

                    equal = true;
                    break;
                }

                if (!equal)
                {
                    return false;
                }
            }

            // lda values contains also all pattern - but we need to check vice versa

            foreach (LXDProperty lxdProperty in lxdLanrovelSoftwareIdentification.Properties)
            {
                bool equal = false;

                foreach (LDAProperty ldaProperty in ldaLanrovelSoftwareIdentification.Properties)
                {
                    if(ldaProperty.Name != lxdProperty.Name)
                    {
                        // does not fit - try next property
                        continue;
                    }

                    if (ldaProperty.Value != lxdProperty.Value)
                    {
                        continue;
                    }

                    equal = true;
                    break;
                }

                if (!equal)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same two-way matching as for properties, keyed by index and subindex plus an
        /// equal pattern string.
        /// </summary>
        private static bool CompareObjectValuePatterns(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, LDALanrovelSoftwareIdentification ldaLanrovelSoftwareIdentification)
        {
            foreach (LDAObjectValuePattern pattern in ldaLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                bool equal = false;

                foreach (LXDObjectValuePattern lxdPattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
                {
                    if (pattern.Index != lxdPattern.Index)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (pattern.SubIndex != lxdPattern.SubIndex)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (!pattern.Pattern.Equals(lxdPattern.Pattern))
                    {
                        continue;
                    }

                    equal = true;
                    break;
                }

                if (!equal)
                {
                    return false;
                }
            }

            // lda values contains also all pattern - but we need to check vice versa

            foreach (LXDObjectValuePattern lxdPattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                bool equal = false;

                foreach (LDAObjectValuePattern pattern in ldaLanrovelSoftwareIdentification.ObjectValuePatterns)
                {
                    if (pattern.Index != lxdPattern.Index)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (pattern.SubIndex != lxdPattern.SubIndex)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (!pattern.Pattern.Equals(lxdPattern.Pattern))
                    {
                        continue;
                    }
                    
                    equal = true;
                    break;
                }
                if (!equal)
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Applies the same two-way matching, keyed by code and subcode plus an equal pattern
        /// string.
        /// </summary>
        private static bool CompareCodeValuePatterns(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, LDALanrovelSoftwareIdentification ldaLanrovelSoftwareIdentification)
        {
            foreach (LDACodeValuePattern pattern in ldaLanrovelSoftwareIdentification.CodeValuePatterns)
            {
                bool equal = false;

                foreach (LXDCodeValuePattern lxdPattern in lxdLanrovelSoftwareIdentification.CodeValuePatterns)
                {
                    if (pattern.Code != lxdPattern.Code)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (pattern.SubCode != lxdPattern.SubCode)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (!pattern.Pattern.Equals(lxdPattern.Pattern))
                    {
                        continue;
                    }

                    equal = true;
                    break;
                }

                if (!equal)
                {
                    return false;
                }
            }

            // lda values contains also all pattern - but we need to check vice versa

            foreach (LXDCodeValuePattern lxdPattern in lxdLanrovelSoftwareIdentification.CodeValuePatterns)
            {
                bool equal = false;

                foreach (LDACodeValuePattern pattern in ldaLanrovelSoftwareIdentification.CodeValuePatterns)
                {
                    if (pattern.Code != lxdPattern.Code)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (pattern.SubCode != lxdPattern.SubCode)
                    {
                        // does not fit - try next pattern
                        continue;
                    }

                    if (!pattern.Pattern.Equals(lxdPattern.Pattern))
                    {
                        continue;
                    }

                    equal = true;
                    break;
                }
                if (!equal)
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Searches only the modules the description manager lists for the cached device
        /// description. Returns the first whose LXD encoded type equals the converted type code and
        /// whose version agrees, resolved through ResolvePreview; returns null when any input is
        /// missing.
        /// </summary>
        private IDeviceModuleDescription GetDeviceModuleDescription(string typeCode, string version)
        {
            if (string.IsNullOrEmpty(typeCode) || string.IsNullOrEmpty(version) || deviceDescription == null)
            {
                return null;
            }

            // Every 'x' becomes '.', so "12x3" is compared as "12.3".
            typeCode = typeCode.Replace('x', '.');

            foreach (IDeviceModuleDescription deviceModuleDescription in DescriptionManager.GetDeviceModuleDescriptions(deviceDescription))
            {
                LXDDeviceModuleBase lxd = LxdDescriptionManager.GetLxdElement(deviceModuleDescription) as LXDDeviceModuleBase;
                if (lxd != null)
                {
                    LXDLanrovelSoftwareIdentification softwareIdentification = lxd.Identity.LanrovelSoftwareIdentification;
                    if (softwareIdentification.EncodedType == typeCode && CompareVersions(softwareIdentification.Version, version))
                    {
                        DescriptionManager.ResolvePreview(deviceModuleDescription);
                        return deviceModuleDescription;
                    }
                }
            }

            return null;
        }

        private static bool CompareVersions(string value1, string value2)
        {
            try
            {
                Version version1 = new Version(value1);
                Version version2 = new Version(value2);

                if (version1.Major != version2.Major)
                {
                    return false;
                }

                if (version1.Minor != version2.Minor)
                {
                    return false;
                }

                if (version1.Build >= 0 && version2.Build >= 0)
                {
                    if (version1.Build != version2.Build)
                    {
                        return false;
                    }
                }

                if (version1.Revision >= 0 && version2.Revision >= 0)
                {
                    if (version1.Revision != version2.Revision)
                    {
                        return false;
                    }
                }

                return true;

            }
            catch(Exception)
            {
                // Null or malformed strings throw in the Version constructor and end up here as a
                // mismatch.
                return false;
            }
        }

        private string ReadDevicePassword()
        {
            // Returns null when no strategy applies to this preview.
            return LdaDeviceStrategyFactory.GetStrategy(this)?.ReadDevicePassword(this);
        }
    }
}
