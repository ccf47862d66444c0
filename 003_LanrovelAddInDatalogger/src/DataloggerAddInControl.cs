/*
 * Wraps a trend tool, loaded by reflection from another assembly, inside a WinForms control that
 * the add-in host can show and hide. Initialize has to run first: it stores the description, the
 * context and the session, creates the tool and docks its UI. Show and hide calls before that do
 * nothing. Each show rebuilds the session context from Context and lazily registers the tool's
 * keyboard shortcuts as an action group. Hide disables that group, and Dispose unregisters it and
 * disposes the tool.
 */
namespace Lanrovel.AddIn.Datalogger
{
    using System;
    using System.ComponentModel;
    using Engineering;
    using Engineering.AddInManagement.Contracts.Model;
    using Engineering.Action.Contracts.Model;
    using Engineering.Action.Contracts.Services;
    using Engineering.DataLogger.Contracts.Session;
    using Engineering.HelpManager.Contracts.Model;
    using Engineering.ProjectManager.Contracts.Services;
    using GUI.HelpManager;
    using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
    using Model.Device;
    using Model.ProjectManager;

    /// <summary>
    /// Control used for the datalogger add-in.
    /// </summary>
    [HelpContextType(HelpTargetContext.Control, "Trend")]
    [HelpDialogReferenceName("HI_00000005")]
    public class DataloggerAddInControl : BasicDialogHelpControl, IAddInControl
    {
        /// <summary>
        /// holds the instance of the session object.
        /// </summary>
        private Session session;

        /// <summary>
        /// holds the instance of ITool object.
        /// </summary>
        private ITool tool;

        /// <summary>
        /// Stays null until the first show with a tool present; null also means there is nothing to
        /// unregister.
        /// </summary>
        private IActionGroup trendActionGroup;
        /// <summary>
        /// The string form of this GUID is the registration key, and Dispose needs the same key to
        /// unregister the group.
        /// </summary>
        private Guid actionGroupId;
        private readonly ITracing tracing;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataloggerAddInControl"/> class.
        /// </summary>
        public DataloggerAddInControl()
        {
            // Tracing is fetched before InitializeComponent, so the error paths in Dispose and
            // InitializeActions always have it.
            this.tracing = SystemManager.GetTracing(this);
            this.InitializeComponent();
        }

        #region IAddInControl Members

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The addin control.</value>
        public System.Windows.Forms.Control AddInControl => this;

        #endregion

        /// <summary>
        /// Releases all resources used by this <see cref="T:System.Windows.Forms.UserControl" />.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // tool is null when the control was never initialized, and then nothing is
                // disposed here.
                this.tool?.Dispose();

