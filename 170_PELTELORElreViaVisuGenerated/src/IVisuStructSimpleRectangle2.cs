/*
 * Adds top-left and bottom-right corners to the simple rectangle, each typed as IVisuStructPoint.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructSimpleRectangle2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructSimpleRectangle2__RegOrdinal)]
    public interface IVisuStructSimpleRectangle2 : PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle
    {
        /// <summary>
        /// The setters take a point interface rather than separate coordinates. Whether later
        /// changes to that point show in the rectangle depends on the implementation.
        /// </summary>
        void Set_pttopleft(PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint pttopleft);
        PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint Get_pttopleft();
        void Set_ptbottomright(PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint ptbottomright);
        PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint Get_ptbottomright();
    }
}
