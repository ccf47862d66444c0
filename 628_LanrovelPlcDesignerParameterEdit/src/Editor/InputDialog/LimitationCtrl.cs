using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Common.Gui;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
	/// <summary>
	/// This user control shows limitations of a parameter (Input control or input dialog) and allows that limitations to be edited
	/// </summary>
	internal class LimitationCtrl : UserControl
	{
		/// <summary>
		/// Raised when the error state of the limitation input may have changed
		/// </summary>
		public event EventHandler InputError;
		/// <summary>
		/// These hold the last committed limit texts returned by GetLimitValues. They change at end
		/// of edit, while GetCurrentTexts reflects every keystroke.
		/// </summary>
		private string minimum;
		private string maximum;
		private bool ignoreDataChanged;
		private TypeClass dataType = TypeClass.None;

		private IContainer components;
		private TextBoxElreViaStyle tbMaximum;
		private PictureBox pictureBox1;
		private TextBoxElreViaStyle tbMinimum;
		private Label label1;
		private Label label2;

		/// <summary>
		/// Constructs a new instance of LimitationCtrl
		/// </summary>
		public LimitationCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialization with current limits
		/// </summary>
		/// <param name="dataType">Belonging datatype of the limitations</param>
		/// <param name="minimum">Minimum value according ElreVia style</param>
		/// <param name="maximum">Maximum value according ElreVia style</param>
		public void Init(TypeClass dataType, string minimum, string maximum)
		{
			ignoreDataChanged = true;
			this.dataType = dataType;
			this.minimum = minimum;
			this.maximum = maximum;
			double minValue;
			double maxValue;

			// If the type has no known limits, both boxes stay uninitialized and the stored limits
			// keep the values passed in, even null or empty.
			if (Helper.GetLimitsOfVariableType(out minValue, out maxValue, dataType))
			{
				// Only the displayed text falls back to the type range. this.minimum was already
				// assigned and keeps the empty value until the box is edited.
				if (string.IsNullOrEmpty(minimum))
					minimum = minValue.ToString(Helper.CultureInfoEnUs);

				if (string.IsNullOrEmpty(maximum))
					maximum = maxValue.ToString(Helper.CultureInfoEnUs);

				// Each box is checked against the full range of the type only. The rule that
				// minimum must not exceed maximum is applied in OnValidateInput.
				tbMinimum.InitWithCheck(dataType.ToString().ToUpper(), 
					minValue.ToString(Helper.CultureInfoEnUs), maxValue.ToString(Helper.CultureInfoEnUs), 
					minimum, Helper.CultureInfoEnUs);
				
				tbMaximum.InitWithCheck(dataType.ToString().ToUpper(), 
					minValue.ToString(Helper.CultureInfoEnUs), maxValue.ToString(Helper.CultureInfoEnUs), 
					maximum, Helper.CultureInfoEnUs);
				
				// The texts are set while ignoreDataChanged is true, so the cross check in
				// OnValidateInput is skipped during init.
				tbMaximum.Text = maximum;
				tbMinimum.Text = minimum;
			}
			ignoreDataChanged = false;
		}

		/// <summary>
		/// Gets current limits
		/// </summary>
		/// <param name="minimum">Limitation value of minimum in ElreVia style</param>
		/// <param name="maximum">Limitation value of maximum in ElreVia style</param>
		public void GetLimitValues(out string minimum, out string maximum)
		{
			minimum = this.minimum;
			maximum = this.maximum;
		}

		/// <summary>
		/// Get the currently displayed texts
		/// </summary>
		/// <param name="minimum">Current limitation text of minimum</param>
		/// <param name="maximum">Current limitation text of maximum</param>
		public void GetCurrentTexts(out string minimum, out string maximum)
		{
			minimum = tbMinimum.CurrentDisplayText;
			maximum = tbMaximum.CurrentDisplayText;
		}

		/// <summary>
		/// Gets if any limit value were changed
		/// </summary>
		public bool IsChanged { get; private set; }

		/// <summary>
		/// Gets if an error occurs, if a value is false causing that the user can't click the OK button.
		/// </summary>
		public bool HasError { get; private set; }

		/// <summary>
		/// Is called, when maximum limitation box is ended editing
		/// </summary>
		/// <param name="sender">The sending control object</param>
		/// <param name="e">Describes the user action causing that event invocation</param>
		private void tbMaximum_OnEndEdit(object sender, EventArgs e)
		{
			// HasError is not recomputed here. It was already set by OnValidateInput for this box.
			IsChanged = true;
			maximum = tbMaximum.Text;
		}

		/// <summary>
		/// Is called, when minimum limitation box is ended editing
		/// </summary>
		/// <param name="sender">The sending control object</param>
		/// <param name="e">Describes the user action causing that event invocation</param>
		private void tbMinimum_OnEndEdit(object sender, EventArgs e)
		{
			IsChanged = true;
			minimum = tbMinimum.Text;

			// ignore error and check maximum, because error may be reset.
			HasError = !tbMaximum.IsValid;
			OnInputError(new EventArgs()); 
		}

		protected virtual void OnInputError(EventArgs e)
		{
            // With no subscribers, nothing is raised.
            InputError?.Invoke(this, e);
		}

		/// <summary>
		/// Validation event, which is triggered by any limitation control, when the control content is changed
		/// </summary>
		/// <param name="sender">The sending control object</param>
		/// <param name="e">Describes the content, which has now to be proven</param>
		private void OnValidateInput(object sender, TextBoxElreViaStyle.EventArgsValidateInput e)
		{
			if (ignoreDataChanged)
			{
				return;
			}

			if (e.IsValid)
			{
				// Both boxes are read from their live display text, so an edit in either one
				// revalidates the pair.
				string minimumText = tbMinimum.CurrentDisplayText;
				string maximumText = tbMaximum.CurrentDisplayText;

				// Bool limits are converted to their decimal text first, so CheckLimits compares
				// numbers.
				if (dataType == TypeClass.Bool)
				{
					minimumText = Helper.GetDecValueForBoolValue(minimumText);
					maximumText = Helper.GetDecValueForBoolValue(maximumText);
				}
				string errMsg;
				if (!Helper.CheckLimits(minimumText, maximumText, out errMsg))
				{
					e.IsValid = false;
					e.NewErrorText = errMsg;
				}
			}
			// This reflects only the result for the box that raised the validation.
			HasError = !e.IsValid;
			OnInputError(new EventArgs());
		}

		/// <summary>
		/// Releases the used resources
		/// </summary>
		/// <param name="disposing">True, if managed resources are to be released</param>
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LimitationCtrl));
			pictureBox1 = new PictureBox();
			label1 = new Label();
			label2 = new Label();
			tbMinimum = new TextBoxElreViaStyle();
			tbMaximum = new TextBoxElreViaStyle();
			((ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Image = Properties.Resources.Limitation_60x42;
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// tbMinimum
			// 
			resources.ApplyResources(tbMinimum, "tbMinimum");
			tbMinimum.AfterCommaMax = 0;
			tbMinimum.Multiline = false;
			tbMinimum.Name = "tbMinimum";
			tbMinimum.OnEndEdit += new EventHandler(tbMinimum_OnEndEdit);
			tbMinimum.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(OnValidateInput);
			// 
			// tbMaximum
			// 
			resources.ApplyResources(tbMaximum, "tbMaximum");
			tbMaximum.AfterCommaMax = 0;
			tbMaximum.Multiline = false;
			tbMaximum.Name = "tbMaximum";
			tbMaximum.OnEndEdit += new EventHandler(tbMaximum_OnEndEdit);
			tbMaximum.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(OnValidateInput);
			// 
			// LimitationCtrl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(tbMinimum);
			Controls.Add(tbMaximum);
			Controls.Add(pictureBox1);
			Name = "LimitationCtrl";
			((ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
		}
	}
}
