/*
 * Replaces the platform's go-to-definition command whenever the active navigator selection or
 * front editor shows a safety object. The constructor records the original command's Guid and
 * creates the injected command. UseInjectedCmd asks BaseIntegrationHelper again on every query, so
 * name, icons, visibility and batch routing from the base class follow the current view.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.SafetyEditor.Commands
{
    [TypeGuid("{32AC1A7C-9314-4067-89A6-F4620E4B603F}")]
    internal class SafetyOverriddenGotoDefinitionCommand : AbstractSafetyOverriddenCommand
    {
        public SafetyOverriddenGotoDefinitionCommand()
        {
            CmdGuidOriginal = CMDGUID_ORIGINAL;
            InjectedCmd = APEnvironment.CreateGotoDefinitionCommand();
        }

        #region Policies: Override injection and execution

        /// <summary>
        /// Use InjectedCmd if in the current context a safety object is visible
        /// </summary>
        protected override bool UseInjectedCmd()
        {
            return BaseIntegrationHelper.IsSafetyObjectInActiveView();
        }
        #endregion Policies: Override injection and execution

        #region ICommand

        public override bool GetEnabled(ICommand originalCommand)
        {
            // Enabled mirrors context-menu visibility. That is the original command's
            // IsVisible(true), or the editor service's visibility of the injected command.
            return IsVisible(true, originalCommand);
        }

        #endregion ICommand

        #region IHasAssociatedOnlineHelpTopic2

        public override IEnumerable<string> GetOnlineHelpUrls()
        {
            if(UseInjectedCmd())
            {
                // While a safety object is in view, help points to a fixed safety topic instead of
                // the original command's URLs.
                return new List<string> { "ELREVIA_Safety.chm::/sil3_go_to_definition.htm" };
            }
            return base.GetOnlineHelpUrls();
        }

        #endregion IHasAssociatedOnlineHelpTopic2

        readonly static Guid CMDGUID_ORIGINAL = new Guid("{D19A9182-FC62-4EA5-BD01-CAD58E092281}");
    }
}
