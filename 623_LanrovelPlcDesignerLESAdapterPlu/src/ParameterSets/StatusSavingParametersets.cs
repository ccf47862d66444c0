using System;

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
    }
}
