/*
 * Fills a TD.SandBar toolbar on the main form with buttons built from commands and keeps their
 * enabled state current. RebuildTooBar clears the toolbar and adds one button for each command
 * that is an ICommand or an ICommandBatchCallable and has an icon, marking where groups begin.
 * RefreshState asks each button to re-query its command. Each button holds its command and the
 * form, runs the command through the form when activated, and takes its Enabled state from the
 * command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using TD.SandBar;

using PELTELOR.ElreVia.VisualToolsUtilities.Commands;


namespace PELTELOR.ElreVia.VisualToolsUtilities
{
    internal class ToolBarHelper
    {
        
        //---- construtor -------------------------------------------------------
        
        internal ToolBarHelper(MainFormBase form)
        {
            Debug.Assert(form != null, "form != null");
            if (form == null)
                throw new ArgumentNullException("form");
            
            _form = form;
        }
        

        //---- public/internal methods ------------------------------------------

        internal void RebuildTooBar(IEnumerable<ICommandBase> commands)
        {
            Debug.Assert(_form.ToolBar != null, "_form.ToolBar != null");
            
            _form.ToolBar.Items.Clear();

            ICommandGroup grpPrev = null;
            int nOrdinalPrev = 0;

            foreach (ICommandBase cmdBase in commands)
            {
                if (!(cmdBase is ICommand) && !(cmdBase is ICommandBatchCallable))
                    continue;
                if (cmdBase.OptionalIcon == null)
                    continue;
                                
                // A new group starts at the first button shown, when the group name changes, or
                // when the ordinal jumps by more than cGroupInterval. For example, ordinals 10000
                // then 35000 differ by 25000, which is more than 20000, so the second button
                // begins a group even under the same group name.
                bool bBeginGroup = grpPrev == null || grpPrev.Name != cmdBase.Group.Name;

                if (cmdBase.Ordinal - nOrdinalPrev > cGroupInterval)
                    bBeginGroup = true;

                // Skipped commands never reach this point, so the comparison is always against the
                // last command actually placed on the toolbar.
                nOrdinalPrev = cmdBase.Ordinal;
                grpPrev = cmdBase.Group;
                
                
                ICommand cmd = cmdBase as ICommand;
                ICommandBatchCallable cmdBatch = cmdBase as ICommandBatchCallable;
                ToolBarHelper.CommandItemBase item;
                
                // Commands that are ICommand get a SimpleCommandItem; otherwise the earlier filter
                // guarantees an ICommandBatchCallable. An object implementing both interfaces is
                // treated as an ICommand.
                if (cmd != null)
                    item = new ToolBarHelper.SimpleCommandItem(cmd, _form);
                else
                    item = new ToolBarHelper.BatchCommandItem(cmdBatch, _form);

                item.BeginGroup = bBeginGroup;
                _form.ToolBar.Items.Add(item);
            }
        }

        
        internal void RefreshState()
        {
            // Only CommandItemBase items are refreshed; any other item types in the collection are
            // skipped.
            foreach (object obj in _form.ToolBar.Items)
            {
                ToolBarHelper.CommandItemBase item = obj as ToolBarHelper.CommandItemBase;
                if (item != null)
                    item.Refresh();
            }
        }


        //---- ButtonItem derived classes ---------------------------------------

        abstract class CommandItemBase : ButtonItem
        {
            #region Private fields         ***************************************
            
            protected ICommandBase _cmd;
            protected MainFormBase _mainForm;
            
            #endregion


            #region c'tor                  ***************************************
            
            public CommandItemBase(ICommandBase cmd, MainFormBase form)
            {
                Debug.Assert(cmd != null, "cmd != null");
                Debug.Assert(cmd.OptionalIcon != null, "cmd.OptionalIcon != null");
                Debug.Assert(form != null, "form != null");
                
                _cmd = cmd;
                _mainForm = form;

                ToolTipText = cmd.Tooltip;
                Icon = cmd.OptionalIcon;

                // Hooks activation to the subclass's OnClick, then takes the initial enabled state
                // from the command, so the button is already correctly enabled when it is added.
                Activate += OnClick;
                Refresh();
            }

            #endregion
            

            #region Private methods        ***************************************

            protected abstract void OnClick(object sender, EventArgs e);

            public void Refresh()
            {
                // Asks the command whether it can run against the main form; RefreshState calls
                // this for every command button.
                Enabled = _cmd.Enabled(_mainForm);
            }
            #endregion
        }

        
        class SimpleCommandItem : CommandItemBase
        {
            public SimpleCommandItem(ICommand cmd, MainFormBase form)
                : base(cmd, form)
            {}

            protected override void OnClick(object sender, EventArgs e)
            {
                _mainForm.ExecuteCommand((ICommand)_cmd);
            }
        }

        
        class BatchCommandItem : CommandItemBase
        {
            public BatchCommandItem(ICommandBatchCallable cmd, MainFormBase form)
                : base(cmd, form)
            {}

            protected override void OnClick(object sender, EventArgs e)
            {
                _mainForm.ExecuteCommand((ICommandBatchCallable)_cmd);
            }
        }


        //---- private fields ---------------------------------------------------
        
        private const int cGroupInterval = 20000;

        private MainFormBase _form;
    }
}
