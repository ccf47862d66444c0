using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Lanrovel.AddIn.Trend.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Trend;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.AddIn.Trend
{
  /// <summary>
  /// Add-in control of the trend add-in.
  /// </summary>
  [HelpContextType(HelpTargetContext.None, "Trend")]
  [HelpDialogReferenceName("HI_00000005")]
  public class DataloggerAddInControl : BasicDialogHelpControl, IAddInControl
  {
    private Session session;
    private ITool tool;
    private IActionGroup trendActionGroup;
    private Guid actionGroupId;
    private readonly ITracing tracing;
    private IContainer components;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataloggerAddInControl"/> class.
    /// </summary>
    public DataloggerAddInControl()
    {
      this.tracing = SystemManager.GetTracing(this);
      this.InitializeComponent();
    }

    /// <summary>
    /// Gets the add-in control.
    /// </summary>
    /// <value>The add-in control.</value>
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "cannot inherit from different basis classes")]
    public Control AddInControl
    {
      get { return this; }
    }

    /// <summary>
    /// Releases used resources.
    /// </summary>
    /// <param name="disposing">
    /// true to release both managed and unmanaged resources; 
    /// false to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }

        // The tool was added as a child control; it is disposed here explicitly along with the
        // rest.
        if (this.tool != null)
        {
          this.tool.Dispose();
        }

        {
          if (this.trendActionGroup != null)
          {
            // Unregistering must not stop disposal; a failure is traced, and the group is cleared
            // in finally either way.
            try
            {
              var actionManager = SystemManager.GetService<IActionManager>();
              actionManager.UnregisterGroup(this.actionGroupId.ToString());
            }
            catch (Exception exception)
            {
              this.tracing.Exception("Error when disposing diagnosis control", exception);
            }
            finally
            {
              this.trendActionGroup = null;
            }
          }
        }
      }

      base.Dispose(disposing);
    }

    #region IAddInControl Members

    /// <summary>
    /// Gets the add-in control description.
    /// </summary>
    /// <value>The add-in control description.</value>
    public IAddInControlDescription AddInControlDescription
    {
      get;
      private set;
    }

    /// <summary>
    /// Called when [show add in control].
    /// </summary>
    public void OnShowAddInControl()
    {
      if (this.tool != null)
      {
        // The session is refreshed on every show, so the view picks up devices added since it was
        // last shown.
        this.UpdateSession();

        // Shortcuts are registered lazily on the first show, not in Initialize, and only when a
        // tool exists.
        if (this.trendActionGroup is null)
        {
          this.InitializeActions();
        }

        if (this.trendActionGroup != null)
        {
          this.trendActionGroup.Enabled = true;
        }

        tool.ShowControl();
      }
    }

    /// <summary>
    /// Called on hiding an add-in control.
    /// </summary>
    public void OnHideAddInControl()
    {
      // The action group is disabled rather than unregistered, so shortcuts stop working while the
      // tab is hidden and come back on show.
      this.tool?.HideControl();

      if (this.trendActionGroup != null)
      {
        this.trendActionGroup.Enabled = false;
      }
    }

    #endregion

    #region Initialization
    /// <summary>
    /// Initialization of the Trend control.
    /// </summary>
    /// <param name="addInControlDescription">The description of the add-in control.</param>
    /// <param name="addInContext">The context of the add-in control.</param>
    /// <param name="session">Session of the Datalogger Control.</param>
    /// <param name="isDeviceSpecific">Type of the session</param>
    public void Initialize( IAddInControlDescription addInControlDescription, object addInContext, Session session, bool isDeviceSpecific )
    {
      this.AddInControlDescription = addInControlDescription;
      this.Context = addInContext;
      this.session = session;
      this.tool = new DataloggerControl();
      this.tool.Initialize(this.session);
      // Set after tool.Initialize; the order is kept as is.
      this.tool.IsDeviceSpecific = isDeviceSpecific;

      // Dock control to dialog and add to controls collection of dialog:
      var toolControl = this.tool as Control;
      this.Controls.Add(toolControl);
      toolControl.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Initializes the designer layout of the control.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(DataloggerAddInControl));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.Name = "DataloggerAddInControl";
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>The context.</value>
    internal object Context
    {
      get;
      set;
    }

    #region Private Methods
    /// <summary>
    /// Gets the control from type.
    /// </summary>
    /// <param name="controlName">Name of the control.</param>
    /// <returns>ITool</returns>
    [SuppressMessage("Microsoft.Security", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "<Ausstehend>")]
    private static ITool GetControlFromType(string controlName)
    {
      if (controlName is null)
      {
        return null;
      }

      // Split strategy type and assembly
      var nameArray = controlName.Split(new[] { ',' });

      // Expects "TypeName, AssemblyName"; with no comma, index 1 is out of range and this throws.
      var assembly = Assembly.Load(nameArray[1].Trim());

      if (assembly is null)
      {
        return null;
      }

      var type = assembly.GetType(nameArray[0].Trim());

      if (type is null)
      {
        return null;
      }

      // Matching is by the interface's simple name only, so any interface named the same as ITool
      // also passes.
      if (type.GetInterface(typeof(ITool).Name) == null)
      {
        return null;
      }

      return assembly.CreateInstance(type.FullName) as ITool;
    }

    /// <summary>
    /// Updates the session.
    /// </summary>
