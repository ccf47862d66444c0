/*
 * Declares measurement in steps: representative character widths are requested into a short array
 * for a client, completed with an event object, and then used to estimate a string's size.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IStringApproxMeasurer)]
    public interface IStringApproxMeasurer 
    {
        void MeasureRepresentativeCharacters(short[] pabyCharWidths, 
            IVisuStructClientData pCurrentClientData,
            IGlobalContext globalContext);

        bool FinishMeasureRepresentativeCharacters(short[] pabyCharWidths, 
            IVisuStructEvent pEvent,
            IGlobalContext globalContext);

        /// <summary>
        /// Takes the same widths array as the other two calls. Length and line count are passed as
        /// ShortWrapper objects, so an implementation can write values back through them.
        /// </summary>
        char[] MeasureStringApproximately(short[] pabyCharWidths, 
            char[] pbyString,
            short iBufferSize,
            string sFontName,
            short iFontHeight,
            long dwFontFlags,
            short iMaxLength,
            ShortWrapper iLength,
            ShortWrapper iCountLines,
            IGlobalContext globalContext);
    }
}
