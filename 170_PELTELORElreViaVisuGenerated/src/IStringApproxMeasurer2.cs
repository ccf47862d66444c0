/*
 * Adds variants of the measuring and estimating calls that take an extra bool, xWstring, placed
 * after the client data or the string argument.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IStringApproxMeasurer2)]
    public interface IStringApproxMeasurer2 : IStringApproxMeasurer
    {
        void MeasureRepresentativeCharacters2(
            short[] pabyCharWidths,
            IVisuStructClientData pCurrentClientData,
            bool xWstring,
            IGlobalContext globalContext);

        /// <summary>
        /// Otherwise matches MeasureStringApproximately parameter for parameter, so a caller
        /// switches over by inserting the flag after pbyString.
        /// </summary>
        char[] MeasureStringApproximately2(
            short[] pabyCharWidths,
            char[] pbyString,
            bool xWstring,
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
