/*
 * Request record passed inout to IVisualElementIEC.ElementInfo.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisu_StructElementInfo
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_StructElementInfo__RegOrdinal)]
    public interface IVisu_StructElementInfo
    {
        /// <summary>
        /// The requested-info code is get-only. Write access, recursion and two long parameters can
        /// each be set and read, so an implementation can fill them in.
        /// </summary>
        short Get_irequestedinfo();
        void Set_bwriteaccess(bool bwriteaccess);
        bool Get_bwriteaccess();
        void Set_brecursive(bool brecursive);
        bool Get_brecursive();
        void Set_dwparam1(long dwparam1);
        long Get_dwparam1();
        void Set_dwparam2(long dwparam2);
        long Get_dwparam2();
    }
}
