// Stand-in for the IDE platform's attribute providers of the language model and the icon combo box of its controls
// (the host that loads the plug-in parts is not rebuilt), as the GVL object plug-in (413) implements and calls them.
// Called members only.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A drop-down list whose items show an icon before their text.</summary>
   public class IconComboBox : ComboBox
   {
      public IconComboBox()
      {
         DrawMode = DrawMode.OwnerDrawFixed;
         DropDownStyle = ComboBoxStyle.DropDownList;
      }

      protected override void OnDrawItem(DrawItemEventArgs e)
      {
         e.DrawBackground();
         if (e.Index >= 0)
         {
            object item = Items[e.Index];
            Icon icon = (item as IconComboBoxItem)?.Icon;
            int x = e.Bounds.Left;
            if (icon != null)
            {
               e.Graphics.DrawIcon(icon, new Rectangle(x, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height));
               x += e.Bounds.Height + 2;
            }
            TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, new Point(x, e.Bounds.Top), e.ForeColor);
         }
         e.DrawFocusRectangle();
      }
   }

   /// <summary>An item of an IconComboBox: its text, icon and the object it stands for.</summary>
   public class IconComboBoxItem
   {
      public IconComboBoxItem(string stText, Icon icon, object tag)
      {
         Text = stText;
         Icon = icon;
         Tag = tag;
      }

      public string Text { get; }

      public Icon Icon { get; }

      public object Tag { get; }

      public override string ToString() => Text;
   }
}
