/*
 * Lays out a label and one text box for the name of a new list and hands the text box out as the
 * name control. Validation accepts the trimmed text only where it scans as a single identifier.
 * Otherwise it returns the resource message and names the text box as the failed control.
 */
namespace PELTELOR.ElreVia.GVLObject
{
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Views;

	/// <summary>
	/// The wizard page of a new global variable list: its name only.
	/// </summary>
	public class GVLWizardPage : UserControl, IValidateableControl
	{
		private readonly Label _nameLabel = new Label();
		private readonly TextBox _nameTextBox = new TextBox();

		public GVLWizardPage()
		{
			_nameLabel.Text = "Name:";
			_nameLabel.AutoSize = true;
			_nameLabel.SetBounds(0, 3, 0, 0, BoundsSpecified.Location);
			_nameTextBox.SetBounds(0, 20, 300, 0, BoundsSpecified.Location | BoundsSpecified.Width);
			_nameTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(_nameLabel);
			Controls.Add(_nameTextBox);
			Name = "GVLWizardPage";
		}

		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The text is trimmed before the check, so leading or trailing blanks alone do not
			// make a name fail.
			if (!Common.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}
			return true;
		}
	}
}
