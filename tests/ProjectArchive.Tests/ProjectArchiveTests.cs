/*
 * Round-trips a project archive through the archive service from the component manager. The test
 * loads a project whose folder holds one text file with a space and a percent sign in its name,
 * and adds one more file outside the project. It writes an archive with the TextFileCategory
 * items, a comment and that file, then loads the archive back and extracts it into a new folder.
 * TextFileCategory.SourceFolder is static state the category reads, so it is set before the items
 * are listed or saved. Loading returns a null project name, the comment, the additional file by
 * bare name and one item resolved back to TextFileCategory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace ProjectArchive.Tests
{
   public class ProjectArchiveTests
   {
      /// <summary>
      /// An archive with a category item, an additional file and a comment is written by the
      /// archive service that the component manager creates, then loaded and extracted to a new folder.
      /// </summary>
      [Fact]
      public void ArchiveIsWrittenLoadedAndExtracted()
      {
         // A unique folder per run, removed with everything in it by the finally block even when
         // an assertion fails.
         string root = Path.Combine(Path.GetTempPath(), "ProjectArchiveTests_" + Guid.NewGuid().ToString("N"));
         try
         {
            TextFileCategory.SourceFolder = Directory.CreateDirectory(Path.Combine(root, "project")).FullName;
            File.WriteAllText(Path.Combine(TextFileCategory.SourceFolder, "notes 100%.txt"), "item text");
            string additionalFile = Path.Combine(root, "readme.txt");
            File.WriteAllText(additionalFile, "additional text");
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProjectHandle = objectManager.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile=\"\"/>")), "Demo", TextFileCategory.SourceFolder);

            var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService5>(new Guid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}"));
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(new Guid("{6B1F0C7A-3D52-4E8B-A9C1-2F4E7D6B8C05}"));
            // GetArchiveItemIds returns full paths, so each is cut to its bare name.
            // ExtractArchiveItem later combines the id with the target folder, and with a full
            // path Path.Combine would return that path unchanged and write back into the source
            // folder.
            var items = category.GetArchiveItemIds(nProjectHandle).Select(id => (IProjectArchiveItem)new SelectedItem { Category = category, Id = Path.GetFileName(id) }).ToList();
            string archiveFile = Path.Combine(root, "Demo.projectarchive");
            using (var stream = File.Create(archiveFile))
               Assert.True(service.CreateArchiveFile(nProjectHandle, false, items, new[] { additionalFile }, "first release", stream));

            string stProjectName, stComment;
            IEnumerable<IProjectArchiveItem> loadedItems;
            IEnumerable<string> loadedFiles;
            using (var stream = File.OpenRead(archiveFile))
               service.LoadArchiveFile(stream, out stProjectName, out loadedItems, out loadedFiles, out stComment);
            Assert.Null(stProjectName);
            Assert.Equal("first release", stComment);
            Assert.Equal(new[] { "readme.txt" }, loadedFiles);
            var loadedItem = Assert.Single(loadedItems);
            Assert.Equal("notes 100%.txt", loadedItem.Id);
            Assert.IsType<TextFileCategory>(loadedItem.Category);

            string target = Directory.CreateDirectory(Path.Combine(root, "extracted")).FullName;
            // The key is the bare name LoadArchiveFile reported. The value is the destination in a
            // "files" subfolder that does not exist yet, so the final check expects the service to
            // create it.
            var additionalFiles = new Dictionary<string, string> { { "readme.txt", Path.Combine(target, "files", "readme.txt") } };
            using (var stream = File.OpenRead(archiveFile))
               Assert.True(service.ExtractArchiveFile(stream, Path.Combine(target, "Demo.project"), loadedItems, additionalFiles, null));
            Assert.Equal("item text", File.ReadAllText(Path.Combine(target, "notes 100%.txt")));
            Assert.Equal("additional text", File.ReadAllText(Path.Combine(target, "files", "readme.txt")));
         }
         finally
         {
            // Recursive, so the project, archive and extracted folders all go.
            Directory.Delete(root, true);
         }
      }
   }
}
