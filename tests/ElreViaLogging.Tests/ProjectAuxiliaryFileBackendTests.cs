/*
 * Runs the project auxiliary file log backend through the real component manager. The static
 * constructor makes the test assembly's folder both the root folder and the plug-ins folder. The
 * SystemInterface classes here then provide the host's project manager, archive writer and reader,
 * user management and message service. The test loads a minimal project from memory and publishes
 * its handle through TestProjectManager.PrimaryHandle before anything is saved. It then saves
 * batches, counts and reads them back after Reset, and clears them, checking that the project's
 * auxiliary file entries are gone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.UserManagement;
using _3S.ElreVia.Logging;
using Xunit;

namespace ElreViaLogging.Tests
{
   /// <summary>The host's projects: the primary project is the one the test loaded.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// -1 means no project is loaded, so PrimaryProject is null. The field is static so the
      /// instance that the component manager creates sees the handle the test sets.
      /// </summary>
      public static int PrimaryHandle = -1;
      /// <summary>
      /// Each read builds a fresh Moq object whose only set-up member is Handle, so two reads never
      /// return the same instance; other members return Moq defaults.
      /// </summary>
      public IProject PrimaryProject => PrimaryHandle < 0 ? null : Mock.Of<IProject>(p => p.Handle == PrimaryHandle);
      /// <summary>
      /// With no project loaded, this array holds one null element rather than being empty.
      /// </summary>
      public IProject[] Projects => new[] { PrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle);
      /// <summary>
      /// Adding and removing handlers does nothing, so no project switch is ever announced through
      /// these three events.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The host's binary archive writer and reader, which the logging plug-in's bag asks for; the binary backend tested does not use them.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      /// <summary>
      /// Every member throws NotSupportedException, so any use of the writer makes the calling code
      /// fail.
      /// </summary>
      public void Initialize(string stFileName, Encoding encoding) => throw new NotSupportedException();
      public void Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      /// <summary>
      /// Every member throws NotSupportedException, as with the writer.
      /// </summary>
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>The host's user management, which the bag also asks for; the backend does not use it.</summary>
   [SystemInterface("PELTELOR.ElreVia.UserManagement.IUserManagement")]
   public class TestUserManagement : IUserManagement
   {
      /// <summary>
      /// Explicit implementations, reachable only through the interface; each method throws
      /// NotSupportedException and the event ignores its handlers.
      /// </summary>
      IUserList IUserManagement.GetUsers(int nProjectHandle) => throw new NotSupportedException();
      IUserAuthentication IUserManagement.GetAuthentication(int nProjectHandle) => throw new NotSupportedException();
      IGroupList IUserManagement.GetGroups(int nProjectHandle) => throw new NotSupportedException();
      ISession IUserManagement.GetSession(int nProjectHandle) => throw new NotSupportedException();
      IGroup[] IUserManagement.GetGroupsOfUser(int nProjectHandle, Guid userId) => throw new NotSupportedException();
      bool IUserManagement.CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, bool bSilent) => throw new NotSupportedException();
      bool IUserManagement.CheckPermissionForGroup(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, Guid groupId) => throw new NotSupportedException();
      IPermissionCheckerFactory[] IUserManagement.GetAllPermissionCheckerFactories() => throw new NotSupportedException();
      event RequestAuthorizationEventHandler IUserManagement.RequestAuthorization { add { } remove { } }
   }

   /// <summary>The host's message service, which the bag also asks for.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// A reported error turns into an InvalidOperationException carrying the message text, so it
      /// fails the test. Warnings are dropped, and the other members throw NotSupportedException.
      /// </summary>
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = default; throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) { throw new NotSupportedException(); }
   }

   public class ProjectAuxiliaryFileBackendTests
   {
      /// <summary>
      /// The type GUID through which the component manager creates the backend under test.
      /// </summary>
      private static readonly Guid BackendTypeGuid = new Guid("{E0B49505-F518-4663-B084-7AC1D68AF268}");

      [TypeGuid("{8C41D2E7-3B9A-4F60-A1D5-7E2C9B4F0A36}")]
      private class ProjectCategory : ILogCategory
      {
         public ILogSubCategory SubCategory => null;
         public LogCategoryValidity Validity => LogCategoryValidity.ProjectOnly;
         public ILogBackend Backend => null;
      }

      static ProjectAuxiliaryFileBackendTests()
      {
         // Runs once, before the class is first used, so the component manager searches the build
         // output folder for plug-ins and for the SystemInterface classes in this file.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ProjectAuxiliaryFileBackendTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The component manager creates the backend; batches saved into the primary project's auxiliary files are counted
      /// and read back in order, and cleared with the files.
      /// </summary>
      [Fact]
      public void SavedBatchesAreReadBackFromTheProjectsAuxiliaryFilesUntilCleared()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The project document is read from a memory stream, and the returned handle becomes the
         // one that TestProjectManager reports as primary.
         TestProjectManager.PrimaryHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         var backend = (ProjectAuxiliaryFileBackend)ComponentManager.Singleton.CreateInstance(BackendTypeGuid);
         backend.Category = new ProjectCategory();

         // Two batches are saved, first with one entry and then with two, which makes the three
         // entries counted after Reset.
         backend.Save(new ILogEntry[] { new GlobalLogEntry(new DateTime(2026, 12, 14, 10, 0, 0), "Download started", LogSeverity.Unknown) });
         backend.Save(new ILogEntry[] { new GlobalLogEntry(new DateTime(2026, 12, 14, 10, 1, 0), "Download done", LogSeverity.Unknown), new GlobalLogEntry(new DateTime(2026, 12, 14, 10, 2, 0), "Login", LogSeverity.Unknown) });

         backend.Reset();
         // 1 + 2 = 3 entries across both batches.
         Assert.Equal(3, backend.EntriesCount);
         ILogEntry[] entries;
         // The first argument is the count and the second the start index: starting at index 1 and
         // asking for 10 returns only the two remaining entries, so a count past the end is cut
         // short.
         backend.Read(10, 1, out entries);
         Assert.Equal(new[] { "Download done", "Login" }, entries.Select(e => e.Text).ToArray());

         // A batch that would overfill the first file goes into a second one; a read goes on into it, and an entry with
         // a position keeps its object name.
         backend.Save(Enumerable.Range(0, 998).Select(i => (ILogEntry)new ObjectPositionLogEntry(new DateTime(2026, 12, 14, 10, 3, 0), "Step " + i, LogSeverity.Unknown, "Axis", Guid.NewGuid(), 12, 2, 4)).ToArray());
         // After the 3 earlier entries, the batch of 998 makes 1001. Reading 4 from index 1
         // returns the last two entries of the earlier batches followed by the first two of the
         // new batch.
         backend.Read(4, 1, out entries);
         Assert.Equal(new[] { "Download done", "Login", "Step 0", "Step 1" }, entries.Select(e => e.Text).ToArray());
         // Index 2 of the result is "Step 0", the first entry of the large batch, and it comes
         // back as an ObjectPositionLogEntry.
         Assert.Equal("Axis", ((ObjectPositionLogEntry)entries[2]).ObjectName);

         backend.Clear();
         Assert.Equal(0, backend.EntriesCount);
         // Clear empties the backend's count and also removes the auxiliary file entries from the
         // project itself.
         Assert.Empty(objectMgr.GetAuxiliaryFileEntries(TestProjectManager.PrimaryHandle));
      }
   }
}
