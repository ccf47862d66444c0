/*
 * Provides scaled layout sizes and two WinForms detail views for editing alarm observations. The
 * area view edits an expression, lower and upper bound operators and expressions, and a
 * hysteresis; the change view edits only an expression. User edits go to the listener set through
 * AlarmGroupObjectEditorViewListener. The controller pushes model values back through the internal
 * ...Changed methods, which set _bFromController while writing so the control events they raise
 * are not sent back to the listener. Each view supplies its own LayoutEngine, which places
 * controls using widths from DetailViewLayoutCommon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
	/// <summary>
	/// Shared sizing helper for both layout engines; every size is a fixed base pixel value
	/// multiplied by the screen scaling factor for its axis.
	/// </summary>
	internal static class DetailViewLayoutCommon
	{
		private const int LABEL_WIDTH	  = 95;
		private const int COMBOBOX_WIDTH  = 60;
		private const int FILLER_WIDTH	  = 15;
		private const int TEXTBOX_HEIGHT  = 25;
		private const int RIGHT_MARGIN	  =  5;

        private static float s_fScaleFactorX;
        private static float s_fScaleFactorY;

        /// <summary>
        /// Runs once before the first use of any member, so the factors read here stay fixed for
        /// the life of the process.
        /// </summary>
        static DetailViewLayoutCommon()
        {
            SizeF factors       = ScalingMeasuringForm.ScalingFactors;

            s_fScaleFactorX     = factors.Width;
            s_fScaleFactorY     = factors.Height;
        }

        #region public constants
        /// <summary>
        /// The int cast truncates, e.g. a factor of 1.25 turns 95 into 118.75 and then 118.
        /// </summary>
        internal static int ScaleHorizontally(int iWidth)
        {
            return (int)((float)iWidth * s_fScaleFactorX);
        }


        private static int ScaleVertically(int iHeight)
        {
            return (int)((float)iHeight * s_fScaleFactorY);
        }


        internal static int LabelWidth
		{
			get
			{
				return ScaleHorizontally(LABEL_WIDTH);
			}
		}
		
		internal static int ComboboxWidth
		{
			get
			{
				return ScaleHorizontally(COMBOBOX_WIDTH);
			}
		}

		internal static int FillerWidth
		{
			get
			{
				return ScaleHorizontally(FILLER_WIDTH);
			}
		}

		internal static int TextboxHeight
		{
			get
			{
				return ScaleVertically(TEXTBOX_HEIGHT);
			}
		}
		#endregion

		#region public functions
		/// <summary>
		/// Width left after the label column and right margin, e.g. a 500 pixel parent at factor
		/// 1.0 gives 500 - 95 - 5 = 400.
		/// </summary>
		internal static int GetAvailableWidth(int iWidthParentControl)
		{
            return iWidthParentControl - ScaleHorizontally(LABEL_WIDTH) - ScaleHorizontally(RIGHT_MARGIN);
        }

		/// <summary>
		/// Removes one combo and two fillers and halves the rest, e.g. (400 - 60 - 30) / 2 = 155 at
		/// factor 1.0; used by the change view's layout.
		/// </summary>
		internal static int GetDigitalViewTextBoxWidth(int iAvailableWidth)
		{
            return (iAvailableWidth - ScaleHorizontally(COMBOBOX_WIDTH) - (2 * ScaleHorizontally(FILLER_WIDTH))) / 2;
        }
		#endregion
	}


	internal sealed class AreaDetailView : System.Windows.Forms.UserControl
	{
		#region private fields
		private IAlarmGroupObjectEditorViewListener	_alarmGroupObjectEditorViewListener;
		/// <summary>
		/// True while the controller writes into the controls; every event handler checks it so
		/// programmatic updates are not reported back as user edits.
		/// </summary>
		private bool								_bFromController;
		/// <summary>
		/// Passed with every listener call so the listener can tell which observation this view
		/// edits; set through the ObservationType property.
		/// </summary>
		private ObservationType						_observationType;
		#endregion

		#region designer
		private System.Windows.Forms.ToolTip _toolTip;
		private SingleLineIECTextEditorControl _tbExpression;
		private System.Windows.Forms.Label _lbExpression;
		private System.Windows.Forms.Label _lbHysteresis;
		private System.Windows.Forms.ComboBox _cmbOperatorLowerBound;
		private SingleLineIECTextEditorControl _tbUpperBound;
		private System.Windows.Forms.Label _lbArea;
		private SingleLineIECTextEditorControl _tbLowerBound;
		private System.Windows.Forms.TextBox _tbExpressionReadonly;
		private System.Windows.Forms.ComboBox _cmbOperatorUpperBound;
		private SingleLineIECTextEditorControl _tbHysteresis;
		private System.ComponentModel.IContainer components;
		#endregion

		#region ctors/dispose/init
		public AreaDetailView()
		{
			InitializeComponent();
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}
		
		/// <summary>
		/// Disposing the container also disposes the tooltip created with it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The event handlers call the listener without a null check, so it must be set before any
		/// user edit can arrive.
		/// </summary>
		internal IAlarmGroupObjectEditorViewListener AlarmGroupObjectEditorViewListener
		{
			set { _alarmGroupObjectEditorViewListener = value; }
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaDetailView));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._tbExpression = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this._lbExpression = new System.Windows.Forms.Label();
			this._lbHysteresis = new System.Windows.Forms.Label();
			this._cmbOperatorLowerBound = new System.Windows.Forms.ComboBox();
			this._tbUpperBound = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this._lbArea = new System.Windows.Forms.Label();
			this._tbLowerBound = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this._tbExpressionReadonly = new System.Windows.Forms.TextBox();
			this._cmbOperatorUpperBound = new System.Windows.Forms.ComboBox();
			this._tbHysteresis = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this.SuspendLayout();
			// 
			// _tbExpression
			// 
			resources.ApplyResources(this._tbExpression, "_tbExpression");
			this._tbExpression.Name = "_tbExpression";
			// 
			// _lbExpression
			// 
			resources.ApplyResources(this._lbExpression, "_lbExpression");
			this._lbExpression.Name = "_lbExpression";
			// 
			// _lbHysteresis
			// 
			resources.ApplyResources(this._lbHysteresis, "_lbHysteresis");
			this._lbHysteresis.Name = "_lbHysteresis";
			// 
			// _cmbOperatorLowerBound
			// 
			this._cmbOperatorLowerBound.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbOperatorLowerBound.FormattingEnabled = true;
			resources.ApplyResources(this._cmbOperatorLowerBound, "_cmbOperatorLowerBound");
			this._cmbOperatorLowerBound.Name = "_cmbOperatorLowerBound";
			this._cmbOperatorLowerBound.SelectedIndexChanged += new System.EventHandler(this._cmbOperatorLowerBound_SelectedIndexChanged);
			// 
			// _tbUpperBound
			// 
			resources.ApplyResources(this._tbUpperBound, "_tbUpperBound");
			this._tbUpperBound.Name = "_tbUpperBound";
			// 
			// _lbArea
			// 
			resources.ApplyResources(this._lbArea, "_lbArea");
			this._lbArea.Name = "_lbArea";
			// 
			// _tbLowerBound
			// 
			resources.ApplyResources(this._tbLowerBound, "_tbLowerBound");
			this._tbLowerBound.Name = "_tbLowerBound";
			// 
			// _tbExpressionReadonly
			// 
			resources.ApplyResources(this._tbExpressionReadonly, "_tbExpressionReadonly");
			this._tbExpressionReadonly.Name = "_tbExpressionReadonly";
			this._tbExpressionReadonly.ReadOnly = true;
			// 
			// _cmbOperatorUpperBound
			// 
			this._cmbOperatorUpperBound.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbOperatorUpperBound.FormattingEnabled = true;
			resources.ApplyResources(this._cmbOperatorUpperBound, "_cmbOperatorUpperBound");
			this._cmbOperatorUpperBound.Name = "_cmbOperatorUpperBound";
			this._cmbOperatorUpperBound.SelectedIndexChanged += new System.EventHandler(this._cmbOperatorUpperBound_SelectedIndexChanged);
			// 
			// _tbHysteresis
			// 
			resources.ApplyResources(this._tbHysteresis, "_tbHysteresis");
			this._tbHysteresis.Name = "_tbHysteresis";
			// 
			// AreaDetailView
			// 
			this.Controls.Add(this._tbHysteresis);
			this.Controls.Add(this._cmbOperatorUpperBound);
			this.Controls.Add(this._tbExpressionReadonly);
			this.Controls.Add(this._tbLowerBound);
			this.Controls.Add(this._lbArea);
			this.Controls.Add(this._tbUpperBound);
			this.Controls.Add(this._cmbOperatorLowerBound);
			this.Controls.Add(this._lbHysteresis);
			this.Controls.Add(this._lbExpression);
			this.Controls.Add(this._tbExpression);
			resources.ApplyResources(this, "$this");
			this.Name = "AreaDetailView";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region events
		/// <summary>
		/// Reached only after InitializeIntellisenseNumericObservation has attached it to the
		/// editor control.
		/// </summary>
		private void _tbExpression_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				this._alarmGroupObjectEditorViewListener.ObservedExpressionChanged(this._observationType, _tbExpression.Text);
			}
		}
		
		private void _cmbOperatorLowerBound_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				// The cast holds because FillComboBox only ever adds OperatorAdapter items.
				OperatorAdapter operatorAdapter = (OperatorAdapter)_cmbOperatorLowerBound.SelectedItem;
			
				this._alarmGroupObjectEditorViewListener.LowerBoundOperatorChanged(this._observationType, operatorAdapter);
			}
		}
		
		private void _tbLowerBound_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
                this._alarmGroupObjectEditorViewListener.LowerBoundExpressionChanged(this._observationType, _tbLowerBound.Text);
			}
		}
		
		private void _cmbOperatorUpperBound_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				OperatorAdapter operatorAdapter = (OperatorAdapter)_cmbOperatorUpperBound.SelectedItem;
			
				this._alarmGroupObjectEditorViewListener.UpperBoundOperatorChanged(this._observationType, operatorAdapter);
			}
		}
		
		private void _tbUpperBound_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				this._alarmGroupObjectEditorViewListener.UpperBoundExpressionChanged(this._observationType, _tbUpperBound.Text);
			}
		}

		private void _tbHysteresis_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
                this._alarmGroupObjectEditorViewListener.HysteresisExpressionChanged(this._observationType, this._tbHysteresis.Text);
			}
		}
		#endregion

		#region internal functions

		/// <summary>
		/// Sets up input assistance on all four editors and then attaches the text-change handlers;
		/// until this is called, edits in those editors are not forwarded to the listener.
		/// </summary>
		internal void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
            this._tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            this._tbLowerBound.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            this._tbUpperBound.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            this._tbHysteresis.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);

            this._tbExpression.AttachEventHandler(new System.EventHandler(_tbExpression_TextChanged));
            this._tbLowerBound.AttachEventHandler(new System.EventHandler(_tbLowerBound_TextChanged));
            this._tbUpperBound.AttachEventHandler(new System.EventHandler(_tbUpperBound_TextChanged));
            this._tbHysteresis.AttachEventHandler(new System.EventHandler(_tbHysteresis_TextChanged));
		}


        /// <summary>
        /// Replaces both operator lists inside the controller flag, so clearing and refilling the
        /// combos is not reported as an operator change; the finally resets the flag even if
        /// filling throws.
        /// </summary>
        internal void SetSupportedOperators(IAreaObservation areaObservation, OperatorAdapter[] lowerBoundsOperators, OperatorAdapter[] upperBoundsOperators)
		{
			_bFromController = true;
			try
			{
				this.FillComboBox(_cmbOperatorLowerBound, lowerBoundsOperators); 
				this.FillComboBox(_cmbOperatorUpperBound, upperBoundsOperators); 
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Writes the same text to the editable editor and to the read-only box, which the layout
		/// places between the two operator combos.
		/// </summary>
		internal void ObservedExpressionChanged(string stExpression)
		{
			this._bFromController = true;
			try
			{
				this._tbExpression.Text = stExpression;
                _tbExpressionReadonly.Text = stExpression;
			}
			finally
			{
				this._bFromController = false;
			}
		}
		
		/// <summary>
		/// SelectedItem is matched against the items loaded by SetSupportedOperators, so that call
		/// has to come first for a selection to appear.
		/// </summary>
		internal void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
		{
			this._bFromController = true;
			try
			{
				this._cmbOperatorLowerBound.SelectedItem = operatorAdapter;
			}
			finally
			{
				this._bFromController = false;
			}
		}


		internal void LowerBoundExpressionChanged(ObservationType observationType, string stExpression)
		{
			this._bFromController = true;
			try
			{
				this._tbLowerBound.Text = stExpression;
			}
			finally
			{
				this._bFromController = false;
			}
		}


		internal void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
		{
			this._bFromController = true;
			try
			{
				this._cmbOperatorUpperBound.SelectedItem = operatorAdapter;
			}
			finally
			{
				this._bFromController = false;
			}
		}


		internal void UpperBoundExpressionChanged(ObservationType observationType, string stExpression)
		{
			this._bFromController = true;
			try
			{
				this._tbUpperBound.Text = stExpression;
			}
			finally
			{
				this._bFromController = false;
			}
		}
		

		internal void HysteresisExpressionChanged(string stExpression)
		{
			this._bFromController = true;
			try
			{
				this._tbHysteresis.Text = stExpression;
			}
			finally
			{
				this._bFromController = false;
			}
		}
		#endregion

		#region private functions

        /// <summary>
        /// Clears first so repeated calls replace rather than append; a null array leaves the combo
        /// empty.
        /// </summary>
        private void FillComboBox(System.Windows.Forms.ComboBox comboBox, OperatorAdapter[] operators)
        {
            comboBox.Items.Clear();

            if (operators != null)
            {
                for (int i = 0; i < operators.Length; ++i)
                {
                    comboBox.Items.Add(operators[i]);
                }
            }
        }
        #endregion

        #region layout engine
        internal ObservationType ObservationType
        {
            set
            {
                this._observationType = value;
            }
        }

        /// <summary>
        /// Exposes the editors to other code in the assembly while the fields stay private.
        /// </summary>
        internal SingleLineIECTextEditorControl TextBoxExpression
        {
            get
            {
                return this._tbExpression;
            }
        }

        internal SingleLineIECTextEditorControl TextBoxLowerBoundExpression
        {
            get
            {
                return this._tbLowerBound;
            }
        }

        internal System.Windows.Forms.Control ComboBoxLowerBoundOperator
        {
            get
            {
                return this._cmbOperatorLowerBound;
            }
        }

        internal SingleLineIECTextEditorControl TextBoxUpperBoundExpression
        {
            get
            {
                return this._tbUpperBound;
            }
        }

        internal System.Windows.Forms.Control ComboBoxUpperBoundOperator
        {
            get
            {
                return this._cmbOperatorUpperBound;
            }
        }

        internal SingleLineIECTextEditorControl TextBoxHysteresis
        {
            get
            {
                return this._tbHysteresis;
            }
        }


        /// <summary>
        /// Sets only X, width and (for editors) height; each control keeps the Y position from its
        /// designer resources, so rows come from the resources and this engine fixes the columns.
        /// </summary>
        class AreaDetailViewLayoutEngine : LayoutEngine
        {
			#region public functions
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				Control		  parentControl		  = (Control)container;
				AreaDetailView areaDetailView	  = (AreaDetailView)parentControl;
				int			  iAvailableWidth	  = DetailViewLayoutCommon.GetAvailableWidth(parentControl.Width);

				// Space for three text columns after two combos, four fillers and an unscaled 58
				// pixels, e.g. a 500 pixel parent at factor 1.0: available 400, (400 - 120 - 60 -
				// 58) / 3 = 54.
				int			  iTexboxWidth		  = (iAvailableWidth - 2 * DetailViewLayoutCommon.ComboboxWidth - 4 * DetailViewLayoutCommon.FillerWidth - 58) / 3;
				int			  iCurrX			  = DetailViewLayoutCommon.LabelWidth;
				// Width for the full editors, 29 unscaled pixels wider than the middle read-only
				// box, e.g. 54 + 29 = 83.
				int			  iTextboxWidthNormal = iTexboxWidth + 23 + 6;
				Rectangle	  rc;

				// Expression, lower bound and hysteresis editors share one column at the label
				// edge, stacked by their designer Y positions.
				rc			   = areaDetailView._tbExpression.Bounds;
				rc.Width	   = iTextboxWidthNormal;
				rc.X		   = iCurrX;
				rc.Height	   = DetailViewLayoutCommon.TextboxHeight;
				areaDetailView._tbExpression.SetBounds(rc);

                rc             = areaDetailView._tbLowerBound.Bounds;
                rc.Width       = iTextboxWidthNormal;
                rc.X           = iCurrX;
                rc.Height      = DetailViewLayoutCommon.TextboxHeight;
                areaDetailView._tbLowerBound.SetBounds(rc);

                rc             = areaDetailView._tbHysteresis.Bounds;
                rc.Width       = iTextboxWidthNormal;
                rc.X           = iCurrX;
                rc.Height      = DetailViewLayoutCommon.TextboxHeight;
                areaDetailView._tbHysteresis.SetBounds(rc);

                // Lower operator combo to the right of that column, e.g. X = 95 + 83 + 15 = 193.
                iCurrX		  += iTextboxWidthNormal + DetailViewLayoutCommon.FillerWidth;
				// Combos keep their own height; only position and width are set.
				rc			   = areaDetailView._cmbOperatorLowerBound.Bounds;
				rc.Width	   = DetailViewLayoutCommon.ComboboxWidth;
				rc.X		   = iCurrX;
				areaDetailView._cmbOperatorLowerBound.Bounds = rc;

				// Read-only expression box after the lower combo, e.g. X = 193 + 60 + 15 = 268,
				// width 54.
				iCurrX		  += DetailViewLayoutCommon.ComboboxWidth + DetailViewLayoutCommon.FillerWidth;
                rc = areaDetailView._tbExpressionReadonly.Bounds;
                rc.Width = iTexboxWidth;
                rc.X = iCurrX;
                rc.Height = DetailViewLayoutCommon.TextboxHeight;
                areaDetailView._tbExpressionReadonly.Bounds = rc;

				// Upper operator combo, e.g. X = 268 + 54 + 15 = 337.
				iCurrX		  += iTexboxWidth + DetailViewLayoutCommon.FillerWidth;
				rc			   = areaDetailView._cmbOperatorUpperBound.Bounds;
				rc.Width	   = DetailViewLayoutCommon.ComboboxWidth;
				rc.X		   = iCurrX;
				areaDetailView._cmbOperatorUpperBound.Bounds = rc;
				
				// Upper bound editor, e.g. X = 337 + 60 + 15 = 412 and width 83, ending at 495,
				// which leaves the 5 pixel right margin of a 500 pixel parent; the integer
				// division in the box width can leave up to two more pixels free.
				iCurrX		  += DetailViewLayoutCommon.ComboboxWidth + DetailViewLayoutCommon.FillerWidth;
				rc			   = areaDetailView._tbUpperBound.Bounds;
				rc.Width	   = iTextboxWidthNormal;
				rc.X		   = iCurrX;
				rc.Height	   = DetailViewLayoutCommon.TextboxHeight;
				areaDetailView._tbUpperBound.SetBounds(rc);


				// Labels are 3 scaled pixels narrower than the label column so they end before the
				// editors, which start at LabelWidth.
				int			  iLabelWidth	  = DetailViewLayoutCommon.LabelWidth - DetailViewLayoutCommon.ScaleHorizontally(3);

                rc = areaDetailView._lbExpression.Bounds;
                rc.Width = iLabelWidth;
                areaDetailView._lbExpression.Bounds = rc;

                rc = areaDetailView._lbArea.Bounds;
                rc.Width = iLabelWidth;
                areaDetailView._lbArea.Bounds = rc;

                rc = areaDetailView._lbHysteresis.Bounds;
                rc.Width = iLabelWidth;
                areaDetailView._lbHysteresis.Bounds = rc;

				// False tells WinForms the parent does not need another layout pass.
				return false;
			}

			#endregion
		}

        /// <summary>
        /// Created lazily once per view; WinForms asks for this property when laying out the
        /// control.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this._layoutEngine == null)
                {
                    this._layoutEngine = new AreaDetailViewLayoutEngine();
                }

                return this._layoutEngine;
            }
        }

        private AreaDetailViewLayoutEngine _layoutEngine;
        #endregion
    }


	/// <summary>
	/// Detail view with a single expression editor; every edit is reported as an
	/// ObservationType.Change observation.
	/// </summary>
	internal sealed class ChangeDetailView : System.Windows.Forms.UserControl
	{
		#region private fields
		private IAlarmGroupObjectEditorViewListener	_alarmGroupObjectEditorViewListener;
		private bool								_bFromController;
		#endregion

		#region designer
		private System.Windows.Forms.ToolTip _toolTip;
		private SingleLineIECTextEditorControl _tbExpression;
		private System.Windows.Forms.Label _lbExpression;
		private System.ComponentModel.IContainer components;
		#endregion

		#region ctors/dispose/init
		public ChangeDetailView()
		{
			InitializeComponent();
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}
		
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		internal IAlarmGroupObjectEditorViewListener AlarmGroupObjectEditorViewListener
		{
			set { _alarmGroupObjectEditorViewListener = value; }
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tbExpression = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
            this._lbExpression = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _tbExpression
            // 
            resources.ApplyResources(this._tbExpression, "_tbExpression");
            this._tbExpression.Name = "_tbExpression";
            // 
            // _lbExpression
            // 
            resources.ApplyResources(this._lbExpression, "_lbExpression");
            this._lbExpression.Name = "_lbExpression";
            // 
            // ChangeDetailView
            // 
            this.Controls.Add(this._lbExpression);
            this.Controls.Add(this._tbExpression);
            resources.ApplyResources(this, "$this");
            this.Name = "ChangeDetailView";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region events
		
		private void _tbExpression_TextChanged(object sender, System.EventArgs e)
		{
			if (!this._bFromController)
			{
				// The observation type is fixed here rather than held in a field as in the area
				// view.
				this._alarmGroupObjectEditorViewListener.ObservedExpressionChanged(ObservationType.Change, _tbExpression.Text);
			}
		}
		
		#endregion

		#region public functions
		
		/// <summary>
		/// Sets up input assistance and then attaches the text-change handler; before this call,
		/// edits are not forwarded.
		/// </summary>
		public void InitializeIntellisenseAnyTypeObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
			this._tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);

			_tbExpression.AttachEventHandler(new System.EventHandler(this._tbExpression_TextChanged));
		}
		#endregion

		#region internal functions
		/// <summary>
		/// The flag keeps the resulting text-change event from being sent back to the listener;
		/// finally resets it even if setting the text throws.
		/// </summary>
		internal void ObservedExpressionChanged(string stExpression)
		{
			this._bFromController = true;
			try
			{
				this._tbExpression.Text = stExpression;
			}
			finally
			{
				this._bFromController = false;
			}
		}
		#endregion

        #region layout engine
        internal SingleLineIECTextEditorControl TextBoxExpression
        {
            get
            {
                return _tbExpression;
            }
        }

        class ChangeDetailViewLayoutEngine : LayoutEngine
        {
			#region public functions
			/// <summary>
			/// Places the single editor at the label edge, e.g. 155 pixels wide for a 500 pixel
			/// parent at factor 1.0; the Y position comes from the designer.
			/// </summary>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				Control parentControl			  = (Control)container;
				ChangeDetailView chgDetailView	  = (ChangeDetailView)parentControl;
				int			iAvailableWidth		  = DetailViewLayoutCommon.GetAvailableWidth(parentControl.Width);
				int			iTexboxWidth		  = DetailViewLayoutCommon.GetDigitalViewTextBoxWidth(iAvailableWidth);
				int			iCurrX				  = DetailViewLayoutCommon.LabelWidth;

                Rectangle rc = chgDetailView._tbExpression.Bounds;
                rc.Width = iTexboxWidth;
                rc.X = iCurrX;
                rc.Height = DetailViewLayoutCommon.TextboxHeight;
                chgDetailView._tbExpression.SetBounds(rc);

                return false;
			}

			#endregion
		}

        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this._layoutEngine == null)
                {
                    this._layoutEngine = new ChangeDetailViewLayoutEngine();
                }

                return this._layoutEngine;
            }
        }

        private ChangeDetailViewLayoutEngine _layoutEngine;
        #endregion

	}
}
