using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.RendererEditor;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element model's text box editors of the property view, as the property tree generator hands them out.</summary>
   public class PropertyEditorTests
   {
      private sealed class Row : IPropertyViewNodeDescription
      {
         public Row(object value) { Value = value; }
         public object Value { get; }
         public Rectangle Bounds => new Rectangle(0, 0, 100, 16);
         public Font Font => SystemFonts.DefaultFont;
         public Color BackColor => Color.White;
         public Color ForeColor => Color.Black;
         public HorizontalAlignment Alignment => HorizontalAlignment.Left;
      }

      private static object Edit(IPropertyViewEditor editor, object value, string typed)
      {
         var row = new Row(value);
         bool complete = false;
         using (Control box = editor.BeginEdit(row, 0, '\0', ref complete))
         {
            box.Text = typed;
            return editor.AcceptEdit(row, box);
         }
      }

      /// <summary>The slider's scale proportion shows its stored negative value as a percentage and stores the typed
      /// percentage clamped to 0..100 and negated; text that is no number is stored as 0.</summary>
      [Fact]
      public void TheSliderScaleProportionIsShownPositiveAndStoredClampedAndNegated()
      {
         IPropertyViewEditor editor = new SliderScaleProportionEditorFactory().CreatePropertyViewEditor(System.Guid.Empty);
         var row = new Row((short)-35);
         bool complete = false;
         using (Control box = editor.BeginEdit(row, 0, '\0', ref complete))
            Assert.Equal("35", box.Text);

         Assert.Equal((short)-100, Edit(editor, (short)-35, "250"));
         Assert.Equal((short)-40, Edit(editor, (short)-35, "40"));
         Assert.Equal((short)0, Edit(editor, (short)-35, "much"));
      }

      /// <summary>A font size is edited as the renderer shows it: "14 &lt;px&gt;" or "14 px" names the unit, a bare
      /// expression keeps the unit the value had.</summary>
      [Fact]
      public void AFontSizeIsEditedWithItsUnit()
      {
         var factory = new FontSizeVariableTreeTableViewEditorFactory(0, System.Guid.Empty, null, new[] { "pt", "px" });
         IPropertyViewEditor editor = factory.CreatePropertyViewEditor(System.Guid.Empty);
         var old = new FontSizeObject("12", "pt");

         var row = new Row(old);
         bool complete = false;
         using (Control box = editor.BeginEdit(row, 0, '\0', ref complete))
            Assert.Equal("12 <pt>", box.Text);

         var named = Assert.IsType<FontSizeObject>(Edit(editor, old, "14 <px>"));
         Assert.Equal("14", named.Expression);
         Assert.Equal("px", named.Unit);
         var plain = Assert.IsType<FontSizeObject>(Edit(editor, old, "nSize px"));
         Assert.Equal("nSize", plain.Expression);
         Assert.Equal("px", plain.Unit);
         var bare = Assert.IsType<FontSizeObject>(Edit(editor, old, "nSize"));
         Assert.Equal("nSize", bare.Expression);
         Assert.Equal("pt", bare.Unit);
      }

      /// <summary>A time typed into the time editor is read as number-unit parts summed to milliseconds; a part with
      /// no known unit (the "T#" prefix, a bare number) adds nothing.</summary>
      [Fact]
      public void ATypedTimeIsSummedFromItsUnitParts()
      {
         var editor = new PELTELOR.ElreVia.VisualElem.RendererEditor.Time.TimeTreeTableViewEditor(false);
         object Accept(string typed)
         {
            using (var box = new TextBox { Text = typed })
               return editor.AcceptEdit(new Row(0L), box);
         }

         Assert.Equal(5400000L, Accept("1h30m"));
         Assert.Equal(8L * 24 * 3600 * 1000, Accept("1w1d"));
         Assert.Equal(2000L, Accept("1s1s"));
         Assert.Equal(120250L, Accept("T#2m250ms"));
         Assert.Equal(0L, Accept("500"));
      }
   }
}
