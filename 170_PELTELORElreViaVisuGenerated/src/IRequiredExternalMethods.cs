/*
 * Declares the externally supplied helpers that generated visualization code calls. They cover
 * dynamic text lookup and language change, printf-style formatting of strings and REALs,
 * converting a variable to a string, writing an input value, error texts and dialog access.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;
namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Interface of "required external methods".
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods)]
    public interface IRequiredExternalMethods 
    {
        /// <summary>
        /// Text list and index arrive as char arrays but the result is a string, so the conversion
        /// between the two happens at this boundary.
        /// </summary>
        string DynamicTextGetTextW(char[] pstTextList, char[] pstTextIndex);
        string DynamicTextGetDefaultTextW(char[] pstTextList, char[] pstTextIndex);
        bool DynamicTextChangeLanguage(string stLanguage);
        char[] Visu_FctPrintfForVisuStringConverted(char[] pFormat,
            IVisuOnlineVariable pVariable,
            IGlobalContext globalContext);
        short Visu_FctWriteValueIfValidConverted(string pstToWrite,
            IVisuOnlineVariable pVariable,
            IVisu_InputChecks pChecks,
            IGlobalContext globalContext);
        string Visu_FctAnyToStringConverted(IVisuOnlineVariable pVariable,
            IGlobalContext globalContext);
        char[] Visu_FctBufferPrintfRealConverted(char[] pstFormat,
            float rVar);
        char[] Visu_FctGetErrorTextConverted(long dwErrorCode);
        IDialogInterface Visu_FctGetDialogInterfaceConverted(
            IVisualisationDialogIEC dialog);
    }
}
