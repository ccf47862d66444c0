/*
 * Batch command "view setstandardperspective" that turns the HMI perspective off for the primary
 * project and returns to the standard one. ExecuteBatch validates its arguments and saves the
 * effective perspective option. It then modifies the workspace object so OptionHelper can write
 * false into the project and user options and store the serialized project options there. The
 * workspace object is committed in a finally block, and the perspective is reapplied through
 * HMICommon only when the option really changed.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    /// <summary>
    /// Command to change the perspective option
    /// </summary>
    [TypeGuid("{76CBCB67-3DDA-4B8B-9854-641D25F19AC4}")]
    public class SetStandardPerspectiveCommand : AbstractViewCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "setstandardperspective" };

        #region IImplementation content
        public override System.Drawing.Icon LargeIcon
        {
            get { return HMICommon.ICON_DEVICES_LARGE; }
        }

        public override string Description
        {
            get { return Strings.ELREVIAPerspective_Description; }
        }

        public override string Name
        {
            get { return Strings.ELREVIAPerspective_Name; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return HMICommon.ICON_DEVICES_SMALL; }
        }

        protected override Guid FactoryGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        public override bool Enabled
        {
            get 
            {
                // Has the same availability rule as the HMI command: all applications offline
                // according to HMICommon, and a primary project open.
                return HMICommon.AllApplicationsInOfflineState && APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }
        #endregion

        #region AbstractCommand members

        public override string[] BatchCommand
        {
            get { return SetStandardPerspectiveCommand.BATCH_COMMAND; }
        }

        #endregion

        #region ICommand members

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                // Any argument is rejected, reporting how many were given against the zero
                // expected.
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            if (APEnvironment.Engine.Frame == null)
            {
                // Without a main frame the command is refused as interactive-only.
                throw new BatchInteractiveException(BatchCommand);
            }

            // Store last option to verify if it changed
            bool lastUseHMIPerspective = OptionHelper.UseHmiPerspective;

            IMetaObject moWorkspace = null;
            try
            {
                moWorkspace = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, AbstractViewCommand.GUID_WORKSPACEOBJECT);

                OptionHelper.SetHmiPerspectiveProjectOption(moWorkspace, false);
            }
            finally
            {
                if (moWorkspace != null)
                {
                    // Commits the workspace object even if writing the option failed, so the
                    // modification opened above is never left pending.
                    APEnvironment.ObjectMgr.SetObject(moWorkspace, true, null);
                }
            }

            // Example: switching from true gives true versus false, so the perspective is
            // reapplied; if the option was already false, both reads are false and the call is
            // skipped.
            if (lastUseHMIPerspective != OptionHelper.UseHmiPerspective)
            {
                HMICommon.SetPerspective(false, false);
            }

        }
        #endregion
    }
}
