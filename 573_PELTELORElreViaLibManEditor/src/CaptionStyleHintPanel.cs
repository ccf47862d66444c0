/*
 * User control exposing the text of its designer-created hint label through the internal HintText
 * property.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	public partial class CaptionStyleHintPanel : UserControl
	{
		public CaptionStyleHintPanel()
		{
			InitializeComponent();
		}

		internal string HintText
		{
			get
			{
				return this._hintLabel.Text;
			}
			set
			{
				this._hintLabel.Text = value;
			}
		}
	}
}
