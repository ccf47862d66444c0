/*
 * Renames a navigator folder whose name starts with "MM_" and does not contain "EmptyModule".
 * CreateBatchArguments takes the name arguments from a dialog and appends the selected object's
 * GUID as the last element. ExecuteBatch parses that GUID back to a tree node, then hands the
 * node's current name and the array to the rename handler, which parses the new namespace and
 * organization name and performs the rename. Visibility simply follows Enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using AlleTro.Properties;
using AlleTro.RenameMachineModule;


namespace AlleTro
{
    [TypeGuid("{98D8BADD-0537-42B5-AD1E-63DB4DFBBDF6}")]
    public class RenameMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {
        public static Guid Guid
        {
            // Same attribute lookup as the insert command; index [0] depends on the TypeGuid
            // attribute above.
            get { return ((TypeGuidAttribute)typeof(RenameMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        public override string Description
        {
            get { return Resources.RenameMMName; }
        }

        public override bool Enabled
        {
            get { return base.Enabled && IsValidPosition(); }
        }

        public override Icon LargeIcon
        {
            get { return null; }
        }

        public override string Name
        {
            get { return Resources.RenameMMName; }
        }

        public override Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        public override string ToolTipText
        {
            get { return Description; }
        }

        public override string[] CreateBatchArguments()
        {
            RenameMachineModuleDialogue dialog = new RenameMachineModuleDialogue();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                LList<string> ListOfStrings = new LList<string>(); //LList, so we get less problems with IList/List
                ListOfStrings.AddRange(dialog.GetBatchArguments());
                // The GUID must go last because ExecuteBatch reads arguments[count - 1] as the
                // folder. A null selection makes IsValidPosition, and so Enabled, false.
                ListOfStrings.Add(AlleTroHelper.GetSelectedObject().ObjectGuid.ToString());
                return ListOfStrings.ToArray();
            }
            return null;
        }

        public override void ExecuteBatch(string[] arguments)
        {
            //String arguments: begin( old namespace - [new namespace] - [new organization name] end( MM Folder name as Guid
            if(arguments == null || arguments.Length == 0)
            {
                // Rejects null or empty arrays before the last element is indexed.
                throw new ArgumentException("arguments == null");
            }

            Guid governingMMGuid;
            int count = arguments.Length;
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // A last element that is not a GUID string, such as a plain name, fails here.
            if (false == Guid.TryParse(arguments[count - 1], out governingMMGuid))
            {
                throw new InvalidOperationException("Selected Object not valid.");
            }

            string newOrganizationName;
            string newNamespace;

            ISVNode nodeToRename = AlleTroHelper.GetSVNode(governingMMGuid, nProjectHandle);
            // The whole array, GUID included, is passed along with the node's current name.
            RenameMachineModuleHandler.ParseArguments(arguments, nodeToRename.Name, out newNamespace, out newOrganizationName);
            RenameMachineModuleHandler.Rename(nodeToRename, newNamespace, newOrganizationName);
        }

        public override bool IsVisible(bool bContextMenu)
        {
            return Enabled;
        }

        private bool IsValidPosition()
        {
            // Only a navigator as the active view allows renaming.
            if (APEnvironment.Engine.Frame.ActiveView as INavigatorControl == null)
            {
                return false;
            }

            IMetaObjectStub governingCDOStub = AlleTroHelper.GetSelectedObject();

            if (governingCDOStub == null)
            {
                return false;
            }

            // For example, "MM_Conveyor" qualifies. "MM_EmptyModule_PackML" has the prefix but
            // contains "EmptyModule" (a case-sensitive match), so it is excluded, and "Conveyor"
            // lacks the prefix.
            ISVNode governingNode = AlleTroHelper.GetSVNode(governingCDOStub.ObjectGuid, governingCDOStub.ProjectHandle);

            //should not be able to rename template
            bool bIsTemplate = governingNode.Name.Contains(RefactoringConstants.TEMPLATE_SUB_STRING);

            // governingCDO is not a folder or doesn't start with MM_ - nothing to do
            return governingNode.IsFolder && governingNode.Name.StartsWith(RefactoringConstants.MM_PREFIX) && !bIsTemplate;
        } 
    }
}
