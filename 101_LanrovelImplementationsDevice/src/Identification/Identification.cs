/*
 * Works out which device description fits the device on an open connection, and offers typed
 * parameter reads and writes plus device file reads on that connection. Identify runs every
 * registered description through the identification strategy the strategy manager returns for it.
 * Among the compatible descriptions it keeps those with the most identification constraints and
 * takes the highest version. For that description it optionally refines it and identifies IO-Link
 * devices, then reads the software version, identifies slots and the application, and settles
 * device security. For the length of one Identify call a per-connection OnlineIdentificationCache
 * exists, and the Read*, Write* and ReadFile methods answer from it when they can. With no cache
 * for the connection they go straight to the device.
 */
namespace Lanrovel.Implementations.Device.Identification
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.GciManager.Contracts.Model;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Engineering.Infrastructure.ProgressNotification;
    using Lanrovel.Engineering.AddOns;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.Security.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Services;

    /// <summary>
    /// Implementation of the device identification service
    /// </summary>
    [Lanrovel.Engineering.Component]
    public class Identification : Lanrovel.Engineering.Device.Contracts.Services.Identification.IIdentification, Lanrovel.Engineering.Device.Contracts.Services.Identification.IOnlineIdentification
    {
        /// <summary>
        /// Fetched once in the constructor and used by nearly every method to log entry, exit,
        /// debug steps and caught exceptions.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Backing fields for the injected services; each matching property getter fills them on
        /// first use when they are still null.
        /// </summary>
        private ICommunication communication;
        private IDescriptionManager descriptionManager;
        /// <summary>
        /// One cache per connection that is currently inside Identify, added by InitCache and
        /// removed by ReleaseCache. Lookups and changes to the dictionary are done under a lock on
        /// the dictionary itself, but the cache object obtained is then used outside that lock.
        /// </summary>
        private readonly Dictionary<IConnection, OnlineIdentificationCache> onlineIdentificationCaches = new Dictionary<IConnection, OnlineIdentificationCache>();
        private IDeviceStrategyManager deviceStrategyManager;
        private IGciManager gciManager;
        private IConnectionManager connectionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="Implementations.Device.Identification.Identification" /> class.
        /// </summary>
        public Identification()
        {
            // Only tracing is set here; the service fields stay null until property injection or
            // the first getter call fills them.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the communication service.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public ICommunication Communication 
        {
            get
            {
                // When nothing has set the service yet, the getter asks SystemManager to inject
                // services into this instance and returns whatever the field holds afterwards,
                // which can still be null.
                if (this.communication == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communication;
            }
            
            set { this.communication = value; }
        }

        /// <summary>
        /// Gets or sets the device description manager.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IDescriptionManager DescriptionManager 
        { 
            get
            {
                // Same lazy injection as Communication: a null field triggers
                // SystemManager.InjectServices before the field is returned.
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }
            
            set { this.descriptionManager = value; } 
        }

        /// <summary>
        /// Gets or sets the deviceStrategyManager.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                // Lazily injected like the other services; the strategy lookups for descriptions,
                // slots and applications all depend on it.
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }
            set { this.deviceStrategyManager = value; }
        }

        /// <summary>
        /// Gets or sets the GCI manager.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IGciManager GciManager
        {
            get
            {
                // Lazily injected; ReadFile uses it when no cached file result exists for the
                // connection.
                if (this.gciManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.gciManager;
            }

            set { this.gciManager = value; }
        }

        /// <summary>
        /// Gets or sets the connection manager.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // Lazily injected in the same way as the other service properties.
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set { this.connectionManager = value; }
        }

        /// <summary>
        /// Identifies the device connected over the specified connection.
        /// </summary>
        /// <param name="connection">Connection object</param>
        /// <param name="processHandler">Identification process handler</param>
        /// <returns>IIdentificationResult object. This object contains the result of the identification.</returns>
        public IIdentificationResult Identify(IConnection connection, IIdentificationProcessHandler processHandler)
        {
            // Forwards with no progress reporter; the shorter overloads all end in the
            // five-argument overload, which does the work.
            this.tracing.EnterService(connection);
            IIdentificationResult result = this.Identify(connection, processHandler, null);
            this.tracing.LeaveService(result);
            return result;
        }

        public IIdentificationResult Identify(IConnection connection, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress)
        {
            this.tracing.EnterService(connection, processHandler, progress);
            // Refinement of the selected description is switched on by default for this overload.
            IIdentificationResult result = this.Identify(connection, true, processHandler, progress);
            this.tracing.LeaveService(result);
            return result;
        }

        public IIdentificationResult Identify(IConnection connection, bool refineDeviceDescription, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress)
        {
            this.tracing.EnterService(connection, processHandler, progress);
            // IO-Link identification is switched off here, so callers of the shorter overloads
            // never get IO-Link devices identified.
            IIdentificationResult result = this.Identify(connection, refineDeviceDescription, false, processHandler, progress);
            this.tracing.LeaveService(result);
            return result;
        }

        public IIdentificationResult Identify(IConnection connection, bool refineDeviceDescription, bool identifyIoLinkDevices, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress)
        {
            // A null connection is rejected with an exception instead of a result.
            this.tracing.EnterService(connection, refineDeviceDescription, processHandler, progress);

            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // Starting state of the result: no response seen and no descriptions set; later steps
            // fill it in place.
            IdentificationResult identificationResult = new IdentificationResult { Connection = connection, ResponseReceived = false };

            // A closed connection returns this empty result at once, without creating a cache and
            // without any device traffic.
            if (!connection.IsOpen)
            {
                return identificationResult;
            }

            // The cache must exist before the first device read so every read, write and file read
            // of this run can share it; any cache already stored for the connection is replaced.
            this.InitCache(connection);

            try
            {
                // Matching reports 0 to 100; the handler divides by 20 so the caller sees at most
                // 5 during matching, e.g. 100 becomes 5. The fixed report of 20 follows once
                // matching returns. System.Progress raises its handlers through the
                // synchronization context captured when it is created.
                Progress<Percentage> matchingProgress = new Progress<Percentage>();
                matchingProgress.ProgressChanged += (sender, percentage) =>
                {
                    progress?.Report(new Percentage(percentage.Value / 20));
                };

                IEnumerable<IDeviceDescription> matchingDescriptions = this.GetMatchingDescriptions(connection, processHandler, matchingProgress);
                progress?.Report(new Percentage(20));

                // Among the compatible descriptions, only those with the largest identification
                // constraint count are kept.
                identificationResult.MatchingDescriptions = new Engineering.ReadOnlyCollection<IDeviceDescription>(FilterByMaxConstraintCount(matchingDescriptions)); // do not use AsReadOnly() here!
                // Picks the highest version of the survivors; with no matching description this is
                // null and every device-specific step below is skipped.
                identificationResult.SelectedDescription = GetHighestVersion(identificationResult.MatchingDescriptions);

                if (identificationResult.SelectedDescription != null)
                {
                    // One strategy lookup serves both refinement and IO-Link identification; each
                    // optional capability is taken with an "as" cast, which yields null when the
                    // strategy is missing or lacks that interface.
                    IIdentification identificationStrategy = this.GetIdentificationStrategy(connection, identificationResult.SelectedDescription);

                    if (refineDeviceDescription)
                    {
                        IIdentificationWithRefinement identificationStrategyWithRefinement = identificationStrategy as IIdentificationWithRefinement;
                        if (identificationStrategyWithRefinement != null)
                        {
                            Progress<Percentage> refinementProgress = new Progress<Percentage>();
                            refinementProgress.ProgressChanged += (sender, percentage) =>
                            {
                                // Refinement progress of 0 to 100 is mapped onto 20 to 100, e.g.
                                // 50 gives 20 + 0.5 × 80 = 60. Reports of zero are ignored, so the
                                // shown value does not fall back below 20.
                                if (percentage.Value > 0)
                                {
                                    progress?.Report(new Percentage(20 + ((percentage.Value / 100.0) * 80)));
                                }
                            };

                            // The refined description replaces the selected one, and all later
                            // steps work with the refined description.
                            identificationResult.SelectedDescription = identificationStrategyWithRefinement.RefineDeviceDescription(identificationResult.SelectedDescription, refinementProgress);
                        }
                    }

                    if (identifyIoLinkDevices)
                    {
                        IIoLinkIdentification identificationStrategyForIoLink = identificationStrategy as IIoLinkIdentification;
                        if (identificationStrategyForIoLink != null)
                        {
                            // The strategy writes its IO-Link findings straight into the result
                            // object.
                            identificationStrategyForIoLink.IdentifyIoLinkDevices(identificationResult);
                        }
                    }
                }

                // Each following step checks SelectedDescription again before using it.
                if (identificationResult.SelectedDescription != null)
                {
                    this.tracing.Debug("Selected description: " + identificationResult.SelectedDescription);
                }
                else
                {
                    this.tracing.Debug("No description selected");
                }

                if (identificationResult.SelectedDescription != null)
                {
                    // The software version is read before the security check because
                    // DetermineWhetherDeviceAuthenticationIsRequired passes OnlineSoftwareVersion
                    // on to the security service.
                    identificationResult.OnlineSoftwareVersion = this.GetOnlineSoftwareVersion(connection, identificationResult.SelectedDescription);
                }

                if (identificationResult.SelectedDescription != null)
                {
                    identificationResult.IdentifiedDeviceModules = this.IdentifyDeviceModules(connection, identificationResult.SelectedDescription, processHandler);
                }

                if (identificationResult.SelectedDescription != null)
                {
                    identificationResult.IdentifiedApplication = this.IdentifyApplications(connection, identificationResult.SelectedDescription, processHandler);
                }

                // Runs while the cache still exists, because the response detection reads the
                // cache's record of successful reads and the device probes go through the cache.
                this.EvaluateResults(identificationResult);

                if (identificationResult.SelectedDescription != null)
                {
                    // Exactly one of the two follow-ups runs: authentication when the security
                    // service says it is required, otherwise the user rights check.
                    DetermineWhetherDeviceAuthenticationIsRequired(identificationResult);
                    if(identificationResult.DeviceSecurity.CheckIfDeviceAuthenticationIsRequiredResult == CheckIfDeviceAuthenticationIsRequiredResult.DeviceAuthenticationIsRequired)
                    {
                        AuthenticateOnTheDevice(identificationResult);
                    }
                    else
                    {
                         CheckUserRightsSetting(connection, identificationResult);
                    }
                }

                // Full progress is reported only on success; an aborted or failed run stops at
                // whatever value was last reported.
                progress?.Report(new Percentage(100));
            }
            catch (ProcessAbortedException exc)
            {
                // Raised by the abort checks in the matching loops; the caller receives null
                // instead of a partial result.
                this.tracing.Exception("Identification aborted!", exc);
                identificationResult = null;
            }
            catch (Exception exc)
            {
                // Any other failure also yields null, so the caller can tell it apart from an
                // abort only through the trace.
                this.tracing.Exception("Unexpected error in identification!", exc);
                identificationResult = null;
            }

            // Reached after success and after either catch, so the cache created above is removed
            // on every path that created it.
            this.ReleaseCache(connection);

            this.tracing.LeaveService(identificationResult);
            return identificationResult;
        }

        /// <summary>
        /// Gets all matching descriptions.
        /// </summary>
        /// <param name="connection">Connection object</param>
        /// <returns>List of matching description. The list will be empty if no matching description found.</returns>
        private IEnumerable<IDeviceDescription> GetMatchingDescriptions(IConnection connection, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress)
        {
            this.tracing.EnterMethod(connection);
            // Every registered description is checked in order; the abort flag is tested before
            // each one.
            ReadOnlyCollection<IDeviceDescription> allDeviceDescriptions = DescriptionManager.DeviceDescriptions;
            List<IDeviceDescription> matchingDescriptions = new List<IDeviceDescription>();

            int i = 0;
            int max = allDeviceDescriptions.Count;

            foreach (IDeviceDescription description in allDeviceDescriptions)
            {
                // Abort is signalled by exception so it leaves both this loop and the caller's try
                // block at once.
                if (processHandler != null && processHandler.IsAborted)
                {
                    throw new ProcessAbortedException();
                }

                this.tracing.Debug("Checking description {0}.", description);

                var strategy = this.GetIdentificationStrategy(connection, description);
                // A description without an identification strategy is skipped without advancing
                // the progress counter, so with 10 descriptions of which 2 have no strategy the
                // last report is 80.
                if (strategy == null)
                {
                    continue;
                }

                this.tracing.Debug("Calling identification strategy '{0}'.", strategy);
                try
                {
                    // A strategy that throws is logged and its description counted as not
                    // matching; the loop continues with the next description.
                    if (strategy.IsCompatible(description))
                    {
                        this.tracing.Debug("Description is matching.");
                        matchingDescriptions.Add(description);
                    }
                }
                catch (Exception exc)
                {
                    this.tracing.Exception("Error in strategy.", exc);
                }

                if (progress != null)
                {
                    // Percentage of descriptions checked so far, e.g. 3 of 12 gives 25, and 1 of 3
                    // gives 33.3 rounded by Convert.ToInt32 to 33. With no descriptions the loop
                    // body never runs, so no division happens.
                    progress.Report(new Percentage(Convert.ToInt32((double)(++i) / (double)max * 100)));
                }
            }

            this.tracing.LeaveMethod(matchingDescriptions);
            return matchingDescriptions;
        }

        private IIdentification GetIdentificationStrategy(IConnection connection, IDeviceDescription deviceDescription)
        {
            this.tracing.EnterMethod(connection, deviceDescription);
            this.tracing.Debug("Searching IIdentificationStrategy implementation.");
            // The strategy manager picks the implementation from the description; null means this
            // description cannot be identified and is skipped by callers.
            IIdentification strategy = this.DeviceStrategyManager.GetStrategy<IIdentification>(deviceDescription);
            if (strategy == null)
            {
                this.tracing.Debug("No IIdentificationStrategy implementation found.");
                this.tracing.LeaveMethod(null);
                return null;
            }

            // The connection is set on every lookup so the returned strategy talks to the device
            // being identified.
            strategy.Connection = connection;
            this.tracing.LeaveMethod(strategy);
            return strategy;
        }

        private static IEnumerable<IDeviceDescription> FilterByMaxConstraintCount(IEnumerable<IDeviceDescription> descriptions)
        {
            // First pass finds the largest CountOfIdentificationConstraints; second pass keeps
            // every description with exactly that count. E.g. counts 2, 4, 4, 1 keep both
            // descriptions with 4; empty input returns an empty list; if all counts are 0 all are
            // kept.
            int maxCount = 0;
            foreach (IDeviceDescription description in descriptions)
            {
                if (description.Identity.CountOfIdentificationConstraints > maxCount)
                {
                    maxCount = description.Identity.CountOfIdentificationConstraints;
                }
            }

            List<IDeviceDescription> filteredDescriptions = new List<IDeviceDescription>();
            foreach (IDeviceDescription description in descriptions)
            {
                if (description.Identity.CountOfIdentificationConstraints == maxCount)
                {
                    filteredDescriptions.Add(description);
                }
            }

            return filteredDescriptions;
        }

        private Version GetOnlineSoftwareVersion(IConnection connection, IDeviceDescription deviceDescription)
        {
            this.tracing.EnterMethod(connection, deviceDescription);

            Version onlineSoftwareVersion = null;

            this.tracing.Debug("Searching IIdentification strategy.");
            // Looks up the strategy again for the final selected description, which may differ
            // from the one matched if refinement replaced it.
            IIdentification strategy = this.GetIdentificationStrategy(connection, deviceDescription);
            if (strategy == null)
            {
                this.tracing.Debug("No IIdentification strategy found.");
                this.tracing.LeaveMethod(onlineSoftwareVersion);
                return null;
            }

            IResult<IConnection, Version> swv = strategy.ReadSoftwareVersion();
            // A failed read is only logged as a warning; the result then carries a null
            // OnlineSoftwareVersion.
            if (swv.HasError)
            {
                this.tracing.Warn("Could not read online software version.");
            }
            else
            {
                onlineSoftwareVersion = swv.ResultObject;
            }

            this.tracing.LeaveMethod(onlineSoftwareVersion);
            return onlineSoftwareVersion;
        }

        /// <summary>
        /// Identifies the device modules.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="deviceDescription">The device description.</param>
        private ReadOnlyCollection<IDeviceModuleIdentificationResult> IdentifyDeviceModules(IConnection connection, IDeviceDescription deviceDescription, IIdentificationProcessHandler processHandler)
        {
            this.tracing.EnterMethod(connection, deviceDescription);

            List<IDeviceModuleIdentificationResult> deviceModuleIdentificationResults = new List<IDeviceModuleIdentificationResult>();

            // A preview description is resolved first because the slot descriptions below are
            // requested from it.
            if (deviceDescription.IsPreview)
            {
                this.DescriptionManager.ResolvePreview(deviceDescription);
            }

            ReadOnlyCollection<ISlotDescription> allSlotDescriptions = DescriptionManager.GetSlotDescriptions(deviceDescription);
            // loop over all slot descriptions
            foreach (ISlotDescription slotDescription in allSlotDescriptions)
            {
                this.tracing.Debug("Checking slot {0}.", slotDescription);

                // The module strategy is looked up per slot; when none exists every slot is
                // skipped and the returned collection is empty.
                IDeviceModuleIdentification strategy = this.GetDeviceModuleIdentificationStrategy(connection, deviceDescription);
                if (strategy == null)
                {
                    continue;
                }

                DeviceModuleIdentificationResult currentResult = new DeviceModuleIdentificationResult();
                currentResult.SlotDescription = slotDescription;
                // Slots reported as not in use are left out of the result entirely rather than
                // listed as unused.
                currentResult.IsSlotInUse = strategy.IsInUse(slotDescription);

                // if slot is NOT used, there is no need to identify it
                if (currentResult.IsSlotInUse == false)
                {
                    this.tracing.Debug("Slot not used.");
                    continue;
                }

                // Candidate module descriptions for this slot, then the preferred one among them,
                // then the module version read from the device.
                currentResult.MatchingDescriptions = new ReadOnlyCollection<IDeviceModuleDescription>(this.GetMatchingDeviceModuleDescriptions(strategy, deviceDescription, slotDescription, processHandler)); // do not use AsReadOnly() here!
                currentResult.SelectedDescription = this.SelectDeviceModuleDescription(currentResult.MatchingDescriptions);
                currentResult.OnlineModuleVersion = strategy.ReadOnlineModuleVersion(slotDescription);

                deviceModuleIdentificationResults.Add(currentResult);
            }

            this.tracing.LeaveMethod(deviceModuleIdentificationResults);

            return new ReadOnlyCollection<IDeviceModuleIdentificationResult>(deviceModuleIdentificationResults);
        }

        /// <summary>
        /// Gets the device module identification strategy object.
        /// </summary>
        /// <param name="connection">Identification connection object.</param>
        /// <param name="deviceDescription">Currently found device description.</param>
        /// <returns>IDeviceModuleIdentification implementation object or null if no implementation was found.</returns>
        private IDeviceModuleIdentification GetDeviceModuleIdentificationStrategy(IConnection connection, IDeviceDescription deviceDescription)
        {
            this.tracing.EnterMethod(connection, deviceDescription);

            this.tracing.Debug("Searching IDeviceModuleIdentification implementation.");
            IDeviceModuleIdentification strategy = this.DeviceStrategyManager.GetStrategy<IDeviceModuleIdentification>(deviceDescription);
            if (strategy == null)
            {
                this.tracing.Debug("No IDeviceModuleIdentification implementation found.");
                this.tracing.LeaveMethod(null);
                return null;
            }

            strategy.Connection = connection;
            this.tracing.LeaveMethod(strategy);
            return strategy;
        }

        /// <summary>
        /// Gets all device module descriptions that are matching to the IDeviceModuleIdentification strategy object.
        /// </summary>
        /// <param name="strategy">IDeviceModuleIdentification implementation object.</param>
        /// <param name="deviceDescription">Description of the device the slot belongs to.</param>
        /// <param name="slotDescription">Slot description for which the device module description should match.</param>
        /// <returns>List with device module descriptions. List will be empty if no matching device module description was found.</returns>
        private IEnumerable<IDeviceModuleDescription> GetMatchingDeviceModuleDescriptions(IDeviceModuleIdentification strategy, IDeviceDescription deviceDescription, ISlotDescription slotDescription, IIdentificationProcessHandler processHandler)
        {
            this.tracing.EnterMethod();
            // All module descriptions defined for the device are scanned; the abort flag is tested
            // before each one.
            ReadOnlyCollection<IDeviceModuleDescription> allDeviceModuleDescriptions = DescriptionManager.GetDeviceModuleDescriptions(deviceDescription);
            List<IDeviceModuleDescription> matchingDescriptions = new List<IDeviceModuleDescription>();

            foreach (IDeviceModuleDescription description in allDeviceModuleDescriptions)
            {
                if (processHandler != null && processHandler.IsAborted)
                {
                    throw new ProcessAbortedException();
                }

                // the module type of the enumerated device module description must match the slot type of the found device
                if (string.Equals(slotDescription.SlotType, description.SlotType, StringComparison.OrdinalIgnoreCase) == false)
                {
                    continue;
                }

                this.tracing.Debug("Calling identification strategy '{0}' for description {1}.", strategy, description);
                try
                {
                    // A throwing strategy is logged and the description treated as not matching;
                    // scanning goes on.
                    if (strategy.IsCompatible(slotDescription, description))
                    {
                        this.tracing.Debug("Description is matching.");
                        matchingDescriptions.Add(description);
                    }
                }
                catch (Exception exc)
                {
                    this.tracing.Exception("Error in strategy.", exc);
                }
            }

            this.tracing.LeaveMethod(matchingDescriptions);
            return matchingDescriptions;
        }

        /// <summary>
        /// Selects the device module description.
        /// </summary>
        /// <param name="matchingDescriptions">Enumeration with matching device description objects.</param>
        private IDeviceModuleDescription SelectDeviceModuleDescription(IEnumerable<IDeviceModuleDescription> matchingDescriptions)
        {
            this.tracing.EnterMethod(matchingDescriptions);

            // A null input yields null; an empty input also yields null because the loop never
            // assigns.
            if (matchingDescriptions == null)
            {
                this.tracing.LeaveMethod(null);
                return null;
            }

            IDeviceModuleDescription selected = null;

            // loop over all matching descriptions
            foreach (IDeviceModuleDescription currentDescription in matchingDescriptions)
            {
                // if no description is currently found, the current one is selected
                if (selected == null)
                {
                    selected = currentDescription;
                }
                else if (currentDescription.IsActiveModule)
                {
                    // if we have found something currently, from here we only accept active description if they have a higher version
                    if (selected.IsActiveModule == false)
                    {
                        selected = currentDescription;
                    }
                    else
                    {
                        if (currentDescription.Identity.Version > selected.Identity.Version)
                        {
                            selected = currentDescription;
                        }
                    }
                }
            }

            this.tracing.LeaveMethod(selected);
            return selected;
        }

        /// <summary>
        /// Identifies the applications.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="deviceDescription">The device description.</param>
        private IApplicationDescription IdentifyApplications(IConnection connection, IDeviceDescription deviceDescription, IIdentificationProcessHandler processHandler)
        {
            this.tracing.EnterMethod(deviceDescription);

            IApplicationDescription applicationDescription = null;

            // A preview description is resolved before the application strategy is looked up for
            // it.
            if (deviceDescription.IsPreview)
            {
                this.DescriptionManager.ResolvePreview(deviceDescription);
            }

            IApplicationIdentification strategy = this.GetApplicationIdentificationStrategy(connection, deviceDescription);
            if (strategy != null)
            {
                // The strategy's default upload is tried first; only when it returns null are the
                // repository and the fallback consulted.
                applicationDescription = strategy.UploadDescriptionAsDefault();

                // 1. Search application description in repository
                if (applicationDescription == null)
                {
                    // The first compatible application description in repository order wins; a
                    // throwing check is logged and the search continues.
                    foreach (IApplicationDescription description in this.DescriptionManager.ApplicationDescriptions)
                    {
                        if (processHandler != null && processHandler.IsAborted)
                        {
                            throw new ProcessAbortedException();
                        }

                        try
                        {
                            if (strategy.IsCompatible(description))
                            {
                                applicationDescription = description;
                                break;
                            }
                        }
                        catch (Exception exc)
                        {
                            this.tracing.Exception("Error in ApplicationIdentificationStrategy!", exc);
                        }
                    }
                }

                // 2. Upload fallback description
                if (applicationDescription == null && AddOnManager.IsInstalled(AddOns.Automotive) && strategy.SupportsUploadDescriptionAsFallback)
                {
                    IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
                    if (applicationController != null && applicationController.ApplicationFrame == Engineering.ApplicationController.Contracts.Services.ApplicationFrames.GlobalDriveControl && processHandler != null && processHandler.AskUserForUpload(connection))
                    {
                        applicationDescription = strategy.UploadDescriptionAsFallback();
                    }
                }
            }

            this.tracing.LeaveMethod(applicationDescription);
            return applicationDescription;
        }

        /// <summary>
        /// Gets the device module identification strategy object.
        /// </summary>
        /// <param name="connection">Identification connection object.</param>
        /// <param name="deviceDescription">Currently found device description.</param>
        /// <returns>IApplicationIdentification implementation object or null if no implementation was found.</returns>
        private IApplicationIdentification GetApplicationIdentificationStrategy(IConnection connection, IDeviceDescription deviceDescription)
        {
            this.tracing.EnterMethod(connection, deviceDescription);

            this.tracing.Debug("Searching IApplicationIdentification implementation.");
            // Null means no application identification is possible, and IdentifyApplications
            // returns null.
            IApplicationIdentification strategy = this.DeviceStrategyManager.GetStrategy<IApplicationIdentification>(deviceDescription);
            if (strategy == null)
            {
                this.tracing.Debug("No IApplicationIdentification implementation found.");
                this.tracing.LeaveMethod(null);
                return null;
            }

            // The connection is set before returning so the upload and compatibility calls reach
            // this device.
            strategy.Connection = connection;
            this.tracing.LeaveMethod(strategy);
            return strategy;
        }

        /// <summary>
        /// Gets the device description with the highest version.
        /// </summary>
        /// <typeparam name="T">A device description derived from IDeviceDescription.</typeparam>
        /// <param name="descriptions">Enumeration with device descriptions.</param>
        /// <returns>Device description with highest version or null if no enumeration was specified.</returns>
        private static T GetHighestVersion<T>(IEnumerable<T> descriptions) where T : IDeviceDescription
        {
            // Starts from default(T) and takes the first description, then replaces it only on a
            // strictly higher version, so ties keep the earlier one. E.g. versions 1.2, 2.0, 2.0
            // select the first 2.0; an empty input returns the default value.
            T bestVersion = default(T);

            foreach (T description in descriptions)
            {
                if (bestVersion == null)
                {
                    bestVersion = description;
                }
                else
                {
                    if (description.Identity.Version > bestVersion.Identity.Version)
                    {
                        bestVersion = description;
                    }
                }
            }

            return bestVersion;
        }

        /// <summary>
        /// Determines whether DeviceAuthentication is required or not. Result will be saved in the given IdentificationResult.
        /// </summary>
        /// <param name="identificationResult"></param>
        private static void DetermineWhetherDeviceAuthenticationIsRequired(IdentificationResult identificationResult)
        {
            // Without a security service the result stays UnknownDeviceSecurityFunction and
            // SecurityVersionOfDevice is left untouched.
            CheckIfDeviceAuthenticationIsRequiredResult checkIfDeviceAuthenticationIsRequiredResult 
                = CheckIfDeviceAuthenticationIsRequiredResult.UnknownDeviceSecurityFunction;

            ISecurityService securityService = SystemManager.GetService<ISecurityService>();
            if (securityService != null)
            {
                try
                {
                    Version securityVersionOfDevice;
                    // The service decides from the connection, the selected description and the
                    // online software version, and also reports the device's security version
                    // through the out parameter.
                    checkIfDeviceAuthenticationIsRequiredResult = securityService.DetermineWhetherDeviceAuthenticationIsRequired(identificationResult.Connection, identificationResult.SelectedDescription, identificationResult.OnlineSoftwareVersion, out securityVersionOfDevice);
                    identificationResult.DeviceSecurity.SecurityVersionOfDevice = securityVersionOfDevice;
                }
                catch
                {
                    // Any exception from the service is recorded as Error rather than passed on to
                    // Identify.
                    checkIfDeviceAuthenticationIsRequiredResult = CheckIfDeviceAuthenticationIsRequiredResult.Error;
                }
            }

            // Stored in every case, so Identify can branch on it right after this call.
            identificationResult.DeviceSecurity.CheckIfDeviceAuthenticationIsRequiredResult = checkIfDeviceAuthenticationIsRequiredResult;
        }

        /// <summary>
        /// Authenticates on the device. Result will be saved in the given IdentificationResult.
        /// </summary>
        /// <param name="identificationResult"></param>
        private static void AuthenticateOnTheDevice(IdentificationResult identificationResult)
        {
            // Starts as Error, so a missing security service also ends as Error.
            DeviceAuthenticationResult deviceAuthenticationResult = DeviceAuthenticationResult.Error;

            ISecurityService securityService = SystemManager.GetService<ISecurityService>();
            if (securityService != null)
            {
                try
                {
                    deviceAuthenticationResult = securityService.AuthenticateOnTheDevice(identificationResult.Connection);
                }
                catch
                {
                    // An exception from authentication is recorded as Error as well.
                    deviceAuthenticationResult = DeviceAuthenticationResult.Error;
                }
            }

            identificationResult.DeviceSecurity.DeviceAuthenticationResult = deviceAuthenticationResult;
        }

        /// <summary>
        /// Check if a current user set and active user rights on the device. Result will be saved in the given IdentificationResult.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="identificationResult"></param>
        private static void CheckUserRightsSetting(IConnection connection, IdentificationResult identificationResult)
        {
            // Without a security service nothing is checked and DeviceSecurity keeps the values
            // set before.
            ISecurityService securityService = SystemManager.GetService<ISecurityService>();
            if (securityService == null)
            {
                return;
            }

            // Each early return below leaves DeviceSecurity as
            // DetermineWhetherDeviceAuthenticationIsRequired set it; only the last case changes
            // it.
            try
            {
                // If we are logged in as anonymous there is no need to check.
                if (connection.UserIdentity == null || connection.UserIdentity.IsAnonymous)
                {
                    return;
                }

                // If the device does not support security functions no check is needed.
                if (!securityService.ProvidesSecurityFunctions(identificationResult.SelectedDescription))
                {
                    return;
                }

                // If a fitting user rights setting was found we are done.
                if (securityService.UserRightsSettingSupported(connection))
                {
                    return;
                }

                // If no Exception was thrown the device does support security functions but the access protect failed.
                // Set the checkIfDeviceAuthenticationIsRequiredResult to alert that there is no UserRightsSetting active.
                identificationResult.DeviceSecurity.CheckIfDeviceAuthenticationIsRequiredResult = CheckIfDeviceAuthenticationIsRequiredResult.DeviceAuthenticationIsRequired;
                // Both fields are overwritten, so the result reads as authentication required with
                // NoUserRightsSet as its outcome.
                identificationResult.DeviceSecurity.DeviceAuthenticationResult = DeviceAuthenticationResult.NoUserRightsSet;
                return;
            }
            catch
            {
                // Nothing special to do, if the security service throws an error we just do not alert and do not disturb.
            }
        }

        #region Online communication

        /// <summary>
        /// Reads a byte value from the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Result containing the read value.</returns>
        public IResult<ParameterId, byte> ReadByte(IConnection connection, ParameterId parameterId)
        {
            // Same shape as the other typed reads: validate arguments, build an item definition,
            // read through the cache, then unbox the value.
            this.tracing.EnterMethod(connection, parameterId);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // first create IItemDefinition object for the specified parameter IDs
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorUnsigned8);
            // Errors keep the requested parameterId and the default value, and carry the
            // underlying error object.
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, byte>(parameterId, default(byte), result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            // Answered from the cache during an Identify call on this connection, otherwise read
            // from the device.
            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, result.ResultObject);
            if (readResult.HasError)
            {
                var errorResult = new Result<ParameterId, byte>(parameterId, default(byte), readResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<ParameterId, byte> ret;
            try
            {
                // Unboxing requires the exact boxed type: a boxed int is rejected even when its
                // value fits in a byte, giving 0 and the InvalidCastException as error.
                ret = new Result<ParameterId, byte>(parameterId, (byte)readResult.ResultObject, null);
            }
            catch (InvalidCastException exc)
            {
                this.tracing.Exception("Casting value failed.", exc);
                ret = new Result<ParameterId, byte>(parameterId, 0, exc);
            }

            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Reads a unsigned short value from the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Result containing the read value.</returns>
        public IResult<ParameterId, ushort> ReadUShort(IConnection connection, ParameterId parameterId)
        {
            this.tracing.EnterMethod(connection, parameterId);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // first create IItemDefinition object for the specified parameter IDs
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorUnsigned16);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, ushort>(parameterId, default(ushort), result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, result.ResultObject);
            if (readResult.HasError)
            {
                var errorResult = new Result<ParameterId, ushort>(parameterId, default(ushort), readResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<ParameterId, ushort> ret;
            try
            {
                // A value boxed as any type other than ushort fails the cast and is returned as 0
                // with the exception.
                ret = new Result<ParameterId, ushort>(parameterId, (ushort)readResult.ResultObject, null);
            }
            catch (InvalidCastException exc)
            {
                this.tracing.Exception("Casting value failed.", exc);
                ret = new Result<ParameterId, ushort>(parameterId, default(ushort), exc);
            }
            catch(NullReferenceException exc)
            {
                this.tracing.Exception("Null Reference Exception, Error on reading.", exc);
                ret = new Result<ParameterId, ushort>(parameterId, default(ushort), exc);
            }
            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Reads a signed integer value from the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Result containing the read value.</returns>
        public IResult<ParameterId, int> ReadInt(IConnection connection, ParameterId parameterId)
        {
            this.tracing.EnterMethod(connection, parameterId);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // first create IItemDefinition object for the specified parameter IDs
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorSigned32);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, int>(parameterId, default(int), result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, result.ResultObject);
            if (readResult.HasError)
            {
                var errorResult = new Result<ParameterId, int>(parameterId, default(int), readResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<ParameterId, int> ret;
            try
            {
                // A null value gives 0 with no error, so the caller cannot tell a missing value
                // from a read of 0.
                ret = readResult.ResultObject == null ? new Result<ParameterId, int>(parameterId, default(int), null) : new Result<ParameterId, int>(parameterId, (int)readResult.ResultObject, null);
            }
            catch (InvalidCastException exc)
            {
                this.tracing.Exception("Casting value failed.", exc);
                ret = new Result<ParameterId, int>(parameterId, default(int), exc);
            }

            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Reads an unsigned integer value from the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Result containing the read value.</returns>
        public IResult<ParameterId, uint> ReadUInt(IConnection connection, ParameterId parameterId)
        {
            this.tracing.EnterMethod(connection, parameterId);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // first create IItemDefinition object for the specified parameter IDs
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorUnsigned32);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, uint>(parameterId, 0, result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, result.ResultObject);
            if (readResult.HasError)
            {
                var errorResult = new Result<ParameterId, uint>(parameterId, 0, readResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<ParameterId, uint> ret;
            try
            {
                // As in ReadInt, a null value gives 0 with no error; any other boxed type than
                // uint fails the cast.
                ret = new Result<ParameterId, uint>(parameterId, (readResult.ResultObject != null ? (uint)readResult.ResultObject : 0), null);
            }
            catch (InvalidCastException exc)
            {
                this.tracing.Exception("Casting value failed.", exc);
                ret = new Result<ParameterId, uint>(parameterId, 0, exc);
            }

            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Reads a string value from the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Result containing the read value.</returns>
        public IResult<ParameterId, string> ReadString(IConnection connection, ParameterId parameterId)
        {
            this.tracing.EnterMethod(connection, parameterId);

            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // first create IItemDefinition object for the specified parameter IDs
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.VisibleString);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, string>(parameterId, null, result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, result.ResultObject);
            if (readResult.HasError)
            {
                var errorResult = new Result<ParameterId, string>(parameterId, null, readResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            IResult<ParameterId, string> ret;
            try
            {
                // A null value stays null with no error; a value of any non-string type fails the
                // cast.
                ret = new Result<ParameterId, string>(parameterId, (string)readResult.ResultObject, null);
            }
            catch (InvalidCastException exc)
            {
                this.tracing.Exception("Casting value failed.", exc);
                ret = new Result<ParameterId, string>(parameterId, null, exc);
            }

            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Writes an unsigned integer value to the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <param name="value">Value to write.</param>
        /// <returns>Result containing the success value.</returns>
        public IResult<ParameterId, bool> WriteUInt(IConnection connection, ParameterId parameterId, uint value)
        {
            this.tracing.EnterMethod(connection, parameterId, value);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // The value is written as unsigned 32-bit, matching the definition used by ReadUInt.
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorUnsigned32);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, bool>(parameterId, false, result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            // The value is boxed and passed through the write cache; if the cache already holds a
            // result for this item definition, that result is returned and nothing is sent.
            IResult<IItemDefinition, bool> writeResult = this.WriteToCache(connection, result.ResultObject, value);
            if (writeResult.HasError)
            {
                var errorResult = new Result<ParameterId, bool>(parameterId, false, writeResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            // Success is reported as true with no error object.
            var ret = new Result<ParameterId, bool>(parameterId, true, null);
            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Writes an integer value to the device using the specified parameter ID.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <param name="value">Value to write.</param>
        /// <returns>Result containing the success value.</returns>
        public IResult<ParameterId, bool> WriteInt(IConnection connection, ParameterId parameterId, int value)
        {
            this.tracing.EnterMethod(connection, parameterId, value);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameterId == null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            // Written as signed 32-bit, the same definition ReadInt uses.
            IResult<IConnection, IItemDefinition> result = this.CreateItemDefinition(connection, parameterId, ItemDataType.OpenconfiguratorSigned32);
            if (result.HasError)
            {
                var errorResult = new Result<ParameterId, bool>(parameterId, false, result.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            // Goes through the write cache in the same way as WriteUInt.
            IResult<IItemDefinition, bool> writeResult = this.WriteToCache(connection, result.ResultObject, value);
            if (writeResult.HasError)
            {
                var errorResult = new Result<ParameterId, bool>(parameterId, false, writeResult.ErrorObject);
                this.tracing.LeaveMethod(errorResult);
                return errorResult;
            }

            var ret = new Result<ParameterId, bool>(parameterId, true, null);
            this.tracing.LeaveMethod(ret);
            return ret;
        }

        /// <summary>
        /// Reads the specified device file from the device.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="deviceFileName">The device file name e.g. module.py.</param>
        /// <param name="writer">The file writer.</param>
        /// <returns>True if the device file was read successfully otherwise false.</returns>
        public bool ReadFile(IConnection connection, string deviceFileName, BinaryWriter writer)
        {
            this.tracing.EnterMethod(connection, deviceFileName, writer);
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            OnlineIdentificationCache cache;
            // Only the lookup is locked; the cache is then used without the lock.
            lock (this.onlineIdentificationCaches)
            {
                this.onlineIdentificationCaches.TryGetValue(connection, out cache);
            }

            FileResult fileResult = null;
            if (cache != null)
            {
                // A cached file result from earlier in this Identify call is reused instead of
                // reading the file again.
                fileResult = cache.GetFileStream(deviceFileName);
            }

            bool result;
            if (fileResult != null)
            {
                // A cached failure has no stream, so nothing is written and the stored false is
                // returned.
                if (fileResult.Stream != null)
                {
                    // MemoryStream.WriteTo copies the whole buffer directly to the writer's
                    // underlying stream.
                    fileResult.Stream.WriteTo(writer.BaseStream);
                }

                result = fileResult.Result;
            }
            else
            {
                // No cached result: the file is read into memory over a GCI connection that is
                // obtained for this read and closed right after it.
                MemoryStream stream = new MemoryStream();
                BinaryWriter streamWriter = new BinaryWriter(stream);

                IGciConnection gciConnection = this.GciManager.GetGciConnection(connection);
                result = this.GciManager.ReadFile(gciConnection, deviceFileName, streamWriter);
                this.GciManager.CloseConnection(gciConnection);

                fileResult = new FileResult();
                fileResult.Result = result;

                // The buffered content is kept and passed on only when the read succeeded.
                if (result)
                {
                    fileResult.Stream = stream;
                    stream.WriteTo(writer.BaseStream);
                }

                // Failures are cached too, so a second request for the same file in the same run
                // returns false without asking the device.
                if (cache != null)
                {
                    cache.StoreFileStream(deviceFileName, fileResult);
                }
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Creates an Communication specific ItemDefinition object from a given parameter ID object.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <param name="itemDataType">Data type of the value.</param>
        /// <returns>IItemDefinition object</returns>
        private IResult<IConnection, IItemDefinition> CreateItemDefinition(IConnection connection, ParameterId parameterId, ItemDataType itemDataType)
        {
            IResult<IConnection, IItemDefinition> result = null;

            // The runtime type of the parameter ID selects the addressing: a CodeId uses code and
            // subcode, an IndexId uses index and subindex.
            CodeId codeId = parameterId as CodeId;
            if (codeId != null)
            {
                result = Communication.CreateItemDefinitionByCode(connection, codeId.Code, codeId.SubCode, itemDataType, 0);
            }

            IndexId indexId = parameterId as IndexId;
            if (indexId != null)
            {
                result = Communication.CreateItemDefinitionByIndex(connection, indexId.Index, indexId.SubIndex, itemDataType, 0);
            }

            return result;
        }

        /// <summary>
        /// Initializes the cache.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void InitCache(IConnection connection)
        {
            lock (this.onlineIdentificationCaches)
            {
                // Indexer assignment replaces any cache already stored for this connection with an
                // empty one.
                this.onlineIdentificationCaches[connection] = new OnlineIdentificationCache();
            }
        }

        /// <summary>
        /// Reads a value using the specified item definition from cache.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="itemDefinition">Item definition.</param>
        /// <returns>Result containing the read value.</returns>
        private IResult<IItemDefinition, object> ReadFromCache(IConnection connection, IItemDefinition itemDefinition)
        {
            OnlineIdentificationCache cache;
            lock (this.onlineIdentificationCaches)
            {
                // Only the lookup runs under the lock; without a cache for the connection every
                // read goes to the device.
                this.onlineIdentificationCaches.TryGetValue(connection, out cache);
            }

            IResult<IItemDefinition, object> result = null;
            if (cache != null)
            {
                // Looks for a result stored for this item definition earlier in the run.
                result = cache.GetReadResult(itemDefinition);
            }

            if (result == null)
            {
                // Read from the device over the connection's channel.
                result = Communication.Read(connection.Channel, itemDefinition);

                // The result is handed to the cache whether or not it carries an error.
                cache?.StoreReadResult(result);
            }

            return result;
        }

        /// <summary>
        /// Writes a value using the specified item definition to cache.
        /// </summary>
        /// <param name="connection">Connection object.</param>
        /// <param name="itemDefinition">Item definition.</param>
        /// <param name="value">Value to write.</param>
        /// <returns>Result containing the success value.</returns>
        private IResult<IItemDefinition, bool> WriteToCache(IConnection connection, IItemDefinition itemDefinition, object value)
        {
            OnlineIdentificationCache cache;
            lock (this.onlineIdentificationCaches)
            {
                // Same lookup as ReadFromCache; outside an Identify call writes always reach the
                // device.
                this.onlineIdentificationCaches.TryGetValue(connection, out cache);
            }

            IResult<IItemDefinition, bool> result = null;
            if (cache != null)
            {
                result = cache.GetWriteResult(itemDefinition);
            }

            if (result == null)
            {
                // Written to the device over the connection's channel.
                result = Communication.Write(connection.Channel, itemDefinition, value);

                // Stored so a repeated write of the same item definition in this run returns this
                // result.
                cache?.StoreWriteResult(result);
            }

            return result;
        }

        /// <summary>
        /// Evaluates whether we got an response from the device or not.
        /// </summary>
        /// <param name="identificationResult">The identification result.</param>
        private void EvaluateResults(IdentificationResult identificationResult)
        {
            // A selected description implies the device answered.
            if (identificationResult.SelectedDescription != null)
            {
                // If we could identify the device then we also will get a response.
                identificationResult.ResponseReceived = true;

                // We assume that we can identify Lanrovel device only
                identificationResult.IsLanrovelDevice = true;
            }

            // The probe reads go through the cache, so parameters already read during matching are
            // not requested again.
            identificationResult.IsLanrovelDevice = this.IsLanrovelDevice(identificationResult.Connection);

            OnlineIdentificationCache cache;
            lock (this.onlineIdentificationCaches)
            {
                // No cache for the connection: ResponseReceived keeps the value set above.
                if (!this.onlineIdentificationCaches.TryGetValue(identificationResult.Connection, out cache))
                {
                    return;
                }
            }

            // With a cache present, ResponseReceived is set from whether any read in this run
            // succeeded, replacing the value set above; a device that answered reads but matched
            // no description still counts as having responded.
            if (cache == null)
            {
                return;
            }

            // If we could read e.g. the CanAddress we got an response.
            identificationResult.ResponseReceived = cache.HasSuccessfulReads;
        }

        private bool IsLanrovelDevice(IConnection connection)
        {
            // Up to four probes run in order and the first that matches returns true. A probe is
            // skipped when its read fails or its value has the wrong type. Each pattern is a list
            // of alternatives anchored at the start of the text and compared case-sensitively.
            IItemDefinition deviceTypeItemDefinition = Communication.CreateItemDefinitionByCode(connection, 200, 0, ItemDataType.VisibleString, 0).ResultObject;
            IResult<IItemDefinition, object> readResult = this.ReadFromCache(connection, deviceTypeItemDefinition);
            if (!readResult.HasError && readResult.ResultObject is string deviceType)
            {
                if (!string.IsNullOrEmpty(deviceType) && Regex.IsMatch(deviceType, "^21|^82|^93|^E84|^E94"))
                {
                  return true;
                }
            }

            // Second probe, used only when the first did not match.
            IItemDefinition deviceNameItemDefinition = Communication.CreateItemDefinitionByCode(connection, 3, 0, ItemDataType.VisibleString, 0).ResultObject;
            readResult = this.ReadFromCache(connection, deviceNameItemDefinition);
            if (!readResult.HasError && readResult.ResultObject is string deviceName)
            {
                if (!string.IsNullOrEmpty(deviceName) && Regex.IsMatch(deviceName, "^32|^CPC|^p|^CS|^EL"))
                {
                    return true;
                }
            }

            // Third probe compares an unsigned 32-bit value with a fixed number.
            IItemDefinition lanrovelCodeItemDefinition = Communication.CreateItemDefinitionByIndex(connection, 0x1018, 0x01, ItemDataType.OpenconfiguratorUnsigned32, 0).ResultObject;
            readResult = this.ReadFromCache(connection, lanrovelCodeItemDefinition);
            if (!readResult.HasError && (uint)readResult.ResultObject == 0x3B)
            {
                return true;
            }

            // Last probe: the text must start with one of the two listed prefixes.
            IItemDefinition ioTypeItemDefinition = Communication.CreateItemDefinitionByIndex(connection, 0x2000, 0x05, ItemDataType.VisibleString, 0).ResultObject;
            readResult = this.ReadFromCache(connection, ioTypeItemDefinition);
            if (!readResult.HasError && readResult.ResultObject is string ioType)
            {
                if (!string.IsNullOrEmpty(ioType))
                {
                    if (Regex.IsMatch(ioType, "^IOFW5") || Regex.IsMatch(ioType, "^IOFW6"))
                    {
                        return true;
                    }
                }
            }

            // No probe matched.
            return false;
        }

        /// <summary>
        /// Clears all values of the last identification from cache.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void ReleaseCache(IConnection connection)
        {
            lock (this.onlineIdentificationCaches)
            {
                // Removing a connection that has no cache does nothing.
                this.onlineIdentificationCaches.Remove(connection);
            }
        }
        #endregion
    }
}
