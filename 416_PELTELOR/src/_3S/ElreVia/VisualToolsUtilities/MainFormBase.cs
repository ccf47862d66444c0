/*
 * Provides an abstract main window that collects commands, builds a menu bar and a tool bar from
 * them, and runs them with error reporting. The constructor adds both bars. On Load the caption is
 * set, both bars are built from the sorted command list, a 250 ms timer starts refreshing their
 * enabled state, and the derived class then evaluates the command line. Menu items call back into
 * ExecuteCommand, which checks Enabled before running and passes any exception message to Error.
 * The hosted content is swapped through ControlAndModel, whose modified notifications update the
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Collections;
using SysPInvoke = System.Runtime.InteropServices;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using TD.SandBar;
using ToolBar = TD.SandBar.ToolBar;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  /// <summary>
  /// Base class for main form with central MenuCommand handling
  /// </summary>
  public abstract class MainFormBase : System.Windows.Forms.Form
  {
    /// <summary>
    /// Filled lazily by FillLocalCommands on first access to Commands and then reused, already
    /// sorted by group ordinal and then command ordinal.
    /// </summary>
    private IEnumerable<ICommandBase> _commands;

    private MenuBar _menuBar;
    private ToolBar _toolBar;

    /// <summary>
    /// The content currently hosted; null until one is assigned and again after it is cleared.
    /// </summary>
    private IControlAndModel _controlAndModel = null;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer _menuTimer;

    protected IEnumerable<ICommandBase> Commands
    {
      get
      {
        if (_commands == null)
        {
          FillLocalCommands();
        }
        return _commands;
      }
    }
    
    /// <summary>
    /// Receives only the message of any exception thrown while a command runs through
    /// ExecuteCommand.
    /// </summary>
    protected abstract void Error(string message);

    public abstract string AppName { get; }

    /// <summary>
    /// This method is called when the F1 key is pressed. The return value indicates if the key press
    /// should be viewed as processed or as if there was no such handling.
    /// </summary>
    /// <returns>true: processed; false: not processed</returns>
    protected abstract bool HandleF1();

    /// <summary>
    /// This method is called after the main form loaded and should handle the command line
    /// arguments
    /// </summary>
    protected abstract void EvaluateCommandLine();

    /// <summary>
    /// This method is called whenever the main form is about to close. The return value
    /// indicates if the closing should be approved.
    /// </summary>
    protected abstract bool AllowFormClosing();

    /// <summary>
    /// Return Commands which are not part of the standard commands
    /// </summary>
    protected abstract IEnumerable<ICommandBase> GetAdditionalCommands();
    
    public bool CommandControlSpecialHandling { get; protected set; }
    
    public MainFormBase()
    {
      CommandControlSpecialHandling = true;
      InitializeComponent();
      try
      {
        // Layout is suspended while both bars are added. Both dock to the top, and the menu bar,
        // added last, ends up above the tool bar.
        this.SuspendLayout();
        InitializeToolbarGeneral();
        InitializeMenuGeneral();
      }
      finally
      {
        this.ResumeLayout();
      }
    }
    

    /// <summary>
    /// Runs the command only when it reports itself enabled for this form. Any exception is caught
    /// and only its message goes to Error, so a failing command does not propagate into the menu
    /// click handler.
    /// </summary>
    public void ExecuteCommand(ICommand cmd)
    {
      System.Diagnostics.Debug.Assert(cmd != null, "cmd != null");
      try
      {
        if (cmd.Enabled(this))
        {
          cmd.Execute(this);
        }
      }
      catch (Exception e)
      {
        Error(e.Message);
      }
    }

    public void ExecuteCommand(ICommandWithArgs cmd, object arg)
    {
      System.Diagnostics.Debug.Assert(cmd != null, "cmd != null");
      try
      {
        if (cmd.Enabled(this))
        {
          cmd.Execute(this, arg);
        }
      }
      catch (Exception e)
      {
        Error(e.Message);
      }
    }

    /// <summary>
    /// Arguments are requested interactively first. A null result skips execution without reporting
    /// an error.
    /// </summary>
    public void ExecuteCommand(ICommandBatchCallable cmd)
    {
      System.Diagnostics.Debug.Assert(cmd != null, "cmd != null");
      try
      {
        if (cmd.Enabled(this))
        {
          object args = cmd.GetArgsForInteractiveCall(this);
          if (args != null)
          {
            cmd.Execute(this, args);
          }
        }
      }
      catch (Exception e)
      {
        Error(e.Message);
      }
    }

    private void InitializeToolbarGeneral()
    {
      _toolBar = new ToolBar();
      _toolBar.Guid = new System.Guid("556AA281-D985-464a-8E26-755699006435");
      _toolBar.Name = "_toolBar";
      _toolBar.Renderer = new WhidbeyRenderer();
      _toolBar.Dock = System.Windows.Forms.DockStyle.Top;
      this.Controls.Add(_toolBar);
    }

    private void InitializeMenuGeneral()
    {
      _menuBar = new MenuBar();
      _menuBar.AllowHorizontalDock = false;
      _menuBar.AllowVerticalDock = false;
      _menuBar.Guid = new System.Guid("EB44B69D-9032-4ea3-94EA-FBAD2E6AB578");
      _menuBar.Movable = false;
      _menuBar.Name = "_menuBar";
      _menuBar.OwnerForm = this;
      _menuBar.Renderer = new WhidbeyRenderer();
      _menuBar.Resizable = false;
      _menuBar.ShowMdiSystemMenu = false;
      _menuBar.Tearable = false;
      _menuBar.Dock = System.Windows.Forms.DockStyle.Top;
      this.Controls.Add(_menuBar);
    }

    public MenuBar MenuBar
    {
      get
      {
        return _menuBar;
      }
    }

    public ToolBar ToolBar
    {
      get
      {
        return _toolBar;
      }
    }

    /// <summary>
    /// Replaces every menu bar item with items built from the current command list.
    /// </summary>
    public void RebuildMenu()
    {
      var menuHelper = new MenuHelper(this);
      menuHelper.RebuildMenuBar(Commands);
    }
        
    private void ModifiedChanged(object sender, EventArgs e)
    {
      UpdateCaption();
    }

    public IControlAndModel ControlAndModel 
    {
      get
      {
        return _controlAndModel;
      }
      set
      {
        // The previous content is closed, unsubscribed and removed before the new one is attached,
        // so at most one content control is hosted at a time.
        if (_controlAndModel != null)
        {
          _controlAndModel.Close();
          _controlAndModel.ModifiedChanged -= ModifiedChanged;
          Controls.Remove(_controlAndModel.Control);
          _controlAndModel = null;
        }

        if (value != null)
        {
          value.ModifiedChanged += ModifiedChanged;
          this.Controls.Add(value.Control);
          // Index 0 makes the content dock last, so Fill takes only the space left below the
          // top-docked menu and tool bar.
          this.Controls.SetChildIndex(value.Control, 0);
          value.Control.Dock = DockStyle.Fill;

          // A new adapter is created for each assignment, so its record of already scaled controls
          // covers only this call. Non-container controls pass through it unscaled.
          var dpi = new DpiAdapter();
          dpi.AdaptControl(value.Control);

          _controlAndModel = value;
        }

        UpdateCaption();
      }
    }

    /// <summary>
    /// The base caption is the application name alone. It runs again whenever the content reports a
    /// modified change, so an override can show that state.
    /// </summary>
    public virtual void UpdateCaption()
    {
      Text = string.Format("{0}", AppName);
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
      UpdateCaption();
      RebuildMenu();

      ToolBarHelper tbHelper = new ToolBarHelper(this);
      tbHelper.RebuildTooBar(Commands);

      // The timer starts only after both bars are built, so each tick finds items to refresh. The
      // command line is evaluated last, once the caption, menu and tool bar are in place.
      _menuTimer.Start();
      EvaluateCommandLine();
    }

    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
    {
      // HandleF1 is asked only for F1. If it returns false, the key goes on to normal processing.
      if (keyData == System.Windows.Forms.Keys.F1 && HandleF1())
      {
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Setting Cancel keeps the form open when the derived class refuses to close.
      if (!AllowFormClosing())
      {
        e.Cancel = true;
      }
    }

    private void _menuTimer_Tick(object sender, EventArgs e)
    {
      var menuHelper = new MenuHelper(this);
      menuHelper.RefreshState();

      ToolBarHelper tbHelper = new ToolBarHelper(this);
      tbHelper.RefreshState();
    }

    private void FillLocalCommands()
    {
      List<ICommandBase> cmds = new List<ICommandBase>();
      cmds.Add(new EditUndoCommand());
      cmds.Add(new EditCopyCommand());
      cmds.Add(new EditRedoCommand());
      cmds.Add(new EditCutCommand());
      cmds.Add(new EditPasteCommand());
      cmds.Add(new EditDeleteCommand());
                        
      // Scans the assembly of the runtime form type and instantiates every concrete ICommandBase
      // type. Types whose creation throws, for example for lack of a parameterless constructor,
      // are skipped silently.
      foreach (Type type in GetType().Assembly.GetTypes())
      {
        if (typeof(ICommandBase).IsAssignableFrom(type))
        {
          if (type.IsInterface || type.IsAbstract)
          {
            continue;
          }
          try
          {
            cmds.Add((ICommandBase)Activator.CreateInstance(type));
          }
          catch
          {
          }
        }
      }
                        
      cmds.AddRange(GetAdditionalCommands());
      // Orders by group ordinal first, then command ordinal. For example, (group 1, 500) comes
      // before (group 2, 10), which comes before (group 2, 300).
      cmds.Sort((cmd1, cmd2) =>
      {
          System.Diagnostics.Debug.Assert(cmd1.Group != null, "cmd1.Group != null");
          System.Diagnostics.Debug.Assert(cmd2.Group != null, "cmd2.Group != null");                            
          if (cmd1.Group.Ordinal != cmd2.Group.Ordinal)
          {
            return cmd1.Group.Ordinal - cmd2.Group.Ordinal;
          }
          return cmd1.Ordinal - cmd2.Ordinal;
      });

      _commands = cmds;
    }

    /// <summary>
    /// Returns the first batch-callable command whose NecessaryBatchOption ends with the option,
    /// ignoring case. For example, "export" matches "/Export". Returns null if none matches. It
    /// reads the cached field, so Commands must already have been built, as Load does.
    /// </summary>
    protected ICommandBatchCallable FindCommandByOption(string option)
    {
      foreach (var c in _commands)
      {
        var ci = c as ICommandBatchCallable;
        if (ci == null)
        {
          continue;
        }
        if (ci.NecessaryBatchOption.EndsWith(option, StringComparison.OrdinalIgnoreCase))
        {
          return ci;
        }
      }
      return null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup: the menu timer is created disabled with a 250 ms interval, the form scales
    /// by font, and Load and FormClosing are wired to their handlers.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormBase));
      this._menuTimer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      this._menuTimer.Interval = 250;
      this._menuTimer.Tick += new System.EventHandler(this._menuTimer_Tick);
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Name = "MainFormBase";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.ResumeLayout(false);
    }
  }    
}
