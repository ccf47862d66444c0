// Stand-in for the IDE platform's tree-table controls and tool tips (the platform host is not rebuilt): the members
// the alarm configuration editors (018) call that the other stand-in files do not give. Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>An editor whose editing control keeps a position offset (the caret's place in the text).</summary>
   public interface ITreeTableViewEditor2 : ITreeTableViewEditor
   {
      void SetPositionOffset(long lPositionOffset, Control control);

      long GetPositionOffset(Control control);
   }

   /// <summary>Renders a colour cell as a swatch of the colour and its name.</summary>
   public class ColorLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      private const int SWATCH_WIDTH = 16;

      /// <summary>The shared single-line renderer.</summary>
      public static readonly ColorLabelTreeTableViewRenderer ColorLabel = new ColorLabelTreeTableViewRenderer(false);

      public ColorLabelTreeTableViewRenderer(bool bMultiLine) : base(bMultiLine)
      {
      }

      public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         return base.GetPreferredWidth(node, nColumnIndex, g) + SWATCH_WIDTH + 2;
      }

      public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         object value = node.CellValues[nColumnIndex];
         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
         if (value is Color color)
         {
            using (SolidBrush brush = new SolidBrush(color))
               g.FillRectangle(brush, bounds.X, bounds.Y, SWATCH_WIDTH, bounds.Height);
            value = color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
         }
         g.DrawString(Convert.ToString(value), node.View.Font, GetForeColorBrush(node, nColumnIndex), new Rectangle(bounds.X + SWATCH_WIDTH + 2, bounds.Y, Math.Max(0, bounds.Width - SWATCH_WIDTH - 2), bounds.Height));
      }
   }

   public partial class CheckBoxTreeTableViewRenderer
   {
      /// <summary>The width of the check box.</summary>
      public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 16;
   }

   public partial class IconComboBoxTreeTableViewEditor
   {
      /// <summary>The entries to choose from; an editor may set them anew before each edit.</summary>
      public IconComboBoxItem[] Items
      {
         get { return _items; }
         set { _items = value ?? new IconComboBoxItem[0]; }
      }

      /// <summary>Edits the value in a drop-down list of the entries, in the bounds, colours and font of the cell.</summary>
      public virtual Control BeginEdit(object value, Rectangle bounds, Color backColor, Color foreColor, Font font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = bounds, BackColor = backColor, ForeColor = foreColor };
         if (font != null)
            comboBox.Font = font;
         comboBox.Items.AddRange(_items);
         comboBox.SelectedIndex = GetIndexToSelect(value);
         return comboBox;
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A font and its colour, the value of a font cell.</summary>
   public class ColorFont
   {
      public ColorFont(Color color, Font font)
      {
         Color = color;
         Font = font;
      }

      public Color Color { get; set; }

      public Font Font { get; set; }

      public override string ToString() => Font == null ? string.Empty : new FontConverter().ConvertToInvariantString(Font);
   }

   /// <summary>Renders a <see cref="ColorFont"/> cell as its description, in its font and colour.</summary>
   public class ColoredFontViewRenderer : LabelTreeTableViewRenderer
   {
      public ColoredFontViewRenderer(bool bMultiLine) : base(bMultiLine)
      {
      }

      /// <summary>The style editor's (668) form; the second flag is not read by the stand-in.</summary>
      public ColoredFontViewRenderer(bool bMultiLine, bool bShowColorName) : base(bMultiLine)
      {
      }

      public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         ColorFont value = node.CellValues[nColumnIndex] as ColorFont;
         if (value?.Font == null)
         {
            base.DrawCell(node, nColumnIndex, g);
            return;
         }
         using (SolidBrush brush = new SolidBrush(value.Color))
            g.DrawString(value.ToString(), value.Font, brush, node.GetBounds(nColumnIndex, CellBoundsPortion.Cell));
      }
   }

   /// <summary>Edits a <see cref="ColorFont"/> cell as the text of its font (name, size, style); the colour stays.</summary>
   public class ColoredFontTreeTableViewEditor : ITreeTableViewEditor
   {
      public ColoredFontTreeTableViewEditor()
      {
      }

      /// <summary>The style editor's (668) form; the flag is not read by the stand-in.</summary>
      public ColoredFontTreeTableViewEditor(bool bShowColor)
      {
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ColorFont value = node.CellValues[nColumnIndex] as ColorFont;
         return new TextBox { Text = Convert.ToString(value), Tag = value };
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         ColorFont old = control.Tag as ColorFont;
         Font font = (Font)new FontConverter().ConvertFromInvariantString(control.Text);
         return new ColorFont(old?.Color ?? Color.Black, font);
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }

   /// <summary>Edits a colour cell by choosing one of the known colours (the system colours too, where asked).</summary>
   public class ColorTreeTableViewEditor : ITreeTableViewEditor
   {
      /// <summary>The shared editor of the known colours.</summary>
      public static readonly ColorTreeTableViewEditor ColorEditor = new ColorTreeTableViewEditor(true);

      private readonly bool _bShowSystemColors;

      private readonly object[][] _namedColors;

      public ColorTreeTableViewEditor(bool bShowCustomColors, bool bShowSystemColors)
      {
         _bShowSystemColors = bShowSystemColors;
      }

      public ColorTreeTableViewEditor(bool bAllowAdditionalColors) : this(bAllowAdditionalColors, false)
      {
      }

      /// <summary>Offers the named colours (each its name and its colour) before the known ones.</summary>
      public ColorTreeTableViewEditor(object[][] namedColors, bool bAllowAdditionalColors) : this(bAllowAdditionalColors, false)
      {
         _namedColors = namedColors;
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
         foreach (object[] namedColor in _namedColors ?? new object[0][])
            if (namedColor != null && namedColor.Length > 1 && namedColor[1] is Color)
               comboBox.Items.Add(namedColor[1]);
         foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
         {
            Color color = Color.FromKnownColor(known);
            if (_bShowSystemColors || !color.IsSystemColor)
               comboBox.Items.Add(color);
         }
         if (node.CellValues[nColumnIndex] is Color current)
            comboBox.SelectedItem = Color.FromName(current.Name);
         return comboBox;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control) => ((ComboBox)control).SelectedItem;

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>An image pool item that gives its picture (or why it could not be read).</summary>
   public interface IImagePoolItem3 : IImagePoolItem
   {
      ImagePoolItemImageInfo ImageInfo { get; }
   }

   /// <summary>The picture of an image pool item, or the exception that reading it gave.</summary>
   public class ImagePoolItemImageInfo
   {
      public Image Image { get; set; }

      public Exception ImageAccessException { get; set; }
   }

   public static class GlobalImagePoolObjectItems
   {
      /// <summary>Adds an item of the id at the end of a global image pool and returns it.</summary>
      public static IImagePoolItem AddImagePoolItem(this IGlobalImagePoolObject pool, string stId)
      {
         IImagePoolItem item = new AddedImagePoolItem(stId);
         pool[pool.Count] = item;
         return item;
      }
   }

   /// <summary>The item AddImagePoolItem adds: its id, no file yet, and an item id of its own.</summary>
   internal class AddedImagePoolItem : IImagePoolItem2
   {
      internal AddedImagePoolItem(string stId)
      {
         ID = stId;
      }

      public string ID { get; set; }

      public string FileID { get; set; }

      public Guid ItemId { get; } = Guid.NewGuid();
   }
}

namespace PELTELOR.ElreVia.Core.Views
{
   /// <summary>A tool tip that may show an image beside its text; this stand-in shows the text.</summary>
   public class ImageTooltip : ToolTip
   {
   }
}