#pragma warning disable CC0091 // Use static method
    public void UpdateSession()
#pragma warning restore CC0091 // Use static method
    {
      if (this.Context != null)
      {
        // An empty ReadOnlyCollection<object> is the clearing marker set by the add-in; it gives
        // the session an empty element list.
        if (this.Context is ReadOnlyCollection<object> contextCollection && contextCollection.Count == 0)
        {
          this.session.Context = new AutomationEntityImage(new ReadOnlyCollection<IProjectElement>(Array.Empty<IProjectElement>()));
          return;
        }
        
        ReadOnlyCollection<IProjectElement> controls = null;

        if (this.Context is IDevice)
        {
          controls = new ReadOnlyCollection<IProjectElement>(new[] { (IProjectElement)this.Context });
        }

        // For a folder or a selection, the selection itself is ignored. The session gets every
        // device, searched recursively, under the first online folder of the current project. With
        // no online folder, the session context is left unchanged.
        if (this.Context is IOnlineFolder ||
            this.Context is ReadOnlyCollection<IProjectElement>)
        {
          var projectManager = SystemManager.GetService<IProjectManager>();
          var checkAllFolders = projectManager.GetElementsByType<IOnlineFolder>(projectManager.CurrentProject, false);


          if (checkAllFolders.Count > 0)
          {
            var onlineFolder = checkAllFolders[0];
            controls = new ReadOnlyCollection<IProjectElement>(projectManager.GetElementsByType<IDevice>(onlineFolder, true));
          }
        }

        if (controls != null)
        {
          this.session.Context = new AutomationEntityImage(controls);
        }
      }
    }

    /// <summary>
    /// Stop the Datalogger explicitly
    /// </summary>
    /// <param name="showWarning">warning</param>
    public void StopDatalogger( bool showWarning)
    {
      if (this.tool != null)
      {
        this.tool.StopControl( showWarning );
      }
    }
    #endregion

    #region Private actions

    /// <summary>
    /// Initializes the actions.
    /// </summary>
    private void InitializeActions()
    {
      var actionManager = SystemManager.GetService<IActionManager>();
      this.trendActionGroup = actionManager.CreateGroup();

      try
      {
        foreach (var entry in this.tool.Shortcuts)
        {
          // The loop variable is copied for the lambda. In C# 5 and later, foreach already gives
          // each iteration its own variable.
          var currentEntry = entry;
          var action = actionManager.CreateGenericAction(
            entry.Value + "Action",
            string.Empty,
            true,
            true,
            null,
            ActionExecutionLevel.Medium,
            executedAction => this.tool.ExecuteAction(currentEntry.Value));
          action.Shortcut = entry.Key;
          this.trendActionGroup.Actions.Add(action);
        }
      }
      catch (Exception exception)
      {
        // A failure part way through keeps the actions added so far, and the group is still
        // registered below.
        this.tracing.Exception("Initialization of shortcuts not successfully", exception);
      }

      // A fresh id per group, so that Dispose can unregister exactly this control's group.
      this.actionGroupId = Guid.NewGuid();
      actionManager.Register(this.actionGroupId.ToString(), this.trendActionGroup);
    }
    #endregion
    }
}
