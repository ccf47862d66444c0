/*
 * Builds the property model's table layout. Both constructors discard whatever columns the base
 * created, then add a Property column and a Value column, both drawn by the shared generic
 * renderer. The name column uses the shared text-box editor and the value column uses the shared
 * generic property editor. The last argument is false for the first column and true for the
 * second. The two constructors differ only in whether a model provider is passed to the base.
 */
#region

using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView.Editors;
using PELTELOR.ElreVia.PropertyView.Renderers;

#endregion

namespace PELTELOR.ElreVia.PropertyView {

     public class PropertyViewModel : PropertyModel {

          public PropertyViewModel() {
               // HACK: TreeTableView does not support changing the first column title
               while (UnderlyingModel.ColumnCount > 0) {
                    UnderlyingModel.RemoveColumn(0);
               }

               UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left,
                    (ITreeTableViewRenderer)GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);

               // The value column is added second, so its index is 1, the same column that
               // GenericPropertyViewEditorWrapper.AcceptEdit hard-codes.
               UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left,
                    (ITreeTableViewRenderer)GenericPropertyViewRenderer.Control, (ITreeTableViewEditor)GenericPropertyViewEditor.Control, true);
          }

          /// <summary>
          /// Same column layout as the parameterless constructor; only the base construction
          /// differs.
          /// </summary>
          public PropertyViewModel(IPropertyModelProvider provider) : base(provider) {
               // HACK: TreeTableView does not support changing the first column title
               while (UnderlyingModel.ColumnCount > 0) {
                    UnderlyingModel.RemoveColumn(0);
               }

               UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left,
                    (ITreeTableViewRenderer)GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);

               UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left,
                    (ITreeTableViewRenderer)GenericPropertyViewRenderer.Control, (ITreeTableViewEditor)GenericPropertyViewEditor.Control, true);
          }
     }

}
