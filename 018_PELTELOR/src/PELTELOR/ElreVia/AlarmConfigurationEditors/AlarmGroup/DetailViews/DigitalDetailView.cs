/*
 * Implements the editing panel for a digital observation: an expression box, an operator drop-down
 * and a compare-with box, which the layout engine places left to right after a fixed label width.
 * User edits flow out through the three change handlers to the assigned listener, always tagged
 * SourceDataPointObservation. Values pushed in from the controller arrive through
 * SetSupportedOperators, ObservedExpressionChanged, SetOperator and CompareExpressionChanged. Each
 * of these raises _bFromController around its assignment, so the change events it causes are not
 * echoed back to the listener. The listener must be assigned, and
 * InitializeIntellisenseDigitalObservation called, before text edits are reported.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
	internal sealed partial class DigitalDetailView : System.Windows.Forms.UserControl
	{
		private IAlarmGroupObjectEditorViewListener _alarmGroupObjectEditorViewListener;
		/// <summary>
		/// Each setter raises this in a try block and resets it in finally, so an exception while
		/// assigning a value cannot leave user edits permanently suppressed.
		/// </summary>
		private bool _bFromController; // true while setting a new value by the controller

        public DigitalDetailView()
		{
			InitializeComponent();
		}

        //Expression, that is compared with an Expression, a Literal, a Number
        internal SingleLineIECTextEditorControl TextBoxExpression
		{
            get { return _tbExpression; }
		}

		//Expression, that is compared with an Expression, a Literal, a Number
		internal SingleLineIECTextEditorControl TextBoxExpressionToCompareWith
		{
			get { return _tbCompareWith; }
		}

		//Combobox Operator: supported Operators
		internal System.Windows.Forms.Control ComboBoxOperator
		{
			get { return _cmbOperator; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// Disposes the designer container, which owns the tooltip; the child controls are disposed
		/// by base.Dispose through the Controls collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Write-only. Every change handler below calls it without a null check, so it must be
		/// assigned before the user can edit anything.
		/// </summary>
		internal IAlarmGroupObjectEditorViewListener AlarmGroupObjectEditorViewListener
		{
			set { _alarmGroupObjectEditorViewListener = value; }
		}

		///<summary>
		///TextBoxExpression changed
		///</summary>
		private void _tbExpression_TextChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.ObservedExpressionChanged(ObservationType.SourceDataPointObservation, _tbExpression.Text);
			}
		}

		///<summary>
		///Combobox Operator changed
		///</summary>
		private void _cmbOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
                // With no selection, SelectedItem is null; the cast yields null and that null is
                // forwarded to the listener as it is.
                OperatorAdapter operatorAdapter = (OperatorAdapter)_cmbOperator.SelectedItem;
                _alarmGroupObjectEditorViewListener.CompareOperatorChanged(ObservationType.SourceDataPointObservation, operatorAdapter);
            }
		}

		///<summary>
		///TextBoxExpressionToCompareWith changed
		///</summary>
		private void _tbCompareWith_TextChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.CompareExpressionChanged(ObservationType.SourceDataPointObservation, _tbCompareWith.Text);
			}
		}

        internal void InitializeIntellisenseDigitalObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            // Both text boxes get the same project, application and category settings.
            _tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            _tbCompareWith.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);

            // The text handlers are registered only here, whereas the operator handler is wired in
            // InitializeComponent, so typing before this call reaches no listener.
            _tbExpression.AttachEventHandler(new EventHandler(_tbExpression_TextChanged));
            _tbCompareWith.AttachEventHandler(new EventHandler(_tbCompareWith_TextChanged));
        }

        internal void SetSupportedOperators(OperatorAdapter[] operatorAdapter)
        {
            // Clearing the items drops the current selection, which can raise
            // SelectedIndexChanged; the flag keeps that from being reported as a user choice of
            // operator.
            _bFromController = true;
            try
            {
                _cmbOperator.Items.Clear();

                // A null array leaves the drop-down empty instead of throwing.
                if (operatorAdapter != null)
                {
                    for (int i = 0; i < operatorAdapter.Length; i++)
                    {
                        _cmbOperator.Items.Add(operatorAdapter[i]);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void ObservedExpressionChanged(string stExpression)
        {
            // Assigning Text runs the text-changed handler synchronously; with the flag set, the
            // handler returns without calling the listener, so a model update cannot loop back
            // into the model.
            _bFromController = true;
            try
            {
                _tbExpression.Text = stExpression;
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void SetOperator(OperatorAdapter operatorAdapter)
        {
            _bFromController = true;
            try
            {
                // Selecting from code also raises SelectedIndexChanged, which the flag suppresses
                // in the same way.
                _cmbOperator.SelectedItem = operatorAdapter;
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void CompareExpressionChanged(string stExpression)
        {
            _bFromController = true;
            try
            {
                _tbCompareWith.Text = stExpression;
            }
            finally
            {
                _bFromController = false;
            }
        }

        #region Layout

        private void DigitalDetailView_Resize(object sender, EventArgs e)
        {
        }

        private void _tbExpression_Layout(object sender, LayoutEventArgs e)
        {
        }

        private void DigitalDetailView_Layout(object sender, LayoutEventArgs e)
        {
        }
        #endregion




    }
}
