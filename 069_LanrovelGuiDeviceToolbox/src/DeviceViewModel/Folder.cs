namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Tree node that holds child elements; Children is the sorted view of them that the trees bind.
    /// </summary>
    public abstract class Folder : Element
    {
        private readonly ObservableCollection<Element> elements = new ObservableCollection<Element>();
        private bool isExpanded;

        // Kept as object and made on first use, so the node also loads where no WPF framework is present (Mono).
        private object children;

        protected Folder(IProjectElement projectElement)
            : base(projectElement)
        {
        }

        public ObservableCollection<Element> Elements => this.elements;

        public ListCollectionView Children =>
            (ListCollectionView)(this.children ?? (this.children = new ListCollectionView(this.elements) { CustomSort = new ElementComparer() }));

        /// <summary>
        /// Gets the project elements of the children in the order the tree shows them.
        /// </summary>
        public IList<IProjectElement> SortedElements => this.elements.OrderBy(e => e, new ElementComparer()).Select(e => e.ProjectElement).ToList();

        public bool IsExpanded
        {
            get => this.isExpanded;
            set { this.isExpanded = value; this.OnPropertyChanged(); }
        }

        public abstract string ClosedFolder { get; }

        public abstract string OpenedFolder { get; }

        public abstract bool IsOnline { get; }

        public void AddChild(Element element)
        {
            element.Parent = this;
            this.elements.Add(element);
        }

        public void InsertChild(int index, Element element)
        {
            element.Parent = this;
            this.elements.Insert(index, element);
        }

        public void Remove(Element element)
        {
            if (element != null && this.elements.Remove(element))
            {
                element.Parent = null;
            }
        }

        /// <summary>
        /// Puts the children in the order of the <see cref="ElementComparer"/> (the trees bind <see cref="Elements"/>).
        /// </summary>
        public void Sort()
        {
            var sorted = this.elements.OrderBy(e => e, new ElementComparer()).ToList();
            for (var index = 0; index < sorted.Count; index++)
            {
                this.elements.Move(this.elements.IndexOf(sorted[index]), index);
            }
        }
    }
}
