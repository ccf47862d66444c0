/*
 * Turns the sorted command list into top-level menus and command items on the main form's menu
 * bar, and keeps their enabled state current. RebuildMenuBar opens a new top-level menu whenever
 * the group name changes. It adds one item per command and, for list commands, one sub item per
 * argument. Clicking an item sends its command back to the form's ExecuteCommand. RefreshState
 * walks the item tree recursively to re-read Enabled.
 */
using System;
using System.Collections.Generic;
using TD.SandBar;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
  internal class MenuHelper
  {
    /// <summary>
    /// Menu entry bound to one command. Its enabled state is read from the command at construction
    /// and on each Refresh.
    /// </summary>
    private class CommandItem : MenuButtonItem
    {
      protected ICommandBase _cmd;
      protected MainFormBase _mainForm;

      public CommandItem(ICommandBase cmd, MainFormBase form)
      {
        System.Diagnostics.Debug.Assert(cmd != null);
        System.Diagnostics.Debug.Assert(form != null);
                
        _cmd = cmd;
        _mainForm = form;

        Text = cmd.Name;
        ToolTipText = cmd.Tooltip;
        if (cmd.OptionalIcon != null)
        {
          Icon = cmd.OptionalIcon;
        }

        Activate += OnClick;

        if (cmd.OptionalShortcut != null)
        {
          Shortcut = cmd.OptionalShortcut.Shortcut;
        }

        Refresh();
      }

      /// <summary>
      /// Plain commands take precedence. Anything else is expected to be batch-callable and gets
      /// its arguments interactively.
      /// </summary>
      protected virtual void OnClick(object sender, EventArgs e)
      {
        ICommand cmdSimple = this._cmd as ICommand;
        ICommandBatchCallable cmdBatchable = this._cmd as ICommandBatchCallable;
        if (cmdSimple != null)
        {
          _mainForm.ExecuteCommand(cmdSimple);
        }
        else
        {
          System.Diagnostics.Debug.Assert(cmdBatchable != null, "cmdBatchable != null");
          _mainForm.ExecuteCommand(cmdBatchable);
        }
      }

      public void Refresh()
      {
        Enabled = _cmd.Enabled(_mainForm);
      }
    }

    private class SubCommandItem: CommandItem
    {
      private string _arg;

      /// <summary>
      /// The base constructor sets the command name as Text, and this constructor then overwrites
      /// it with the argument.
      /// </summary>
      public SubCommandItem(IListCommand command, MainFormBase form, string arg)
        : base(command, form)
      {
        System.Diagnostics.Debug.Assert(arg != null, "arg != null");
        _arg = arg;
        this.Text = arg;
      }

      /// <summary>
      /// Passes this item's argument to the command. The cast requires the list command to also
      /// implement ICommandWithArgs, otherwise it throws.
      /// </summary>
      protected override void OnClick(object sender, EventArgs e)
      {
        IListCommand cmd = (IListCommand)this._cmd;
        base._mainForm.ExecuteCommand((ICommandWithArgs)cmd, this._arg);
      }
    }

    private MainFormBase _form;

    public MenuHelper(MainFormBase form)
    {
      System.Diagnostics.Debug.Assert(form != null, "form != null");
      if (form == null)
      {
        throw new ArgumentNullException("form");
      }
      _form = form;
    }

    public void RebuildMenuBar(IEnumerable<ICommandBase> commands)
    {
      System.Diagnostics.Debug.Assert(_form.MenuBar != null, "_form.MenuBar != null");
      _form.MenuBar.Items.Clear();
            
      ICommandGroup curGroup = null;
      MenuBarItem curTopLevel = null;
      int nOldOrdinal = 0;      
      foreach (ICommandBase cmd in commands)
      {
        bool bBeginNewGroup = false;

        // Groups are compared by name, so the list must keep each group's commands together. A
        // group name that reappears later gets a second top-level menu.
        if (curGroup == null || curGroup.Name != cmd.Group.Name)
        {
          curGroup = cmd.Group;
          curTopLevel = new MenuBarItem(curGroup.Name);
          _form.MenuBar.Items.Add(curTopLevel);
        }
        else if(cmd.Ordinal - nOldOrdinal > 20000)
        {
          bBeginNewGroup = true;
        }
        nOldOrdinal = cmd.Ordinal;
        System.Diagnostics.Debug.Assert(curTopLevel != null, "curTopLevel != null");
        var cmdItem = new CommandItem(cmd, _form);
        cmdItem.BeginGroup = bBeginNewGroup;
        curTopLevel.Items.Add(cmdItem);

        IListCommand cmdList = cmd as IListCommand;
        if (cmdList != null)
        {
          foreach (string sSubCommandArg in cmdList.SubCommands)
          {
            cmdItem.Items.Add(new SubCommandItem(cmdList, _form, sSubCommandArg));
          }
        }
      }
    }

    internal void RefreshState()
    {
      foreach (MenuItemBase mib in _form.MenuBar.Items)
      {
        RefreshItem(mib);
      }
    }

    /// <summary>
    /// Recurses into all children, so sub items are refreshed too, each using its parent list
    /// command's Enabled.
    /// </summary>
    private void RefreshItem(MenuItemBase item)
    {
      CommandItem ci = item as CommandItem;
      if (ci != null)
      {
        ci.Refresh();
      }
      foreach (MenuItemBase mib in item.Items)
      {
        RefreshItem(mib);
      }
    }
  }
}
