using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.MonitorView
{
	/// <summary>
	/// How a monitor slot shows its value: from the device, from the project, or failed.
	/// </summary>
	public enum DisplayMode
	{
		Offline,
		Online,
		Error
	}

	/// <summary>
	/// One slot of the monitor view: a head line with reduce and enlarge buttons, the parameter's
	/// value in large letters and its unit. The buttons sit in the head panel, so a click's sender
	/// reaches the slot through Parent.Parent.
	/// </summary>
	public class ParameterTextView : UserControl
	{
		private readonly Panel headPanel = new Panel { Dock = DockStyle.Top, Height = 18 };
		private readonly Label headlineLabel = new Label { Dock = DockStyle.Fill, AutoEllipsis = true };
		private readonly Button reduceButton = new Button { Dock = DockStyle.Right, Width = 16, Text = "-", FlatStyle = FlatStyle.Flat };
		private readonly Button enlargeButton = new Button { Dock = DockStyle.Right, Width = 16, Text = "+", FlatStyle = FlatStyle.Flat };
		private readonly Label valueLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
		private readonly Label unitLabel = new Label { Dock = DockStyle.Bottom, Height = 16, TextAlign = ContentAlignment.MiddleCenter };
		private readonly ToolTip toolTip = new ToolTip();
		private DisplayMode displayMode;
		private bool isMinimized;

		public ParameterTextView()
		{
			valueLabel.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
			headPanel.Controls.Add(headlineLabel);
			headPanel.Controls.Add(enlargeButton);
			headPanel.Controls.Add(reduceButton);
			Controls.Add(valueLabel);
			Controls.Add(unitLabel);
			Controls.Add(headPanel);
			reduceButton.Click += (sender, e) => ReduceButtonClicked?.Invoke(sender, e);
			enlargeButton.Click += (sender, e) => EnlargeButtonClicked?.Invoke(sender, e);
		}

		public event EventHandler ReduceButtonClicked;

		public event EventHandler EnlargeButtonClicked;

		public string Headline
		{
			get => headlineLabel.Text;
			set => headlineLabel.Text = value;
		}

		public string ToolTipText
		{
			get => toolTip.GetToolTip(headlineLabel);
			set => toolTip.SetToolTip(headlineLabel, value);
		}

		public string Unit
		{
			get => unitLabel.Text;
			set => unitLabel.Text = value;
		}

		public override string Text
		{
			get => valueLabel.Text;
			set => valueLabel.Text = value;
		}

		public DisplayMode DisplayMode
		{
			get => displayMode;
			set
			{
				displayMode = value;
				valueLabel.ForeColor = value == DisplayMode.Error ? Color.Red : value == DisplayMode.Online ? Color.DarkGreen : SystemColors.GrayText;
			}
		}

		/// <summary>
		/// A minimized slot shows only its enlarge button; minimizing ends a maximized state.
		/// </summary>
		public bool IsMinimized
		{
			get => isMinimized;
			set
			{
				isMinimized = value;
				if (value)
				{
					IsMaximized = false;
				}

				RefreshView();
			}
		}

		public bool IsMaximized { get; set; }

		public bool ReduceButtonVisible
		{
			get => reduceButton.Visible;
			set => reduceButton.Visible = value;
		}

		public int CalculatedLeft { get; set; }

		public int CalculatedWidth { get; set; }

		/// <summary>
		/// Shows a value that the device sent.
		/// </summary>
		public new void TextChanged(string text)
		{
			valueLabel.Text = text;
			valueLabel.Refresh();
		}

		public void RefreshView()
		{
			headlineLabel.Visible = valueLabel.Visible = unitLabel.Visible = !isMinimized;
			reduceButton.Visible = reduceButton.Visible && !isMinimized;
			Invalidate(true);
		}
	}
}
