using System.Collections.ObjectModel;
using System.Drawing;

namespace Lanrovel.Gui.ComboTreeBox.ComboTreeBox
{
    /// <summary>
    /// A node of a <see cref="ComboTreeBox"/>: its text, the object it stands for (Tag) and its child nodes.
    /// </summary>
    public class ComboTreeNode
    {
        public ComboTreeNode(string name, string text)
        {
            this.Name = name;
            this.Text = text;
            this.Nodes = new ComboTreeNodeCollection(this);
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public object Tag { get; set; }

        public FontStyle FontStyle { get; set; }

        public bool Expanded { get; set; }

        public ComboTreeNode Parent { get; internal set; }

        public ComboTreeNodeCollection Nodes { get; private set; }
    }

    /// <summary>
    /// The child nodes of a node, or the root nodes of a box; adding a node makes the owner its parent.
    /// </summary>
    public class ComboTreeNodeCollection : Collection<ComboTreeNode>
    {
        private readonly ComboTreeNode owner;

        internal ComboTreeNodeCollection(ComboTreeNode owner)
        {
            this.owner = owner;
        }

        public ComboTreeNode Add(string text)
        {
            return this.Add(text, text);
        }

        public ComboTreeNode Add(string name, string text)
        {
            var node = new ComboTreeNode(name, text);
            this.Add(node);
            return node;
        }

        protected override void InsertItem(int index, ComboTreeNode item)
        {
            item.Parent = this.owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, ComboTreeNode item)
        {
            item.Parent = this.owner;
            base.SetItem(index, item);
        }
    }
}
