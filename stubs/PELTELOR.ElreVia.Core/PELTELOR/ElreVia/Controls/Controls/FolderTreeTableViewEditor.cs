// Stand-in for the platform control library's folder editor of a tree-table cell (the platform host is
// not rebuilt): a text box with the folder and a button that picks a folder. Called members only.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Edits a cell that holds a folder path.</summary>
   public class FolderTreeTableViewEditor : ITreeTableViewEditor
   {
      private readonly string _stDescription;
      private readonly bool _bAllowNewFolder;

      public FolderTreeTableViewEditor(string stDescription, bool bAllowNewFolder)
      {
         if (stDescription == null) throw new ArgumentNullException("stDescription");
         _stDescription = stDescription;
         _bAllowNewFolder = bAllowNewFolder;
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         Panel panel = new Panel();
         TextBox textBox = new TextBox { Dock = DockStyle.Fill, Text = Convert.ToString(node.CellValues[nColumnIndex]) };
         Button button = new Button { Dock = DockStyle.Right, Text = "...", Width = 24 };
         button.Click += (s, e) =>
         {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = _stDescription, ShowNewFolderButton = _bAllowNewFolder, SelectedPath = textBox.Text })
               if (dialog.ShowDialog(panel) == DialogResult.OK)
                  textBox.Text = dialog.SelectedPath;
         };
         panel.Controls.Add(textBox);
         panel.Controls.Add(button);
         return panel;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         return control.Controls[0].Text;
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return false; }
   }
}
