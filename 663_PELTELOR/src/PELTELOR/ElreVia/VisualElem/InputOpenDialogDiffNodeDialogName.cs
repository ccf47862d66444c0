/*
 * A diff node carrying the dialog name of an open-dialog input action; it compares and displays
 * that string and writes a value back into the action's Dialog property. Its override is passed in
 * by whoever creates it, and the open-dialog override reads DialogName from it when comparing both
 * sides and when accepting a block.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class InputOpenDialogDiffNodeDialogName : InputActionModifiableDiffNodeBase,
													   IInputActionDiffBehaviourOverrideNode,
													   IDiffGenericNodeWithSimpleValue
	{
		private readonly string _dialogName;
		private readonly IInputActionDiffBehaviourOverride _behaviourOverride;

		internal InputOpenDialogDiffNodeDialogName(InputActionsDiffSnippetProviderBase provider,
												   IDiffGenericSnippetContext ctx,
												   IInputActionDiffBehaviourOverride behaviourOverride,
												   string dlgName)
		:
			base(provider, ctx)
		{
			this._behaviourOverride = behaviourOverride;
			this._dialogName = dlgName;
		}

		internal string DialogName
		{
			get { return this._dialogName; }
		}

		/// <summary>
		/// Equal only to another dialog-name node with the same string; == on strings is ordinal,
		/// and two null names also match.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputOpenDialogDiffNodeDialogName other = other_ as InputOpenDialogDiffNodeDialogName;
			return other != null && other._dialogName == this._dialogName;
		}

		public override string GetString()
		{
			return GetString(this._dialogName);
		}

		/// <summary>
		/// A null name shows as an empty string; any other value is cast, so a non-string would
		/// throw InvalidCastException.
		/// </summary>
		private string GetString(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return (string)value;
		}

		#region IInputActionDiffBehaviourOverrideNode implementation
		public IInputActionDiffBehaviourOverride BehaviourOverride
		{
			get { return this._behaviourOverride; }
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue implementation
		/// <summary>
		/// The value is cast to string and stored as the dialog of the open-dialog action obtained
		/// for the given object.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			InputOpenDialogAction action = GetInputAction(modifiableObject) as InputOpenDialogAction;
			Debug.Assert(action != null, "action != null");

			action.Dialog = (string)value;
		}

		public object Value
		{
			get { return this._dialogName; }
		}
		#endregion
	}
}
