/*
 * Defines an enum type as an ordered list of EnumEntry items plus a base type name, and maps
 * between identifiers, numeric values, list positions and display names. Every lookup scans
 * _alValues linearly and returns the first match. Identifier matches go through the _compare
 * delegate, which ignores case unless CaseSensitive is set to true. A display name comes from
 * LocalizationTable when that table holds the entry's key, and otherwise from the identifier.
 * Validate accepts a known identifier or an optionally negated integer literal whose value belongs
 * to an entry.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Specialized;
using System.Collections;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Template for an enum values.
	/// </summary>
	#region AttributesOfClass
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{D6BFE4F0-D62F-4b5f-9F95-2BBEB1950E28}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class EnumValueTemplate : PELTELOR.ElreVia.Core.Objects.GenericObject2, IEnumValueTemplate
	{
		#region Attributes
		/// <summary>
		/// EnumValue stores only this guid and resolves the template through EnumTemplateManager.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("TemplateGuid")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.ReferenceCopy)]
		protected System.Guid _guidTemplate;
		/// <summary>
		/// Appended after the entry list in TypeText.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("BaseType")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stBaseType;
		/// <summary>
		/// The order in which entries are added defines the indices used by GetIdentifierAt,
		/// GetValue(int) and GetDisplayIdentifierAt. Every element must be an EnumEntry, because
		/// the foreach loops cast each one.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Values")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.ReferenceCopy)]
		protected ArrayList _alValues = new ArrayList();  // list of enum values
		/// <summary>
		/// Maps entry keys to display text. It may be null, in which case identifiers are shown.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected StringDictionary _dictionary; // localization of enum values
		private CompareSymbolic _compare;
		#endregion
		#region Construction/destruction
		//================================================================================
		public EnumValueTemplate()
		{
			// Identifier lookups call _compare directly, so it must be set before any Get(string).
			// The default ignores case.
			_compare = new CompareSymbolic(Compare);
		}
		#endregion

		#region LizardValueTemplate

		//================================================================================
		public System.Guid TemplateGuid
		{
			get
			{
				return _guidTemplate;
			}
			set
			{
				_guidTemplate = value;
			}
		}

		//================================================================================
		public string BaseType
		{
			get
			{
				return _stBaseType;
			}
			set
			{
				_stBaseType = value;
			}
		}

		//================================================================================
		// Returns the symbolic value for given numerical value.
		//================================================================================
		// signature:	(long) string
		// access:	public function
		// output:	String representation of value if found
		//		otherwise empty string
		//================================================================================
		public string GetSymbolicValue(long lValue)
		{
			EnumEntry ev = Get(lValue) as EnumEntry;
			if (ev != null)
				return ev.Identifier;
			
			// No entry has this value. For example, 5 against entries 0, 14 and 17 gives "".
			return string.Empty;
		} // GetSymbolicValue

		//================================================================================
		protected void Add(EnumEntry ev)
		{
			// Appends without checking for duplicates, so an earlier entry with the same
			// identifier or value wins in lookups.
			_alValues.Add(ev);
		}

		//================================================================================
		public bool IsSymbolicValue(string stValue)
		{
			// With the default comparer, "s1" matches an entry "S1".
			return (null != Get(stValue));
		}
		public int Count
		{
			get
			{
				return _alValues.Count;
			}
		}
		// <summary>
		// Get a symbolic value by index.
		// </summary>
		//================================================================================
		// signature:	(int) string
		// access:	public function
		// output:	String representation of value
		// note:	throws ArgumentOutOfRangeException when index is too large
		//================================================================================
		public string GetIdentifierAt(int idx)
		{
			if (idx >= _alValues.Count)
				throw new ArgumentOutOfRangeException("idx");

			// The index is the entry's position in insertion order.
			return (_alValues[idx] as EnumEntry).Identifier;
		}
		// <summary>
		// Get a symbolic value by value.
		// </summary>
		//================================================================================
		// signature:	(long) string
		// access:	public function
		// output:	String representation of value if found
		//		otherwise empty string
		//================================================================================
		public string GetIdentifier(long lValue)
		{
			EnumEntry ev = Get(lValue) as EnumEntry;
			if (ev != null)
				return ev.Identifier;

			return string.Empty;
		} // GetIdentifier_Value

		//================================================================================
		public long GetValue(int idx)
		{
			if (idx >= _alValues.Count)
				throw new ArgumentOutOfRangeException("idx");

			return (_alValues[idx] as EnumEntry).Value;
		} // GetValue_Index

		//================================================================================
		public long GetValue(string stIdentifier)
		{
			EnumEntry ev = Get(stIdentifier) as EnumEntry;
			if (ev != null)
				return ev.Value;

			// An unknown identifier gives 0, the same result as an entry whose value is 0.
			// EnumValue therefore calls IsSymbolicValue first.
			return 0;
		}// GetValue_Identifier

		//================================================================================
		public string GetDisplayIdentifierAt(int idx)
		{
			if (idx >= _alValues.Count)
				throw new ArgumentOutOfRangeException("idx");
			return GetDisplayIdentifier(_alValues[idx] as EnumEntry);
		}
		//================================================================================
		public string GetDisplayIdentifier(string stIdentifier)
		{
			EnumEntry ev = Get(stIdentifier);
			// An unknown identifier passes null on, which gives a null result.
			return GetDisplayIdentifier(ev);
		}
		//================================================================================
		public string GetDisplayIdentifier(long lValue)
		{
			EnumEntry ev = Get(lValue);
			return GetDisplayIdentifier(ev);
		}
		#endregion
		#region Implementation of interface IEnumValueTemplate
		// <summary>
		// Localization string table.
		// </summary>
		//================================================================================
		public StringDictionary LocalizationTable
		{
			get
			{
				return _dictionary;
			}
			set
			{
				_dictionary = value;
			}
		}
		#endregion

		#region Implementation of interface IGenericValue

		/// <summary>
		/// For entries S1 := 0 and S2 := 14 with base type UINT, this yields "(S1 := 0, S2 :=
		/// 14)UINT", with no space before the base type.
		/// </summary>
		public string TypeText
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append('(');
				for (int i = 0; i < _alValues.Count; i++)
				{
					EnumEntry ev = _alValues[i] as EnumEntry;
					if (ev != null)
					{
						if (i > 0)
							sb.Append(", ");
						// (S1 := 0, S2 := 14, S3 := 17) UINT
						sb.AppendFormat("{0} := {1:d}", ev.Identifier, ev.Value);
					}
				}
				sb.AppendFormat("){0}", this.BaseType);
				return sb.ToString();
			}
		}

		/// <summary>
		/// The identifier match is tried first. Only then is the text read as a number. For entries
		/// 0, 14 and 17, "S2" and "14" pass, "3" fails with the numeric message, and text that is
		/// neither an identifier nor an integer literal fails with the invalid-value message.
		/// </summary>
		public bool Validate(string stValue, out string stMessage)
		{
			// A successful result leaves the message empty.
			stMessage = string.Empty;
			// try as any string
			if (null != Get(stValue))
			{
				return true;
			}
			IToken tok = null;
			UInt64 u64 = 0;
			bool bUnsigned = false;
			bool bNeg = false;
			Operator o;
			bool bUround;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue);

			scanner.GetNext(out tok);

			// The scanner returns a leading minus as its own operator token. It is consumed here
			// so that the literal after it can be read, and the sign is applied afterwards.
			if (tok.Type == TokenType.Operator && scanner.GetOperator(tok) == Operator.Minus)
			{
				bNeg = true;
				scanner.GetNext(out tok);
			}

			if (tok.Type == TokenType.IntegerLiteral)
				scanner.GetInteger(tok, out u64, out bUnsigned, out o, out bUround);
			else
			{
				if (stMessage != null)
				{
					stMessage = Strings.GetString("Message.Enum.InvalidValue");
				}
				return false;
			}

			long lNum = 0;
			if (bNeg)
				lNum = -(long)u64;
			else
				lNum = (long)u64;

			// A number is valid only if some entry has exactly that value.
			if (null == Get(lNum))
			{
				stMessage = Strings.GetString("Message.Enum.InvalidNumeric");
				return false;
			}
			return true;
		}
		#endregion
		#region helper functions

		private string GetDisplayIdentifier(EnumEntry ev)
		{
			if (ev != null)
			{
				// The table is used only when the entry has a key, the table is set and it
				// contains that key. Otherwise the plain identifier is returned.
				if (ev.Key != null && this.LocalizationTable != null && this.LocalizationTable.ContainsKey(ev.Key))
					return this.LocalizationTable[ev.Key];
				return ev.Identifier;
			}
			// Callers passing an unknown identifier, value or index entry receive null.
			return null;
		}
		// <summary>
		// Returns enum entry for numeric value.
		// </summary>
		//================================================================================
		// signature:	(long) EnumEntry
		// access:	private function
		// note:	throws no exceptions
		//================================================================================
		private EnumEntry Get(long lValue)
		{
			// Returns the first entry in list order whose value matches, or null.
			foreach (EnumEntry ev in _alValues)
			{
				if (ev.Value == lValue)
					return ev;
			}
			return null;
		} // Get_Value

		// <summary>
		// Returns enum entry for symbolic value.
		// </summary>
		//================================================================================
		// signature:	(string) EnumEntry
		// access:	private function
		// note:	throws no exceptions
		//================================================================================
		private EnumEntry Get(string stIdentifier)
		{
			foreach (EnumEntry ev in _alValues)
			{
				// Goes through the current comparer, so case handling follows the last
				// CaseSensitive setting.
				if (0 == this._compare(ev.Identifier, stIdentifier))
					return ev;
			}
			return null;
		} // Get_Identifier

		public bool CaseSensitive
		{
			set
			{
				// Swaps the comparer used by every identifier lookup, including IsSymbolicValue,
				// GetValue(string), GetDisplayIdentifier(string) and Validate.
				if (value)
				{
					_compare = new CompareSymbolic(CompareCS);
				}
				else
				{
					_compare = new CompareSymbolic(Compare);
				}
			}
		}

		//================================================================================
		public void Add(string stIdentifier, long lValue, string stDisplayKey)
		{
			// A null display key makes the identifier serve as the localization key.
			_alValues.Add(new EnumEntry(stIdentifier, lValue, stDisplayKey));
		}
		#endregion

		protected delegate int CompareSymbolic(string left, string right);

		protected int Compare(string left, string right)
		{
            // Ignores case, so "s1" and "S1" compare as equal.
            return String.Compare(left, right, StringComparison.OrdinalIgnoreCase);
		}

		protected int CompareCS(string left, string right)
		{
            // Exact match, so "s1" and "S1" differ.
            return String.Compare(left, right, StringComparison.Ordinal);
		}
	} // end of EnumValueTemplate

} // end of CommonUtility
