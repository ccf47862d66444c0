using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element model's text list search, on a project of the host with text lists of each kind.</summary>
   public class TextListSearchTests : IDisposable
   {
      private readonly string _folder = Path.Combine(Path.GetTempPath(), "TextListSearchTests_" + Guid.NewGuid().ToString("N"));
      private readonly IObjectManager _objectManager;
      private readonly int _nHandle;

      static TextListSearchTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TextListSearchTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      public TextListSearchTests()
      {
         _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Directory.CreateDirectory(_folder);
         using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project Profile=\"Test\" />")))
            _nHandle = _objectManager.LoadProject(stream, "Visu.project", _folder);
         _objectManager.AddObject(_nHandle, Guid.Empty, Guid.NewGuid(), new TextListObject(), "Labels", -1);
         _objectManager.AddObject(_nHandle, Guid.Empty, Guid.NewGuid(), new GlobalTextListObject(), "GlobalTextList", -1);
         _objectManager.AddObject(_nHandle, Guid.Empty, Guid.NewGuid(), new TextListEnumerationObject(), "E_Modes", -1);
      }

      public void Dispose()
      {
         _objectManager.CloseProject(_nHandle);
         Directory.Delete(_folder, true);
      }

      private string[] Search(TextListSearchFilter filter)
      {
         return TextLibSearcher.GetAllTextLists(_nHandle, Guid.Empty, filter).Select(mos => mos.Name).OrderBy(name => name).ToArray();
      }

      /// <summary>The filter picks the kinds it names: the global text list is a text list of its own kind, not a plain one.</summary>
      [Fact]
      public void TheFilterPicksTheTextListKindsItNames()
      {
         Assert.Equal(new[] { "Labels" }, Search(new TextListSearchFilter(false, true, false, false)));
         Assert.Equal(new[] { "GlobalTextList" }, Search(new TextListSearchFilter(true, false, false, false)));
         Assert.Equal(new[] { "E_Modes", "GlobalTextList", "Labels" }, Search(new TextListSearchFilter(true, true, true, false)));
      }

      /// <summary>The text list editor that the host serves for a text list id box completes the text typed so far to the
      /// one text list the filter admits that starts with it, and reports that to those registered.</summary>
      [Fact]
      public void TheTextListEditorCompletesATypedPrefixToTheOneTextListThatStartsWithIt()
      {
         var editor = (IInputAssistantTextListEditor)ComponentManager.Singleton.CreateInstanceOf(typeof(IInputAssistantTextListEditor));
         var textBox = new System.Windows.Forms.TextBox { Text = "lab" };
         object reported = null;
         editor.SetWorkingTextBox(textBox);
         editor.RegisterIntelliSenseDoneEvent((sender, e) => reported = sender);
         editor.Initialize(_nHandle, Guid.Empty);
         var complete = editor.GetType().GetMethod("TextBoxCharacterHandler");

         complete.Invoke(editor, new object[] { 'b', new TextListSearchFilter(true, true, false, false) });

         Assert.Equal("Labels", textBox.Text);
         Assert.Same(textBox, reported);
      }
   }
}
