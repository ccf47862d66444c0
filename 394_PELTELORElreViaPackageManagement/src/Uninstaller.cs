/*
 * Removes an installed package by replaying the database records of its installation in reverse:
 * selected components from last to first, and each component's items from last to first. Each item
 * is processed once per selected target profile and call data value, and only if the installer
 * recorded that exact step as successful. For checksum-tracked items the reference count is
 * decremented, and the target is deleted only when this is the last reference and the target still
 * matches the remembered checksum. The installation record is deleted and the log written in a
 * finally block, and the results of progress reports are not checked, so they cannot stop the run.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// <para>Type representing uninstallation of a <see cref="IPackage"/>.</para>
    /// </summary>
    internal class Uninstaller : AbstractInstaller
    {
        // Constructors
        internal Uninstaller(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database)
            : base(context, itemExecutor, database)
        {
        }

        // Internals
        internal override bool Execute(string stAction)
        {
            // The key is looked up by package id and version; without one, false is returned
            // before any logging, and nothing is deleted.
            string stInstallationKey = _database.GetInstallationKey(_context.Package.Id, _context.Package.Version);
            if (stInstallationKey == null)
                return false;
            _context.InstallationKey = stInstallationKey;

            Logger logger = new Logger(_context);
            DateTime timeStamp = DateTime.Now;

            try
            {
                int[] componentIDs = _database.GetSelectedComponentIds(stInstallationKey);
                // A null component list also returns false, but the finally block still deletes
                // the installation record and writes the log.
                if (componentIDs == null)
                    return false;

                // Walking backwards reverses the stored order, and ids not found in the package
                // are skipped. With 3 ids, index 2 reports 0 of 4, index 0 reports 2 of 4, and
                // finalizing reports 3 of 4.
                for (int componentIndex = componentIDs.Length - 1; componentIndex >= 0; componentIndex--)
                {
                    IComponent component = _context.Package.FindComponent(componentIDs[componentIndex]);
                    if (component != null)
                    {
                        _context.ReportComponentProgress(component.Name.LocalizedString, componentIDs.Length - componentIndex - 1, componentIDs.Length + 1);
                        ExecuteComponent(component);
                    }
                }

                _context.ReportComponentProgress(Properties.Resources.Finalizing, componentIDs.Length, componentIDs.Length + 1);
                _context.DequeueAllFinalizations();
            }
            finally
            {
                // The installation record is deleted even when item removal failed or threw.
                _database.DeleteInstallation(stInstallationKey);
                _context.Log = logger.GetLogInformation();
                // The log is written with _context.InstallationKey, which holds the key looked up
                // above.
                _database.AddLog(_context.InstallationKey, stAction, timeStamp, _context.Log);
                logger.Dispose();
            }

            // Returns true whenever a key and a component list were found, since item failures are
            // logged and swallowed.
            return true;
        }

        // Privates
        private void ExecuteComponent(IComponent component)
        {
            System.Diagnostics.Debug.Assert(component != null);

            if (component.Items != null)
            {
                // Items run from last to first while the progress index counts up, so the last
                // item reports 0.
                for (int nItemIndex = component.Items.Length - 1; nItemIndex >= 0; nItemIndex--)
                {
                    _context.ReportItemProgress(component.Name.LocalizedString, Common.GetDisplayText(component.Items[nItemIndex]), component.Items.Length - nItemIndex - 1, component.Items.Length);

                    bool bNeedRestart;
                    bool bNeedOptionProtection;
                    ExecuteItem(component.Items[nItemIndex], out bNeedRestart, out bNeedOptionProtection);
                    if (bNeedRestart)
                        _context.FlagNeedRestart();
                    if (bNeedOptionProtection)
                        _context.FlagNeedOptionProtection();
                }
            }
        }

        private void ExecuteItem(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;

            if (item is IItemRequiresTargetProfile)
            {
                foreach (string stCurTargetProfile in _context.GetSelectedTargetProfiles())
                {
                    // Each selected profile gets its own run with CurrentTargetProfile set, so the
                    // successful-step lookup and the executor match on that profile.
                    _context.CurrentTargetProfile = stCurTargetProfile;

                    bool bCurNeedRestart;
                    bool bCurNeedOptionProtection;
                    DoExecuteItemOuter(item, out bCurNeedRestart, out bCurNeedOptionProtection);
                    bNeedRestart = bNeedRestart || bCurNeedRestart;
                    bNeedOptionProtection = bNeedOptionProtection || bCurNeedOptionProtection;
                }
            }
            else
            {
                _context.CurrentTargetProfile = null;
                DoExecuteItemOuter(item, out bNeedRestart, out bNeedOptionProtection);
            }
        }

        private void DoExecuteItemOuter(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;

            IItemRequiresMultipleCalls item2 = item as IItemRequiresMultipleCalls;
            if (item2 != null)
            {
                IItemRequiresMultipleCalls2 item3 = item2 as IItemRequiresMultipleCalls2;
                // As during installation, the context-aware call data source is preferred, and
                // each value is placed in CurrentCallDataValue so the step lookup matches on it.
                foreach (string stCurCallDataValue in item3 != null ? item3.GetCallDataValues(_context) : item2.GetCallDataValues())
                {
                    _context.CurrentCallDataValue = stCurCallDataValue;

                    bool bCurNeedRestart;
                    bool bCurNeedOptionProtection;
                    DoExecuteItemInner(item, out bCurNeedRestart, out bCurNeedOptionProtection);
                    bNeedRestart = bNeedRestart || bCurNeedRestart;
                    bNeedOptionProtection = bNeedOptionProtection || bCurNeedOptionProtection;
                }
            }
            else
            {
                _context.CurrentCallDataValue = null;
                DoExecuteItemInner(item, out bNeedRestart, out bNeedOptionProtection);
            }
        }

        private void DoExecuteItemInner(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            System.Diagnostics.Debug.Assert(item != null);

            bNeedRestart = false;
            bNeedOptionProtection = false;

            try
            {
                _context.ReportLogItem(item);

                // An item whose step was never recorded, because it threw or was never reached
                // during installation, is left untouched along with its counter.
                if (!WasInstallationStepSuccessful(item))
                {
                    _context.ReportLogItemInfo(item, "Item has not been installed because the installation process has been aborted before.");
                    return;
                }

                if (item is IItemShouldBeExecutedUnconditionally)
                {
                    _context.ReportLogItemInfo(item, "Item should be executed unconditionally.");
                    // Unconditional items are deleted without consulting checksums or reference
                    // counts.
                    _itemExecutor.DeleteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
                    _context.ReportLogItemInfo(item, "==> Target item has been removed.");
                }
                else
                {
                    string stTargetChecksum = item.GetTargetChecksum(_context);
                    // A null target checksum means there is nothing to remove, and the reference
                    // counter is left as it is.
                    if (stTargetChecksum != null)
                    {
                        _context.ReportLogItemInfo(item, "Target item is existing. Checksum is '{0}'.", stTargetChecksum);

                        int? nRefCount = GetReferenceCount(item);
                        if (nRefCount != null)
                        {
                            _context.ReportLogItemInfo(item, "Reference counter is existing. Value is '{0}'.", nRefCount.Value);

                            // At count 1 this is the last reference, so the counter and remembered
                            // checksum are always dropped. The target itself is deleted only if
                            // its checksum still equals the remembered one, so a target changed
                            // since installation is kept.
                            if (nRefCount.Value == 1)
                            {
                                string stRememberedItemChecksum = GetRememberedItemChecksum(item);
                                if (stTargetChecksum == stRememberedItemChecksum)
                                {
                                    _context.ReportLogItemInfo(item, "Target item is still identical to which was previously installed.");
                                    _itemExecutor.DeleteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
                                    DeleteReferenceCounter(item);
                                    ForgetRememberedChecksum(item);
                                    _context.ReportLogItemInfo(item, "==> Target item has been removed.");
                                    _context.ReportLogItemInfo(item, "==> Reference counter has been removed.");
                                }
                                else
                                {
                                    _context.ReportLogItemInfo(item, "Target item is different to which was previously installed. Source checksum was '{0}'", stRememberedItemChecksum);
                                    DeleteReferenceCounter(item);
                                    ForgetRememberedChecksum(item);
                                    _context.ReportLogItemInfo(item, "==> Target item has NOT been removed.");
                                    _context.ReportLogItemInfo(item, "==> Reference counter has been removed.");
                                }
                            }
                            else
                            {
                                // With more references, for example a count of 3, the count drops
                                // to 2 and the target stays in place.
                                DecrementReferenceCounter(item);
                                _context.ReportLogItemInfo(item, "==> Reference counter has been decremented.");
                            }
                        }
                        else
                        {
                            // Without a counter the target is kept and no database record changes.
                            _context.ReportLogItemInfo(item, "Reference counter does not exist.");
                            _context.ReportLogItemInfo(item, "==> Target item has NOT been removed.");
                        }
                    }
                    else
                    {
                        _context.ReportLogItemInfo(item, "Target item does not exist.");
                        _context.ReportLogItemInfo(item, "==> No action.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the remaining items, profiles and call
                // data values still run.
                _context.ReportLogItemException(item, ex);
            }

            if (bNeedRestart)
            {
                _context.ReportLogItemInfo(item, "==> The action requires a restart.");
            }
        }

        private bool WasInstallationStepSuccessful(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);

            // The lookup uses the same five keys the installer's AddSuccessfulInstallationStep
            // records: installation key, kind text, data id, profile and call data value.
            return _database.WasInstallationStepSuccessful(_context.InstallationKey, GetItemKindText(item), item.GetDataId(_context), _context.CurrentTargetProfile, _context.CurrentCallDataValue);
        }

        private void DecrementReferenceCounter(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);

            // Localized kind texts are passed only for IItem3 items and null otherwise, as in the
            // other counter and checksum calls.
            _database.DecrementReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item as IItem3)?.LocalizedKindTexts.ToArray());
        }

        private void DeleteReferenceCounter(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);

            _database.DeleteReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item as IItem3)?.LocalizedKindTexts.ToArray());
        }

        private string GetRememberedItemChecksum(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            return _database.GetRememberedItemChecksum(GetItemKindText(item), item.GetDataId(_context));
        }

        private void ForgetRememberedChecksum(IItem item)
        {
            System.Diagnostics.Debug.Assert(item != null);
            _database.ForgetRememberedChecksum(GetItemKindText(item), item.GetDataId(_context), (item as IItem3)?.LocalizedKindTexts.ToArray());
        }
    }
}
