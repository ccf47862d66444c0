/*
 * Checks the category-to-id mapping together with the fully buffered entry collection. The id
 * obtained for a category is used to add an entry, which must raise EntryAdded once. The entry
 * then waits in the to-store list until AllEntriesStored is called for that id, and it can still
 * be read afterwards through GetEntries.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Logging;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Logging;
using Xunit;

namespace ElreViaLogging.Tests
{
   public class LogEntriesBufferTests
   {
      [TypeGuid("{5B0C2E4A-61D7-4F7B-9D0B-2A0E6C3F1A11}")]
      private class TestCategory : ILogCategory
      {
         public ILogSubCategory SubCategory => null;
         public LogCategoryValidity Validity => LogCategoryValidity.ProjectOnly;
         public ILogBackend Backend => null;
      }

      /// <summary>
      /// A message logged under its category's id is announced and waits in the unsaved tail that
      /// is handed to the backend, until it is marked as stored.
      /// </summary>
      [Fact]
      public void LoggedEntryIsAnnouncedAndHandedToTheBackendOnce()
      {
         LogCategoriesCollection categories = new LogCategoriesCollection(new IdManager());
         TestCategory category = new TestCategory();
         int iId = categories.GetIdForLogCategory(category);
         // A different instance of the same category class gets the same id, so the id is not tied
         // to the object instance.
         Assert.Equal(iId, categories.GetIdForLogCategory(new TestCategory()));

         FullyBufferedLogEntriesCollection buffer = new FullyBufferedLogEntriesCollection();
         List<ILogEntry> announced = new List<ILogEntry>();
         buffer.EntryAdded += (id, entry) => announced.Add(entry);
         GlobalLogEntry logged = new GlobalLogEntry(new DateTime(2026, 12, 13), "Download done", LogSeverity.Unknown);
         buffer.AddEntry(iId, logged, category.Backend);

         Assert.Same(logged, Assert.Single(announced));
         Assert.Same(logged, Assert.Single(buffer.GetEntriesToStore(iId)));
         buffer.AllEntriesStored(iId);
         Assert.Empty(buffer.GetEntriesToStore(iId));
         ILogEntry[] entries;
         // Stored entries stay readable: AllEntriesStored empties only the list that is handed out
         // for storing.
         buffer.GetEntries(iId, category.Backend, 0, 10, out entries);
         Assert.Equal("Download done", Assert.Single(entries).Text);
      }
   }
}
