/*
 * Batch command "view sethmiperspective" that turns the HMI perspective on for the primary
 * project. ExecuteBatch checks its input and remembers the effective perspective option. It then
 * opens the workspace object for modification and lets OptionHelper set the option to true and
 * serialize the project options into that object. The object is committed in a finally block, and
 * the perspective is reapplied through HMICommon only if the effective option actually changed.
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
    [TypeGuid("{89FCA65B-A68E-45E2-B53A-EA24D078D1D2}")]
    public class SetHMIPerspectiveCommand : AbstractViewCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "sethmiperspective" };

        #region IImplementation content
        public override System.Drawing.Icon LargeIcon
        {
            get { return HMICommon.ICON_HMI_LARGE; }
        }

        public override string Description
        {
            get { return Strings.HMIPerspective_Description; }
        }

        public override string Name
        {
            get { return Strings.HMIPerspective_Name; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return HMICommon.ICON_HMI_SMALL; }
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
                // Available only while HMICommon reports all applications offline and a primary
                // project is open.
                return HMICommon.AllApplicationsInOfflineState && APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }
        #endregion

        #region AbstractCommand members

        public override string[] BatchCommand
        {
            get { return SetHMIPerspectiveCommand.BATCH_COMMAND; }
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
                // The command takes no arguments; any argument is reported with the count received
                // and zero expected.
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            if (APEnvironment.Engine.Frame == null)
            {
                // A missing main frame is reported as a command that can only run interactively.
                throw new BatchInteractiveException(BatchCommand);
            }

            // Store last option to verify if it changed
            bool lastUseHMIPerspective = OptionHelper.UseHmiPerspective;

            IMetaObject moWorkspace = null;
            try
            {
                moWorkspace = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, AbstractViewCommand.GUID_WORKSPACEOBJECT);

                OptionHelper.SetHmiPerspectiveProjectOption(moWorkspace, true);
            }
            finally
            {
                if (moWorkspace != null)
                {
                    // Runs even when setting the option throws, so an object opened for
                    // modification is always handed back through SetObject.
                    APEnvironment.ObjectMgr.SetObject(moWorkspace, true, null);
                }
            }

            // Example: if the option was already true, the read after the change is true again and
            // nothing is reapplied; if it was false, it is now true and the perspective is
            // switched.
            if (lastUseHMIPerspective != OptionHelper.UseHmiPerspective)
            {
                HMICommon.SetPerspective(false, false);
            }
        }
        #endregion
    }
}
