/*
 * Copies the machine-module template root to the clipboard under the format name
 * "Lanrovel_ModuleTemplate", the same string InsertMachineModuleCommand passes to its handler.
 * IsVisible reports false for both menu and non-menu contexts, and Enabled needs both the base
 * rule and a valid copy position.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using AlleTro.Properties;


namespace AlleTro
{
    [TypeGuid("{64EB466F-723C-457D-922A-BD9F56CEAA76}")]
	public class CopyMachineModuleTemplateCommand : AbstractMachineModuleTemplateCommand
	{
        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override System.Drawing.Icon LargeIcon
        {
            get { return Resources.EditCopy; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        public override string Description
        {
            get
            {
                return Resources.CopyMachineModuleDescription;
            }
        }

        public override bool Enabled
        {
            // The copy-position check is repeated inside ExecuteBatch, so a batch run at an
            // invalid position writes nothing to the clipboard.
            get { return base.Enabled && CommandHelper.IsValidCopyPosition(); }
        }

        public override void ExecuteBatch(string[] arguments)
        {            
            if (CommandHelper.IsValidCopyPosition())
            {
                // The root comes from the helper at execution time, not from the selection, and
                // replaces whatever the clipboard held before.
                Clipboard.SetDataObject(ClipboardHelper.CreateDataObject(AlleTroHelper.GetMachineModuleTemplateRoot(), "Lanrovel_ModuleTemplate"));
            }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            // Returns false whether or not bContextMenu is set.
            return false;
        }

        public override string Name
        {
            get
            {
                return Resources.CopyMachineModuleName;
            }
        }

        public override string ToolTipText
        {
            get
            {
                return Description;
            }
        }

	}
}
