/*
 * Adapts the ILicensePointsManager contract to the plugin's internal LicensePointsManager
 * singleton. Each method passes the application Guid straight to the same-named method on
 * LicensePointsManager.Instance and returns its result as is, with no caching, validation or state
 * of its own.
 */
using System;
using System.Collections.Generic;
using Lanrovel.PlcDesigner.Essential.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Plugin.LicensePoints
{
    /// <summary>
    /// Interface implementation for communication with the virtual license system.
    /// </summary>
    class InterfaceImplLicensePointsManager : Contracts.ILicensePointsManager
    {
        /// <inheritdoc />
        public int GetCountsOfLicensePoints(Guid appGuid)
        {
            // Instance is read on every call rather than kept in a field, so each call reaches the
            // object Instance returns at that moment.
            return (LicensePoints.LicensePointsManager.Instance.GetCountsOfLicensePoints(appGuid));
        }

        /// <inheritdoc />
        public int GetConfiguredCredits(Guid appGuid)
        {
            return (LicensePoints.LicensePointsManager.Instance.GetConfiguredCredits(appGuid));
        }

        /// <inheritdoc />
        public List<int> GetAppCreditList(Guid appGuid)
        {
            return (LicensePoints.LicensePointsManager.Instance.GetAppCreditList(appGuid));
        }

        /// <inheritdoc />
        public String GetBlacklistInstancePaths(Guid appGuid)
        {
            return LicensePoints.LicensePointsManager.Instance.GetBlacklistInstancePaths(appGuid);
        }

        /// <inheritdoc />
        public bool HasDualUseFBs(Guid appGuid)
        {
            return LicensePoints.LicensePointsManager.Instance.HasDualUseFBs(appGuid);
        }
    }
}
