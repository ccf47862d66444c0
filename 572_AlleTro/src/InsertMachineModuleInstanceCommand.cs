/*
 * Command that opens InsertMachineModuleInstanceDialogue when a single node named
 * A10_MACHINE_MODULE_TREE is selected. It applies the dialogue's result through UpdateMMT only
 * after OK. Any exception from the dialogue or the update is shown through the message service
 * under the caption InsertMMInstanceCommand, instead of propagating to the caller.
 */
namespace AlleTro
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using _3S.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.Utilities.Clipboard;
    using AlleTro.Properties;
    using Message = PELTELOR.ElreVia.Core.Messages.Message;

    [TypeGuid("{cdb4a75e-d969-4672-aeb5-0beeebfe7910}")]
    public class InsertMachineModuleInstanceCommand : AbstractMachineModuleTemplateCommand
    {

        #region Properties

        public override string Description
        {
            get { return Resources.InsertMachineModuleInstanceDescription; }
        }

        public override bool Enabled
        {
            get
            {
                // Querying Enabled itself finishes loading the project and precompiles queued
                // libraries whenever any are pending. Reading the command state can therefore
                // trigger that work.
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                {
                    APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                    APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
                }

                return base.Enabled && CommandHelper.IsA10Folder();
            }
        }

        public override System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public override string Name
        {
            get { return Resources.InsertMachineModuleInstanceName; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }


        public override string ToolTipText
        {
            get { return Description; }
        }

        #endregion Properties

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override void ExecuteBatch(string[] arguments)
        {
            try
            {
                InsertMachineModuleInstanceDialogue dialogue = new InsertMachineModuleInstanceDialogue();
                // UpdateMMT runs only when the dialogue returns OK.
                if (dialogue.ShowDialog()== System.Windows.Forms.DialogResult.OK)
                {
                    dialogue.UpdateMMT();
                }
            }
            catch (Exception ae)
            {
                // Only the message text is shown. The exception is not rethrown, so the caller
                // sees a normal return.
                APEnvironment.MessageService.Error(ae.Message, "InsertMMInstanceCommand");
            }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            // Unlike Enabled, visibility does not include base.Enabled; it requires the A10 folder
            // check, a context menu and a navigator as the active view.
            return CommandHelper.IsA10Folder()
                   && bContextMenu && (APEnvironment.Engine.Frame.ActiveView as INavigatorControl) != null;

        }
    }
}
