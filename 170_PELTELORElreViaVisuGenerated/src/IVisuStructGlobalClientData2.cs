/*
 * Adds update rectangles, a drawing context and a paint version to global client data.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructGlobalClientData2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructGlobalClientData2__RegOrdinal)]
    public interface IVisuStructGlobalClientData2 : PELTELOR.ElreVia.VisuGenerated.IVisuStructGlobalClientData
    {
        PELTELOR.ElreVia.VisuGenerated.IVisuFbSimpleRectangleList Get_currentupdaterects();
        /// <summary>
        /// Of the four new members, only the long paint version is writable; the rectangle list and
        /// drawing context are get-only.
        /// </summary>
        long Get_clientpaintversion();
        void Set_clientpaintversion(long clientpaintversion);
        PELTELOR.ElreVia.ConvertedIECCode.IAnyObject Get_drawingcontext();
    }
}
