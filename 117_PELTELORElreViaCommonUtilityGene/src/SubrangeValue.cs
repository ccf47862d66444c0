/*	ShortDescription: Implementation of value plugins
 *
 * 	Subrange value for themed value editor control
 */

using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Subrange value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{A2B0E9B5-971F-4780-93B5-3BAFFBBC018D}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class SubrangeValue : AbstractBasedValue, ISubrangeValue
	{
		#region Attributes
		/// <summary>
		/// Inclusive lower limit, checked only in Validate.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Lower")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected long _lLower;
		/// <summary>
		/// Inclusive upper limit, checked only in Validate.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Upper")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected long _lUpper;
		/// <summary>
		/// Not persisted. AfterClone and AfterDeserialize rebuild it from the stored text.
		/// </summary>
		protected long _lValue;
		#endregion
		#region Construction/Destruction
		//================================================================================
		public SubrangeValue() { }
		/// <summary>
		/// Constructor with value range and hence number format.
		/// </summary>
		//================================================================================
		public SubrangeValue(long lLower, long lUpper, string stBaseType)
			: base(stBaseType)
		{
			_lLower = lLower;
			_lUpper = lUpper;
			// The numeric value starts at the lower bound.
			_lValue = lLower;
		}
		#endregion
		#region IGenericValue
		/// <summary>
		/// Property to set and get the value.
		/// </summary>
		//================================================================================
		// type:	String
		// access:	read-write
		// note:	a value that is no integer literal sets the numeric value to 0
		//================================================================================
		public override string Value
		{
			set
			{
				IToken tok =null;
				UInt64 u64=0;
				bool bUnsigned = false;
				bool bNeg=false;
				Operator o;
				bool bUround;

				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value);

				scanner.GetNext(out tok);
					
				// A leading minus is a separate token. It is noted and skipped so the following
				// literal can be read. For example, "-5" gives 5, negated afterwards to -5.
				if(tok.Type == TokenType.Operator && scanner.GetOperator(tok)==Operator.Minus)
				{ 				
					bNeg = true;
					scanner.GetNext(out tok); 
				}

				// Text whose token is not an integer literal leaves u64 at 0, so the numeric value
				// becomes 0. This setter does no range check.
				if(tok.Type == TokenType.IntegerLiteral)
					scanner.GetInteger(tok, out u64, out bUnsigned, out o, out bUround);
					
				if (bNeg)
					_lValue = -(long) u64;
				else
					_lValue = (long) u64;

				// The base setter runs after _lValue is set, so ValueChanged handlers see the new
				// number. The original text is kept verbatim.
				base.Value = value;
			}
		}
		#endregion
		#region ISubrangeValue
		/// <summary>
		/// Properties to set and get value as number.
		/// </summary>
		//================================================================================
		// type:	long
		// access:	read-write
		//================================================================================
		public long LongValue
		{
			get
			{
				return _lValue;
			}
			set
			{
				// Writes the fields directly, so no range check is made and no ValueChanged event
				// is raised. For example, -5 becomes the text "-5".
				_lValue = value;
				_stValue = _lValue.ToString("d").ToUpperInvariant();
			}
		}

		public long LowerBound
		{
			get { return _lLower; }
		}
		public long UpperBound
		{
			get { return _lUpper; }
		}
		#endregion
		#region Implementation of interface IGenericValue
		//================================================================================
		public override string TypeText
		{
			get
			{
				// With base type "DINT" and bounds 0 and 17, this yields "DINT(0 .. 17)".
				StringBuilder sb = new StringBuilder(this.BaseType);
				// DINT (0 .. 17)
				sb.AppendFormat("({0:d} .. {1:d})", this._lLower, this._lUpper);
				return sb.ToString();
			}
		}
		//================================================================================
		public override bool Validate(string stValue, out string stMessage)
		{
			// Only checks the given text and leaves the current value untouched.
			stMessage = string.Empty;
			IToken tok = null;
			UInt64 u64 = 0;
			bool bUnsigned = false;
			bool bNeg=false;
			Operator o;
			bool bUround;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue);

			scanner.GetNext(out tok);
					
			if(tok.Type == TokenType.Operator && scanner.GetOperator(tok)==Operator.Minus)
			{ 				
				bNeg = true;
				scanner.GetNext(out tok); 
			}

			if(tok.Type == TokenType.IntegerLiteral)
					scanner.GetInteger(tok, out u64, out bUnsigned, out o, out bUround);
			else
			{
				stMessage = Strings.GetString("Message.Subrange.InvalidValue");
				return false;
			}

			long lNum = 0;
			if (bNeg)
				lNum = -(long) u64;
			else
				lNum = (long) u64;

			// For bounds 0 and 17, "17" passes, while "18" and "-1" fail with the out-of-range
			// message.
			if (lNum < _lLower || lNum > _lUpper)
			{
				stMessage = Strings.GetString("Message.Subrange.OutOfRange");
				return false;
			}

			return true;
		}
		#endregion
		#region Visitor functions
		public override void AfterClone()
		{
			base.AfterClone();
			// Re-parses the copied text to restore _lValue. The text is unchanged, so no event
			// fires.
			Value = _stValue;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			Value = _stValue;
		}
		#endregion
	} // end of Subrange Value

} // end of GenericValue
