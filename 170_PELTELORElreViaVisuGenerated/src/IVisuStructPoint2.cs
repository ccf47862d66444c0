/*
 * Adds get/set pairs for ix and iy, both short, so each coordinate is limited to the range -32768
 * to 32767.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructPoint2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructPoint2__RegOrdinal)]
    public interface IVisuStructPoint2 : PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint
    {
        void Set_ix(short ix);
        short Get_ix();
        void Set_iy(short iy);
        short Get_iy();
    }
}
