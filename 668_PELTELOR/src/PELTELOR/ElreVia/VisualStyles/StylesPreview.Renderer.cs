using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
    // The preview members of StylesPreview.cs that render a style through StylesPreviewRenderer (it opens a
    // visualization in the visual editor, 274/661, and the visual object, 666); moved here unchanged.
    partial class StylesPreview
    {
        public Image LoadOrCreatePreviewImage(string displayName)
        {
            Image image = TryLoadPreviewImage(displayName);
            if (image != null)
            {
                return image;
            }

            // Rendering writes the image into the repository cache; the image is then read back
            // from the cache, so this can still return null if rendering stored nothing.
            using (IVisualizationStylesPreviewRenderer creator = this.CreatePreviewCreator())
            {
                creator.RenderPreviewImage(displayName);
            }
            image = TryLoadPreviewImage(displayName);
            return image;
        }

        public IVisualizationStylesPreviewRenderer CreatePreviewCreator()
        {
            return new StylesPreviewRenderer(_repos);
        }
    }
}
