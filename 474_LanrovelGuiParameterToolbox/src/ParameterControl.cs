using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Shows the value text of its parameter as the monitor reports it; without the parameter,
	/// or on a read error, the field stays empty.
	/// </summary>
	public class ParameterControl : UserControl, IParameterMonitorClient
	{
		private readonly TextBox valueBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
		private readonly LinkLabel textLabel = new LinkLabel { Dock = DockStyle.Left, AutoSize = true, Visible = false, LinkArea = new LinkArea(0, 0) };
		private readonly Label unitLabel = new Label { Dock = DockStyle.Right, AutoSize = true, Visible = false };
		private IParameterMonitor parameterMonitor;
		private int lanrovelLayout;
		private IParameter parameter;
		private bool writeProtected;

		public ParameterControl()
		{
			this.Controls.Add(this.valueBox);
			this.Controls.Add(this.textLabel);
			this.Controls.Add(this.unitLabel);
			this.valueBox.KeyDown += this.ValueBoxKeyDown;
			this.valueBox.DoubleClick += this.ValueBoxDoubleClick;
			this.textLabel.LinkClicked += (sender, e) => this.LinkClicked?.Invoke(this, e);
		}

		/// <summary>Raised when the name is shown as a link and clicked.</summary>
		public event System.EventHandler<System.EventArgs> LinkClicked;

		/// <summary>Raised when the value field is double-clicked, before it opens the value for editing.</summary>
		public event System.EventHandler<ParameterEditorEventArgs> ShowParameterEditor;

		/// <summary>Shows the name before the value as a link that raises LinkClicked.</summary>
		public bool LinkEnabled
		{
			get { return this.linkEnabled; }
			set
			{
				this.linkEnabled = value;
				this.textLabel.LinkArea = new LinkArea(0, value ? this.textLabel.Text.Length : 0);
			}
		}

		/// <summary>The text before the value in place of the parameter's name; null shows the name.</summary>
		public string LabelText
		{
			get { return this.labelText; }
			set
			{
				this.labelText = value;
				this.SetLabel(this.textLabel, value, this.parameter?.DisplayName);
				this.LinkEnabled = this.linkEnabled;
			}
		}

		/// <summary>The text after the value in place of the parameter's unit; null shows the unit.</summary>
		public string UnitText
		{
			get { return this.unitText; }
			set
			{
				this.unitText = value;
				this.SetLabel(this.unitLabel, value, this.parameter?.Unit);
			}
		}

		private bool linkEnabled;
		private string labelText;
		private string unitText;

		/// <summary>Marks the control as a search hit.</summary>
		public bool HighlightControl
		{
			get { return this.valueBox.BackColor == System.Drawing.Color.Yellow; }
			set { this.valueBox.BackColor = value ? System.Drawing.Color.Yellow : System.Drawing.SystemColors.Window; }
		}

		/// <summary>While protected, the value field takes no input, whatever AllowEdit says.</summary>
		public void SetWriteProtection(bool isProtected)
		{
			this.writeProtected = isProtected;
			this.valueBox.ReadOnly = isProtected || !this.allowEdit;
		}

		/// <summary>
		/// The shown parts, one bit per LanrovelLayoutOption (bit 1 &lt;&lt; option): TextVisible shows
		/// the parameter's name before the value, UnitVisible its unit after it.
		/// </summary>
		public int LanrovelLayout
		{
			get { return this.lanrovelLayout; }
			set
			{
				this.lanrovelLayout = value;
				this.textLabel.Visible = (value & (1 << (int)LanrovelLayoutOption.TextVisible)) != 0;
				this.unitLabel.Visible = (value & (1 << (int)LanrovelLayoutOption.UnitVisible)) != 0;
			}
		}

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public virtual string ParameterId { get; set; }

		/// <summary>The diagnosis pages' setting for a bit-coded status word: show the texts of its set bits,
		/// which is the value text the parameter manager gives such a parameter.</summary>
		public bool ShowBitTexts { get; set; }

		/// <summary>Whether the user may type into the value field.</summary>
		public bool AllowEdit
		{
			get { return this.allowEdit; }
			set
			{
				this.allowEdit = value;
				this.valueBox.ReadOnly = this.writeProtected || !value;
			}
		}

		private bool allowEdit;

		public void Initialize(IParameter parameter)
		{
			this.parameter = parameter;
			this.valueBox.Text = string.Empty;
			this.SetLabel(this.textLabel, this.labelText, parameter.DisplayName);
			this.SetLabel(this.unitLabel, this.unitText, parameter.Unit);
			this.LinkEnabled = this.linkEnabled;
		}

		private void SetLabel(Label label, string text, string parameterText)
		{
			label.Text = text ?? parameterText ?? string.Empty;
		}

		public void Release(IParameter parameter)
		{
			this.parameter = null;
			this.valueBox.Text = string.Empty;
		}

		public void NotifyParameterNotFound()
		{
			this.valueBox.Text = string.Empty;
		}

		public void Notify(IParameterResult parameterResult)
		{
			this.valueBox.Text = parameterResult.HasError || parameterResult.ParameterValue == null ? string.Empty : parameterResult.ParameterValue.ValueText;
		}

		/// <summary>
		/// A double-click opens an editable value for editing (its text selected), unless a ShowParameterEditor handler takes it.
		/// </summary>
		private void ValueBoxDoubleClick(object sender, System.EventArgs e)
		{
			var args = new ParameterEditorEventArgs(this.parameter);
			this.ShowParameterEditor?.Invoke(this, args);
			if (!args.Handled && !this.valueBox.ReadOnly)
			{
				this.valueBox.SelectAll();
				this.valueBox.Focus();
			}
		}

		/// <summary>
		/// Enter writes the typed text: the parameter manager parses it for the parameter and writes the
		/// value; the field then shows the written value, or, when the text does not parse or the write
		/// fails, turns red and keeps the text for correction.
		/// </summary>
		private void ValueBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter || this.valueBox.ReadOnly || this.parameter == null)
			{
				return;
			}

			e.Handled = true;
			var parameterManager = SystemManager.GetService<IParameterManager>();
			IParseResult parseResult = parameterManager.Parse(this.parameter, this.valueBox.Text);
			if (parseResult == null || !parseResult.Successful)
			{
				this.valueBox.BackColor = System.Drawing.Color.LightCoral;
				return;
			}

			IParameterResult result = parameterManager.Write(parseResult.Value);
			this.valueBox.BackColor = result == null || result.HasError ? System.Drawing.Color.LightCoral : System.Drawing.SystemColors.Window;
			if (result != null && !result.HasError)
			{
				this.Notify(result);
			}
		}
	}
}