                // Exceptions from unregistering are only traced, so base.Dispose still runs.
                // Clearing the field keeps a second Dispose from unregistering again.
                if (this.trendActionGroup != null)
                {
                    try
                    {
                        SystemManager.GetService<IActionManager>().UnregisterGroup(this.actionGroupId.ToString());
                    }
                    catch (Exception ex)
                    {
                        this.tracing.Exception("Error when disposing diagnosis control", ex);
                    }

                    this.trendActionGroup = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the add in control description.
        /// </summary>
        /// <value>The add in control description.</value>
        public IAddInControlDescription AddInControlDescription { get; private set; }

        /// <summary>
        /// Called when the add in control is shown.
        /// </summary>
        public void OnShowAddInControl()
        {
            // Before Initialize the tool is null, and the whole method does nothing.
            if (this.tool != null)
            {
                // The session is rebuilt from Context on every show, which picks up a context that
                // GetControl changed while the control was hidden.
                this.UpdateSession();

                if (this.trendActionGroup == null)
                {
                    // Shortcuts are registered on the first show only; later shows just enable the
                    // existing group.
                    this.InitializeActions();
                }

                if (this.trendActionGroup != null)
                {
                    this.trendActionGroup.Enabled = true;
                }

                this.tool.ShowControl();
            }
        }

        /// <summary>
        /// Called when the add in control is hidden.
        /// </summary>
        public void OnHideAddInControl()
        {
            // Disabling the group keeps the tab's shortcuts from firing while another tab is
            // visible.
            this.tool?.HideControl();

            if (this.trendActionGroup != null)
            {
                this.trendActionGroup.Enabled = false;
            }
        }

        /// <summary>
        /// Applies to the control.
        /// </summary>
        /// <param name="addInControlDescription">Control description.</param>
        /// <param name="addInContext">Current context.</param>
        /// <param name="session">object instance of the session.</param>
        /// <param name="isDeviceSpecific">true if device/controller is selected</param>
        public void Initialize(IAddInControlDescription addInControlDescription, object addInContext, Session session, bool isDeviceSpecific)
        {
            // Context has to be set before any show, because UpdateSession reads it.
            this.AddInControlDescription = addInControlDescription;
            this.Context = addInContext;
            this.session = session;
            
            // The string uses the "TypeName, AssemblyName" form that GetControlFromType splits on
            // the comma.
            this.tool = GetControlFromType("Lanrovel.Engineering.Trend.DataloggerControl, Lanrovel.Engineering.Trend");
            // The tool is given its session before being marked device-specific.
            this.tool.Initialize(this.session);
            this.tool.IsDeviceSpecific = isDeviceSpecific;

            System.Windows.Forms.Control uc = this.tool as System.Windows.Forms.Control;
            this.Controls.Add(uc);
            // Docking with Fill makes the tool's UI take up the whole add-in control.
            uc.Dock = System.Windows.Forms.DockStyle.Fill; 
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        internal object Context { get; set ; }

        /// <summary>
        /// Resolves a type from an assembly name and creates an instance of it. A null name, a
        /// missing type, or a type without an interface named like ITool all return null.
        /// </summary>
        private static ITool GetControlFromType(string controlName)
        {
            if (controlName == null)
            {
                return null;
            }

            // Example: "A.B, C" splits into "A.B" and " C"; both parts are trimmed, and any
            // further comma-separated parts are ignored.
            string[] strCtrl = controlName.Split(new[] { ',' });
            System.Reflection.Assembly asm = System.Reflection.Assembly.Load(strCtrl[1].Trim());

            if (asm == null)
            {
                return null;
            }

            System.Type type = asm.GetType(strCtrl[0].Trim());
            if (type == null)
            {
                return null;
            }

            // The interface is matched by its simple name only, through Type.GetInterface.
            bool interfaceFlag = type.GetInterface(typeof(ITool).Name) != null;
            if (!interfaceFlag)
            {
                return null;
            }

            ITool retVal = null;
            try
            {
                retVal = asm.CreateInstance(type.FullName) as ITool;
            }
            catch (Exception ex)
            {
                // The exception policy decides whether to rethrow; if it does not, null is
                // returned.
                if (ExceptionPolicy.HandleException(ex, "General Policy"))
                {
                    throw;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Updates the session.
        /// </summary>
        public void UpdateSession()
        {
            // With a null context, the session keeps its current context.
            if (this.Context != null)
            {
                if ((this.Context as ReadOnlyCollection<object>) != null)
                {
                    if((this.Context as ReadOnlyCollection<object>).Count == 0)
                    {
                        // The empty object collection set by ClearDevices becomes an empty element
                        // list in the session.
                        this.session.Context = new Lanrovel.Datalogger.Implementations.Adapters.AutomationEntityImage(new ReadOnlyCollection<IProjectElement>(new IProjectElement[] { }) as object);
                        return;
                    }
                }
                ReadOnlyCollection<IProjectElement> devices = null;

                // in case Device is selected
                if (this.Context is IDevice)
                {
                    devices = new ReadOnlyCollection<IProjectElement>(new[] { this.Context as IProjectElement });
                }

                // in case online folder or multiple selected device is enabled
                if (this.Context is IOnlineFolder || this.Context is ReadOnlyCollection<IProjectElement> )
                {
                    IProjectManager projectManager = SystemManager.GetService<IProjectManager>();
                    var onlineFoldersList = projectManager.GetElementsByType<IOnlineFolder>(projectManager.CurrentProject, false);
                    if (onlineFoldersList.Count > 0)
                    {
                        IOnlineFolder onlineFolder = onlineFoldersList[0];
                        devices =
                            new ReadOnlyCollection<IProjectElement>(
                                projectManager.GetElementsByType<IDevice>(onlineFolder, true));
                    }
                }

                // A context that matched nothing, or a project without an online folder, leaves
                // the session's context unchanged.
                if (devices != null)
                {
                    this.session.Context = new Lanrovel.Datalogger.Implementations.Adapters.AutomationEntityImage(devices);
                }
            }
        }

        public void StopDatalogger(bool showWarning)
        {
            // Before Initialize there is no tool, and the call does nothing.
            if (this.tool != null)
            {
                this.tool.StopControl(showWarning);
            }
        }

        private void InitializeActions()
        {
            IActionManager actionManager = SystemManager.GetService<IActionManager>();
            this.trendActionGroup = actionManager.CreateGroup();

            try
            {
                // Each shortcut's Key becomes the key binding, and its Value both names the action
                // (Value + "Action") and is passed to tool.ExecuteAction when it fires.
                foreach (var shortcut in this.tool.Shortcuts)
                {
                    var actionShortcut = shortcut;

                    var action = actionManager.CreateGenericAction(shortcut.Value + "Action", string.Empty, true, true, null, ActionExecutionLevel.Execute, action1 => this.tool.ExecuteAction(actionShortcut.Value));
                    action.Shortcut = shortcut.Key;

                    this.trendActionGroup.Actions.Add(action);
                }
            }
            catch (Exception ex)
            {
                // A failure stops adding shortcuts, but the group is still registered with the
                // actions added so far.
                this.tracing.Exception("Initialization of shortcuts not successfully", ex);
            }

            // A fresh GUID for each registration keeps the groups of several controls from
            // colliding.
            this.actionGroupId = Guid.NewGuid();
            actionManager.Register(this.actionGroupId.ToString(), this.trendActionGroup);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataloggerAddInControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "DataloggerAddInControl";
            this.ResumeLayout(false);
        }
    }
}
