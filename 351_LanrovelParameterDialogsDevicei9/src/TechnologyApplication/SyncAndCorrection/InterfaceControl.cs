/*
 * Sets up a dialog control by giving its consolidated base class fixed identifiers, an image and
 * an empty list.
 */
using System.Collections.Generic;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection
{
    public class InterfaceControl : Common.ConsolidatedInterfaceControl
    {
        #region Constructors

        /// <summary>
        /// Takes no arguments, so every instance gets the same settings.
        /// </summary>
        public InterfaceControl()
            : base(20544, "PdIdTechnologyApplicationSyncAndCorrection", "PdIdSynchronizeAndCorrectionSignalFlow", Lanrovel.ParameterDialogs.Devicei900.Resource.ic_ta_syncronisation_100x100, new List<int>())
        {
        }

        #endregion
    }
}
