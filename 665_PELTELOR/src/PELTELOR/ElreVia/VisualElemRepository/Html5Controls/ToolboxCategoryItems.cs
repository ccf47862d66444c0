namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Default implementation of the category items.
    /// </summary>
    public class ToolboxCategoryItems : IToolboxCategoryItems
    {
        private const string DEFAULT_CATEGORY = "Special Controls";

        /// <summary>
        /// The categories of the installed elements which are not Html5
        /// </summary>
        private IList<string> _defaultInstalledElements;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxCategoryItems"/> class.
        /// </summary>
        public ToolboxCategoryItems()
        {
            Items = new List<string>();
            SelectedItem = DEFAULT_CATEGORY;
        }

        /// <inheritdoc />
        public void InitializeItems(IEnumerable<IVisualElementIdentification9> installedElements)
        {
            if (installedElements != null)
            {
                // Only categories of non-Html5 elements count as built-in; IsCustomItem tests
                // against these.
                _defaultInstalledElements = GetDistinctCategories(
                    installedElements.Where(elem => !(elem is IHtml5VisualElementIdentification)));

                // Items are appended, so calling this again adds the categories a second time.
                Items.AddRange(GetDistinctCategories(installedElements));
            }
        }

        private IList<string> GetDistinctCategories(IEnumerable<IVisualElementIdentification9> elements)
        {
            return elements.Select(elem => elem.DefaultCategory).Where(el => el != null).Distinct().ToList();
        }

        /// <inheritdoc />
        public bool IsCustomItem => _defaultInstalledElements?.Contains(SelectedItem) == false;

        /// <inheritdoc />
        public IList<string> GetAllItems()
        {
            List<string> allItems = new List<string>();
            if (IsCustomItem)
            {
                // A custom selection is put first, since it is not among the built-in categories.
                allItems.Add(SelectedItem);
            }

            allItems.AddRange(Items);
            return allItems;
        }

        /// <summary>
        /// Gets or sets the current selcted item.
        /// </summary>
        public string SelectedItem { get; set; }

        /// <summary>
        /// Gets or sets a list of user defined items.
        /// </summary>
        public IList<string> Items { get; set; }
    }
}
