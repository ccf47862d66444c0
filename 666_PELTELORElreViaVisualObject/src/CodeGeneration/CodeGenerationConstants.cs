/*
 * Constants used by generated code: integer codes passed with performance measurement calls, the
 * names of the start and end measurement routines, a type namespace prefix, and names of
 * visualization flags together with the name of their global variable list.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The codes from PAINT to HANDLEINPUT come in pairs, a multiple of ten and a _1 partner one
    /// higher. All of them are 10 or more, so none collides with ELEMENT (1) or VISUALIZATION (2).
    /// </summary>
    static class MeasurementMethodParams
    {
        internal const int PAINT = 10;
        internal const int PAINT_1 = 11;
        internal const int UPDATE = 20;
        internal const int UPDATE_1 = 21;
        internal const int GETUPDATERECTS = 30;
        internal const int GETUPDATERECTS_1 = 31;
        internal const int HANDLEINPUT = 40;
        internal const int HANDLEINPUT_1 = 41;
        internal const int ELEMENT = 1;
        internal const int VISUALIZATION = 2;
    }

    static class MeasurementMethods
    {
        internal const String START_MEASUREMENT = "VisuPerformanceMeasurementStart";
        internal const String END_MEASUREMENT = "VisuPerformanceMeasurementEnd";
    }

    public static class NamespaceConstants
    {
        /// <summary>
        /// Ends in a dot, so a bare type name can be appended to it directly.
        /// </summary>
        public const String VisuElemsPrefix = "VisuElems.";
    }

    static class SuperglobalConstants
    {
        internal const String MULTITOUCH_ACTIVE = "__VISU_MULTITOUCH_ACTIVE";
        internal const String TARGETVISU_ACTIVE = "__VISU_TARGETVISU_ACTIVE";
        internal const String WEBVISU_ACTIVE = "__VISU_WEBVISU_ACTIVE";
        internal const String REMOTEVISU_ACTIVE = "__VISU_REMOTE_ACTIVE";
        internal const String SuperglobalGVLName = "Visu_Superglobal_Constants";
        internal const String VISU_ACTIVE = "VISU_ACTIVE";
        internal const String WV_ALLOWFILETRANSFER = "WV_ALLOWFILETRANSFER";
    }
}
