using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Some constant integer values for the VisualObject assembly.
    /// </summary>
    [ReleasedClass]
    public static class sourcePosConstant
    {
        /// <summary>
        /// Sourceposition the ANIMATION mapping is saved with
        /// </summary>
        private const UInt16 ANIMATION_POSITION = 0x00;

        /// <summary>
        /// Sourceposition the BRING_TO_FOREGROUND mapping is saved with
        /// </summary>
        private const UInt16 BRING_TO_FOREGROUND_POSITION = 0x01;

        /// <summary>
        /// Sourceposition of the visualization start
        /// </summary>
        [Obsolete("This entry should be no longer used. It has been replaced by VisuClientPositionEntry.StartVisu")]
        public const Int64 WEBVISU_VISU_START = 1;

        /// <summary>
        /// Sourceposition of the visualization login
        /// </summary>
        [Obsolete("This entry should be no longer used. It has been replaced by VisuClientPositionEntry.LoginVisu")]
        public const Int64 WEBVISU_VISU_LOGIN = 2;
    }
}
