/*
 * Supplies the caption, description and icons for a tree diff view through IViewFactory, and
 * builds a new TreeDiffView on every Create call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using System.Drawing;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{9EB8843A-3F6A-48DE-9604-18D833B40062}")]
    public class TreeDiffViewFactory : IViewFactory
    {
        public string Name => Resources.DiffViewCaption;

        public string Description => Resources.DiffViewDescription;

        /// <summary>
        /// This is a very small icon
        /// </summary>
        public Icon SmallIcon => Resources.DiffViewSmallIcon;

        /// <summary>
        /// Returns the same icon as SmallIcon, so both sizes show the small icon resource.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        public IView Create()
        {
            return new TreeDiffView();
        }
    }
}
