using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using _3S.ElreVia.ProjectCompare;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace NvlEditor.Tests
{
   /// <summary>The NVL editor's diff viewer (part 181), which the project compare opens on two network variable lists (336).</summary>
   public class NvlEditorTests
   {
      private static readonly Guid NVLEmbeddedDiffViewerFactoryTypeGuid = new Guid("{679dea7b-e24b-4fb2-99fc-d9def142e603}");
      private static readonly Guid NVLObjectTypeGuid = new Guid("{722BC402-E00B-490a-8138-0A7D01B3426E}");
      private const string Declaration = "VAR_GLOBAL\n  nCount : INT;\nEND_VAR";

      static NvlEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(NvlEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private readonly int _nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());

      /// <summary>An NVL that the host created by its type guid, added to the project.</summary>
      private Guid AddNvl(string stDeclaration, string stTaskName)
      {
         var nvl = (INVLObject)ComponentManager.Singleton.CreateInstance(NVLObjectTypeGuid);
         ((ITextVarDeclObject)nvl.Interface).TextDocument.Text = stDeclaration;
         nvl.TaskName = stTaskName;
         return ObjectMgr.AddObject(_nHandle, Guid.Empty, Guid.NewGuid(), nvl, "NVL", -1);
      }

      private static IEnumerable<T> FindAll<T>(Control control) where T : Control =>
         (control is T t ? new[] { t } : Enumerable.Empty<T>()).Concat(control.Controls.Cast<Control>().SelectMany(FindAll<T>));

      /// <summary>
      /// As the project compare does for two lists: the declarations are shown side by side; a line typed into the merge
      /// pane reaches the left list when the viewer is finished with commit.
      /// </summary>
      [Fact]
      public void TheViewerShowsBothDeclarationsAndALineTypedInTheMergeReachesTheLeftList()
      {
         Guid leftGuid = AddNvl(Declaration, "Task");
         Guid rightGuid = AddNvl(Declaration.Replace("INT", "DINT"), "Task");
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(NVLEmbeddedDiffViewerFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(INVLObject), new[] { typeof(IVarDeclObject) }));

         using (var form = new Form())
         {
            IEmbeddedDiffViewer viewer = factory.Create(_nHandle, leftGuid, _nHandle, rightGuid, false, false, false, "Left", "Right");
            viewer.EmbeddedControl.Dock = DockStyle.Fill;
            form.Controls.Add(viewer.EmbeddedControl);
            form.Show();
            viewer.UpdateContents(false);
            ((IEmbeddedDiffViewer2)viewer).SetDisplayMode(DiffDisplayMode.ThreeWayMerge);

            SynEdControl[] panes = FindAll<SynEdControl>(viewer.EmbeddedControl).ToArray();
            string[] texts = panes.Select(p => p.Text.Replace("\r\n", "\n")).ToArray();
            Assert.Contains(texts, t => t.Contains("nCount : INT;"));
            Assert.Contains(texts, t => t.Contains("nCount : DINT;"));

            SynEdTextArea merge = panes.Single(p => !p.Buffer.ReadOnly).TextArea;
            merge.Select(merge.Text.IndexOf("END_VAR"), 0);
            merge.SelectedText = "  bReady : BOOL;\n";
            viewer.Finish(true);
         }

         var saved = (INVLObject)ObjectMgr.GetObjectToRead(_nHandle, leftGuid).Object;
         Assert.Contains("  bReady : BOOL;\nEND_VAR", ((ITextVarDeclObject)saved.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }

      /// <summary>
      /// The list's settings pane is shown only where the two lists' settings differ, and its changes count with the
      /// declarations'; the factory takes only NVLs with one declaration.
      /// </summary>
      [Fact]
      public void TheSettingsPaneIsShownOnlyWhereTheListsSettingsDiffer()
      {
         Guid leftGuid = AddNvl(Declaration, "Task");
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(NVLEmbeddedDiffViewerFactoryTypeGuid);
         Assert.False(factory.AcceptsObjectType(typeof(IGVLObject), new[] { typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(INVLObject), new[] { typeof(IVarDeclObject), typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(INVLObject), null));

         foreach (var (rightGuid, bShown) in new[] { (AddNvl(Declaration, "Task"), false), (AddNvl(Declaration, "OtherTask"), true) })
         {
            using (var form = new Form())
            {
               IEmbeddedDiffViewer viewer = factory.Create(_nHandle, leftGuid, _nHandle, rightGuid, false, false, false, "Left", "Right");
               form.Controls.Add(viewer.EmbeddedControl);
               form.Show();
               viewer.UpdateContents(false);
               Assert.Equal(bShown, viewer.EmbeddedControl.Controls.OfType<SplitContainer>().Single().Visible);
               Assert.Equal(bShown ? 1 : 0, viewer.ChangesCount + viewer.AdditionsCount + viewer.DeletionsCount);
            }
         }
      }
   }

   /// <summary>The host's line scanner in these tests: a token for each word, so that the declarations' lines compare by their words.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILineScanner")]
   public class WordLineScanner : ILineScanner
   {
      public ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bCollectTokens, out ILineScannerToken[] tokens)
      {
         tokens = Regex.Matches(stLine, @"\S+").Cast<System.Text.RegularExpressions.Match>().Select(m => Mock.Of<ILineScannerToken>(t => t.Type == TokenType.Ident && t.LineOffset == m.Index && t.Length == m.Length)).ToArray();
         return context;
      }
   }
}
