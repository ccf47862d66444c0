/*
 * Renders the stored short as its absolute value, matching the editor, so a stored -40 displays as
 * "40".
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    using PELTELOR.ElreVia.PropertyView;
    using System;

    public class SliderScaleProportionRenderer : TextBoxPropertyViewRenderer
    {
        public override string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return Math.Abs((short) nodeDescription.Value).ToString();
        }
    }

    public class SliderScaleProportionRendererFactory : IPropertyViewRendererFactory
    {
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            // Each call builds a fresh renderer, and the guid is not used.
            return new SliderScaleProportionRenderer();
        }
    }
}
