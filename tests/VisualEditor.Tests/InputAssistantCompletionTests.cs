/*
 * Provides the single-line IEC text editor the host hands out, built on a WinForms TextBox, which
 * keeps the completion callback it is given so the test can call it directly. The test builds two
 * item categories with Moq and lets IntellisenseUtils fill a panel with this editor. It then calls
 * the stored callback and checks that non-selectable items are left out and that duplicate names
 * appear once. It also runs the type-match utility's completion for a single category set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualEditor.Tests
{
   /// <summary>The single-line IEC editor the host hands out: a text box that keeps its completion callback.</summary>
   [SystemInterface("PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor")]
   public class TestSingleLineIECTextEditor : ISingleLineIECTextEditor
   {
      /// <summary>
      /// Text, colours, font, bounds and selection all read or write this one TextBox, which is
      /// also the control placed in the panel.
      /// </summary>
      private readonly TextBox _textBox = new TextBox();
      /// <summary>
      /// Stays null until SetIntelliSenseItemsCallback runs; the test casts the editor to this
      /// class to call it.
      /// </summary>
      internal IntelliSenseItemsCallback Completion { get; private set; }
      public Control Control => _textBox;
      public string Text { get => _textBox.Text; set => _textBox.Text = value; }
      /// <summary>
      /// Write-only: bounds can be set but not read back through the interface.
      /// </summary>
      public Rectangle Bounds { set => _textBox.Bounds = value; }
      public Color BackColor { get => _textBox.BackColor; set => _textBox.BackColor = value; }
      public Color ForeColor { get => _textBox.ForeColor; set => _textBox.ForeColor = value; }
      public Font Font { get => _textBox.Font; set => _textBox.Font = value; }
      /// <summary>
      /// An auto-property, so the test can check that the same array instance was stored.
      /// </summary>
      public IInputAssistantCategory[] InputAssistantCategories { get; set; }
      public int SelectionStart => _textBox.SelectionStart;
      public int SelectionLength => _textBox.SelectionLength;
      public void Select(int nStart, int nLength) => _textBox.Select(nStart, nLength);
      public void SelectAll() => _textBox.SelectAll();
      public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback) => Completion = callback;
      /// <summary>
      /// The user input callback is discarded.
      /// </summary>
      public void SetUserInputCallback(UserInputCallback callback) { }
      public event KeyPressEventHandler KeyPress { add => _textBox.KeyPress += value; remove => _textBox.KeyPress -= value; }
      public event CaretUpdateCallback CaretUpdated { add { } remove { } }
   }

   public class InputAssistantCompletionTests
   {
      static InputAssistantCompletionTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InputAssistantCompletionTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Items are selectable unless stated otherwise.
      /// </summary>
      private static IInputAssistantItem Item(string stName, string stType, bool bSelectable = true)
      {
         var item = new Mock<IInputAssistantItem>();
         item.SetupGet(i => i.Name).Returns(stName);
         item.SetupGet(i => i.Type).Returns(stType);
         item.SetupGet(i => i.Selectable).Returns(bSelectable);
         return item.Object;
      }

      /// <summary>
      /// GetItems answers only for the arguments false, nProjectHandle and gdObject; any other call
      /// gets Moq's default null. A non-empty completion list therefore proves the query used
      /// project 3 and this object.
      /// </summary>
      private static IInputAssistantCategory Category(int nProjectHandle, Guid gdObject, params IInputAssistantItem[] items)
      {
         var category = new Mock<IInputAssistantCategory>();
         category.Setup(c => c.GetItems(false, nProjectHandle, gdObject)).Returns(items);
         return category.Object;
      }

      /// <summary>The frame selection's filter field fills its panel with the host's IEC text field, which offers the
      /// given categories; its completion lists their selectable items for the edited object, each name once. The
      /// type-matched variable cell completes an empty path from its own categories the same way, without keywords.</summary>
      [Fact]
      public void TheTextFieldCompletesFromItsCategoriesItems()
      {
         Guid gdObject = Guid.NewGuid();
         // xStart is in both categories. Folder is not selectable and has an empty type.
         var categories = new[]
         {
            Category(3, gdObject, Item("xStart", "BOOL"), Item("Folder", "", false)),
            Category(3, gdObject, Item("xStart", "BOOL"), Item("iCount", "INT")),
         };
         var panel = new Panel();

         ISingleLineIECTextEditor editor = IntellisenseUtils.FillWithIntellisenseControl(panel, 3, gdObject, categories);

         // Assert.Single fails unless the panel holds exactly one control, and returns that
         // control.
         Assert.Same(editor.Control, Assert.Single(panel.Controls.Cast<Control>()));
         Assert.Equal(DockStyle.Fill, editor.Control.Dock);
         Assert.Same(categories, editor.InputAssistantCategories);
         ((TestSingleLineIECTextEditor)editor).Completion(string.Empty, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bKeywords);
         // Trace: the first category gives xStart and drops Folder as unselectable; the second
         // gives a duplicate xStart, which is skipped, and iCount. The result is xStart, iCount,
         // with their types as descriptions.
         Assert.Equal(new[] { "xStart", "iCount" }, texts);
         Assert.Equal(new[] { "BOOL", "INT" }, descriptions);
         Assert.True(bKeywords);

         // A single-space prefix and INT type-match data still give both items, but keywords are
         // no longer offered.
         new InputAssistantUtilitiesForTypeMatch(3, gdObject, categories).GeneralIntellisenseCallbackHelperForSpecificCategory(" ",
            out icons, out texts, out descriptions, out bKeywords, new CallbackVariableMatchTypeData("INT", false));
         Assert.Equal(new[] { "xStart", "iCount" }, texts);
         Assert.False(bKeywords);
      }
   }
}
