/*
 * Holds the state behind an initial-value editor and updates its buttons through an
 * IInitValueModelListener. Initialize builds the main InitValueModel. When asked to, it also
 * builds a second model for the extra FB_INIT parameters of the type, and it hands each model to
 * the listener as a table. View events store the typed value or the row selection, or they
 * revalidate the FB_INIT table, and then enable or disable Apply, Reset and Ok. Apply and Reset
 * act on the selection that was stored last. Initialize must run before GetInitValue, because
 * _initValueModel is only assigned there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public sealed class InitValueController : IInitValueViewListener
	{
		#region Fields

		private readonly IInitValueModelListener _initValueModelListener;

		private InitValueModel _initValueModel;
		/// <summary>
		/// Second table model; it is created only when FB_INIT declares parameters beyond the
		/// standard ones, and stays null otherwise.
		/// </summary>
		private InitValueModel _fbInitParamsModel;
		/// <summary>
		/// Last value typed in the editor; Apply writes it into each selected row.
		/// </summary>
		private string _stValue;
		/// <summary>
		/// Rows last reported by the view; null before any selection, which TraverseAllSelectedRows
		/// treats as no rows.
		/// </summary>
		private IEnumerable<InitValueNode> _selectedRows;

		#endregion

		#region Constructors

		public InitValueController(IInitValueModelListener initValueModelListener)
		{
			_initValueModelListener = initValueModelListener;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Names are compared exactly with ==, so the given uppercase spelling must match the
		/// stored variable name.
		/// </summary>
		private void AddDefaultParameter(List<IVariable> defaultParams, ISignature signFBInit, string stMethodNameUppercase)
		{
			var variable = signFBInit.All.FirstOrDefault(v => v.Name == stMethodNameUppercase);
			if (variable != null)
				defaultParams.Add(variable);
		}

		/// <summary>
		/// Looks up the type's signature, then the sub-signature named FB_INIT in its precompile
		/// set, and drops BINITRETAINS, BINCOPYCODE and FB_INIT. Example: variables BINITRETAINS,
		/// BINCOPYCODE and NSPEED yield only NSPEED. Returns an empty array when either lookup
		/// finds nothing.
		/// </summary>
		private IEnumerable<IVariable> GetAdditionalFBInitParameters(string stType)
		{
			var sign = _initValueModel.GetSignature(stType);
			if (sign != null)
			{
				var signFBInit = APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(sign)
				                              .GetSubSignatureSet(sign.ObjectGuid).FirstOrDefault(sign2 => sign2.Name == "FB_INIT");

				if (signFBInit != null)
				{
					var defaultParams = new List<IVariable>();
					AddDefaultParameter(defaultParams, signFBInit, "BINITRETAINS");
					AddDefaultParameter(defaultParams, signFBInit, "BINCOPYCODE");
					AddDefaultParameter(defaultParams, signFBInit, "FB_INIT");
					return signFBInit.All.Except(defaultParams);
				}
			}

			return new IVariable[0];
		}

		internal delegate bool GenericInitValueNodeUsingAction(InitValueNode modelNode);

		/// <summary>
		/// Calls the action for each non-null row and stops at the first row for which it returns
		/// false.
		/// </summary>
		private void TraverseAllSelectedRows(GenericInitValueNodeUsingAction action)
		{
			if (_selectedRows != null)
			{
				foreach (var modelNode in _selectedRows)
				{
					if (modelNode != null && !action(modelNode))
						break;
				}
			}
		}

		private bool IsAnyEditableLineSelected()
		{
			bool bEditableRowFound = false;

			// Returning false once an editable row is found stops the walk, so the flag keeps
			// true; with no rows it stays false.
			TraverseAllSelectedRows(modelNode =>
				{
					bEditableRowFound = modelNode.IsEditable();
					return !bEditableRowFound;
				});

			return bEditableRowFound;
		}

		/// <summary>
		/// Disables Ok and shows the empty-parameter error when any FB_INIT root node has an empty
		/// init value. Otherwise it enables Ok and still sends NoError with an empty message.
		/// </summary>
		private void ValidateAdditionalFBInitParameters()
		{
			if (AdditionalFBInitParametersExist && _fbInitParamsModel != null)
			{
				var rootNodes = _fbInitParamsModel.GetRootNodes();

				bool isEmptyErrorFound = false;
				string message = string.Empty;
				EKindOfError kindOfErrorFound = EKindOfError.NoError;

				foreach (var rootNode in rootNodes)
				{
					if (string.IsNullOrEmpty(rootNode.GetInitValue()))
					{
						isEmptyErrorFound = true;
						message = Strings.EmptyFB_InitParameterFound_Error;
						kindOfErrorFound = EKindOfError.EmptyFB_InitParameterFound;
						break;
					}
				}

				_initValueModelListener?.SetEnabled(EEditorPosition.Ok, !isEmptyErrorFound);
				_initValueModelListener?.ShowErrorMessage(EEditorPosition.Ok, kindOfErrorFound, message);
			}
		}

		#endregion

		#region IInitValueViewListener implementation

		/// <summary>
		/// AdditionalFBInitParametersExist is only assigned when the flag is set, and the last line
		/// uses it to show or hide the FB_INIT table.
		/// </summary>
		public void Initialize(string stVariable, string stType, string stAlreadyExistingInitValue, IEnumerable<IAdditionalFBInitParameter> alreadyExistingAdditionalFBInitParameters, Guid gdApplication, Guid gdCallingPou, bool bConsiderAdditionalFBInitParametersIfNecessary)
		{
			_initValueModel = new InitValueModel(this, EEditorPosition.InitialValues, stVariable, stType, stAlreadyExistingInitValue, gdApplication, gdCallingPou);
			_initValueModelListener?.SetTableModel(_initValueModel.ForWhichTable, _initValueModel);

			if (bConsiderAdditionalFBInitParametersIfNecessary)
			{
				var varAdditionalFBInitParameters = GetAdditionalFBInitParameters(stType);
				AdditionalFBInitParametersExist = varAdditionalFBInitParameters.Any();

				if (AdditionalFBInitParametersExist)
				{
					_fbInitParamsModel = new InitValueModel(this, EEditorPosition.AdditionalFBInitParameters, stType, varAdditionalFBInitParameters, alreadyExistingAdditionalFBInitParameters, gdApplication, gdCallingPou);
					_initValueModelListener?.SetTableModel(_fbInitParamsModel.ForWhichTable, _fbInitParamsModel);
					// Validates at once, so Ok already reflects the parameter values passed in
					// before any edit.
					ValidateAdditionalFBInitParameters();
				}
			}

			_initValueModelListener?.SetVisible(EEditorPosition.AdditionalFBInitParameters, AdditionalFBInitParametersExist);
		}

		public void InitValueChanged(string stValue)
		{
			_stValue = stValue;
			// Apply needs both a non-empty value and at least one editable selected row.
			_initValueModelListener.SetEnabled(EEditorPosition.Apply, !string.IsNullOrEmpty(stValue) && IsAnyEditableLineSelected());
		}

		public void InitValueChanged(EEditorPosition eOfWhichTable, InitValueNode node)
		{
			// Edits in the main table never revalidate; only edits in the FB_INIT table can change
			// the Ok state.
			if (EEditorPosition.AdditionalFBInitParameters == eOfWhichTable && AdditionalFBInitParametersExist)
			{
				ValidateAdditionalFBInitParameters();
			}
		}

		public void RowSelectionChanged(IEnumerable<InitValueNode> rows)
		{
			// Only stores the rows; the button states are not recomputed here.
			_selectedRows = rows;
		}

		public void RowSelectionChanged(InitValueNode row)
		{
			// A null row shows an empty value, which also keeps Apply disabled.
			string sInitValue = (null == row) ? string.Empty : row.GetValue();
			_initValueModelListener.ShowValue(sInitValue);
			var isAtLeastOneEditableCellSelected = IsAnyEditableLineSelected();
			_initValueModelListener.SetEnabled(EEditorPosition.Apply, !string.IsNullOrEmpty(sInitValue) & isAtLeastOneEditableCellSelected);
			_initValueModelListener.SetEnabled(EEditorPosition.Reset, isAtLeastOneEditableCellSelected);
		}

		public void Apply()
		{
			// The result of SetValue decides whether the walk continues, so a false return leaves
			// the later selected rows unchanged.
			TraverseAllSelectedRows(modelNode => { return modelNode.SetValue(_stValue, true); });
		}

		public void Reset()
		{
			// Always returns true, so every selected row is reset.
			TraverseAllSelectedRows(modelNode =>
				{
					modelNode.ResetToDefault();
					return true;
				});
		}

		public void ReportError(EEditorPosition eEditorPosition, string stError, string stMessageKey)
		{
			_initValueModelListener.ReportError(eEditorPosition, stError, stMessageKey);
		}

		public string GetInitValue()
		{
			return _initValueModel.GetInitValue();
		}

		public bool AdditionalFBInitParametersExist
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the FB_INIT table's root nodes, or an empty array when there are no extra
		/// parameters.
		/// </summary>
		public IEnumerable<IAdditionalFBInitParameter> GetAdditionalFBInitParameters()
		{
			if (AdditionalFBInitParametersExist)
			{
				return _fbInitParamsModel.GetRootNodes();
			}

			return new IAdditionalFBInitParameter[0];
		}

		#endregion
	}
}
