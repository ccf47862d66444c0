/*
 * Brings a trend storage file to Version4_TblDiagramConfiguration by creating
 * TblDiagramConfiguration with a (ConfId DESC, VarIdx ASC) index and then refreshing TblRootPages.
 * Any SQLite error propagates to the caller after the connection is closed.
 */
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    internal sealed class TblDiagramConfigurationCreator 
        : TrendStorageUpdater, ITrendStorageUpdater
    {
        internal TblDiagramConfigurationCreator(string stTrendStorageFileName)
            : base(stTrendStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = TrendStorageUpdater.OpenConnection(_stTrendStorageFileName);
                // Plain CREATE TABLE fails if the table already exists, and the exception
                // propagates.
                TrendStorageUpdater.ExecuteCommand(con, "CREATE TABLE TblDiagramConfiguration (ConfId INTEGER, VarIdx INTEGER, DiagramId TEXT, YAxisDescription TEXT, YAxisDescriptionTextID TEXT)");
                TrendStorageUpdater.ExecuteCommand(con, "CREATE INDEX IdxConfIdVarIdx ON TblDiagramConfiguration (ConfId DESC, VarIdx ASC)");

                TrendStorageUpdater.UpdateTblRootPages(con);   // mandatory tables!
                // Assigning the null result makes the finally call a no-op on success.
                con = TrendStorageUpdater.CloseConnection(con);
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
                return ETrendStorageVersions.Version4_TblDiagramConfiguration;
            }
        }
    }
}
