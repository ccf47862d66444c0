/*
 * Backs the error-text editor's table. The constructor builds the columns for the template, then
 * subscribes to the DUTWrapper's add and remove events so the root rows follow the wrapper's error
 * lines. Each row is an ErrorListTreeTableViewEntry around one IErrorEntry. The order in which
 * columns are added here is the column index the entries' GetValue and SetValue receive.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;

namespace AlleTro.Errortext_Handling
{
    internal class ErrorListModel : AbstractTreeTableModel
    {
        private DUTWrapper _dutWrapper;

        public ErrorListModel(DUTWrapper dutWrapper, Template template)
        {
            // PACK's seven columns follow ErrorEntry_PACKML's constants. The ID column pairs an
            // icon renderer and editor with the icon cell data, the reaction column uses the
            // editable combo box, and ack-needed uses a check box.
            switch (template)
            {
                case Template.PACK:
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_ID, HorizontalAlignment.Left,
                    IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_VALUE, HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_MESSAGE, HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_CATEGORY, HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_REACTION, HorizontalAlignment.Left,
                    new EditableComboBoxTreeTableViewRenderer(), new EditableComboBoxTreeTableViewEditor(), true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_PRIORITY, HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.ALARM_ACKNEEDED, HorizontalAlignment.Left,
                    CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                    break;
                // MM and FAST share a different order: code, reaction, priority, ack-needed, text,
                // detail, category. Any other template adds no columns, but the events below are
                // still wired.
                case Template.MM:
                case Template.FAST:
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_CODE, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_REACTION, HorizontalAlignment.Left, new EditableComboBoxTreeTableViewRenderer(), new EditableComboBoxTreeTableViewEditor(), true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_PRIORITY, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_ACKNEEDED, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_TEXT, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_DETAIL, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    UnderlyingModel.AddColumn(RefactoringConstants.WERROR_CATEGORY, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                    break;

            }


            // dutWrapper must not be null, because subscribing dereferences it.
            _dutWrapper = dutWrapper;
            _dutWrapper.RaiseAddErrorLine += OnDutWrapper_RaiseAddErrorLine;
            _dutWrapper.RaiseRemoveErrorLine += OnDutWrapper_RaiseRemoveErrorLine;
        }

        /// <summary>
        /// Scans root rows linearly and compares entries by reference. It assumes every root row is
        /// an ErrorListTreeTableViewEntry. If no row holds the error, nothing changes.
        /// </summary>
        private void OnDutWrapper_RaiseRemoveErrorLine(object sender, RemoveErrorLineEventArgs args)
        {
            int count = UnderlyingModel.Sentinel.ChildCount;
            ErrorListTreeTableViewEntry entry = null;
            for (int i = 0; i < count; i++)
            {
                entry = UnderlyingModel.Sentinel.GetChild(i) as ErrorListTreeTableViewEntry;

                if (entry.ErrorEntry == args.Error)
                {
                    // The loop must stop here, because removal shifts the remaining indices while
                    // count still holds the old total.
                    UnderlyingModel.RemoveRootNode(entry);
                    break;
                }
            }
        }

        private void OnDutWrapper_RaiseAddErrorLine(object sender, AddErrorLineEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args == null");

            AddNode(args.Error);
        }

        /// <summary>
        /// Appends one root row per call. Adding the same entry twice gives two rows, and a later
        /// remove event drops only the first.
        /// </summary>
        public void AddNode(IErrorEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry == null");

            UnderlyingModel.AddRootNode(new ErrorListTreeTableViewEntry(entry, this));
        }

    }
}
