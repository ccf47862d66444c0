/*
 * Holds the array of dialog output entries and a long flags value. This is the list type that
 * IVisualisationDialogOutputWriter.UpdateOutputParameters receives.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructDialogOutputInfoList
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructDialogOutputInfoList__RegOrdinal)]
    public interface IVisuStructDialogOutputInfoList
    {
        /// <summary>
        /// The array is set and read as a whole; there are no per-element accessors.
        /// </summary>
        void Set_arrinfo(PELTELOR.ElreVia.VisuGenerated.IVisuStructDialogOutputInfo[] arrinfo);
        PELTELOR.ElreVia.VisuGenerated.IVisuStructDialogOutputInfo[] Get_arrinfo();
        void Set_dwwriteoutputflags(long dwwriteoutputflags);
        long Get_dwwriteoutputflags();
    }
}
