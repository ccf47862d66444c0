/*
 * Lets the navigator reuse an existing folder instead of creating a duplicate when it shows an HMI
 * filter. Before creation it searches the selected node's children, or the view's top level when
 * nothing is selected. If a folder with the requested name is found, it adds that folder to the
 * view, raises the active-application-changed event and returns false; otherwise it returns true.
 * After a real creation, the new folder is added to the view.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using ELREVIA.DefaultNavigators;
using System;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    /// <summary>
    /// Intercepts the interactive creation of folders in the navigator
    /// </summary>
    [TypeGuid("{599222D0-2040-49EF-94F3-CE0441D65976}")]
    public class InteractiveFolderObjectCreationInterceptor : IInteractiveFolderObjectCreationInterceptor
    {
        public bool BeforeCreateFolderObject(INavigatorControl control, Guid? selectedObjectGuid, string name)
        {
            // CallbackData that is null or not a string is treated as "All" before the HMI filter
            // test.
            if (HMICommon.IsHMIFilter(control.CallbackData as string ?? "All"))
            {
                IStructuredView view = APEnvironment.ObjectMgr.GetStructuredView(control.ProjectHandle, control.StructuredViewGuid);
                ISVNode selectedNode = selectedObjectGuid.HasValue && view != null ? view.GetNode(selectedObjectGuid.Value) : null;

                ISVNode[] children = view.Children;
                if (selectedNode != null)
                {
                    children = selectedNode.Children;
                }

                foreach (ISVNode child in children)
                {
                    // The name match is exact and case-sensitive, and only folders count, so a
                    // non-folder child with the same name does not stop creation.
                    if (child.IsFolder && child.Name == name)
                    {
                        // The folder already exists: only add it to the view
                        HMICommon.AddFolderInView(child.ObjectGuid, control);
                        HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
                        return false;
                    }
                }
            }
            return true;
        }

        public void AfterCreateFolderObject(INavigatorControl control, IFolderObject folderObject, Guid folderObjectGuid)
        {
            HMICommon.AddFolderInView(folderObjectGuid, control);
        }
    }
}
