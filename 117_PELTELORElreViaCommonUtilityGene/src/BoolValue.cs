/*	ShortDescription: Implementation of value plugins
 *
 * 	Boolean value for themed value editor control
 */

using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Boolean value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{89E1C7BB-C9F8-4be3-B8A7-019CDBB9F7E8}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class BoolValue : AbstractValue, IBoolValue
	{
		#region Attributes
		/// <summary>
		/// Typed copy of the Boolean state. TypedValue and the Value setter keep it in step with
		/// the text in _stValue, but it carries no serialization or duplication attribute of its
		/// own.
		/// </summary>
		protected bool _bValue;
		#endregion
		#region Construction/Destruction
		//================================================================================
		// signature:	() void
		// access:	public
		//================================================================================
		public BoolValue()
		{
			// Assigning through TypedValue rather than the field also sets _stValue to "FALSE", so
			// a new value never keeps the inherited empty text.
			TypedValue = false;
		}
		#endregion
		#region IBoolValue
		public bool TypedValue
		{
			get
			{
				return _bValue;
			}
			set
			{
				_bValue = value;
				// bool.ToString gives "True" or "False", and upper-casing turns these into "TRUE"
				// or "FALSE". Writing the field directly skips the base setter, so no ValueChanged
				// event is raised here.
				_stValue = _bValue.ToString().ToUpperInvariant();
			}

		}
		#endregion

		#region IGenericValue
		/// <summary>
		/// Property to set and get the value L"TRUE".
		/// </summary>
		//================================================================================
		// type:	String
		// access:	read-write
		// note:	throws no exceptions
		//================================================================================
		public override string Value
		{
			set
			{
				IToken token = null;
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value);
				scanner.GetNext(out token);

				// Only the first token counts. A Boolean token sets _bValue from the scanner, and
				// any other token leaves it false.
				if (token.Type == TokenType.Boolean)
					_bValue = scanner.GetBoolean(token);
				else
					_bValue = false;

				// The base setter runs after _bValue is updated, so ValueChanged handlers already
				// see the new typed value. It stores the text exactly as given, not normalized,
				// and fires only when the text differs.
				base.Value = value;
			}
		}
		//================================================================================
		public override string TypeText
		{
			get { return "BOOL"; }
		}
		#endregion
		#region Implementation of interface IGenericValue
		public override bool Validate(string stValue, out string stMessage)
		{
			IToken token = null;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue);
			scanner.GetNext(out token);
			if (token.Type == TokenType.Boolean)
			{
				stMessage = string.Empty;
				return true;
			}
			stMessage = Strings.GetString("Message.Bool.Invalid");
			return false;
		}
		#endregion
		#region Visitor functions
		public override void AfterClone()
		{
			base.AfterClone();
			// _bValue is not carried over, so it is rebuilt from the copied text. The text is
			// unchanged, so the base setter raises no event.
			Value = _stValue;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			Value = _stValue;
		}
		#endregion
	} // end of BoolValue

} // end of GenericValue
