/*
 * Makes a click on a map/create-type cell move it to the next MapCreateType, with no visible edit
 * control. BeginEdit returns a dummy text box with empty bounds, stores the next value in its Tag,
 * and marks the edit complete. AcceptEdit returns that Tag as the new cell value. OneClickEdit
 * turns this off for cells holding None.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	public class MapCreateTypeTreeTableViewEditor : ITreeTableViewEditor
	{
		internal readonly static MapCreateTypeTreeTableViewEditor Singleton = new MapCreateTypeTreeTableViewEditor();

		#region ITreeTableViewEditor Members

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			
			TextBox textBox = new TextBox();	// Dummy
			textBox.Bounds = Rectangle.Empty;

			MapCreateType createType = (MapCreateType)node.CellValues[nColumnIndex];
			// One click cycles CreateNew → MapToExisting → CreateToExisting → CreateNew; other values leave Tag null.
			switch (createType)
			{
				case MapCreateType.CreateNew:
					textBox.Tag = MapCreateType.MapToExisting;
					break;

				case MapCreateType.MapToExisting:
					textBox.Tag = MapCreateType.CreateToExisting;
					break;

				case MapCreateType.CreateToExisting:
					textBox.Tag = MapCreateType.CreateNew;
					break;
			}
            bEditComplete = true;	// Edit is complete
            return textBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return control.Tag;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // The unboxing cast requires the cell to hold a MapCreateType; any other content
            // throws.
            return (MapCreateType)node.CellValues[nColumnIndex] != MapCreateType.None;
        }

		#endregion
	}
}
