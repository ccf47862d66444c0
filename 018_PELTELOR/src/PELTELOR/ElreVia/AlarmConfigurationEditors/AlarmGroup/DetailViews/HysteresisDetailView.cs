/*
 * Implements the editing panel for an observation with hysteresis: expression, operator and
 * compare-with boxes, plus a hysteresis box that the layout engine places in the same column as
 * the expression. User edits go to the listener through four handlers, each tagged with
 * _observationType, which the owner sets beforehand through the ObservationType property.
 * Controller setters raise _bFromController around each assignment, so the change events they
 * trigger are not sent back. InitializeIntellisenseNumericObservation must run before text edits
 * are reported, because the three text handlers are registered there, while the operator handler
 * is wired in InitializeComponent.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
	internal sealed partial class HysteresisDetailView : System.Windows.Forms.UserControl
	{
		private IAlarmGroupObjectEditorViewListener _alarmGroupObjectEditorViewListener;
		/// <summary>
		/// This guard is shared by all four change handlers. It is true only between a controller
		/// setter's assignment and its finally block.
		/// </summary>
		private bool _bFromController; // true while setting a new value by the controller
		/// <summary>
		/// Read only when a change is reported; if the property is never set, every report carries
		/// the enum's default value.
		/// </summary>
		private ObservationType _observationType;

        public HysteresisDetailView()
		{
			InitializeComponent();
		}

        internal ObservationType ObservationType
        {
            set { _observationType = value; }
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

        //Hysteresis expression
        internal SingleLineIECTextEditorControl TextBoxHysteresis
        {
            get { return _tbHysteresis; }
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// Disposes the designer container that owns the tooltip; base.Dispose handles the child
		/// controls.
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
		/// Write-only. The handlers call it without a null check, so it has to be assigned before
		/// the user can edit.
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
				_alarmGroupObjectEditorViewListener.ObservedExpressionChanged(_observationType, _tbExpression.Text);
			}
		}

		///<summary>
		///Combobox Operator changed
		///</summary>
		private void _cmbOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
                // A null SelectedItem (nothing selected) casts to null and is forwarded unchanged.
                OperatorAdapter operatorAdapter = (OperatorAdapter)_cmbOperator.SelectedItem;
                _alarmGroupObjectEditorViewListener.CompareOperatorChanged(_observationType, operatorAdapter);
            }
		}

		///<summary>
		///TextBoxExpressionToCompareWith changed
		///</summary>
		private void _tbCompareWith_TextChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.CompareExpressionChanged(_observationType, _tbCompareWith.Text);
			}
		}

        ///<summary>
        ///TextBoxHysteresis changed
        ///</summary>
        private void _tbHysteresis_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                // Hysteresis text goes through its own listener method, but with the same
                // observation tag as the other three fields.
                _alarmGroupObjectEditorViewListener.HysteresisExpressionChanged(_observationType, _tbHysteresis.Text);
            }
        }

        internal void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            // All three text boxes receive identical project, application and category settings.
            _tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            _tbCompareWith.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            _tbHysteresis.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);

            // Registering the text handlers here means edits made before this call are not
            // reported.
            _tbExpression.AttachEventHandler(new EventHandler(_tbExpression_TextChanged));
            _tbCompareWith.AttachEventHandler(new EventHandler(_tbCompareWith_TextChanged));
            _tbHysteresis.AttachEventHandler(new EventHandler(_tbHysteresis_TextChanged));
        }

        internal void SetSupportedOperators(OperatorAdapter[] operatorAdapter)
        {
            _bFromController = true;
            try
            {
                // Clearing drops the selection and can raise SelectedIndexChanged; the raised flag
                // keeps that from reaching the listener as an operator change.
                _cmbOperator.Items.Clear();

                // A null array simply leaves the drop-down empty.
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
            _bFromController = true;
            try
            {
                // The text-changed handler runs synchronously during this assignment and sees the
                // flag set, so the new value is not reported back.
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

        internal void HysteresisExpressionChanged(string stExpression)
        {
            _bFromController = true;
            try
            {
                // The same guard applies to the hysteresis field, so pushing a hysteresis value
                // from the model does not re-report it.
                _tbHysteresis.Text = stExpression;
            }
            finally
            {
                _bFromController = false;
            }
        }
    }
}
