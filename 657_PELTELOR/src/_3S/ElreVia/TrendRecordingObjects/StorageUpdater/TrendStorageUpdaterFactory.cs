/*
 * Picks the updater object that brings a trend storage file to a given storage version, and also
 * builds updaters that enlarge the trend data table or update the stored version. One lazily
 * created instance is reached through Instance and holds no other state; each create method takes
 * the storage file name and returns a new ITrendStorageUpdater for the caller to run.
 */
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater
{
    internal sealed class TrendStorageUpdaterFactory
    {
        private static TrendStorageUpdaterFactory s_Instance;

        private TrendStorageUpdaterFactory()
        {
        }

        internal static TrendStorageUpdaterFactory Instance
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new TrendStorageUpdaterFactory();
                }
                return s_Instance;
            }
        }

        internal ITrendStorageUpdater CreateInstance(ETrendStorageVersions version, string stTrendStorageFileName)
        {
            ITrendStorageUpdater trendStorageUpdater = null;
            // Versions 3, 5 and 6 all build a TblTrendConfigurationEnhancer, which receives the
            // version as well as the file name; version 4 builds the diagram configuration table
            // instead.
            switch (version)
            {
            case ETrendStorageVersions.Version3_TblTrendConfiguration:
                trendStorageUpdater = new TblTrendConfigurationEnhancer(stTrendStorageFileName, version);
                break;

            case ETrendStorageVersions.Version4_TblDiagramConfiguration:
                trendStorageUpdater = new TblDiagramConfigurationCreator(stTrendStorageFileName);
                break;

            case ETrendStorageVersions.Version5_TblTrendConfiguration:
                trendStorageUpdater = new TblTrendConfigurationEnhancer(stTrendStorageFileName, version);
                break;

            case ETrendStorageVersions.Version6_TblTrendConfiguration:
                trendStorageUpdater = new TblTrendConfigurationEnhancer(stTrendStorageFileName, version);
                break;
            // Any other version fails the assertion in debug builds and returns null, so callers
            // must handle a null updater.
            default:
                System.Diagnostics.Debug.Assert(false, string.Format("{0} missing in TrendStorageUpdaterFactory.CreateInstance", version));
                break;
            }
            return trendStorageUpdater;
        }

        /// <summary>
        /// Unlike the version-based overload, this always builds a TblTrendDataEnlarger from the
        /// current and maximum column counts.
        /// </summary>
        internal ITrendStorageUpdater CreateInstance(string stTrendStorageFileName, int iCountColumnsCurr, int iCountColumnsMax)
        {
            return new TblTrendDataEnlarger(stTrendStorageFileName, iCountColumnsCurr, iCountColumnsMax);
        }

        internal ITrendStorageUpdater CreateVersionUpdater(string stTrendStorageFileName)
        {
            return new TblVersionUpdater(stTrendStorageFileName);
        }
    }
}
