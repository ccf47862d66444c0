/*
 * Opens the element properties view for whatever has focus in the front editor. The command shows
 * in menus but not in context menus, is always enabled, and also runs as the batch command "view
 * elementproperties", which takes no arguments. ExecuteBatch records the front editor view and its
 * focused pane before it opens the properties view. This keeps those values tied to the editor
 * that was in front beforehand. It then passes both to whichever of the two property view classes
 * it got back.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
    [TypeGuid("{79D46924-F2B6-454d-8C0E-500222A234F0}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_sfc_element_properties.htm")]
    [AssociatedOnlineHelpTopic("core.SFCObject.View.chm::/SFC_Element_Properties.htm")]
    public class ElementPropertiesCommand : IStandardCommand
    {
        #region Constants
        //! View category for command group
        static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        //! Factory ID for PropertyView2
        static readonly Guid GUID_VIEWPROPERTIEFACTORY = new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");
        //! Batch command for this action
        static readonly string[] BATCH_COMMAND = new string[] { "view", "elementproperties" };
        #endregion

        #region Methods as an IStandardCommand
        /// <summary>
        /// Returns an empty list because ExecuteBatch rejects any argument.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Returns false for context menus and true everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Any argument at all fails here, and the exception reports the number given against
            // the 0 expected.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Without a frame there is nowhere to open a view, so a batch run without an
            // interactive UI is refused.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }
            var currentView = APEnvironment.Engine.Frame.EditorViewInFront;
            // If no editor is in front or it has no panes, currentControl becomes null; otherwise
            // it is the first pane containing focus, or null if no pane does.
            Control currentControl = currentView?.Panes?.FirstOrDefault(p => p.ContainsFocus);

            // The view is opened by its factory GUID, and its result may be null, which the check
            // below handles.
            IView view = APEnvironment.Engine.Frame.OpenView(GUID_VIEWPROPERTIEFACTORY, null);
            if (view != null)
            {
                // The view is activated first, and only then is it told which editor and pane to
                // describe.
                APEnvironment.Engine.Frame.ActiveView = view;
                // Only the two known property view types receive the editor context; any other
                // view stays active without an update.
                if (view is PropertyView view1)
                {
                    view1.UpdatePropertyViewModelProvider(currentView, currentControl);
                }
                else if (view is PropertyView2.PropertyView2 view2)
                {
                    view2.UpdatePropertyViewModelProvider(currentView, currentControl);
                }
            }
        }

        public void AddedToUI()
        {

        }

        public void RemovedFromUI()
        {

        }

        public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        public Icon LargeIcon
        {
            // Reuses the small icon, so both sizes show the same image.
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Command_ElementProperties_Description; }
        }

        public string Name
        {
            get { return Strings.Command_ElementProperties_Caption; }
        }

        public Icon SmallIcon
        {
            // The icon is fetched from the resource manager again on every read of this property.
            get
            { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.PropertyView.Resources.ElementPropertiesSmall.ico"); } 
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
}
