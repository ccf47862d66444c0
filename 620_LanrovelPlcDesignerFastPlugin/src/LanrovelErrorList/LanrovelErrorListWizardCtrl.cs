using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// The page of the "add object" wizard for an error list: the name of the new list.
  /// </summary>
  internal class LanrovelErrorListWizardCtrl : UserControl
  {
    public LanrovelErrorListWizardCtrl()
    {
      this.NameTextBox = new TextBox { Dock = DockStyle.Top, Name = "tbName" };
      this.Controls.Add(this.NameTextBox);
      this.Controls.Add(new Label { Dock = DockStyle.Top, Text = ResourceLanrovelErrorList.Name });
    }

    /// <summary>
    /// The name box, handed to the wizard as the factory's ObjectNameControl.
    /// </summary>
    public TextBox NameTextBox { get; }
  }
}
