/*
 * A designer-built user control with fields for an image ID, a background image style list and a
 * transparency check box and color; the child controls are public so the owning editor reads and
 * wires them, with texts, layout and tooltips taken from resources.
 */
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	public class ImageSetting : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Label _lbImageID;
		public CheckBox cbxTransp;
		public ComboBox cmbBgImageStyle;
		public Label lbTransp;
		public Button btbImageId;
		public StyleColorSelectionControl styleColorTransp;
		public Label lbImageStyle;
		public TextBox textBoxImageID;
		public ToolTip tt;

		public ImageSetting()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageSetting));
			this.cbxTransp = new CheckBox();
			this.styleColorTransp = new StyleColorSelectionControl();
			this.cmbBgImageStyle = new ComboBox();
			this.lbTransp = new Label();
			this.btbImageId = new Button();
			this.lbImageStyle = new Label();
			this._lbImageID = new Label();
			this.textBoxImageID = new TextBox();
			this.tt = new ToolTip(this.components);
			this.SuspendLayout();
			// 
			// cbxTransp
			// 
			resources.ApplyResources(this.cbxTransp, "cbxTransp");
			this.cbxTransp.Name = "cbxTransp";
			this.tt.SetToolTip(this.cbxTransp, resources.GetString("cbxTransp.ToolTip"));
			this.cbxTransp.UseVisualStyleBackColor = true;
			// 
			// styleColorTransp
			// 
			resources.ApplyResources(this.styleColorTransp, "styleColorTransp");
			this.styleColorTransp.Name = "styleColorTransp";
			this.styleColorTransp.ToolTip = "Image transparent color setting";
			this.tt.SetToolTip(this.styleColorTransp, resources.GetString("styleColorTransp.ToolTip"));
			// 
			// cmbBgImageStyle
			// 
			resources.ApplyResources(this.cmbBgImageStyle, "cmbBgImageStyle");
			this.cmbBgImageStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbBgImageStyle.FormattingEnabled = true;
			this.cmbBgImageStyle.Items.AddRange(new object[] {
				resources.GetString("cmbBgImageStyle.Items"),
				resources.GetString("cmbBgImageStyle.Items1"),
				resources.GetString("cmbBgImageStyle.Items2")});
			this.cmbBgImageStyle.Name = "cmbBgImageStyle";
			this.tt.SetToolTip(this.cmbBgImageStyle, resources.GetString("cmbBgImageStyle.ToolTip"));
			// 
			// lbTransp
			// 
			resources.ApplyResources(this.lbTransp, "lbTransp");
			this.lbTransp.Name = "lbTransp";
			// 
			// btbImageId
			// 
			resources.ApplyResources(this.btbImageId, "btbImageId");
			this.btbImageId.Name = "btbImageId";
			this.btbImageId.Tag = "UpdateVar";
			this.tt.SetToolTip(this.btbImageId, resources.GetString("btbImageId.ToolTip"));
			// 
			// lbImageStyle
			// 
			resources.ApplyResources(this.lbImageStyle, "lbImageStyle");
			this.lbImageStyle.Name = "lbImageStyle";
			// 
			// _lbImageID
			// 
			resources.ApplyResources(this._lbImageID, "_lbImageID");
			this._lbImageID.Name = "_lbImageID";
			// 
			// textBoxImageID
			// 
			resources.ApplyResources(this.textBoxImageID, "textBoxImageID");
			this.textBoxImageID.Name = "textBoxImageID";
			this.tt.SetToolTip(this.textBoxImageID, resources.GetString("textBoxImageID.ToolTip"));
			// 
			// ImageSetting
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.cbxTransp);
			this.Controls.Add(this.styleColorTransp);
			this.Controls.Add(this.cmbBgImageStyle);
			this.Controls.Add(this.lbTransp);
			this.Controls.Add(this.btbImageId);
			this.Controls.Add(this.lbImageStyle);
			this.Controls.Add(this._lbImageID);
			this.Controls.Add(this.textBoxImageID);
			this.Name = "ImageSetting";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
