/*
 * Offers a command that opens an ExtraFunctionsDialogue filled with the machine module names of
 * the selected object's application. The command is enabled only when exactly one navigator node
 * named A70_MACHINE_MODULE_SOURCES is selected. It is visible only when that holds, the request
 * comes from a context menu and the active view is a navigator. The dialogue's changes are applied
 * through UpdateMachineModules only when the user confirms with OK; any other result leaves the
 * project as it was.
 */
namespace AlleTro
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using _3S.ElreVia.NavigatorControl;
    using AlleTro.Extra_Functions;
    using AlleTro.Properties;
    using Message = PELTELOR.ElreVia.Core.Messages.Message;


    [TypeGuid("{f36e5804-c280-4ec2-8190-0de10cb9320c}")]
    public class AddExtraFunctions : AbstractMachineModuleTemplateCommand
    {

        #region Properties

        public override string Description
        {
            get { return Resources.AddExtraFunctionsDescription; }
        }

        public override bool Enabled
        {
            get
            {
                // IsA70Folder reads the current selection again on each call, so this value
                // follows the navigator selection.
                return base.Enabled && CommandHelper.IsA70Folder();
            }
        }

        public override System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public override string Name
        {
            get { return Resources.AddExtraFunctionsName; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        public override string ToolTipText
        {
            get { return Description; }
        }

        #endregion

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override void ExecuteBatch(string[] arguments)
        {
            // IsA70Folder returns false when no object is selected. This check therefore ensures
            // narigatorItem is non-null before its ProjectHandle is read below.
            if (!CommandHelper.IsA70Folder())
                return;

            //Create a settings dialogue for the extra functions of all Motion Modules
            ExtraFunctionsDialogue extraFunctionsForm = new ExtraFunctionsDialogue();

            //Get selected Machine Module name
            var narigatorItem = AlleTroHelper.GetSelectedObject();
            var app = AlleTroHelper.GetApplication(narigatorItem);

            //Get all Motion Module instances of actual Machine Module
            List<string> lstMMInstances = AlleTroHelper.GetAllMachineModuleNames(app);
            // The dialogue is filled before ShowDialog so that the module list is already in place
            // when the form opens.
            extraFunctionsForm.AddMachinModules(lstMMInstances, narigatorItem.ProjectHandle, app);

            // UpdateMachineModules runs only on OK.
            if (extraFunctionsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                extraFunctionsForm.UpdateMachineModules();
            }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            return base.Enabled
                && CommandHelper.IsA70Folder()
                    && bContextMenu && (APEnvironment.Engine.Frame.ActiveView as INavigatorControl) != null;
        }
    }
}
