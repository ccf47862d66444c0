using System;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// Holds the outcome and progress of saving parameter sets. Result starts at -1, meaning the
    /// save has not run yet.
    /// </summary>
    class StatusSavingParametersets
    {
        public StatusSavingParametersets()
        {
            Result = (int)-1;
        }
        // Ergebnis == -1 oder 0 oder 1
        //   <-1  = Fehler in Parameterset
        //   -1  = noch nicht ausgeführt
        //   0  = erfolgreich mit Änderung der Parameter
        //   1  = Nicht erfolgreich, also abgebrochen, fehler erkannt, ...
        public int Result;

        public uint Progress;
        public uint MaxProgress = (uint)100;

        public CurrentStatusSavingParametersets Status;

        /// <summary>The progress the save dialog shows on each poll.</summary>
        public string StatusDescription
        {
            get { return string.Format(Resources.StatusSavingParametersetsProgress, Progress, MaxProgress); }
        }

        /// <summary>The device's result when it is neither "not run yet" nor a success; empty otherwise.</summary>
        public string ResumeMessage
        {
            get { return Result == -1 || Result == 0 ? string.Empty : string.Format(Resources.StatusSavingParametersetsResult, Result); }
        }
    }
}
