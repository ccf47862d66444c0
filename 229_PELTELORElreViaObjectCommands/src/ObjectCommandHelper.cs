using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.ObjectCommands
{
    /// <summary>
    /// Provides helper methods for sharing code between commands.
    /// </summary>
    internal abstract class ObjectCommandHelper
    {
        /// <summary>
        /// Edits the specified object with the default editor. If the object is is not open the
        /// object will be opened before.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project containing the object.</param>
        /// <param name="objectGuid">GUID of the object to edit.</param>
        public static void EditObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);
            // The factory is picked from the object type and its embedded types, so the view
            // opened depends on both.
            Guid factoryGuid = GetDefaultEditorViewFactory(mos);

            APEnvironment.Engine.Frame.OpenEditorView(mos, factoryGuid, null);
        }

        /// <summary>
        /// Let the user select the editor to edit the specified file.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project.</param>
        /// <param name="objectGuid">GUID of the object that should be opened.</param>
        public static void EditObjectWith(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            // An empty factory GUID is passed here instead of a default factory, unlike
            // EditObject.
            APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, null);
        }

        /// <summary>
        /// Determines whether a modifying command will be visible in the context menu.
        /// </summary>
        /// <param name="bModifyingCommand">True if the command modifies the project or object manager to which
        /// it belongs.</param>
        /// <param name="bConsiderTransientObjects">True if transient objects should be included.</param>
        /// <returns>True if the command will be visible.</returns>
        public static bool IsVisibleInContextMenu(bool bModifyingCommand, bool bConsiderTransientObjects)
        {
            // Without a frame or with a non-navigator active view the command is hidden.
            INavigatorControl naviCtrl = (APEnvironment.Engine.Frame != null) ? APEnvironment.Engine.Frame.ActiveView as INavigatorControl : null;
            if (naviCtrl != null)
            {
                // Read-only navigators hide modifying commands but still show non-modifying ones.
                if (bModifyingCommand && naviCtrl.ReadOnly == true)
                    return false;

                if (bConsiderTransientObjects == true)
                {
                    // commands are visible in case there is at least one selected node which is not transient

                    ISVNode[] anodeSel = naviCtrl.SelectedSVNodes;
                    foreach (ISVNode svNode in anodeSel)
                    {
                        if (ObjectCommandHelper.IsTransientNode(svNode) == false)
                            return true;
                    }

                    // With an empty selection or only transient nodes the command is hidden.
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether a specified <see cref="ISVNode"/> does contain a transient object or
        /// is a child of such a node. 
        /// </summary>
        /// <param name="svNode"><see cref="ISVNode"/> whose content should be checked.</param>
        /// <returns>True if the node or one of its parents does contain a transient object.</returns>
        public static bool IsTransientNode(ISVNode svNode)
        {
            Debug.Assert(svNode != null);
            // Walks up to the root, so a node under a transient ancestor also counts as transient.
            while (svNode != null)                              // last parent is null
            {
                IMetaObjectStub mos = svNode.GetMetaObjectStub();
                Debug.Assert(mos != null);
                Type type = mos.ObjectType;
                if (typeof(ITransientObject).IsAssignableFrom(type) == true)
                    return true;
                svNode = svNode.Parent;
            }

            return false;
        }

        /// <summary>
        /// Finds the GUID of the best suited view factory
        /// </summary>
        /// <param name="mos">Meta object stub to get the default edit view factory for.</param>
        /// <returns>GUID of the factory.</returns>
        private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            Type objectType = mos.ObjectType;
            Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;

            IViewFactoryManager viewFactoryManager = APEnvironment.Engine.Frame.ViewFactoryManager;
            return viewFactoryManager.GetDefaultEditorViewFactory(objectType, embeddedObjectTypes);

        }

        public static ICustomInformationalProfileService CustomInformationalProfileService { get { return s_cips.Value; } }
        /// <summary>
        /// Created on first access only, then the same instance is reused for all later calls.
        /// </summary>
        private static Lazy<ICustomInformationalProfileService> s_cips = new Lazy<ICustomInformationalProfileService>(() => APEnvironment.CreateCustomInformationalProfileService());
    }
}
