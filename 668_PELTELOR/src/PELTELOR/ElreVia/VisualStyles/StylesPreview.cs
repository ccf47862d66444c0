using PELTELOR.ElreVia.VisualStyles;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualStyles
{
    partial class StylesPreview : IVisualizationStylesPreview
    {
        private Repository _repos;

        internal StylesPreview(Repository repos)
        {
            _repos = repos;
            // The handler keeps this instance alive as long as the repository raises the event.
            _repos.StyleUninstalled += OnStyleUninstalled;
        }

        #region IVisualizationStylesPreview Members

        private void OnStyleUninstalled(object sender, RepositorySourceStyleEventArgs e)
        {
            try
            {
                PreviewStyleCacheDeletion cacheDeletion = new PreviewStyleCacheDeletion(_repos);
                // Drops the cached preview of an uninstalled style so it cannot be shown again.
                cacheDeletion.DeleteStyle(e.RepositorySource, e.VisualizationStyle.Identification);
            }
            catch
            {
                // no error handling required; because this is the worst result: we have a cached preview image for a non-existing style,
                // but is can not cached again as there's no style.
            }
        }

        public Image TryLoadPreviewImage(string displayName)
        {
            PreviewStyleInfo previewStyleInfo = new PreviewStyleInfo(_repos, displayName);
            return previewStyleInfo.TryLoadImageFromRepository();
        }

        #endregion
    }
}
