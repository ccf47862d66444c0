/*	ShortDescription: Implementation of enum value plugins
 *
 * 	enum value
 *
 *	==== implementation =====
 *	channel enum value; the identifiers and numeric values are provided by a
 *	template which is looked up by its guid.
 */

using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Enum value.
	/// </summary>
	#region AttributesOfClass
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{4DD7572B-4B9D-4d35-963E-6A34A4AAA5C1}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class EnumValue : AbstractBasedValue, IEnumValue
	{
		#region Attributes
		/// <summary>
		/// Numeric value; not serialized, so it is recovered from _stValue once the template
		/// resolves.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected long _lValue;	// numeric value
		/// <summary>
		/// Resolved lazily from _guidTemplate; null after loading until Template is first read.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected IEnumValueTemplate _template;  // reference to enum template
		/// <summary>
		/// Only the guid is stored; the template itself must be registered with EnumTemplateManager
		/// before use.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("TemplateGuid")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.ReferenceCopy)]
		protected System.Guid _guidTemplate;
		#endregion
		#region Construction/destruction
		/// <summary>
		/// default constructor
		/// </summary>
		//================================================================================
		public EnumValue()
		{
		}
		/// <summary>
		/// constructor
		/// </summary>
		//================================================================================
		public EnumValue(System.Guid guidTemplate)
		{
            _guidTemplate = guidTemplate;
		}
		#endregion
		#region IEnumValue
		/// <summary>
		/// Get the template
		/// </summary>
		//================================================================================
		// access:	public
		// note:	Throws InvalidOperationException when the template does not exist.
		//================================================================================
		public IEnumValueTemplate Template
		{
			get
			{
				// First access looks the template up, then reparses the stored text so _lValue
				// matches it.
				if (_template == null)
				{
					_template = EnumTemplateManager.Singleton.Get(_guidTemplate);
					if (_template == null)
					{
						// Raised when no template is registered under the guid, for example a
						// loaded value whose template was never added.
						throw new InvalidOperationException("Enum template does not exist");
					}
					// init value
					this.Value = _stValue;
				}
				return _template;
			}
		}
		#endregion

		#region IEnumValueBase Members
		public int Count
		{
			get
			{
				return Template.Count;
			}
		}

		public string GetIdentifierAt(int idx)
		{
			return Template.GetIdentifierAt(idx);
		}
		public string GetIdentifier(long lValue)
		{
			return Template.GetIdentifier(lValue);
		}
		public long GetValue(int idx)
		{
			return Template.GetValue(idx);
		}
		public long GetValue(string stIdentifier)
		{
			return Template.GetValue(stIdentifier);
		}
		public string GetDisplayIdentifierAt(int idx)
		{
			return Template.GetDisplayIdentifierAt(idx);
		}
		public string GetDisplayIdentifier(string stIdentifier)
		{
			return Template.GetDisplayIdentifier(stIdentifier);
		}
		public string GetDisplayIdentifier(long lValue)
		{
			return Template.GetDisplayIdentifier(lValue);
	    }
		#endregion

		#region IGenericValue
		/// <summary>
		/// String text of type.
		/// </summary>
		//================================================================================
		// Returns type text of this value.
		//================================================================================
		// access:	read
		//================================================================================
		public override string TypeText
		{
			get
			{
				return Template.TypeText;
			}
		}

		/// <summary>
		/// Value of generic value object.
		/// </summary>
		//--------------------------------------------------------------------------------
		// If the value is a symbolic value of the template, the numeric value is taken
		// from the template. Otherwise the value is parsed as a (possibly negative)
		// integer literal.
		//--------------------------------------------------------------------------------
		public override string Value
		{
			set
			{
				// Symbolic names win; text matching an identifier takes that entry's number.
				if (Template.IsSymbolicValue(value))
				{
					_lValue	= Template.GetValue(value);
				}
				else
				{
					IToken tok =null;
					UInt64 u64=0;
					bool bUnsigned = false;
					bool bNeg=false;
					Operator o;
					bool bUround;

					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value);

					scanner.GetNext(out tok);
					
					// A leading minus sign is read as a separate operator token.
					if(tok.Type == TokenType.Operator && scanner.GetOperator(tok)==Operator.Minus)
					{ 				
						bNeg = true;
						scanner.GetNext(out tok); 
					}

					// Non-numeric text that is no identifier leaves u64 at 0, so the numeric value
					// becomes 0.
					if(tok.Type == TokenType.IntegerLiteral)
						scanner.GetInteger(tok, out u64, out bUnsigned, out o, out bUround);
					
					// For example "-3" gives -3; a literal above long.MaxValue wraps when cast.
					if (bNeg)
						_lValue = -(long) u64;
					else
						_lValue = (long) u64;
				}
				base.Value = value;
			}

		}
		#endregion
		#region Implementation of interface IEnumValue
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
				// Resolves the template (which reparses the text) so a freshly loaded value
				// returns its real number.
				if (_template == null)
				{
					this.Value = _stValue;
				}
				return _lValue;
			}
			set
			{
				_lValue = (long)value;
				// Writes the field directly, so no ValueChanged; 14 becomes "14", not the
				// identifier.
				_stValue = _lValue.ToString("d").ToUpperInvariant();
			}
		}
		public override string SymbolicValue
		{
			get
			{
				// Returns an empty string when no entry has the current number.
				return this.Template.GetIdentifier(this._lValue);
			}
			set
			{
				// Stores the text, then takes the number; an unknown identifier gives 0.
				base.Value = value;
				this._lValue = this.Template.GetValue(value);
			}
		}
		//================================================================================
		public override bool Validate(string stValue, out string stMessage)
		{
			// Delegates to the template, which accepts identifiers or numbers of existing entries.
			return this.Template.Validate(stValue, out stMessage);
		}
		#endregion
		#region helper methods

		protected virtual int CompareSymbolic(string left, string right)
		{
		    return String.Compare(left, right, StringComparison.OrdinalIgnoreCase);
		}
		#endregion
	} // end of EnumValue

} // end of GenericValue
