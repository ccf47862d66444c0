/*
 * Adapts a string measuring call for the chart: it forwards the character widths, text, font
 * settings and length limit to a StringMeasurer. It then copies the measured length, height and
 * line count into the caller's ShortWrapper objects and returns the measured character array.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using System.Windows.Forms;

using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{
    /// <summary>
    /// Interface implementation to measure strings for wrapping
    /// </summary>
    public class XYChartStringApproxMeasure : IXYChartStringApproxMeasure
    {
        public XYChartStringApproxMeasure()
        {
        }

        /// <summary>
        /// One measurer per instance, created with the object and reused for every call.
        /// </summary>
        private StringMeasurer _stringMeasurer = new StringMeasurer();

        public char[] XYChartMeasureStringApproximately(
            Int16[] pabyCharWidths, char[] pbyString, bool xWstring, Int16 iBufferSize,
            string sFontName, Int16 iFontHeight, Int64 dwFontFlags, Int16 iMaxLength,
            ShortWrapper iLength, ShortWrapper iHeight, ShortWrapper iCountLines,
            IGlobalContext globalContext)
        {
            short iTempLength;
            short iTempHeight;
            short iCountTempLines;
            // Results arrive in out locals and are copied into the wrappers below, so the wrappers
            // change only after the measurement returns without throwing.
            char[] pbReturnString = _stringMeasurer.MeasureStringApprox(pabyCharWidths, pbyString,
                                                                        xWstring, iBufferSize, sFontName,
                                                                        iFontHeight, dwFontFlags, iMaxLength,
                                                                        out iTempLength, out iTempHeight, out iCountTempLines, globalContext);
            iLength.value = iTempLength;
            iHeight.value = iTempHeight;
            iCountLines.value = iCountTempLines;
            return pbReturnString;
        }
    }
}
