/*
 * Static checks on the current navigator selection, used by the commands' Enabled and IsVisible
 * members. IsA70Folder and IsA10Folder require a selected object and exactly one selected node in
 * the primary project whose name equals a constant. IsMachineModuleFolder and IsValidCopyPosition
 * test the selected object itself. Each of them returns false when no object is selected.
 */
namespace AlleTro
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    public static class CommandHelper
    {

        internal static bool IsA70Folder()
        {
            if (AlleTroHelper.GetSelectedObject() == null)
                return false;

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project != null)
            {
                var selectedNodes = project.SelectedSVNodes;

                // Zero selected nodes, or several, count as no match, so a multi-selection that
                // includes the folder gives false.
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    ISVNode node = selectedNodes[0];
                    if (node.Name == RefactoringConstants.A70_MACHINE_MODULE_SOURCES)
                        return true;
                }
            }

            return false;
        }

        internal static bool IsMachineModuleFolder()
        {
            var metaObject = AlleTroHelper.GetSelectedObject();
            if (metaObject == null)
            {
                return false;
            }
            String name = metaObject.Name;
            // StartsWith here is case-sensitive and uses the current culture. A name that begins
            // with MM_PREFIX passes unless it is exactly EMPTY_MODULE_PACKML_TEMPLATE.
            return name.StartsWith(RefactoringConstants.MM_PREFIX)
                && !name.Equals(RefactoringConstants.EMPTY_MODULE_PACKML_TEMPLATE);
        }

        internal static bool IsA10Folder()
        {
            if (AlleTroHelper.GetSelectedObject() == null)
                return false;

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project != null)
            {
                var selectedNodes = project.SelectedSVNodes;

                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    ISVNode node = selectedNodes[0];

                    // Same single-node rule as IsA70Folder, but matched against
                    // A10_MACHINE_MODULE_TREE.
                    if (node.Name == RefactoringConstants.A10_MACHINE_MODULE_TREE)
                        return true;
                }
            }

            return false;
        }

        internal static bool IsValidCopyPosition()
        {
            IMetaObjectStub metaObject = AlleTroHelper.GetSelectedObject();

            if (metaObject != null)
            {
                ISVNode selectedNode = AlleTroHelper.GetSVNode(metaObject.ObjectGuid, metaObject.ProjectHandle);

                // True only for a folder whose name is one of the two empty template names; a
                // non-folder with either name gives false.
                return (selectedNode.IsFolder && (selectedNode.Name == RefactoringConstants.EMPTY_MODULE_TEMPLATE || selectedNode.Name == RefactoringConstants.EMPTY_MODULE_PACKML_TEMPLATE));
            }

            return false;
        }
    }
}
