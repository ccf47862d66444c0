/*
 * A dialog that fills a four-column details list once, when it is built, from
 * LanrovelErrorListHelper.GetAllTextListLocations: one row per entry with its name, decimal ID, ID
 * formatted by the HexFormat resource, and location.
 */
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// Lists the text reference IDs of all error lists of the project, decimal and hexadecimal, with
  /// their names and places.
  /// </summary>
  internal class ShowAllTextRefIdsForm : Form
  {
    public ShowAllTextRefIdsForm()
    {
      this.Text = ResourceLanrovelErrorList.Name;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Width = 600;
      this.Height = 400;
      this.ListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
      this.ListView.Columns.Add(ResourceLanrovelErrorList.AllTextIdColName, 160);
      this.ListView.Columns.Add(ResourceLanrovelErrorList.AllTextIdColIdDec, 80);
      this.ListView.Columns.Add(ResourceLanrovelErrorList.AllTextIdColIdHex, 80);
      this.ListView.Columns.Add(ResourceLanrovelErrorList.AllTextIdLocation, 240);
      // The list is a snapshot: entries the helper would return later appear only in a newly built
      // form.
      foreach (var entry in LanrovelErrorListHelper.GetAllTextListLocations())
      {
        // The cell order must match the order of the four columns added above.
        this.ListView.Items.Add(new ListViewItem(new[] { entry.Name, entry.Id.ToString(), string.Format(ResourceLanrovelErrorList.HexFormat, entry.Id), entry.Location }));
      }
      this.Controls.Add(this.ListView);
    }

    internal ListView ListView { get; }
  }
}
