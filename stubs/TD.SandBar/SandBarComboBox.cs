// Stand-in for the TD.SandBar toolbar library (not served by a registry): the combo box item of a toolbar, on a
// WinForms ToolStripComboBox, and whether a toolbar hides the items it has no room for. Called members only.
using System.Windows.Forms;

namespace TD.SandBar
{
   /// <summary>A combo box on a toolbar; its text is the text typed or chosen.</summary>
   public class ComboBoxItem : ToolbarItemBase
   {
      private readonly ToolStripComboBox _comboBox = new ToolStripComboBox();

      internal override ToolStripItem StripItem
      {
         get { return _comboBox; }
      }

      public ComboBox ComboBox
      {
         get { return _comboBox.ComboBox; }
      }

      public string ControlText
      {
         get { return _comboBox.Text; }
         set { _comboBox.Text = value; }
      }

      public int ControlHeight
      {
         get { return _comboBox.Height; }
         set { _comboBox.Height = value; }
      }

      public int MinimumControlWidth
      {
         get { return _comboBox.Width; }
         set { _comboBox.Width = value; }
      }

      public ComboBoxStyle DropDownStyle
      {
         get { return _comboBox.DropDownStyle; }
         set { _comboBox.DropDownStyle = value; }
      }
   }

   /// <summary>Whether a toolbar may hide the items it has no room for.</summary>
   public enum ToolBarOverflow
   {
      Never,
      AllowHidingAlways,
      /// <summary>No overflow (the same as Never).</summary>
      None
   }

   public partial class ToolBar
   {
      public ToolBarOverflow Overflow
      {
         get { return CanOverflow ? ToolBarOverflow.AllowHidingAlways : ToolBarOverflow.Never; }
         set { CanOverflow = value == ToolBarOverflow.AllowHidingAlways; }
      }
   }
}
