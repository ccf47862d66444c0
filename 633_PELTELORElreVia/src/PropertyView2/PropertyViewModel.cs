/*
 * Property-grid model with exactly two columns, Property and Value. Both constructors first delete
 * every column the base model created and then add the two columns. Both columns use the generic
 * renderer. The Property column gets a text-box editor and the Value column the generic property
 * editor.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2.Editors;
using PELTELOR.ElreVia.PropertyView2.Renderers;

namespace PELTELOR.ElreVia.PropertyView2
{
  public class PropertyViewModel : PropertyModel
  {
      public PropertyViewModel()
    {
      // Removing index 0 repeatedly empties the column list whatever its starting size.
      while(UnderlyingModel.ColumnCount > 0)
      {
        UnderlyingModel.RemoveColumn(0);
      }
      UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);
      // Column order matters: the Value column must land at index 1, which the editor wrapper's
      // AcceptEdit uses.
      UnderlyingModel.AddColumn(Strings.Value,    HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, GenericPropertyViewEditor.Control,true);
    }

      /// <summary>
      /// Same column setup as the parameterless constructor, applied after the base has been built
      /// with the given provider.
      /// </summary>
      public PropertyViewModel(IPropertyModelProvider provider) : base(provider)
      {
        while (UnderlyingModel.ColumnCount > 0)
        {
          UnderlyingModel.RemoveColumn(0);
        }
        UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);
        UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, GenericPropertyViewEditor.Control, true);
      }
   }
}
