/*
 * Thin extension helpers over a SQLite connection: one runs a statement that returns no rows, one
 * wraps a statement batch in a transaction, and two pass reader rows to a callback. Each creates
 * its own command and disposes it in a finally block, so a failing statement still releases the
 * command. The caller owns the connection and must open it.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.PackageManagement
{
  static class DatabaseExtensions
  {
    public static void ExecuteNonQuery(this SQLiteConnection sqliteConnection, string batch)
    {
      // Null or empty text does nothing; it is not an error.
      if (string.IsNullOrEmpty(batch))
        return;
      SQLiteCommand cmd = null;
      try
      {
        cmd = new SQLiteCommand(batch, sqliteConnection);
        cmd.ExecuteNonQuery();
      }
      finally
      {
        cmd?.Dispose();
      }
    }
    internal static void ExecuteBatch(this SQLiteConnection conn, string stQuery)
    {
      if (string.IsNullOrEmpty(stQuery))
        return;

      bool bTransactionBegun = false;
      conn.ExecuteNonQuery("BEGIN TRANSACTION;");
      try
      {
        bTransactionBegun = true;
        conn.ExecuteNonQuery(stQuery);
        // END TRANSACTION is SQLite's synonym for COMMIT, so the batch's changes become visible
        // together.
        conn.ExecuteNonQuery("END TRANSACTION;");
      }
      catch
      {
        // The rollback runs only once BEGIN has succeeded, and the original exception is then
        // rethrown to the caller.
        if (bTransactionBegun)
          conn.ExecuteNonQuery("ROLLBACK TRANSACTION;");
        throw;
      }
    }

    internal static void ExecuteQueryAllRows(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
    {
      SQLiteCommand command = null;
      try
      {
        command = new SQLiteCommand(stQuery, conn);
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
          // Every row is handed over through the same reader instance, so the callback must copy
          // values before it returns. An empty result never calls it.
          if (reader.HasRows)
          {
            while (reader.Read())
            {
              rowAction(reader);
            }
          }
        }
      }
      finally
      {
        command?.Dispose();
      }
    }

    internal static void ExecuteQueryFirstRow(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
    {
      SQLiteCommand command = null;
      try
      {
        command = new SQLiteCommand(stQuery, conn);
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
          // Only the first row is offered and later rows stay unread; an empty result skips the
          // callback.
          if (reader.HasRows && reader.Read())
          {
            rowAction(reader);
          }
        }
      }
      finally
      {
        command?.Dispose();
      }
    }
  }
}
