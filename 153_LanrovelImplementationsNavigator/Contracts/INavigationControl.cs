using System;
using System.Collections.Generic;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.Navigator.Contracts.Model
{
    /// <summary>
    /// A view (device tree, list) that shows the project elements and holds the user's selection;
    /// it registers itself at the navigator.
    /// </summary>
    public interface INavigationControl
    {
        ReadOnlyCollection<IProjectElement> SelectedElements { get; }

        IList<IProjectElement> GetSortedElements(IProjectElement parent);

        void SelectElements(IEnumerable<IProjectElement> elements);

        string GetDisplayText(IProjectElement element);

        event EventHandler<EventArgs> SelectionChanged;

        event EventHandler DisplayTextsChanged;
    }
}
