/*
 * Installs a package's selected components item by item and records each step in a package
 * database so that a later uninstall can undo it. Execute gets an installation key and orders
 * components depth-first, with required components before their dependents and children after
 * them. It then runs each component's items, dequeues finalizations and runs post-install actions.
 * An item may run once per target profile and once per call data value; the context carries the
 * current profile and call data value, and the database helpers read them from there. Whether an
 * item is created, overwritten or only counted depends on comparing target, source and remembered
 * checksums, with source checksums taken from a package.checksums file when present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// <para>Type representing installation of a <see cref="IPackage"/>.</para>
    /// </summary>
    internal class Installer : AbstractInstaller
    {
        // Constructors
        internal Installer(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database)
            : base(context, itemExecutor, database)
        {
            // Loads precomputed source checksums before any item runs. A package that is not an
            // IPackage4 arrives here as null and leaves the table empty, so every source checksum
            // is then computed from the item itself.
            ReadChecksums(context.Package as IPackage4);
        }

        // Internals
        internal override bool Execute(string stAction)
        {
            // The logger and time stamp are created before the try so the finally block can always
            // collect the log text, write it with the start time of this run, and dispose the
            // logger.
            Logger logger = new Logger(_context);
            DateTime timeStamp = DateTime.Now;
            // Holds a project created only for this run, when library items need a primary project
            // and none is open; it stays null when a primary project already exists, and the
            // finally block closes it otherwise.
            IProject tempPrimaryProject = null;
            try
            {
                // Add a table entry in the Db-Installation table
                string installationKey = _database.AddInstallation(_context);
                // Stored on the context because the step, library, plugin and log records written
                // later read the key from there rather than taking it as a parameter.
                _context.InstallationKey = installationKey;

                _database.SetRecordSuccessfulInstallationSteps(installationKey);

                // Evaluate the execution order of components
                IComponent[] OrderedComponents = EvaluateExecutionOrder();

                // Ensure that there is a primary project
                if (OrderedComponents.Any(comp => comp.Items != null && comp.Items.Any(item => item is ILibraryItem)))
                    tempPrimaryProject = EnsurePrimaryProjectExists();

                // Process all components
                for (int nIndex = 0; nIndex < OrderedComponents.Length; nIndex++)
                {
                    // The total is the component count plus one so the finalization step gets its
                    // own slot: with 3 components the reports are 0, 1, 2 of 4 and finalizing is 3
                    // of 4. A false result stops the run and Execute returns false, while the
                    // finally block still logs and cleans up.
                    if (!_context.ReportComponentProgress(OrderedComponents[nIndex].Name.LocalizedString, nIndex, OrderedComponents.Length + 1))
                        return false;
                    // ExecuteComponent returns false only when an item progress report returns
                    // false; item failures are logged inside DoExecuteItemInner and do not stop
                    // this loop.
                    if (!ExecuteComponent(OrderedComponents[nIndex]))
                        return false;
                }

                if (!_context.ReportComponentProgress(Properties.Resources.Finalizing, OrderedComponents.Length, OrderedComponents.Length + 1))
                    return false;
                // Finalizations are dequeued only after all components have been processed; a
                // false result makes Execute return false.
                if (!_context.DequeueAllFinalizations())
                    return false;

                // When installing during load, post-install actions are skipped here. Because this
                // call only happens outside that mode, only actions marked RegularExecution pass
                // the filter in ExecutePostInstallActions. Its result does not change the return
                // value.
                if (_context.Mode != InstallationMode.InstallationDuringLoad)
                    ExecutePostInstallActions(OrderedComponents);

                return true;
            }
            finally
            {
                // Writing the log has its own try so a failure there cannot replace the method's
                // result or an exception already in flight; the logger is still disposed and the
                // temporary project closed afterwards.
                try
                {
                    _context.Log = logger.GetLogInformation();
                    _database.AddLog(_context.InstallationKey, stAction, timeStamp, _context.Log);
                }
                catch
                {
                }

                logger.Dispose();

                if (tempPrimaryProject != null)
                    tempPrimaryProject.Close();
            }
        }

        /// <summary>
        /// <para>
        /// This just ensures that there is a primary project. Installing a library without having a
        /// primary project will lead to null reference exceptions, because the library manager uses
        /// primary project to ensure that device description files are opened in read-only mode,
        /// etc.
        /// </para>
        /// <para>
        /// This procedure just creates a temporary project which is opened in read-only mode.
        /// Note the resulting project must be referenced only in the caller's context == always in
        /// try-finally-block with a call of <see cref="IProject.Close"/> on this project in the finally
        /// block.
        /// </para>
        /// </summary>
        private IProject EnsurePrimaryProjectExists()
        {
            // Returns null when a primary project is already open, so the caller closes only a
            // project this method created.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                // The temporary file name is split into directory and file name because
                // CreateProject takes them separately.
                string stTempProjectFileName = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerExecute", ".project");
                return APEnvironment.Engine.Projects.CreateProject(
                    System.IO.Path.GetDirectoryName(stTempProjectFileName),
                    System.IO.Path.GetFileName(stTempProjectFileName),
                    ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly);
            }
            return null;
        }

        /// <summary>
        /// Add a new target profile to the actual installation and execute the installation for this profile.
        /// </summary>
        /// <param name="profile">The new profile</param>
        internal bool AddProfile(string stAction, string profile)
        {
            // Returns false without logging or touching the database when the package needs no
            // target profile or the profile is already recorded for this installation; the
            // comparison is an exact, case-sensitive string match.
            if (!_context.RequiresTargetProfile())
                return false;

            // Test that the profile is not added before
            string[] profiles = _database.GetSelectedTargetProfiles(_context.InstallationKey);
            foreach (string oldProfile in profiles)
            {
                if (profile == oldProfile)
                    return false;
            }

            // Unlike Execute, no temporary primary project is created, no post-install actions
            // run, and an exception while writing the log is not caught.
            Logger logger = new Logger(_context);
            DateTime timeStamp = DateTime.Now;

            try
            {
                // Add the new profile to the database
                _database.AddTargetProfile(_context.InstallationKey, profile);

                // Execute only for the new profile
                // Evaluate the execution order of components
                IComponent[] OrderedComponents = EvaluateExecutionOrder();

                // Execute components in order
                for (int nIndex = 0; nIndex < OrderedComponents.Length; nIndex++)
                {
                    if (!_context.ReportComponentProgress(OrderedComponents[nIndex].Name.LocalizedString, nIndex, OrderedComponents.Length + 1))
                        return false;
                    // Only items that require a target profile are executed, and only for the new
                    // profile; see the ExecuteItem overload that takes a profile.
                    if (!ExecuteComponent(OrderedComponents[nIndex], profile))
                        return false;
                }

                if (!_context.ReportComponentProgress(Properties.Resources.Finalizing, OrderedComponents.Length, OrderedComponents.Length + 1))
                    return false;
                if (!_context.DequeueAllFinalizations())
                    return false;

                return true;
            }
            finally
            {
                _context.Log = logger.GetLogInformation();
                _database.AddLog(_context.InstallationKey, stAction, timeStamp, _context.Log);
                logger.Dispose();
            }
        }

        internal bool ExecutePostInstallActions(string stAction)
        {
            // Recomputes the component order so the actions run in the same order as during
            // Execute.
            IComponent[] OrderedComponents = EvaluateExecutionOrder();
            bool bSuccess = ExecutePostInstallActions(OrderedComponents);
            return bSuccess;
        }

        // Privates
        private IComponent[] EvaluateExecutionOrder()
        {
            List<IComponent> list = new List<IComponent>();
            // The dictionary serves only as a set of visited component ids; its values are always
            // null.
            Dictionary<int, object> dict = new Dictionary<int, object>();
            EvaluateExecutionOrder(list, dict);
            return list.ToArray();
        }

        private void EvaluateExecutionOrder(List<IComponent> list, Dictionary<int, object> dict)
        {
            System.Diagnostics.Debug.Assert(list != null);
            System.Diagnostics.Debug.Assert(dict != null);
            // A package with no components yields an empty order.
            if (_context.Package.Components != null)
            {
                foreach (IComponent component in _context.Package.Components)
                    EvaluateExecutionOrder(component, list, dict);
            }
        }

        private void EvaluateExecutionOrder(IComponent component, List<IComponent> list, Dictionary<int, object> dict)
        {
            System.Diagnostics.Debug.Assert(component != null);
            System.Diagnostics.Debug.Assert(list != null);
            System.Diagnostics.Debug.Assert(dict != null);

            // An unselected component is never added, whether it is reached at top level, as a
            // required component or as a child, and its children are not visited through it.
            if (!_context.IsComponentSelected(component.Id))
                return;

            // Components already placed are not visited again, so a component shared by several
            // parents appears once, at its first position.
            if (dict.ContainsKey(component.Id))
                return;

            // Required components are placed before the component itself and children after it.
            // Example: if A requires B and has child C, all selected, the order is B, A, C.
            if (component.RequiredComponents != null)
            {
                foreach (IComponent requiredComponent in component.RequiredComponents)
                    EvaluateExecutionOrder(requiredComponent, list, dict);
            }

            if (!dict.ContainsKey(component.Id))
            {
                list.Add(component);
                dict.Add(component.Id, null);
            }

            if (component.ChildComponents != null)
            {
                foreach (IComponent childComponent in component.ChildComponents)
                    EvaluateExecutionOrder(childComponent, list, dict);
            }
        }

        private bool ExecuteComponent(IComponent component)
        {
            System.Diagnostics.Debug.Assert(component != null);

            if (component.Items != null)
            {

                IDictionary<string, string> itemChecksums = null;
                // TryGetValue leaves itemChecksums null when the checksum file has no entry for
                // this component; DoExecuteItemInner then computes source checksums from the
                // items.
                _componentChecksums.TryGetValue(component.Id, out itemChecksums);

                for (int nItemIndex = 0; nItemIndex < component.Items.Length; nItemIndex++)
                {
                    // Progress is counted per item within the component, from index 0 to
                    // Items.Length - 1 out of Items.Length.
                    if (!_context.ReportItemProgress(component.Name.LocalizedString, Common.GetDisplayText(component.Items[nItemIndex]), nItemIndex, component.Items.Length))
                        return false;

                    bool bNeedRestart;
                    bool bNeedOptionProtection;
                    ExecuteItem(component.Items[nItemIndex], itemChecksums, out bNeedRestart, out bNeedOptionProtection);
                    // Restart and option-protection needs are collected on the context rather than
                    // returned, so they accumulate across all components.
                    if (bNeedRestart)
                        _context.FlagNeedRestart();
                    if (bNeedOptionProtection)
                        _context.FlagNeedOptionProtection();
                }
            }
            return true;
        }

        /// <summary>
        /// Execute a component for a specific target profile.
        /// </summary>
        /// <param name="component">The component to be installed.</param>
        /// <param name="profile">The profile to be installed.</param>
        private bool ExecuteComponent(IComponent component, string profile)
        {
            System.Diagnostics.Debug.Assert(component != null);

            if (component.Items != null)
            {
                IDictionary<string, string> itemChecksums = null;
                _componentChecksums.TryGetValue(component.Id, out itemChecksums);

                for (int nItemIndex = 0; nItemIndex < component.Items.Length; nItemIndex++)
                {
                    if (!_context.ReportItemProgress(component.Name.LocalizedString, Common.GetDisplayText(component.Items[nItemIndex]), nItemIndex, component.Items.Length))
                        return false;

                    bool bNeedRestart;
                    bool bNeedOptionProtection;
                    ExecuteItem(component.Items[nItemIndex], itemChecksums, out bNeedRestart, out bNeedOptionProtection, profile);
                    if (bNeedRestart)
                        _context.FlagNeedRestart();
                    if (bNeedOptionProtection)
                        _context.FlagNeedOptionProtection();
                }
            }
            return true;
        }

        private void ExecuteItem(IItem item, IDictionary<string, string> itemChecksums, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;

            if (item is IItemRequiresTargetProfile)
            {
                // NOTE:
                // We can't use _context.FirstTargetProfile and _context.OtherTargetProfiles here,
                // becomes the second (and other) target profile(s) may be installed in a later step.
                // This means, the second (and other) target profile(s) may not have been installed before which
                // will lead to exceptions in the file system item executor, because
                // IEngine8.FileSystem will contain no mapping for the profile at this state.
                foreach (string stCurTargetProfile in _context.GetSelectedTargetProfiles())
                {
                    // The profile is set on the context before each run because the executor and
                    // the step record read it from there; after the loop it keeps the last
                    // profile.
                    _context.CurrentTargetProfile = stCurTargetProfile;

                    bool bCurNeedRestart;
                    bool bCurNeedOptionProtection;
                    DoExecuteItemOuter(item, itemChecksums, out bCurNeedRestart, out bCurNeedOptionProtection);
                    // The flags are OR-ed over all profiles, so a single profile needing a restart
                    // is enough.
                    bNeedRestart = bNeedRestart || bCurNeedRestart;
                    bNeedOptionProtection = bNeedOptionProtection || bCurNeedOptionProtection;
                }
            }
            else
            {
                // Cleared so a profile left over from an earlier item is neither applied to nor
                // recorded for this one.
                _context.CurrentTargetProfile = null;
                DoExecuteItemOuter(item, itemChecksums, out bNeedRestart, out bNeedOptionProtection);
            }

            // Runs once per item, after all profiles, whether or not execution succeeded, since
            // failures are caught further down.
            AddLibraryAndPluginInfosToDatabase(item);
        }

        private void ExecuteItem(IItem item, IDictionary<string, string> itemChecksums, out bool bNeedRestart, out bool bNeedOptionProtection, string profile)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;

            // For an added profile, items that do not require a target profile are not executed at
            // all here; only their library or plugin info is recorded.
            if (item is IItemRequiresTargetProfile)
            {
                {
                    _context.CurrentTargetProfile = profile;

                    bool bCurNeedRestart;
                    bool bCurNeedOptionProtection;
                    DoExecuteItemOuter(item, itemChecksums, out bCurNeedRestart, out bCurNeedOptionProtection);
                    bNeedRestart = bNeedRestart || bCurNeedRestart;
                    bNeedOptionProtection = bNeedOptionProtection || bCurNeedOptionProtection;
                }
            }
            AddLibraryAndPluginInfosToDatabase(item);
        }

        private bool ExecutePostInstallActions(IComponent[] components)
        {
            System.Diagnostics.Debug.Assert(components != null);

            for (int nComponentIndex = 0; nComponentIndex < components.Length; nComponentIndex++)
            {
                // Only IComponent5 components carry post-install actions; other components are
                // passed over.
                if (components[nComponentIndex] is IComponent5)
                {


                    IComponent5 component5 = components[nComponentIndex] as IComponent5;
                    if (component5.PostInstallActions != null)
                    {
                        List<IPostInstallAction> listPostInstallActions = new List<IPostInstallAction>();
                        for (int nActionIndex = 0; nActionIndex < component5.PostInstallActions.Length; nActionIndex++)
                        {
                            // Because && binds tighter than ||, an action qualifies when it is
                            // RegularExecution, or when it is ExecuteDuringLoad and the
                            // installation runs during load.
                            if (component5.PostInstallActions[nActionIndex].ExecutionMode == ExecutionMode.RegularExecution ||
                                component5.PostInstallActions[nActionIndex].ExecutionMode == ExecutionMode.ExecuteDuringLoad && _context.Mode == InstallationMode.InstallationDuringLoad)
                                listPostInstallActions.Add(component5.PostInstallActions[nActionIndex]);
                        }
                        for (int nActionIndex = 0; nActionIndex < listPostInstallActions.Count; nActionIndex++)
                        {
                            // Component-level progress stays at the finalization slot
                            // (components.Length of components.Length + 1) while the action index
                            // advances within the filtered list; a false result stops all
                            // remaining actions.
                            if (!_context.ReportPostInstallActionProgress(
                                components[nComponentIndex].Name.LocalizedString, components.Length, components.Length + 1,
                                Common.GetDisplayText(listPostInstallActions[nActionIndex]), nActionIndex, listPostInstallActions.Count))
                                return false;

                            // Exceptions from an action are not caught here and propagate to the
                            // caller.
                            listPostInstallActions[nActionIndex].Execute(_context);
                        }
                    }
                }
            }
            return true;
        }

        private void AddLibraryAndPluginInfosToDatabase(IItem item)
        {
            if (item is LibraryItem)
            {
                LibraryItem libraryItem = item as LibraryItem;

                string stDisplayName = null;
                // Reading DisplayName can throw; the exception is swallowed and no library info is
                // recorded, which is also the outcome when the name is null or empty.
                try
                {
                    // Query property after the installation is done.
                    // Collect data for every package in a table LibraryInfo
                    stDisplayName = libraryItem.DisplayName;
                }
                catch (Exception)
                {
                    // LibraryItem.DisplayName is a protected property
                    // There are cases where protection check fails
                }

                if (!string.IsNullOrEmpty(stDisplayName))
                    _database.AddLibraryInfo(_context.InstallationKey, stDisplayName);
            }
            else if (item is PlugInItem)
            {
                PlugInItem plugInItem = item as PlugInItem;

                // Plugin info is recorded only when the whole chain down to the name's version is
                // non-null; the guid and version are stored as strings.
                if ((plugInItem.SourcePlugInInfo is not null) &&
                    plugInItem.SourcePlugInInfo.PlugInInformation is not null &&
                    plugInItem.SourcePlugInInfo.PlugInInformation.Name is not null)
                {
                    if (plugInItem.SourcePlugInInfo.PlugInInformation.Name.Version != null)
                    {
                        _database.AddPluginInfo(_context.InstallationKey,
                                                    plugInItem.SourcePlugInInfo.PlugInInformation.Name.Guid.ToString(),
                                                        plugInItem.SourcePlugInInfo.PlugInInformation.Name.Version.ToString());
                    }
                }
            }
        }

        private void DoExecuteItemOuter(IItem item, IDictionary<string, string> itemChecksums, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;

            IItemRequiresMultipleCalls item2 = item as IItemRequiresMultipleCalls;
            // Items needing multiple calls run once per call data value, and the context-aware
            // IItemRequiresMultipleCalls2 source is preferred over the parameterless one. An empty
            // sequence means the item does not run and both flags stay false.
            if (item2 != null)
            {
                IItemRequiresMultipleCalls2 item3 = item2 as IItemRequiresMultipleCalls2;
                foreach (string stCurCallDataValue in item3 != null ? item3.GetCallDataValues(_context) : item2.GetCallDataValues())
                {
                    // Set on the context so the executor and the recorded step see which call this
                    // is.
                    _context.CurrentCallDataValue = stCurCallDataValue;

                    bool bCurNeedRestart;
                    bool bCurNeedOptionProtection;
                    DoExecuteItemInner(item, itemChecksums, out bCurNeedRestart, out bCurNeedOptionProtection);
                    bNeedRestart = bNeedRestart || bCurNeedRestart;
                    bNeedOptionProtection = bNeedOptionProtection || bCurNeedOptionProtection;
                }
            }
            else
            {
                // Cleared so a value from an earlier item does not leak into this item's step
                // record.
                _context.CurrentCallDataValue = null;
                DoExecuteItemInner(item, itemChecksums, out bNeedRestart, out bNeedOptionProtection);
            }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with FENVAVEL-77536")]
        private void DoExecuteItemInner(IItem item, IDictionary<string, string> itemChecksums, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            System.Diagnostics.Debug.Assert(item != null);

            bNeedRestart = false;
            bNeedOptionProtection = false;

            try
            {
                _context.ReportLogItem(item);

                // Unconditional items are always created and bypass the checksum comparison, the
                // remembered checksum and the reference counter.
                if (item is IItemShouldBeExecutedUnconditionally)
                {
                    _context.ReportLogItemInfo(item, "Item should be executed unconditionally.");
                    _itemExecutor.CreateTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
                    _context.ReportLogItemInfo(item, "==> Target item has been created.");
                }
                else
                {
                    string stTargetChecksum = item.GetTargetChecksum(_context);
                    string stRememberedItemChecksum = GetRememberedItemChecksum(item);

                    // The target counts as present if the item reports a target checksum or the
                    // database still remembers one. In the second case the current target checksum
                    // is null, so any non-null source checksum differs from it and the target is
                    // overwritten.
                    if (stTargetChecksum != null || stRememberedItemChecksum != null)
                    {
                        _context.ReportLogItemInfo(item, "Target item is existing. Checksum is '{0}'.", stTargetChecksum);


                        string stSourceChecksum = null;
                        // The precomputed checksum, looked up by the item's data id, takes
                        // precedence; the item computes its own source checksum only when there is
                        // no table or the id is missing from it.
                        if (itemChecksums is null || !itemChecksums.TryGetValue(item.GetDataId(_context), out stSourceChecksum))


                            stSourceChecksum = item.GetSourceChecksum(_context);

                        if (stSourceChecksum == stTargetChecksum)
                        {
                            _context.ReportLogItemInfo(item, "Source item is identical to target item.");


                            // With identical content the target is left untouched and only its
                            // reference count changes.
                            int? nRefCount = GetReferenceCount(item);
                            if (nRefCount.HasValue)
                            {
                                _context.ReportLogItemInfo(item, "Reference counter is already existing. Value is '{0}'.", nRefCount.Value);
                                IncrementReferenceCounter(item);
                                _context.ReportLogItemInfo(item, "==> Reference counter has been incremented.");
                            }
                            else
                            {
                                _context.ReportLogItemInfo(item, "Reference counter does not yet exist.");
                                // Starting at 2 counts both the already existing target and this
                                // installation, whereas a newly created target starts at 1.
                                InitializeReferenceCounter(item, 2);
                                _context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '2'.");
                            }
                        }
                        else
                        {
                            _context.ReportLogItemInfo(item, "Source item is different to target item. Checksum is '{0}'.", stSourceChecksum);
                            // The overwrite comes before RememberItemChecksum, which reads the
                            // target checksum again, so the remembered value is the checksum of
                            // what this installation wrote.
                            _itemExecutor.OverwriteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);

                            RememberItemChecksum(item);
                            _context.ReportLogItemInfo(item, "==> Target item has been overwritten.");

                            int? nRefCount = GetReferenceCount(item);
                            if (nRefCount.HasValue)
                            {
                                _context.ReportLogItemInfo(item, "Reference counter is already existing. Value is '{0}'.", nRefCount.Value);
                                IncrementReferenceCounter(item);
                                _context.ReportLogItemInfo(item, "==> Reference counter has been incremented.");
                            }
                            else
                            {
                                _context.ReportLogItemInfo(item, "Reference counter does not yet exist.");
                                InitializeReferenceCounter(item, 2);
                                _context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '2'.");
                            }
                        }
                    }
                    else
                    {
                        _context.ReportLogItemInfo(item, "Target item is not yet existing.");
                        // A new target gets its checksum remembered and a count of 1, so a later
                        // uninstall can remove it if it is still unchanged.
                        _itemExecutor.CreateTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);

                        RememberItemChecksum(item);
                        InitializeReferenceCounter(item, 1);
                        _context.ReportLogItemInfo(item, "==> Target item has been created.");
                        _context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '1'.");
                    }
                }

                // Reached only when no exception occurred above; an item that threw has no
                // recorded step, and the uninstaller skips items without one.
                AddSuccessfulInstallationStep(item);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so the remaining items, profiles and call data
                // values still run.
                _context.ReportLogItemException(item, ex);
            }

            // Logged after the try, so it also appears when the executor set the restart flag
            // before a later step threw.
            if (bNeedRestart)
            {
                _context.ReportLogItemInfo(item, "==> The action requires a restart.");
            }
        }

        private void AddSuccessfulInstallationStep(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            // The step is keyed by installation key, item kind, data id, current profile and call
            // data value, the same keys WasInstallationStepSuccessful queries during
            // uninstallation.
            _database.AddSuccessfulInstallationStep(_context.InstallationKey, GetItemKindText(item), item.GetDataId(_context), _context.CurrentTargetProfile, _context.CurrentCallDataValue);
        }

        private void RememberItemChecksum(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            // Stores the target checksum read at this moment, keyed by kind text and data id but
            // not by installation key.
            _database.RememberItemChecksum(GetItemKindText(item), item.GetDataId(_context), item.GetTargetChecksum(_context));
        }

        private void InitializeReferenceCounter(IItem item, int nRefCount)
        {
            System.Diagnostics.Debug.Assert(item != null);
            _database.InitializeReferenceCounter(GetItemKindText(item), item.GetDataId(_context), nRefCount);
        }

        private void IncrementReferenceCounter(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            // Localized kind texts are passed only for IItem3 items; for other items null is
            // passed.
            _database.IncrementReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item as IItem3)?.LocalizedKindTexts.ToArray());
        }

        private void ReadChecksums(IPackage4 package)
        {
            if (package is null)
                return;

            // Expected layout: a Checksums root with Version attribute "1", holding Component
            // elements that have an integer Id and an Items element of Item elements. Each Item's
            // Id attribute is the data id and its text is the checksum. Any other version yields
            // no entries.
            string stChecksumsFile = LongPath.Combine(package.BaseDirectory, "package.checksums");
            if (!LongPathFile.Exists(stChecksumsFile))
                return;

            // Any error, such as malformed XML, a missing or non-integer component Id, or a
            // duplicate item Id within one component, ends reading silently; components read
            // before the error stay in the table.
            try
            {
                foreach (XElement componentElement in XDocument.Load(stChecksumsFile).Elements("Checksums").Where(x => x.Attribute("Version")?.Value == "1").Elements("Component"))
                {
                    XElement itemsElement = componentElement.Element("Items");
                    // The != true test also skips components with no Items element, because the
                    // null-conditional yields null for them.
                    if (itemsElement?.HasElements != true)
                        continue;
                    int nID = (int)componentElement.Attribute("Id");
                    var dict = new Dictionary<string, string>();
                    foreach (XElement itemElement in itemsElement.Elements("Item"))
                    {
                        dict.Add(itemElement.Attribute("Id").Value, itemElement.Value);
                    }
                    // The indexer lets a later Component element with the same Id replace an
                    // earlier one.
                    _componentChecksums[nID] = dict;
                }
            }
            catch
            {
            }
        }

        private string GetRememberedItemChecksum(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            return _database.GetRememberedItemChecksum(GetItemKindText(item), item.GetDataId(_context));
        }

        /// <summary>
        /// Maps a component id to a map from item data id to precomputed source checksum; the
        /// constructor fills it once and later code only reads it.
        /// </summary>
        private readonly IDictionary<int, IDictionary<string, string>> _componentChecksums = new Dictionary<int, IDictionary<string, string>>();
    }
}
