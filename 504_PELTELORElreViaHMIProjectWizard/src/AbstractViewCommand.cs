using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
    /// <summary>
    /// Abstract base for commands displaying navigator view for the software HMI
    /// </summary>
    public abstract class AbstractViewCommand : IStandardCommand
    {
        #region Constants
        /// <summary>
        /// Shared category Guid reported by every view command through Category.
        /// </summary>
        internal static readonly Guid GUID_VIEWCOMMANDCATEGORY = new System.Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        internal static readonly Guid GUID_WORKSPACEOBJECT = new System.Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        #endregion

        #region ICommand properties
        /// <summary>
        /// Gets the small icon of the command.
        /// </summary>
        /// <value>The small icon.</value>
        public abstract Icon SmallIcon { get; }

        /// <summary>
        /// Gets the large icon of the command.
        /// </summary>
        /// <value>The large icon.</value>
        public abstract Icon LargeIcon { get; }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name.</value>
        public abstract String Name { get; }

        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        /// <value>The description.</value>
        public abstract string Description { get; }

        /// <summary>
        /// Gets the text that is shown in the popup when the mouse hovers over the command in a toolbar.
        /// </summary>
        /// <value>The tool tip text.</value>
        public String ToolTipText
        {
            get
            {
                // The tooltip always matches the command name.
                return this.Name;
            }
        }

        /// <summary>
        /// Returns true when the icon corresponding to the command should appear in the toolbar or the command should appear in a menu.
        /// </summary> 
        ///<param name="bContextMenu">
        /// true if the command should be returned for a context menu.
        /// In context menus, typically only commands are shown that apply to the selected object
        /// (only affect the selected object); in general menus and toolbars, commands with no
        /// parameter applying to the element selected in the left/right window are typically 
        /// shown in context menus, while commands with parameters (= may affect anything of the 
        /// project) are typically displayed only in ordinary menus and toolbars.
        /// In general IsVisible should be non-persistent. That is, different calls with the same
        /// bContextMenu parameters should return the same value. If IsVisible should depend on
        /// the persistent state, the persistent state should be held as a property (which can 
        /// be different in the various menus).
        /// </param>
        /// <returns>
        /// True if the icon corresponding to the command should appear in the toolbar or the 
        /// command should appear in a menu.
        /// </returns>
        public virtual bool IsVisible(bool bContextMenu)
        {
            // By default the command appears in ordinary menus and toolbars and never in context
            // menus; subclasses may override this.
            return !bContextMenu;
        }

        /// <summary>
        /// Determines, whether the command is enabled. If true, the command is being displayed as normal.
        /// If false, the command is being displayed in gray.  If the command is accessible via the main menu,
        /// it is not clickable. If the command is accessible via the context menu, the context menu cannot
        /// be opened.
        /// </summary>
        /// <value>Always returns true.</value>
        public virtual bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Called whenever a command has been added to a toolbar in the current session.
        /// Typically, a command should check this by adding a reference when it is called
        /// the first time and remove the reference when this method is called; it can the
        /// react depending on the current number of toolbars by which the command is referenced.
        /// </summary>
        /// <remarks>
        /// This implementation doesn't do anything.
        /// </remarks>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Called when the command is removed from a toolbar in the current session.
        /// Typically, a command should check this by adding a reference when it is called
        /// the first time and remove the reference when this method is called; it can the
        /// react depending on the current number of toolbars by which the command is referenced.
        /// </summary>
        /// <remarks>
        /// This implementation doesn't do anything.
        /// </remarks>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Gets the Guid representing the category of this command.
        /// </summary>
        /// <value>The Guid of this command's category.</value>
        public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        #endregion

        #region Batch Interface
        /// <summary>
        /// Gets the batch command text.
        /// </summary>
        /// <value>The batch strings.</value>
        public abstract String[] BatchCommand { get; }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <exception cref="T:ArgumentNullException"><c>arguments</c> is <c>null</c>.</exception>
        /// <exception cref="T:BatchTooManyArgumentsException">Arguments length greater than expected.</exception>
        /// <exception cref="T:BatchInteractiveException">This command requires an interactive environment.</exception>
        public virtual void ExecuteBatch(String[] arguments)
        {
            // check arguments
            if (arguments == null)
            {
                // Batch mode takes no arguments, but null is still rejected separately from an
                // empty array.
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                // Any argument count other than zero is reported together with the expected count
                // of 0.
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Opening a view requires a UI frame, which headless batch runs lack.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }
            // OpenView can return null; the active view is changed only when a view was actually
            // opened.
            Core.Views.IView loFactory = APEnvironment.Engine.Frame.OpenView(this.FactoryGuid, null);
            if (loFactory != null)
                APEnvironment.Engine.Frame.ActiveView = loFactory;
        }

        /// <summary>
        /// Gets the batch command arguments. This command takes no arguments.
        /// </summary>
        /// <returns>Gets the batch command arguments as string array.</returns>
        public String[] CreateBatchArguments()
        {
            // Returns an empty array rather than null, matching the zero-argument check in
            // ExecuteBatch.
            return new String[] { };
        }
        #endregion

        #region Abstract/protected methods
        /// <summary>
        /// Gets the view factory object's <see cref="Guid"/>.
        /// </summary>
        /// <value>The view factory object's <see cref="Guid"/>.</value>
        protected abstract System.Guid FactoryGuid
        {
            // Identifies the view factory that ExecuteBatch asks the frame to open.
            get;
        }
        #endregion
    }
}
