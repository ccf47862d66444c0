/*
 * Collects the outcome of analysing a device application download: error and warning texts
 * gathered through the Add methods, plus plain fields that the analysing code fills and later
 * steps read. HasErrors and HasWarnings only report whether a list is non-empty, so a single added
 * message, even an empty string, makes them true.
 */
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Gui.DataTransfer
{
    class DeviceApplicationAnalyzeResults
    {
        #region Fields

        private readonly List<string> errors;
        private readonly List<string> warnings;

        #endregion

        #region Constructors

        internal DeviceApplicationAnalyzeResults()
        {
            errors = new List<string>();
            warnings = new List<string>();
        } 

        #endregion

        #region Properties

        internal bool HasErrors
        {
            get { return errors.Count > 0; }
        }

        /// <summary>
        /// Returns the backing list itself, not a copy, so items added or removed through it change
        /// HasErrors directly.
        /// </summary>
        internal IList<string> Errors
        {
            get { return errors; }
        }

        internal bool HasWarnings
        {
            get { return warnings.Count > 0; }
        }

        internal IList<string> Warnings
        {
            get { return warnings; }
        }

        #endregion

        #region Methods

        internal void AddError(string error)
        {
            errors.Add(error);
        }

        internal void AddWarning(string warning)
        {
            warnings.Add(warning);
        } 

        #endregion

        #region Analyze Results

        /// <summary>
        /// These fields start at the language defaults (false, 0, null), so a reader cannot tell an
        /// unset flag from one set to false.
        /// </summary>
        internal bool ApplicationCreditsHintHasToBeShownToUser;
        internal IApplicationDataFile ApplicationDataFile;
        internal int AvailableApplicationCredits;
        internal bool CInhAvailable;
        internal IConnection Connection;
        internal IDeviceApplicationPreview DeviceApplicationPreview;
        internal DownloadDeviceApplicationPreparationData DownloadDeviceApplicationPreparationData;
        internal FileInfo LdaFile;
        internal bool MotorParAffected;
        internal bool PcComParAffected;
        internal bool PlcStopAvailable;
        internal int RequiredApplicationCredits;
        internal bool SafetyDataHintHasToBeShownToUser;
        internal bool SaveParameterSetAvailable;
        internal bool TargetDeviceIs9400;
        internal bool TargetDeviceIsi900;
        internal bool TargetDeviceIsISeriesMotec; 

        #endregion
    }
}
