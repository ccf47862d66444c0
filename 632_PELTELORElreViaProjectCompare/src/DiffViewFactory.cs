/*
 * Supplies the ElreVia view framework with the diff view's caption, description and icons from the
 * project resources. Each Create call builds a new DiffView.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Class that creates a DiffView when ElreVia wants one.
    /// </summary>
    [TypeGuid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")]
    public class DiffViewFactory : IViewFactory
    {
        #region IViewFactory Members

        public string Name
        {
            get
            {
                return Resources.DiffViewCaption;
            }
        }

        public string Description
        {
            get
            {
                return Resources.DiffViewDescription;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Resources.DiffViewSmallIcon;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                // No separate large icon exists, so the large icon is the same resource icon that
                // SmallIcon returns.
                return SmallIcon;
            }
        }

        public IView Create()
        {
            // Nothing is cached, so every view the framework requests is an independent DiffView
            // instance.
            return new DiffView();
        }

        #endregion
    }
}
