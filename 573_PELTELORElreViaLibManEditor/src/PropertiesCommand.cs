/*
 * Command that opens the properties dialog of the library manager in front through its view
 * listener. Name and description are looked up by resource key through the engine's resource
 * manager, and the icon is resolved against the AddManagedLibraryCommand type. Batch runs take no
 * arguments. Visibility requires a library manager in front and, in a context menu, a focused
 * library tree. Enabled also asks the listener about the properties position.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using System;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{074427AB-E05A-4680-92C4-86B069AE881C}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_properties.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Properties_of_library.htm")]
    public class PropertiesCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
    {
        /// <summary>
        /// Command words returned by BatchCommand and reported in the batch exceptions.
        /// </summary>
        private static string[] BATCH_COMMAND = new[] { "libman", "properties" };

        public string[] CreateBatchArguments()
        {
            // no args
            return new string[0] { };
        }

        public string Name
        {
            // The text is fetched by key on every access, not through a generated Strings
            // property, so the key name must match the resource.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Properties_Name"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Properties_Description"); }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            // Resolved against AddManagedLibraryCommand's type, so the Properties.ico resource
            // must be found through that type's lookup.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(typeof(AddManagedLibraryCommand), "PELTELOR.ElreVia.LibManEditor.Resources.Properties.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool Enabled
        {
            get 
            {
                // The null-conditional on Frame makes this return false instead of throwing when
                // no frame exists.
                LibManControl libManView = APEnvironment.Engine.Frame?.EditorViewInFront as LibManControl;
                return null != libManView && libManView.LibManViewListener.IsEnabled(LibManCtrl.EEditorPosition.Properties);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            LibManControl libManView = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            // In a context menu the library tree must also have focus; elsewhere a library manager
            // in front is enough.
            return bContextMenu ? null != libManView && libManView.IsLibraryTreeFocused : null != libManView;
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Checks run in order: null arguments, any argument, no frame, then no library manager in
        /// front, and each one throws before the dialog is shown.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            if (null == APEnvironment.Engine.Frame)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            // Without a library manager in front the command cannot run and reports an error.
            Debug.Assert(null != libManControl);
            if (null == libManControl)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // Reached only with zero arguments, an interactive frame and a library manager in
            // front.
            libManControl.LibManViewListener.ShowPropertiesDialog();
        }
    }
}
