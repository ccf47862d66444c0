/*
 * A WinForms control that shows an application name and a task name in one row, each preceded by
 * an icon label and a caption label. Setting either name changes the label text and calls
 * PerformLayout, which runs the private layout engine. The engine places the controls left to
 * right, sizes each text label from its measured text and leaves a 20-pixel gap between the
 * application group and the task group. The engine is created lazily on the first read of
 * LayoutEngine.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class CallstackInfoPanel : UserControl
	{
		private CallstackInfoPanelLayoutEngine _layoutEngine;

		private IContainer components;
		private Label _labelApplication;
		private Label _labelAppIcon;
		private Label _labelApplicationName;
		private Label _labelTaskIcon;
		private Label _labelTask;
		private Label _labelTaskName;

		public CallstackInfoPanel()
		{
			InitializeComponent();
		}

		internal void SetApplicationName(string stAppName)
		{
			_labelApplicationName.Text = stAppName;

			// Re-runs the custom layout so this label and every label after it are resized and
			// moved to fit the new text.
			PerformLayout();
		}

        internal void SetTaskName(string stTaskName)
        {
            _labelTaskName.Text = stTaskName;

            PerformLayout();
        }

		
		public override LayoutEngine LayoutEngine
		{
			get
			{
				if (_layoutEngine == null)
				{
					_layoutEngine = new CallstackInfoPanelLayoutEngine();
				}

				return _layoutEngine;
			}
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CallstackInfoPanel));
			_labelApplication = new Label();
			_labelAppIcon = new Label();
			_labelApplicationName = new Label();
			_labelTaskIcon = new Label();
			_labelTask = new Label();
			_labelTaskName = new Label();
			SuspendLayout();
			// 
			// _labelApplication
			// 
			resources.ApplyResources(_labelApplication, "_labelApplication");
			_labelApplication.Name = "_labelApplication";
			// 
			// _labelAppIcon
			// 
			resources.ApplyResources(_labelAppIcon, "_labelAppIcon");
			_labelAppIcon.Image = Icons.ApplicationSmall;
			_labelAppIcon.Name = "_labelAppIcon";
			// 
			// _labelApplicationName
			// 
			resources.ApplyResources(_labelApplicationName, "_labelApplicationName");
			_labelApplicationName.Name = "_labelApplicationName";
			// 
			// _labelTaskIcon
			// 
			resources.ApplyResources(_labelTaskIcon, "_labelTaskIcon");
			_labelTaskIcon.Image = Icons.TaskObjectSmallIcon;
			_labelTaskIcon.Name = "_labelTaskIcon";
			// 
			// _labelTask
			// 
			resources.ApplyResources(_labelTask, "_labelTask");
			_labelTask.Name = "_labelTask";
			// 
			// _labelTaskName
			// 
			resources.ApplyResources(_labelTaskName, "_labelTaskName");
			_labelTaskName.Name = "_labelTaskName";
			// 
			// CallstackInfoPanel
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			Controls.Add(_labelTaskName);
			Controls.Add(_labelTask);
			Controls.Add(_labelTaskIcon);
			Controls.Add(_labelApplicationName);
			Controls.Add(_labelAppIcon);
			Controls.Add(_labelApplication);
			Name = "CallstackInfoPanel";
			ResumeLayout(false);
		}

		private class CallstackInfoPanelLayoutEngine : LayoutEngine
		{
			readonly float _fScaleFactorX;

			internal CallstackInfoPanelLayoutEngine()
				: base()
			{
				// The horizontal scale factor is read once and cached for the engine's lifetime.
				SizeF scaleFactors = ScalingMeasuringForm.ScalingFactors;
				_fScaleFactorX = scaleFactors.Width;
			}

			private int ScaleHorizontally(int iWidth)
			{
				return (int)((float)iWidth * _fScaleFactorX);
			}

			private int MeasureText(string stText, Font font)
			{
				Size size = TextRenderer.MeasureText(stText, font);

				return ScaleHorizontally(size.Width);
			}


			private int GetTextSize(Label control)
			{
			    // Measuring "<text>" minus "<>" cancels the fixed padding that MeasureText adds,
			    // then 12 pixels of margin are added. For example, 40 minus 16 plus 12 gives 36;
			    // empty text gives 12.
			    return MeasureText("<" + control.Text + ">", control.Font) - MeasureText("<>", control.Font) + 12;
			}


			private int LayoutIcon(Label iconLabel, int iX)
			{
                Rectangle rectIcon = iconLabel.Bounds;
                // Icon labels always get a fixed width of 18.
                rectIcon.Width = 18;
                rectIcon.X = iX;

                iX += rectIcon.Width;

                iconLabel.Bounds = rectIcon;

				return iX;
			}

			private int LayoutLabel(Label label, int iX)
			{
				Rectangle rectLabel = label.Bounds;
				rectLabel.Width = GetTextSize(label);
				rectLabel.X = iX;

				iX += rectLabel.Width;

				label.Bounds = rectLabel;
				
				return iX;
			}

			/// <summary>
			/// Only X and Width are changed, so Y and Height keep their designer values. Returning
			/// false tells the parent that it does not need a layout pass.
			/// </summary>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				CallstackInfoPanel callstackPanel = (CallstackInfoPanel)container;

				int iX = 0;
				iX = LayoutIcon(callstackPanel._labelAppIcon, iX);
                iX = LayoutLabel(callstackPanel._labelApplication, iX);
                iX = LayoutLabel(callstackPanel._labelApplicationName, iX);

		        iX += 20;  

		        iX = LayoutIcon(callstackPanel._labelTaskIcon, iX);
                iX = LayoutLabel(callstackPanel._labelTask, iX);
                // The returned position is not used, because the task name is the last control in
                // the row.
                LayoutLabel(callstackPanel._labelTaskName, iX);

				return false;
			}

		}
	}
}
