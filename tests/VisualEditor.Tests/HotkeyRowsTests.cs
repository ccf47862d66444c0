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
   public class HotkeyRowsTests
   {
      private static readonly Guid HotkeysEditorTypeGuid = new Guid("{6A4AB60C-A1D1-4a3d-91C3-C41798FF1D40}");
      private static readonly Guid HotkeyConfigurationTypeGuid = new Guid("{5D3B9F96-753F-4768-BBCC-DBBD5F7B2788}");
      private static readonly Guid AllStandardKeysTypeGuid = new Guid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}");
      private static readonly Guid AccessRightHotkeyInfoTypeGuid = new Guid("{A3B6B8FE-0798-47B4-87EC-1B2AF444EB76}");

      static HotkeyRowsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HotkeyRowsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      private static IObjectManager22 ObjectMgr => (IObjectManager22)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static IHotkeysConfiguration CreateConfiguration()
      {
         var config = Assert.IsAssignableFrom<IHotkeysConfiguration>(ComponentManager.Singleton.CreateInstance(HotkeyConfigurationTypeGuid));
         config.Initialize(0x7000000000, 0xFFFF00000);
         return config;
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

      /// <summary>A visualization made for the test, as in the hotkeys editor's tests: an object with a type guid that
      /// holds the given hotkeys; a copy is itself.</summary>
      private sealed class Visualization : Castle.DynamicProxy.IInterceptor
      {
         private readonly IHotkeysConfiguration _hotkeys;

         private Visualization(IHotkeysConfiguration hotkeys) { _hotkeys = hotkeys; }

         internal static IVisualObject4 Create(IHotkeysConfiguration hotkeys)
         {
            var options = new ProxyGenerationOptions();
            options.AdditionalAttributes.Add(CustomAttributeInfo.FromExpression(() => new TypeGuidAttribute("{90E63EA3-F05C-4D2C-B7DD-EC8715C97CC9}")));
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

      private static IEnumerable<Control> AllControls(Control parent)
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
