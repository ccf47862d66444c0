/*
 * Two separate checks. A LoggerServiceDatabase that failed to connect to a missing file can still
 * connect to an existing one and store and read back an entry. A RuntimePasswordPolicy built from
 * an expiration setting of zero days can be used to create and dispose a PasswordPolicyDialog
 * without throwing.
 */
using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy;
using Xunit;

namespace DeviceCommunication.Tests
{
   public class LoggerAndPolicyMendTests
   {
      [Fact]
      public void TheLogDatabaseConnectsToAnExistingFileAfterAMissingOneWasRefused()
      {
         // The "N" GUID format gives a unique folder name, so runs never share a database file.
         string stDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stDir);
         var database = new LoggerServiceDatabase();
         try
         {
            // The same database object is reused after this refused connect.
            Assert.ThrowsAny<Exception>(() => database.Connect(Path.Combine(stDir, "missing.db")));

            string stFile = Path.Combine(stDir, "log.db");
            // An empty, zero-byte file is enough for Connect to succeed.
            File.WriteAllBytes(stFile, new byte[0]);
            database.Connect(stFile);
            database.AddEntries(new[] { Mock.Of<ILoggerEntries>(e => e.Info == "Application started") });

            Assert.Equal("Application started", Assert.Single(database.GetEntries(10, 0)).Info);
         }
         finally
         {
            // Runs even when an assertion fails; the folder and its file are then deleted
            // recursively.
            database.Disconnect();
            Directory.Delete(stDir, true);
         }
      }

      [Fact]
      public void ThePasswordPolicyDialogOpensForADeviceReportingZeroExpirationDays()
      {
         // The setting names the user management component's password expiration key and reports 0
         // as its integer value.
         var days = new Mock<ISecuritySetting>();
         days.SetupGet(s => s.Component).Returns("CmpUserMgr");
         days.SetupGet(s => s.Key).Returns("SECURITY.Password.Expiration.TimeoutDays");
         days.SetupGet(s => s.EditableItem).Returns(Mock.Of<ISecurityItemEditable>(i => i.IntegerValue == 0));
         var policy = new RuntimePasswordPolicy();
         policy.InitializeFromSecuritySettings(new[] { days.Object });

         // Record.Exception returns null when nothing is thrown; the dialog is created and
         // disposed without being shown.
         Assert.Null(Record.Exception(() => new PasswordPolicyDialog(policy).Dispose()));
      }
   }
}
