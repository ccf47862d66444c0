// Stand-in for the contents control of the platform's HTML help system: the table of contents as a
// WinForms tree; choosing an entry raises TocSelected.
using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HtmlHelp.UIComponents
{
   public delegate void TocSelectedEventHandler(object sender, TocEventArgs e);

   public class TocEventArgs : EventArgs
   {
      public TocEventArgs(TOCItem item)
      {
         Item = item;
      }

      public TOCItem Item { get; }
   }

   public class TocTree : UserControl
   {
      private readonly TreeView _tree = new TreeView();
      private bool _bSelectingItem;

      public TocTree()
      {
         _tree.Dock = DockStyle.Fill;
         _tree.HideSelection = false;
         _tree.Name = "tocTreeView";
         _tree.AfterSelect += OnAfterSelect;
         Controls.Add(_tree);
      }

      public void ClearContents()
      {
         _tree.Nodes.Clear();
      }

      public void BuildTOC(TableOfContents toc)
      {
         _tree.BeginUpdate();
         try
         {
            AddNodes(_tree.Nodes, toc.TOC);
         }
         finally
         {
            _tree.EndUpdate();
         }
      }

      /// <summary>
      /// Shows the entry as the selected one without raising TocSelected.
      /// </summary>
      public void SelectTOCItem(TOCItem item)
      {
         TreeNode node = FindNode(_tree.Nodes, item);
         if (node == null)
            return;
         _bSelectingItem = true;
         try
         {
            _tree.SelectedNode = node;
            node.EnsureVisible();
         }
         finally
         {
            _bSelectingItem = false;
         }
      }

      public event TocSelectedEventHandler TocSelected;

      private static void AddNodes(TreeNodeCollection nodes, ArrayList items)
      {
         foreach (TOCItem item in items)
         {
            TreeNode node = new TreeNode(item.Name) { Tag = item };
            AddNodes(node.Nodes, item.Children);
            nodes.Add(node);
         }
      }

      private static TreeNode FindNode(TreeNodeCollection nodes, TOCItem item)
      {
         foreach (TreeNode node in nodes)
         {
            if (node.Tag == item)
               return node;
            TreeNode child = FindNode(node.Nodes, item);
            if (child != null)
               return child;
         }
         return null;
      }

      private void OnAfterSelect(object sender, TreeViewEventArgs e)
      {
         if (!_bSelectingItem && e.Node != null)
            TocSelected?.Invoke(this, new TocEventArgs((TOCItem)e.Node.Tag));
      }
   }
}
