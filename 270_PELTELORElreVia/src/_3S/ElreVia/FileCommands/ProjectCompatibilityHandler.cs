/*
 * Answers the compatibility events the object manager raises for a project whose stored profile or
 * data does not match the running environment: loss of data, unserializable data and unknown data.
 * Setup runs in two steps: once all system instances exist, the handler waits for engine
 * initialization and then subscribes to the three object manager events. Each event handler
 * decides in the same order. A choice preset through the project update configurator is read and
 * reset to NotSet. Without a preset, an OEM customization integer is used, or else a default that
 * may ask about a pinned storage format. AskUser ends in a prompt. Two static dictionaries keyed
 * by project handle suppress repeated prompts for the same project.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FileCommands.Properties;
using ELREVIA.ProjectUpdateConfigurator;

namespace PELTELOR.ElreVia.FileCommands
{
    [TypeGuid("{8D4F60BD-5E7C-4202-B215-5AA195CC20D4}")]
    [SystemInterface("_3S.ElreVia.FileCommands.ProjectCompatibilityHandler")]
    public class ProjectCompatibilityHandler : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            // The object manager events are only hooked after the engine reports it is
            // initialized, not when this instance is created.
            APEnvironment.Engine.Initialized += OnEngineInitialized;
        }

        private void OnEngineInitialized()
        {
            APEnvironment.ObjectMgr.LossOfDataWarning += OnLossOfDataWarning;
            APEnvironment.ObjectMgr.UnserializableDataError += OnUnserializableDataError;
            APEnvironment.ObjectMgr.UnknownDataWarning += OnUnknownDataWarning;
        }

        /// <summary>
        /// Holds, per project handle, the profile for which a loss-of-data decision was last made;
        /// the entry is removed when the user undoes the operation, so the next event prompts
        /// again.
        /// </summary>
        private static readonly Dictionary<int, Profile> s_upgradeProfilePrompted = new Dictionary<int, Profile>();
        /// <summary>
        /// Works as a set of project handles already handled for unknown data; only the keys matter
        /// and the values are always null, and this class never removes entries.
        /// </summary>
        private static readonly Dictionary<int, object> s_unknownDataWarningPrompted = new Dictionary<int, object>();
        /// <summary>
        /// Key of the project info value that marks the project's storage format as pinned.
        /// </summary>
        private const string IsStorageFormatPinned = "IsStorageFormatPinned";

        private static void OnLossOfDataWarning(object sender, LossOfDataWarningEventArgs e)
        {
            // only prompt a project once a profile
            Profile stProjectProfile;
            string stProfileName;
            // Fetches the project's stored profile object and its display name, used for both the
            // duplicate check and the message text.
            APEnvironment.ObjectMgr.GetProfile(e.ProjectHandle, out stProjectProfile, out stProfileName);

            Profile projectPromptedProfile;
            // TryGetValue leaves the out value null for an unseen handle. For example, if handle 5
            // was handled for profile P, a second event with P returns at once, while an event
            // with profile Q is handled again.
            s_upgradeProfilePrompted.TryGetValue(e.ProjectHandle, out projectPromptedProfile);
            if (projectPromptedProfile != null && Equals(stProjectProfile, projectPromptedProfile))
            {
                return;
            }
            // The profile is recorded before any decision, so a later event for the same profile
            // is skipped even if the user declined the upgrade.
            s_upgradeProfilePrompted[e.ProjectHandle] = stProjectProfile;

			// The extended event args support undoing the operation, so they take the three-way
			// path.
			var lossOfDataWarningEventArgs2 = e as LossOfDataWarningEventArgs2;
			if (lossOfDataWarningEventArgs2 != null)
			{
				HandleLossOfDataWarning2(lossOfDataWarningEventArgs2, stProfileName);
			}
			else
			{
				HandleLossOfDataWarning(e, stProfileName);
			}

			
        }

        private static void HandleLossOfDataWarning(LossOfDataWarningEventArgs e, string stProfileName)
        {
            // The preset is read and then reset to NotSet, so it applies to this one event only;
            // without a configurator, selected stays null.
            var selected = APEnvironment.ProjectUpdateConfiguratorOrNull?.GetUpgradeStorageFormatOptions();
            // Since this is not null, the selection will not originate from the options, but will be passed internally
            APEnvironment.ProjectUpdateConfiguratorOrNull?.SetUpgradeStorageFormatOptions(UpgradeStorageFormatOptions.NotSet);

            // An OEM integer wins; otherwise the pinned-format check maps Yes to 1 and No to 0, or
            // returns the fallback 2, which ToOptions without undo turns into AskUser.
            int behaviour = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningBehavior")
                ? APEnvironment.Engine.OEMCustomization.GetIntValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningBehavior")
                : GetBehaviourByPinnedStorageFormat(1,
                    0, 2,
                    e.ProjectHandle);

            // The behaviour code is only used when no preset was given.
            if (selected is null || selected == UpgradeStorageFormatOptions.NotSet)
            {
                selected = ToOptions(behaviour, false);
            }

            // AskUser and any unlisted value, such as UndoOperation coming from a preset, fall
            // through to the prompt.
            switch (selected)
            {
                case UpgradeStorageFormatOptions.AskUser:
                    break;
                case UpgradeStorageFormatOptions.DoNotUpgradeProject:
                    return;
                case UpgradeStorageFormatOptions.UpgradeProject:
                    e.SetUpgradeProfile();
                    return;
            }

            // An OEM text replaces the resource message, which is formatted with the project's
            // profile name and the environment's profile name.
            string msg = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningText")
                ? APEnvironment.Engine.OEMCustomization.GetStringValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningText")
                : string.Format(Resources.PromptUpgrade_LossOfDataWarning, stProfileName, APEnvironment.ProfileName);

            // The prompt defaults to Yes, and only Yes upgrades; otherwise the project keeps its
            // profile.
            if (APEnvironment.MessageService.Prompt(msg, PromptChoice.YesNo, PromptResult.Yes, "LossOfDataWarning", stProfileName, APEnvironment.ProfileName) == PromptResult.Yes)
            {
                e.SetUpgradeProfile();
            }
        }

		/// <summary>
		/// Works like HandleLossOfDataWarning but can also undo the operation, and forgets the
		/// remembered profile when it does.
		/// </summary>
		private static void HandleLossOfDataWarning2(LossOfDataWarningEventArgs2 e, string stProfileName)
		{
            var selected = APEnvironment.ProjectUpdateConfiguratorOrNull?.GetUpgradeStorageFormatOptions();
            // Since this is not null, the selection will not originate from the options, but will be passed internally
            APEnvironment.ProjectUpdateConfiguratorOrNull?.SetUpgradeStorageFormatOptions(UpgradeStorageFormatOptions.NotSet);

            // The fallback here is 3, which ToOptions maps to AskUser through its default arm,
            // because 2 would mean UndoOperation when undo is supported.
            int behaviour = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningBehavior2")
				? APEnvironment.Engine.OEMCustomization.GetIntValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningBehavior2")
				: GetBehaviourByPinnedStorageFormat(1, 
                    0, 3,
                    e.ProjectHandle);

            if (selected is null || selected == UpgradeStorageFormatOptions.NotSet)
            {
                selected = ToOptions(behaviour, true);
            }

            switch (selected)
            {
                case UpgradeStorageFormatOptions.AskUser:
					break;
                case UpgradeStorageFormatOptions.DoNotUpgradeProject:
                    return;
                case UpgradeStorageFormatOptions.UpgradeProject:
                    e.SetUpgradeProfile();
                    return;
                case UpgradeStorageFormatOptions.UndoOperation:
                    e.SetUndoOperation();
                    // Removing the entry lets a repeated event for this project prompt again
                    // instead of being skipped as already handled.
                    s_upgradeProfilePrompted.Remove(e.ProjectHandle);
                    return;
            }

            string msg = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningText2")
                ? APEnvironment.Engine.OEMCustomization.GetStringValue(FileCommandHelper.OEM_CUST_AREA, "LossOfDataWarningText2")
                : string.Format(Resources.PromptUpgrade_LossOfDataWarning2, stProfileName, APEnvironment.ProfileName);

            // Cancel undoes the operation and forgets the profile, No leaves the project as is,
            // and Yes or any other result upgrades it.
            switch (APEnvironment.MessageService.Prompt(msg, PromptChoice.YesNoCancel, PromptResult.Yes, "LossOfDataWarning2", stProfileName, APEnvironment.ProfileName))
            {
                case PromptResult.Cancel:
                    e.SetUndoOperation();
                    s_upgradeProfilePrompted.Remove(e.ProjectHandle);
                    break;
                case PromptResult.No:
                    break;
                default:
                    e.SetUpgradeProfile();
                    break;
            }
        }

        /// <summary>
        /// Returns originalFallback unless the project info holds a bool IsStorageFormatPinned
        /// equal to true; a missing info object or a non-bool value also gives the fallback.
        /// </summary>
        private static int GetBehaviourByPinnedStorageFormat(int upgradeBehaviourValue, int doNotUpgradeBehaviourValue,
            int originalFallback, int projectHandle)
        {
            var proj = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            var projectInfoObj = FileCommandHelper.GetProjectInfoObject(proj);
            if (projectInfoObj != null && projectInfoObj.GetValue(IsStorageFormatPinned) is bool isStoragePinned && isStoragePinned)
                return GetSelectionForStorageUpgrade(proj, upgradeBehaviourValue, doNotUpgradeBehaviourValue, originalFallback);
            return originalFallback;
        }

        /// <summary>
        /// Translates the user's answer into the caller's codes: Yes gives the upgrade code, No
        /// logs a message and gives the do-not-upgrade code, and any other result gives the
        /// fallback.
        /// </summary>
        private static int GetSelectionForStorageUpgrade(IProject project, int upgradeBehaviourValue, int doNotUpgradeBehaviourValue, int originalFallback)
        {
            project.GetProfile(out var _, out var projectProfile);
            var message = string.Format(Resources.StorageUpgradeWithPinnedFormat, projectProfile,
                APEnvironment.ProfileName);
            // A message service that supports custom controls gets the remembered
            // do-not-show-again choice. Otherwise a plain YesNo prompt defaulting to No is used,
            // and its result key includes the primary project's handle.
            var selectionResult = APEnvironment.MessageService is IMessageServiceWithKeys2 messageServiceWithKeys2
                ? GetUserSelectionWithMessageService(messageServiceWithKeys2, message)
                : APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No,
                    Resources.DoNotShowAgainInThisSession,
                    $"StorageUpgradeWithStoragePinnedResultKey{APEnvironment.Engine.Projects.PrimaryProject.Handle}",
                    "StorageUpgradeWithStoragePinnedMessageKey");
            switch (selectionResult)
            {
                case PromptResult.Yes:
                    return upgradeBehaviourValue;
                case PromptResult.No:
                    // A refusal is also recorded in message storage, so the skipped upgrade stays
                    // visible after the prompt.
                    APEnvironment.MessageStorage.AddMessage(EnforcedStorageFormatMessageCategory.Singleton,
                        new EnforcedStorageFormatMessage(Resources.PreventedStorageUpgradeDuPinnedStorageFormat));
                    return doNotUpgradeBehaviourValue;
                default:
                    return originalFallback;
            }
        }

        /// <summary>
        /// Skips the prompt when the enforced do-not-show option is true and answers from the
        /// stored upgrade option, where anything but true counts as No.
        /// </summary>
        private static PromptResult GetUserSelectionWithMessageService(IMessageServiceWithKeys2 messageServiceWithKeys2, string message)
        {
            PromptResult result;
            if (OptionsHelper.EnforcedProjectDoNotShowAgainMessage == true)
            {
                result = OptionsHelper.EnforcedProjectUpgrade == true
                    ? PromptResult.Yes
                    : PromptResult.No;
            }
            else
            {
                var control = new EnforcedProjectStorageControl();
                result = messageServiceWithKeys2.PromptWithCustomControls(message, control, PromptChoice.YesNo,
                    PromptResult.No, null, null, "StorageUpgradeWithStoragePinnedMessageKey", null);
                // Only when the user ticks the box are the answer and the flag saved, so later
                // calls take the no-prompt branch above.
                if (control.DoNotShowMessageAgain)
                {
                    OptionsHelper.EnforcedProjectUpgrade = result == PromptResult.Yes;
                    OptionsHelper.EnforcedProjectDoNotShowAgainMessage = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike loss of data, this event has no per-project duplicate check.
        /// </summary>
        private static void OnUnserializableDataError(object sender, UnserializableDataErrorEventArgs e)
        {
            APEnvironment.ObjectMgr.GetProfile(e.ProjectHandle, out _, out string stProfileName);

            if (e is UnserializableDataErrorEventArgs2)
            {
                HandleNewUnserializableDataError(e, stProfileName);
                return;
            }

            // In the legacy path, the default 1 shows a warning first; any other OEM value skips
            // it, and the project is upgraded in both cases.
            int behaviour = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorBehavior")
                ? APEnvironment.Engine.OEMCustomization.GetIntValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorBehavior")
                : 1;

            if (behaviour == 1)
            {
                string msg = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorText")
                    ? APEnvironment.Engine.OEMCustomization.GetStringValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorText")
                    : string.Format(Resources.PromptUpgrade_UnserializableDataError, stProfileName, APEnvironment.ProfileName);

                APEnvironment.MessageService.Warning(msg, "UnserializableDataError", stProfileName, APEnvironment.ProfileName);
            }

            e.SetUpgradeProfile();
        }

        private static void HandleNewUnserializableDataError(UnserializableDataErrorEventArgs e, string stProfileName)
        {
            var selected =
                APEnvironment.ProjectUpdateConfiguratorOrNull?.GetUnserializableDataOptions();
            // Since this is not null, the selection will not originate from the options, but will be passed internally
            APEnvironment.ProjectUpdateConfiguratorOrNull?.SetUnserializableDataOptions(
                UpgradeStorageFormatOptions.NotSet);

            // The defaults map the pinned-format answers to Yes → 0 (upgrade), No → 1 (undo) and
            // otherwise 2 (ask). For example, refusing the upgrade of a pinned project undoes the
            // operation instead of leaving it unchanged.
            int behaviour = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorBehavior2")
				? APEnvironment.Engine.OEMCustomization.GetIntValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorBehavior2")
				: GetBehaviourByPinnedStorageFormat(0,
                    1, 2,
                    e.ProjectHandle);

            if (selected is null || selected == UpgradeStorageFormatOptions.NotSet)
            {
                selected = ToUnserializableDataOptions(behaviour);
            }

            // DoNotUpgradeProject can only come from a preset here, because
            // ToUnserializableDataOptions never returns it.
            switch (selected)
            {
                case UpgradeStorageFormatOptions.AskUser:
                    break;
                case UpgradeStorageFormatOptions.DoNotUpgradeProject:
                    return;
                case UpgradeStorageFormatOptions.UpgradeProject:
                    e.SetUpgradeProfile();
                    return;
                case UpgradeStorageFormatOptions.UndoOperation:
                    ((UnserializableDataErrorEventArgs2)e).SetUndoOperation();
                    return;
                default:
                    return;
            }

            string msg = APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorText2")
                ? APEnvironment.Engine.OEMCustomization.GetStringValue(FileCommandHelper.OEM_CUST_AREA, "UnserializableDataErrorText2")
                : string.Format(Resources.PromptUpgrade_UnserializableDataError2, stProfileName, APEnvironment.ProfileName);

            // OK upgrades the project; Cancel or any other result undoes the operation.
            var result = APEnvironment.MessageService.Prompt(msg, PromptChoice.OKCancel, PromptResult.OK, "UnserializableDataError2", stProfileName, APEnvironment.ProfileName);
            if (result == PromptResult.OK)
            {
                e.SetUpgradeProfile();
            }
            else
            {
                ((UnserializableDataErrorEventArgs2)e).SetUndoOperation();
            }

        }

        /// <summary>
        /// Maps 0 to upgrade and 1 to undo; any other code asks the user.
        /// </summary>
        private static UpgradeStorageFormatOptions? ToUnserializableDataOptions(int code)
        {
            return code switch
            {
                0 => UpgradeStorageFormatOptions.UpgradeProject,
                1 => UpgradeStorageFormatOptions.UndoOperation,
                // use the prompt as the fallback
                _ => UpgradeStorageFormatOptions.AskUser,
            };
        }

        private static void OnUnknownDataWarning(object sender, UnknownDataWarningEventArgs e)
        {
            // The handle is marked before the checks, so a non-primary or missing project is also
            // marked and skipped on later events.
            if (s_unknownDataWarningPrompted.ContainsKey(e.ProjectHandle))
                return;
            s_unknownDataWarningPrompted[e.ProjectHandle] = null;

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
            if (project == null)
                return;
            // Only the primary project is handled; events for other loaded projects are ignored.
            if (APEnvironment.Engine.Projects.PrimaryProject ==
                null ||
                APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            var selected =
                APEnvironment.ProjectUpdateConfiguratorOrNull?.GetUnknownDataOptions();
            APEnvironment.ProjectUpdateConfiguratorOrNull
                ?.SetUnknownDataOptions(UnknownDataOptions.NotSet);

            // The default 2 maps to AskUser.
            int behaviour =
                APEnvironment.Engine.OEMCustomization.HasValue(
                    FileCommandHelper.OEM_CUST_AREA,
                    "UnknownDataWarningBehavior")
                    ? APEnvironment.Engine.OEMCustomization.GetIntValue(
                        FileCommandHelper.OEM_CUST_AREA,
                        "UnknownDataWarningBehavior")
                    : 2;

            if (selected is null || selected == UnknownDataOptions.NotSet)
            {
                selected = ToUnknownDataOptions(behaviour);
            }

            // CloseProject closes without a prompt and OpenProject keeps the project open; only
            // AskUser reaches the prompt.
            switch (selected)
            {
                case UnknownDataOptions.AskUser:
                    break;
                case UnknownDataOptions.CloseProject:
                    project.Close();
                    return;
                case UnknownDataOptions.OpenProject:
                    return;
                default:
                    return;
            }

            PromptUnknownData(project);
        }

        /// <summary>
        /// Shows the unknown-data prompt, which defaults to No; any answer other than Yes closes
        /// the project.
        /// </summary>
        private static void PromptUnknownData(IProject project)
        {
            string message;
            if (APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "UnknownDataWarningText"))
            {
                message = APEnvironment.Engine.OEMCustomization.GetStringValue(FileCommandHelper.OEM_CUST_AREA, "UnknownDataWarningText");
            }
            else
            {
                // The profile name is only needed for the resource message, so it is fetched only
                // when no OEM text is set.
                project.GetProfile(out var _, out string stProfileName);
                message = string.Format(Resources.PromptLoad_UnknownDataWarning, System.IO.Path.GetFileName(project.Path),
                    stProfileName, APEnvironment.ProfileName);
            }

            var result = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "UnknownDataWarning", System.IO.Path.GetFileName(project.Path));

            if (result != PromptResult.Yes)
            {
                project.Close();
            }
        }

        /// <summary>
        /// Maps 0 to close and 1 to open without a warning; any other code, including the default
        /// 2, asks the user.
        /// </summary>
        private static UnknownDataOptions ToUnknownDataOptions(int code)
        {
            return code switch
            {
                // do not show a warning, close the project
                0 => UnknownDataOptions.CloseProject,
                // do not show a warning and open the project
                1 => UnknownDataOptions.OpenProject,
                // use the prompt as the fallback
                _ => UnknownDataOptions.AskUser,
            };
        }

        /// <summary>
        /// Code 2 depends on supportsUndo: the legacy event asks the user, while the extended event
        /// undoes the operation. Codes 3 and above, or negative codes, ask the user.
        /// </summary>
        private static UpgradeStorageFormatOptions ToOptions(int code, bool supportsUndo)
        {
            return code switch
            {
                // do not show a warning but do not upgrade the project
                0 => UpgradeStorageFormatOptions.DoNotUpgradeProject,
                1 => UpgradeStorageFormatOptions.UpgradeProject,
                2 when !supportsUndo => UpgradeStorageFormatOptions.AskUser,
                2 => UpgradeStorageFormatOptions.UndoOperation,
                // use the prompt as the fallback
                _ => UpgradeStorageFormatOptions.AskUser,
            };
        }
    }
}
