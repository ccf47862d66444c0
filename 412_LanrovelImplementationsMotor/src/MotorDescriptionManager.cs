/*
 * Keeps two on-disk indexes of motor descriptions, one for manufacturer packages and one for
 * customer packages, and builds motor description objects from installed LDP modules.
 * LoadDescriptionIndex and LoadUserDescriptionIndex each start a background thread. That thread
 * loads the saved index and compares it with the module repository's content hash. If the index is
 * stale it rebuilds it from the installed packages and saves it. The index properties,
 * GetMotorDescription and the search methods wait on the matching thread with Join, so the
 * matching load call must come first. Package lists, module files and content hashes all come from
 * the injected repository services.
 */
namespace Lanrovel.Implementations.Motor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.Ldp;
    using DorsaVo;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// The services container creates this class through the registration in MotorModule rather
    /// than by direct construction, so the code analysis rule about uninstantiated internal classes
    /// is suppressed.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [Component]
    internal class MotorDescriptionManager : IMotorDescriptionManager
    {
        #region Constants and Fields

        private const string TracingPrefix = "MotorDescriptionManager";
        /// <summary>
        /// Package property that marks a package as incomplete when its value is "true" in any
        /// letter case; see IsInComplete.
        /// </summary>
        private const string InCompletePropertyName = "InComplete";

        private readonly ITracing tracing;

        /// <summary>
        /// Assigned only in LoadDescriptionIndex; every reader of the manufacturer index joins this
        /// thread, so it must exist before they run.
        /// </summary>
        private Thread loadMotorDescriptionsThread;
        /// <summary>
        /// Becomes true only after a load that throws no exception; while it stays false, each
        /// LoadDescriptionIndex call starts a fresh thread, so a failed load is retried on the next
        /// call.
        /// </summary>
        private bool motorDescriptionsAlreadyLoaded;

        private Thread loadUserMotorDescriptionsThread;
        private bool userMotorDescriptionsAlreadyLoaded;

        /// <summary>
        /// These content types select packages in GetInstalledPackages and are also the keys into
        /// the repository's content hash list.
        /// </summary>
        private const string MotorDescriptionContentType = "MotorDescription";
        private const string UserMotorDescriptionContentType = "UserMotorDescription";

        /// <summary>
        /// A new empty instance replaces this each time a load thread starts, so it is only
        /// complete once that thread has ended.
        /// </summary>
        private MotorDescriptionIndex motorDescriptionIndex;
        private MotorDescriptionIndex userMotorDescriptionIndex;

        /// <summary>
        /// Optional; when set before loading, it can supply the manufacturer index file and is
        /// handed to every new index entry's Init.
        /// </summary>
        private IMotorIndexExtension motorIndexExtension;
        /// <summary>
        /// Static, so all instances share one lazily created default extension.
        /// </summary>
        private static IMotorIndexExtension defaultMotorIndexExtension;

        private IModuleRepository moduleRepository;
        private IModuleRepositoryAccess moduleRepositoryAccess;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorDescriptionManager"/> class. 
        /// </summary>
        public MotorDescriptionManager()
        {
            // Tracing is the only thing set up here; the repository services arrive later through
            // property injection.
            tracing = SystemManager.GetTracing(this);
        }

        #region Dependencies

        /// <summary>
        /// The getter asks SystemManager to inject services when the field is still null, so the
        /// property also works when the container has not set it.
        /// </summary>
        [Dependency]
        public IModuleRepository ModuleRepository
        {
            get
            {
                if (moduleRepository == null)
                {
                    SystemManager.InjectServices(this);
                }
                return moduleRepository;
            }
            set
            {
                moduleRepository = value;
            }
        }
        
        [Dependency]
        public IModuleRepositoryAccess ModuleRepositoryAccess
        {
            get
            {
                if (moduleRepositoryAccess == null)
                {
                    SystemManager.InjectServices(this);
                }
                return moduleRepositoryAccess;
            }
            set { moduleRepositoryAccess = value; }
        }

        #endregion

        #region IMotorDescriptionManager members

        /// <summary>
        /// Returns at once; the index is filled on a background thread, and readers wait for it
        /// through MotorDescriptionIndex.
        /// </summary>
        public void LoadDescriptionIndex()
        {
            tracing.EnterService();

            if (!motorDescriptionsAlreadyLoaded)
            {
                loadMotorDescriptionsThread = new Thread(LoadMotorDescriptionIndex) { Name = "LoadMotorDescriptionIndex" };
                loadMotorDescriptionsThread.Start();
            }
            else
            {
                tracing.Info("Motor description index already loaded. Further load skipped.");
            }
            tracing.LeaveService();
        }

        /// <summary>
        /// Same pattern as LoadDescriptionIndex, but for the customer index and its own thread and
        /// flag.
        /// </summary>
        public void LoadUserDescriptionIndex()
        {
            tracing.EnterService();

            if (!userMotorDescriptionsAlreadyLoaded)
            {
                loadUserMotorDescriptionsThread = new Thread(LoadUserMotorDescriptionIndex) { Name = "LoadUserMotorDescriptionIndex" };
                loadUserMotorDescriptionsThread.Start();
            }
            else
            {
                tracing.Info("User motor description index already loaded. Further load skipped.");
            }
            tracing.LeaveService();
        }

        /// <summary>
        /// Blocks until the load thread ends; if the load failed, the index returned is the
        /// partially filled instance created by that thread.
        /// </summary>
        public IMotorDescriptionIndex MotorDescriptionIndex
        {
            get
            {
                tracing.EnterService();
                loadMotorDescriptionsThread.Join();
                tracing.LeaveService(motorDescriptionIndex);
                return motorDescriptionIndex;
            }
        }

        public IMotorDescriptionIndex UserMotorDescriptionIndex
        {
            get
            {
                tracing.EnterService();
                loadUserMotorDescriptionsThread.Join();
                tracing.LeaveService(userMotorDescriptionIndex);
                return userMotorDescriptionIndex;
            }
        }


        /// <summary>
        /// Finds the package whose Id matches the entry and the module whose name matches the
        /// entry's Ldp, then opens that LDP. It builds the description from the first main document
        /// that yields an LXD in the current culture language. It returns null when nothing matches
        /// or every attempt fails.
        /// </summary>
        public IMotorDescription GetMotorDescription(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
        {
            tracing.EnterService(motorDescriptionIndexEntry);

            // Only the thread for the entry's own index type is awaited.
            if( motorDescriptionIndexEntry.MotorDescriptionType == MotorDescriptionType.CustomerMotorDescription )
            {
                loadUserMotorDescriptionsThread.Join();
            }
            else
            {
                loadMotorDescriptionsThread.Join();
            }

            IMotorDescription motorDescription = null;
            // Customer entries are looked up among "UserMotorDescription" packages, all others
            // among "MotorDescription" packages.
            Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> installedPackages = ModuleRepositoryAccess.GetInstalledPackages(motorDescriptionIndexEntry.MotorDescriptionType == MotorDescriptionType.CustomerMotorDescription ? UserMotorDescriptionContentType : MotorDescriptionContentType);
            tracing.Info("{0}: {1} installed packages found for type '{2}'", TracingPrefix, installedPackages.Count, motorDescriptionIndexEntry.MotorDescriptionType);

            foreach (PackageManifest entry in installedPackages)
            {
                if (entry.IdString.Equals(motorDescriptionIndexEntry.Id))
                {
                    tracing.Info("{0}: package with requested Id={1} found.", TracingPrefix, motorDescriptionIndexEntry.Id);
                    foreach (PackageModule module in entry.Modules)
                    {
                        if (module.Name.Equals(motorDescriptionIndexEntry.Ldp))
                        {
                            tracing.Info("{0}: package module with requested name={1} found.", TracingPrefix, motorDescriptionIndexEntry.Ldp);
                            // A missing module file skips only this module; later modules of the
                            // same package are still tried.
                            FileInfo file = ModuleRepository.GetModuleFile(entry, module.Name);
                            if ((file == null) || (!file.Exists))
                            {
                                tracing.Info("{0}: LDP file not found.", TracingPrefix);
                                continue;
                            }
                            
                            // Open failures are traced and the module skipped; once opened, the
                            // LDP is always closed in the finally block, even when reading an LXD
                            // throws.
                            LDP ldpObject = new LDP();
                            try
                            {
                                ldpObject.Open(file.FullName, FileAccess.Read);
                            }
                            catch (Exception ex)
                            {
                                tracing.Exception("Opening LDP " + file.FullName + " failed.", ex);
                                continue;
                            }

                            try
                            {
                                // The loop stops at the first main document with a non-null LXD;
                                // later documents are ignored.
                                foreach (string mainDocName in ldpObject.GetMainDocumentNames())
                                {
                                    LXD lxd = ldpObject.GetLXD(mainDocName, new[] { CultureSettings.Language });
                                    tracing.Info("{0}: LXD model loaded.", TracingPrefix);
                                    if (lxd != null)
                                    {
                                        motorDescription = new MotorDescription(lxd, file);
                                        tracing.Info("{0}: motor description created.", TracingPrefix);
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                tracing.Exception("Loading LXD from motor LDP failed.", ex);
                            }
                            finally
                            {
                                ldpObject.Close();
                            }
                        }
                    }

                    // Stops at the first package that produced a description; a package with the
                    // same Id later in the list is never examined.
                    if (motorDescription != null)
                    {
                        break;
                    }
                }
            }

            tracing.LeaveService(motorDescription);
            return motorDescription;
        }

        /// <summary>
        /// Must be called before the load threads run to influence the index file location and
        /// entry initialization.
        /// </summary>
        public void SetMotorIndexExtension(IMotorIndexExtension extension)
        {
            motorIndexExtension = extension;
        }

        public IMotorIndexExtension DefaultMotorIndexExtension
        {
            get
            {
                // Created on first use and then reused, also by later instances.
                return defaultMotorIndexExtension ?? (defaultMotorIndexExtension = new DefaultMotorIndexExtension());
            }
        }

        /// <summary>
        /// Filters the manufacturer index by C86 code and, unless the voltage is NotDetermined, by
        /// the entry's "MainsVoltage" value. An entry without that value matches any voltage.
        /// </summary>
        public IList<IMotorDescriptionIndexEntry> SearchLanrovelMotor(int c86Code, SupplyVoltage supplyVoltage)
        {
            List<IMotorDescriptionIndexEntry> foundMotors = new List<IMotorDescriptionIndexEntry>();
            string motorVoltage = string.Empty;
            // For example, Max230VAC becomes "230". An entry whose MainsVoltage has Value "230"
            // and Unit "V" then matches. Value "400", or Value "230" with another unit, does not
            // match.
            switch (supplyVoltage)
            {
                case SupplyVoltage.Max400VAC:
                    motorVoltage = "400";
                    break;
                case SupplyVoltage.Max230VAC:
                    motorVoltage = "230";
                    break;
                case SupplyVoltage.Max460VAC:
                    motorVoltage = "460";
                    break;
                case SupplyVoltage.NotDetermined:
                    break;
                default:
                    // Any enum value outside the four handled cases is rejected before the index
                    // is searched.
                    throw new ArgumentOutOfRangeException("supplyVoltage", supplyVoltage, null);
            }

            // Reading this property joins the load thread, so LoadDescriptionIndex must have been
            // called.
            foreach (IMotorDescriptionIndexEntry entry in MotorDescriptionIndex.Entries)
            {
                if (entry.LanrovelMotorIdC86.Equals(c86Code))
                {
                    if (supplyVoltage == SupplyVoltage.NotDetermined)
                    {
                        foundMotors.Add(entry);
                    }
                    else
                    {
                        IndexValueItem valueItem = entry.GetAdditionalValueItem("MainsVoltage");
                        if (valueItem == null ||
                            (!string.IsNullOrEmpty(valueItem.Value) && valueItem.Value.Equals(motorVoltage) &&
                             !string.IsNullOrEmpty(valueItem.Unit) && valueItem.Unit.Equals("V")))
                        {
                            foundMotors.Add(entry);
                        }
                    }
                }
            }
            return foundMotors;
        }

        /// <summary>
        /// Matches entries by C86 code, then rated voltage, then rated frequency, then circuit
        /// configuration. Any exception during the search empties the result, so callers receive
        /// either all matches or an empty list.
        /// </summary>
        public IList<IMotorDescriptionIndexEntry> SearchLanrovelMotor(int c86Code, uint voltage, uint frequency, CircuitConfiguration circuitConfiguration)
        {
            tracing?.EnterService(c86Code, voltage, frequency, circuitConfiguration);
            List<IMotorDescriptionIndexEntry> foundMotors = new List<IMotorDescriptionIndexEntry>();
            try
            {
                // The index is read through the registered IMotorDescriptionManager service rather
                // than this instance's own field.
                foreach (var entry in SystemManager.GetService<IMotorDescriptionManager>().MotorDescriptionIndex.Entries)
                {
                    if (entry == null)
                        continue;

                    if (entry.LanrovelMotorIdC86 == c86Code)
                    {
                        // Mindestens ein entsprechende Motor gefunden, Details holen
                        var motorItem = entry.GetMotorItem("RatedVoltage");
                        // A rated voltage that is not an unsigned integer string fails TryParse,
                        // and the entry is skipped.
                        if (uint.TryParse(motorItem.ResultObject.Value, out uint motorVoltage) && motorVoltage == voltage)
                        {
                            // Bemessungsspannung stimmt -> Nennfrequenz prüfen
                            motorItem = entry.GetMotorItem("RatedFrequency");
                            if (uint.TryParse(motorItem.ResultObject.Value, out uint motorFrequency) && motorFrequency == frequency)
                            {
                                // Frequenz stimmt -> Schaltungsart prüfen
                                motorItem = entry.GetMotorItem("MotorCircuitConfiguration");
                                // A stored "Dreieck" requires Delta and a stored "Stern" requires
                                // Star. Any other stored value, or no item at all, accepts every
                                // configuration.
                                if (motorItem == null || 
                                    ((!motorItem.ResultObject.Value.Equals("Dreieck") || circuitConfiguration == CircuitConfiguration.Delta) &&
                                     (!motorItem.ResultObject.Value.Equals("Stern") || circuitConfiguration == CircuitConfiguration.Star)))
                                {
                                    foundMotors.Add(entry);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // A partial list gathered before the exception is discarded.
                foundMotors.Clear();
            }

            tracing?.LeaveService(foundMotors);
            return foundMotors;
        }
        #endregion

        /// <summary>
        /// Runs on the background thread; on success it sets the flag that stops further loads, and
        /// on failure it traces the exception and leaves the flag false.
        /// </summary>
        private void LoadMotorDescriptionIndex()
        {
            tracing.EnterMethod();
            // A fresh instance each run, so an earlier failed attempt leaves nothing behind.
            motorDescriptionIndex = new MotorDescriptionIndex(MotorDescriptionType.ManufacturerMotorDescription);
            try
            {
                LoadAndUpdateIndex(motorDescriptionIndex);
                motorDescriptionsAlreadyLoaded = true;
            }
            catch (Exception ex)
            {
                tracing.Exception("Loading motor description index failed.", ex);
            }
            tracing.LeaveMethod();
        }

        private void LoadUserMotorDescriptionIndex()
        {
            tracing.EnterMethod();
            userMotorDescriptionIndex = new MotorDescriptionIndex(MotorDescriptionType.CustomerMotorDescription);
            try
            {
                LoadAndUpdateIndex(userMotorDescriptionIndex);
                userMotorDescriptionsAlreadyLoaded = true;
            }
            catch (Exception ex)
            {
                tracing.Exception("Loading user motor description index failed.", ex);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Keeps a saved index when it loads and is still up to date. Otherwise it adds or
        /// re-creates entries for installed LDP modules and drops entries whose package is gone or
        /// incomplete. It then stamps the hash, content type and creation time and saves the index.
        /// </summary>
        private void LoadAndUpdateIndex(MotorDescriptionIndex index)
        {
            tracing.EnterMethod(index);
            tracing.Info("{0}: Loading and updating index for '{1}' started at: {2}", TracingPrefix, index.MotorDescriptionType, DateTime.Now.ToLongTimeString());

            var indexFile = GetFile(index);
            if (indexFile.Exists)
            {
                tracing.Info("{0}: index file for '{1}' already exists.", TracingPrefix, index.MotorDescriptionType);
                if (index.Load(indexFile))
                {
                    tracing.Info("{0}: index for '{1}' loaded.", TracingPrefix, index.MotorDescriptionType);

                    // A saved file that fails to load, or that is out of date, falls through to
                    // the update below and starts from whatever entries Load left in the index.
                    if (CheckIfIndexIsUpToDate(index))
                    {
                        tracing.Info("{0}: index for '{1}' is up to date.", TracingPrefix, index.MotorDescriptionType);
                        tracing.Info("{0}: Loading motor description index for '{1}' finished at: {2}", TracingPrefix, index.MotorDescriptionType, DateTime.Now.ToLongTimeString());
                        tracing.Info("{0}: Count of motors of type '{1}': {2}", TracingPrefix, index.MotorDescriptionType, index.Entries.Count );
                        tracing.LeaveMethod();

                        return;
                    }
                }
            }

            tracing.Info("{0}: Starting update of index for '{1}'.", TracingPrefix, index.MotorDescriptionType);

            // 1. Die Update-Anforderungen feststellen:
            //    -> wurde ein Feature oder das Interface hinzugefügt, welches in der
            //       Motorbeschreibungs-Klasse verwendet wird?
            //    -> Bei einem LPK-Hash-Konflikt in Verbindung mit einem Fehler beim Import
            //       der Motorbeschreibung, werden Änderungen evtl. nicht mehr richtig abgelegt.
            var allSupportedFeaturesIncluded = index.FeatureListFromFileContainsAllSupportedFeatures;

            // 2. Vorhandene LPKs ermitteln und diese, falls die Beschreibung noch nicht in der Beschreibung enthalten ist
            //    bzw. wenn die Versionsnummer nicht passt, dann die Beschreibung hinzu fügen.
            Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> installedPackages = ModuleRepositoryAccess.GetInstalledPackages(GetContentType(index));
            // The same installed package list is reused in the removal pass below, so both passes
            // see one snapshot of the repository.
            tracing.Info("{0}: {1} installed packages of type '{2}' found.", TracingPrefix, installedPackages.Count, index.MotorDescriptionType);

            foreach (var installedPackage in installedPackages)
            {
                // Don't add any package, if it's an incomplete motor description
                if (IsInComplete(installedPackage))
                {
                    // Skipping here is not enough on its own: an entry that already exists for
                    // this package is removed in the stale-entry pass.
                    tracing.Info("{0}: package {1} ({2}, updated at {3}) will be ignored in index because the description is incomplete.", TracingPrefix, installedPackage.IdString, installedPackage.PackageName.Text, installedPackage.PackageHistory.UpdatedAt.ToString(new DateTimeFormatInfo().SortableDateTimePattern));
                    continue;
                }

                foreach (var module in installedPackage.Modules)
                {
                    // Only modules whose names end in ".ldp", in any letter case, become index
                    // entries.
                    if (!module.Name.EndsWith(".ldp", StringComparison.OrdinalIgnoreCase)) continue;

                    // Wieder laden bzw. hinzufuegen.
                    var ldpFile = ModuleRepository.GetModuleFile(installedPackage, module.Name);
                    if (ldpFile != null && ldpFile.Exists)
                    {
                        // Existiert die Motorbeschreibung innerhalb unseres Index?
                        var entry = index.GetEntryWithId(installedPackage.IdString);
                        // An entry with the same package Id, version and LDP name is kept as is,
                        // provided the saved feature list covered every supported feature; any
                        // difference removes the entry so it can be rebuilt.
                        if (entry != null)
                        {
                            // Versionsnummer und Name des LDPs sind identisch
                            // (und die aktuell unterstuetzte Featureliste haben wir auch zum Erstellen des Indexes verwendet)
                            // -> Index muss nicht neu erstellt werden.
                            if (entry.Version.Equals(installedPackage.Version) &&
                                entry.Ldp.Equals(module.Name) &&
                                allSupportedFeaturesIncluded)
                                continue;

                            // The old entry is removed even if the new one then fails to
                            // initialize, so a failing package ends up with no entry.
                            index.Remove(entry);
                        }

                        var indexEntry = new MotorDescriptionIndexEntry();
                        // The index type is passed on so the entry records whether it is a
                        // manufacturer or a customer description.
                        if (indexEntry.Init(ldpFile, installedPackage, motorIndexExtension, index.MotorDescriptionType))
                        {
                            // Hinzufuegen bzw. Wieder hinzufuegen, wenn der Eintrag nicht da oder delta oder die Featureliste nicht mehr aktuell ist.
                            index.Add(indexEntry);
                            tracing.Info("{0}: index entry added or re-created ('{3}'): {1} with package version {2}", TracingPrefix, indexEntry.Ldp, indexEntry.Version, index.MotorDescriptionType);
                        }
                        else
                        {
                            tracing.Error("{0}: index entry ('{2}') could not be initialized for {1}", TracingPrefix, ldpFile.FullName, index.MotorDescriptionType);
                        }
                    }
                }
            }

            // 3. Veraltete Index-Einträge entfernen:
            //    dieser Schritt ist notwendig, wenn etwas in der LPK-Version gelöscht wurde, z.B. ein Entwicklungs-LDP, ein Bild, ...
            var entriesToRemove = new List<IMotorDescriptionIndexEntry>();
            // An entry stays only if an installed package with its Id exists and is not marked
            // incomplete.
            foreach (var entry in index.Entries)
            {
                PackageManifest package = null;
                foreach (var installedPackage in installedPackages)
                {
                    if (installedPackage.IdString.Equals(entry.Id))
                    {
                        package = installedPackage;
                        break;
                    }
                }
                if (package == null || IsInComplete(package))
                {
                    entriesToRemove.Add(entry);
                }
            }

            // Removal is done in a second loop so the index is not changed while its entries are
            // being enumerated.
            foreach (var entry in entriesToRemove)
            {
                index.Remove(entry);
                tracing.Info("{0}: {1} with version {2} removed from index ('{3}').", TracingPrefix, entry.Ldp, entry.Version, index.MotorDescriptionType);
            }

            // Index-Hash und Letzt-Aktualisierung aktualisieren.
            // Ist der Hash im Repository null, wird stattdessen der aktuelle Zeitpunkt als Hash des Index verwendet.
            var currentHash = GetCurrentHashInModuleRepository(index);
            // A time-based hash never equals a repository hash, and CheckIfIndexIsUpToDate also
            // needs a non-null repository hash, so such an index is rebuilt on the next load.
            index.Hash = (null == currentHash) ? (DateTime.Now.ToString(CultureInfo.InvariantCulture)) : (currentHash.ToString()); 
            index.ContentType = GetContentType(index);
            index.Creation = DateTime.Now;

            // Index auf die Platte schreiben.
            index.Save(GetFile(index));
            tracing.Info("{0}: index ('{1}') successfully updated to {2}", TracingPrefix, index.MotorDescriptionType, GetFile(index).FullName );
            tracing.Info("{0}: Loading motor description index ('{2}') finished at: {1}", TracingPrefix, DateTime.Now.ToLongTimeString(), index.MotorDescriptionType);
            tracing.Info("{0}: Count of motors of type '{2}': {1}", TracingPrefix, index.Entries.Count, index.MotorDescriptionType);
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Up to date means the repository has a hash for this content type and it equals the
        /// non-empty saved hash string. In addition, the saved feature list must contain every
        /// supported feature.
        /// </summary>
        private bool CheckIfIndexIsUpToDate(MotorDescriptionIndex index)
        {
            var currentHash = GetCurrentHashInModuleRepository(index);
            if ((null != currentHash) &&
                (!string.IsNullOrEmpty(index.Hash)) &&
                (index.Hash.Equals(currentHash.ToString())) &&
                index.FeatureListFromFileContainsAllSupportedFeatures)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the repository through SystemManager, not the injected property, and creates
        /// the folder if it does not yet exist.
        /// </summary>
        private static string IndexDirectory
        {
            get
            {
                var directory = SystemManager.GetService<IModuleRepository>().GlobalInstallationFolder;
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory.FullName;
            }
        }
        
        /// <summary>
        /// Customer indexes always go to "UserMotorDescriptionIndex" in the global installation
        /// folder. Manufacturer indexes use the extension's file when one is set, otherwise
        /// "MotorDescriptionIndex" in that folder.
        /// </summary>
        private FileInfo GetFile(MotorDescriptionIndex index)
        {
            if (MotorDescriptionType.CustomerMotorDescription == index.MotorDescriptionType)
            {
                return new FileInfo(Path.Combine(IndexDirectory, "UserMotorDescriptionIndex"));
            }

            if (motorIndexExtension != null && motorIndexExtension.MotorIndexFile != null)
            {
                return motorIndexExtension.MotorIndexFile;
            }

            return new FileInfo(Path.Combine(IndexDirectory, "MotorDescriptionIndex"));
        }

        private string GetContentType(MotorDescriptionIndex index)
        {
            switch (index.MotorDescriptionType)
            {
                case MotorDescriptionType.CustomerMotorDescription:
                    return UserMotorDescriptionContentType;
                default:
                    return MotorDescriptionContentType;
            }
        }

        /// <summary>
        /// Returns null when the hash list has no entry for the index's content type, which makes
        /// CheckIfIndexIsUpToDate report stale.
        /// </summary>
        private HashValue GetCurrentHashInModuleRepository(MotorDescriptionIndex index)
        {
            HashValue currentHash = null;
            IHashValueList hashValueList = ModuleRepositoryAccess.ContentHashList;
            
            if( index.MotorDescriptionType == MotorDescriptionType.CustomerMotorDescription && hashValueList.Contains(UserMotorDescriptionContentType ))
            {
                    currentHash = hashValueList[UserMotorDescriptionContentType];
            }
            if (index.MotorDescriptionType == MotorDescriptionType.ManufacturerMotorDescription && hashValueList.Contains(MotorDescriptionContentType))
            {
                    currentHash = hashValueList[MotorDescriptionContentType];
            }
            return currentHash;
        }

        /// <summary>
        /// Missing properties, a missing key, or an empty value all count as complete.
        /// </summary>
        private bool IsInComplete(PackageManifest packageManifest)
        {
            if ((packageManifest.Properties == null) || (packageManifest.Properties.Count == 0))
            {
                // no Properties - no InComplete Property
                return false;
            }

            if (!packageManifest.Properties.Contains(InCompletePropertyName))
            {
                // Property not available - no InComplete Property
                return false;
            }

            var propertyStr = packageManifest.Properties[InCompletePropertyName];
            if (string.IsNullOrEmpty(propertyStr))
            {
                return false;
            }
            // "true", "True" and "TRUE" all mark the package incomplete; any other text, such as
            // "yes", does not.
            return propertyStr.ToUpperInvariant().Equals("TRUE");
        }
    }
}
