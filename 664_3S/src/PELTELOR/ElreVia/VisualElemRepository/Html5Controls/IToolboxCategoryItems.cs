/*
 * Declares a toolbox category's items: a selected item, an editable list filled from installed
 * element identifications, a custom-item flag, and all items.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [ReleasedInterface]
    public interface IToolboxCategoryItems
    {
        string SelectedItem { get; set; }

        IList<string> Items { get; set; }

        void InitializeItems( IEnumerable<IVisualElementIdentification9> installedElements );

        bool IsCustomItem { get; }

        IList<string> GetAllItems();
    }
}
