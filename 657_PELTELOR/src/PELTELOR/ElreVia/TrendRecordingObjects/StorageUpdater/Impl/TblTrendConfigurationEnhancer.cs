/*
 * Adds the TblTrendConfiguration columns for one target version (Version3, Version5 or Version6)
 * and fills existing rows with starting values where that version needs them. Every target then
 * creates the IdxIdVarIdx index and refreshes TblRootPages. When several enhancers run on the same
 * file, the first one creates the index and later ones fail on that statement. The flag
 * bMandatoryCommandExecuted marks that statement, so only an error raised there with result code 1
 * is tolerated. Errors from the column changes are always rethrown.
 */
using System.Data.SQLite;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    internal sealed class TblTrendConfigurationEnhancer 
        : TrendStorageUpdater, ITrendStorageUpdater
    {
        /// <summary>
        /// SQLite result code that is tolerated when the index statement fails.
        /// </summary>
        private const int IndexAlreadyExistsErrorCode = 1;

        /// <summary>
        /// Chooses the schema change; only the three asserted versions have a case, and any other
        /// value skips straight to the index step.
        /// </summary>
        private ETrendStorageVersions _eTargetVersion;

        internal TblTrendConfigurationEnhancer(string stTrendStorageFileName, ETrendStorageVersions eTargetVersion)
            : base(stTrendStorageFileName)
        {
            _eTargetVersion = eTargetVersion;
            Debug.Assert(ETrendStorageVersions.Version3_TblTrendConfiguration == eTargetVersion
                        || ETrendStorageVersions.Version5_TblTrendConfiguration == eTargetVersion
                        || ETrendStorageVersions.Version6_TblTrendConfiguration == eTargetVersion, 
                        string.Format("{0}: unsupported version", eTargetVersion));
        }

        public void PerformUpdate()
        {
            bool bMandatoryCommandExecuted = false;

            SQLiteConnection con = null;

            try
            {
                con = TrendStorageUpdater.OpenConnection(_stTrendStorageFileName);
                switch (_eTargetVersion)
                {
                    // These columns get no starting value, so existing rows hold NULL in them.
                    case ETrendStorageVersions.Version3_TblTrendConfiguration:
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN DisplayVariableName BOOL");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN DescriptionTextID TEXT");
                        break;

                    case ETrendStorageVersions.Version5_TblTrendConfiguration:
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN LineStyle INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN LineWidth INTEGER");
                        // Every existing row gets LineStyle 0 and LineWidth 1 instead of NULL.
                        TrendStorageUpdater.ExecuteCommand(con, "UPDATE TblTrendConfiguration SET LineStyle = 0, LineWidth = 1");
                        break;

                    case ETrendStorageVersions.Version6_TblTrendConfiguration:
                        // curve types
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN CurveType INTEGER");

                        // area chart properties
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN FillingType INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN FillingColor INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN FillingAlpha INTEGER");

                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdColor1 INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdTranspColor1 INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdColor2 INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdTranspColor2 INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdAngle INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdCenterX INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdCenterY INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdGradientType INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdUseTwoColors INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdBrightness INTEGER");
                        TrendStorageUpdater.ExecuteCommand(con, "ALTER TABLE TblTrendConfiguration ADD COLUMN GrdColorBrightness INTEGER");

                        // Every existing row gets the same explicit starting values for all
                        // fifteen new columns.
                        TrendStorageUpdater.ExecuteCommand(con,
                                                            @"UPDATE TblTrendConfiguration SET 
                                                                  CurveType = 0, 
                                                                  FillingType = 0, 
                                                                  FillingColor = -1, 
                                                                  FillingAlpha = 255,
                                                                  GrdColor1 = 0, 
                                                                  GrdTranspColor1 = 255,
                                                                  GrdColor2 = -1, 
                                                                  GrdTranspColor2 = 255,
                                                                  GrdAngle = 0,
                                                                  GrdCenterX = 0,
                                                                  GrdCenterY = 0,
                                                                  GrdGradientType = 1,
                                                                  GrdUseTwoColors = 1,
                                                                  GrdBrightness = 0,
                                                                  GrdColorBrightness = 0");
                        break;
                }

                // The flag is true only while the index statement runs, so the catch block can
                // tell an error there from an error in the ALTER statements.
                bMandatoryCommandExecuted = true;
                TrendStorageUpdater.ExecuteCommand(con, "CREATE INDEX IdxIdVarIdx ON TblTrendConfiguration (Id DESC, VarIdx ASC)");
                bMandatoryCommandExecuted = false;

                TrendStorageUpdater.UpdateTblRootPages(con);   // mandatory tables!
                con = TrendStorageUpdater.CloseConnection(con);
            }
            catch (SQLiteException exLite)
            {
                // as long as we can't create the index because 
                // it has already been created (perhaps by another update)
                // we can safely ignore the exception!
                if (bMandatoryCommandExecuted)
                {
                    // Code 1 is SQLite's generic SQLITE_ERROR, which is how an existing index is
                    // reported; any other code is rethrown.
                    if (IndexAlreadyExistsErrorCode != exLite.ErrorCode)
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
                // Returning here skips UpdateTblRootPages for this step; the finally block still
                // closes the connection.
                return;
            }
            finally
            {
                con = TrendStorageUpdater.CloseConnection(con);
            }
        }

        public ETrendStorageVersions TargetVersion
        {
            get
            {
                return _eTargetVersion;
            }
        }
    }
}
