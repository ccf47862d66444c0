using System.Windows.Forms;
using Lanrovel.Datalogger.Core;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Engineering.Trend.Dialogs
{
    /// <summary>
    /// Edits the comment of a data set; OK stores the text in the data set, Cancel leaves it.
    /// </summary>
    public class EditCommentDialog : Form
    {
        private readonly IDataSet dataSet;
        private readonly TextBox commentBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public EditCommentDialog(IDataSet dataSet)
        {
            this.dataSet = dataSet;
            this.Text = Strings.Comment;
            this.ClientSize = new System.Drawing.Size(360, 200);
            this.StartPosition = FormStartPosition.CenterParent;
            this.commentBox.Text = dataSet.Comment ?? string.Empty;
            var ok = new Button { Text = Strings.ButtonTextOk, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = Strings.ButtonTextCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            this.Controls.Add(this.commentBox);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                this.dataSet.Comment = this.commentBox.Text;
            }

            base.OnFormClosing(e);
        }
    }
}
