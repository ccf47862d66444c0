using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Castle.DynamicProxy;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualEditor.Tests
{
   public class HotkeysEditorTests
   {
      private static readonly Guid HotkeysEditorTypeGuid = new Guid("{6A4AB60C-A1D1-4a3d-91C3-C41798FF1D40}");
      private static readonly Guid HotkeyConfigurationTypeGuid = new Guid("{5D3B9F96-753F-4768-BBCC-DBBD5F7B2788}");
      private static readonly Guid AllStandardKeysTypeGuid = new Guid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}");
      private static readonly Guid AccessRightHotkeyInfoTypeGuid = new Guid("{A3B6B8FE-0798-47B4-87EC-1B2AF444EB76}");
      private const long HotkeysStart = 0x7000000000;
      private const long ElementNumberMask = 0xFFFF00000;

      static HotkeysEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HotkeysEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded: the object manager part (596) serves.
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      private static IObjectManager22 ObjectMgr => (IObjectManager22)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static IHotkeysConfiguration CreateConfiguration()
      {
         var config = Assert.IsAssignableFrom<IHotkeysConfiguration>(ComponentManager.Singleton.CreateInstance(HotkeyConfigurationTypeGuid));
         config.Initialize(HotkeysStart, ElementNumberMask);
         return config;
      }

      /// <summary>A visualization in a project, its hotkeys made for the test: Ctrl+F1 clicks element 3. The host
      /// creates the hotkeys editor by its type guid and hands it the visualization's editor; the editor shows the
      /// hotkey and an empty row, and a key typed into the empty row adds a hotkey to the visualization's
      /// configuration.</summary>
      [Fact]
      public void TheEditorShowsTheVisualizationsHotkeysAndAnAddedOneReachesTheConfiguration()
      {
         IHotkeysConfiguration config = CreateConfiguration();
         config.AddHotkeyInput(config.CreateHotkey("F1", HotkeyModifiers.Ctrl, true, config.ActionFactory.CreateMouseAction(), 3));
         int nProject = ObjectMgr.CreateProject(Path.GetTempPath(), "Test profile", new Profile());
         IVisualObject4 visu = Visualization.Create(config);
         Guid gdVisu = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), visu, "Visu", -1);
         var baseEditor = new Mock<IEditor>();
         baseEditor.SetupGet(e => e.ProjectHandle).Returns(nProject);
         baseEditor.SetupGet(e => e.ObjectGuid).Returns(gdVisu);
         baseEditor.Setup(e => e.GetObjectToRead()).Returns(() => ObjectMgr.GetObjectToRead(nProject, gdVisu));
         // As the host's editor, the object is taken for modification once and kept while the editor changes it.
         var toModify = new Lazy<IMetaObject>(() => ObjectMgr.GetObjectToModify(nProject, gdVisu));
         baseEditor.Setup(e => e.GetObjectToModify()).Returns(() => toModify.Value);

         var editor = Assert.IsAssignableFrom<IHotkeysConfigurationEditor2>(ComponentManager.Singleton.CreateInstance(HotkeysEditorTypeGuid));
         var keys = Assert.IsAssignableFrom<IAvailableHotkeysProvider>(ComponentManager.Singleton.CreateInstance(AllStandardKeysTypeGuid));
         using (var form = new Form())
         {
            editor.Control.Dock = DockStyle.Fill;
            form.Controls.Add(editor.Control);
            form.Show();
            editor.Initialize(baseEditor.Object, new VisualObjectHotkeyConfigurationProvider(), keys);
            Application.DoEvents();

            ITreeTableModel model = AllControls(editor.Control).OfType<TreeTableView>().Single().Model;
            ITreeTableNode sentinel = model.Sentinel;
            Assert.Equal(2, sentinel.ChildCount);
            Assert.Equal("F1", sentinel.GetChild(0).GetValue(0));
            Assert.Equal("#3", sentinel.GetChild(0).GetValue(Enumerable.Range(0, model.ColumnCount).Single(i => model.GetColumnName(i) == "Element ID")));
            Assert.Equal(string.Empty, sentinel.GetChild(1).GetValue(0));

            sentinel.GetChild(1).SetValue(0, "A");

            Assert.Equal(new[] { "F1", "A" }, config.ConfiguredHotkeys.Select(hotkey => hotkey.Hotkey.CanonicalKeyName));
            IHotkeyInput added = config.ConfiguredHotkeys.Last();
            Assert.Same(added, config.GetHotkey(added.Id));
            Assert.Equal(3, sentinel.ChildCount);
         }
      }

      /// <summary>Each hotkey gets its own id of the configuration's range; the id part of a position within the
      /// visualization finds its hotkey's text; an input added again keeps its id while no other holds it.</summary>
      [Fact]
      public void HotkeysGetIdsOfTheRangeAndPositionsFindThem()
      {
         IHotkeysConfiguration config = CreateConfiguration();
         IHotkeyInput f1 = config.AddHotkeyInput(config.CreateHotkey("F1", HotkeyModifiers.Shift | HotkeyModifiers.Ctrl, true, null, -1));
         IHotkeyInput esc = config.AddHotkeyInput(config.CreateHotkey("ESCAPE", HotkeyModifiers.None, false, null, -1));

         Assert.NotEqual(f1.Id, esc.Id);
         Assert.All(new[] { f1.Id, esc.Id }, lId => Assert.Equal(lId, lId & config.IdRangeMask));
         Assert.Equal(HotkeysStart, f1.Id & ~ElementNumberMask);
         Assert.Equal("Shift+Ctrl+F1", config.GetPositionText(f1.Id | 0x20000));
         Assert.Equal(string.Empty, config.GetPositionText(HotkeysStart | (5L << 20)));

         config.RemoveHotkeyInput(f1.Id);
         Assert.Same(f1, config.InsertHotkeyAt(0, f1));
         Assert.Equal(new[] { "F1", "ESCAPE" }, config.ConfiguredHotkeys.Select(hotkey => hotkey.Hotkey.CanonicalKeyName));
         Assert.Same(f1, config.GetHotkey(f1.Id));
      }

      /// <summary>The hotkeys editor, as the host creates it, on a visualization of a project that holds the hotkeys;
      /// its rows' model.</summary>
      private static ITreeTableModel OpenEditor(IHotkeysConfiguration config, Form form, out HotkeysEditor editor)
      {
         int nProject = ObjectMgr.CreateProject(Path.GetTempPath(), "Test profile", new Profile());
         Guid gdVisu = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Visualization.Create(config), "Visu", -1);
         var baseEditor = new Mock<IEditor>();
         baseEditor.SetupGet(e => e.ProjectHandle).Returns(nProject);
         baseEditor.SetupGet(e => e.ObjectGuid).Returns(gdVisu);
         baseEditor.Setup(e => e.GetObjectToRead()).Returns(() => ObjectMgr.GetObjectToRead(nProject, gdVisu));
         var toModify = new Lazy<IMetaObject>(() => ObjectMgr.GetObjectToModify(nProject, gdVisu));
         baseEditor.Setup(e => e.GetObjectToModify()).Returns(() => toModify.Value);

         editor = Assert.IsType<HotkeysEditor>(ComponentManager.Singleton.CreateInstance(HotkeysEditorTypeGuid));
         var keys = Assert.IsAssignableFrom<IAvailableHotkeysProvider>(ComponentManager.Singleton.CreateInstance(AllStandardKeysTypeGuid));
         editor.Dock = DockStyle.Fill;
         form.Controls.Add(editor);
         form.Show();
         editor.Initialize(baseEditor.Object, new VisualObjectHotkeyConfigurationProvider(), keys);
         Application.DoEvents();
         return AllControls(editor).OfType<TreeTableView>().Single().Model;
      }

      /// <summary>A hotkey whose standard action has no input action chosen yet (the paste check lets it in) gets its
      /// row like any other, with no action factory.</summary>
      [Fact]
      public void AHotkeyWithoutItsInputActionGetsARow()
      {
         IHotkeysConfiguration config = CreateConfiguration();
         config.AddHotkeyInput(config.CreateHotkey("F2", HotkeyModifiers.None, true, config.ActionFactory.CreateStandardAction(null), -1));
         using (var form = new Form())
         {
            ITreeTableNode sentinel = OpenEditor(config, form, out HotkeysEditor editor).Sentinel;

            Assert.Equal(2, sentinel.ChildCount);
            Assert.Equal("F2", sentinel.GetChild(0).GetValue(0));
         }
      }

      /// <summary>The down button moves a hotkey below the next one with everything it holds, its user groups too;
      /// positions of the two compare in the rows' order, and undo moves it back.</summary>
      [Fact]
      public void AMovedHotkeyKeepsItsGroupsAndItsPositionFollowsTheRows()
      {
         IHotkeysConfiguration config = CreateConfiguration();
         var f1 = (IHotkeyInput2)config.AddHotkeyInput(config.CreateHotkey("F1", HotkeyModifiers.Ctrl, true, config.ActionFactory.CreateMouseAction(), 3));
         var operators = Assert.IsAssignableFrom<IVisuAccessRightHotkeyInfo>(ComponentManager.Singleton.CreateInstance(AccessRightHotkeyInfoTypeGuid));
         operators.GroupName = "Operators";
         operators.IsOperable = true;
         f1.AccessRights = new List<IVisuAccessRightHotkeyInfo> { operators };
         IHotkeyInput esc = config.AddHotkeyInput(config.CreateHotkey("ESCAPE", HotkeyModifiers.None, false, null, -1));
         using (var form = new Form())
         {
            ITreeTableNode sentinel = OpenEditor(config, form, out HotkeysEditor editor).Sentinel;
            Assert.True(editor.ComparePositions(f1.Id, esc.Id) < 0);

            var move = new MoveHotkeyInputUndoAction(editor, (HotkeysNode)sentinel.GetChild(0), 1);
            move.Redo();

            Assert.Equal(new[] { "ESCAPE", "F1" }, config.ConfiguredHotkeys.Select(hotkey => hotkey.Hotkey.CanonicalKeyName));
            var moved = (IHotkeyInput2)config.GetHotkey(f1.Id);
            Assert.Equal("Operators", moved.AccessRights.Single().GroupName);
            Assert.Equal(3, moved.ElementId);
            Assert.True(editor.ComparePositions(f1.Id, esc.Id) > 0);

            move.Undo();
            Assert.Equal(new[] { "F1", "ESCAPE" }, config.ConfiguredHotkeys.Select(hotkey => hotkey.Hotkey.CanonicalKeyName));
            Assert.True(editor.ComparePositions(f1.Id, esc.Id) < 0);
         }
      }

      /// <summary>A visualization made for the test (the visual object class is out for now): an object of a type
      /// with a type guid, as the object manager stores it, that holds the given hotkeys; a copy is itself.</summary>
      private sealed class Visualization : Castle.DynamicProxy.IInterceptor
      {
         private readonly IHotkeysConfiguration _hotkeys;

         private Visualization(IHotkeysConfiguration hotkeys) { _hotkeys = hotkeys; }

         internal static IVisualObject4 Create(IHotkeysConfiguration hotkeys)
         {
            var options = new ProxyGenerationOptions();
            options.AdditionalAttributes.Add(CustomAttributeInfo.FromExpression(() => new TypeGuidAttribute("{7C1E5A0B-2D3F-4A6B-9C8D-0E1F2A3B4C5D}")));
            return (IVisualObject4)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IVisualObject4), options, new Visualization(hotkeys));
         }

         public void Intercept(Castle.DynamicProxy.IInvocation invocation)
         {
            Type returnType = invocation.Method.ReturnType;
            if (invocation.Method.Name == "get_Hotkeys")
               invocation.ReturnValue = _hotkeys;
            else if (invocation.Method.Name == "Clone")
               invocation.ReturnValue = invocation.Proxy;
            else if (returnType.IsValueType && returnType != typeof(void))
               invocation.ReturnValue = Activator.CreateInstance(returnType);
         }
      }

      private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
      {
         foreach (Control child in parent.Controls)
         {
            yield return child;
            foreach (Control grandChild in AllControls(child))
               yield return grandChild;
         }
      }
   }
}
