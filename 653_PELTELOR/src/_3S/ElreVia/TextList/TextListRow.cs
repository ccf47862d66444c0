/*
 * Holds one stored text-list row: ID, Default and the language texts are the serialized,
 * duplicated fields, while the used and changed flags and the owning list carry no serialization
 * attributes. Setting ID or Default notifies the owning list when it is a TextListObject. Equals
 * compares ordinally, and Merge performs a three-way merge of a changed row against a base row
 * into this row.
 */
namespace _3S.ElreVia.TextList
{
	using System;
	using System.Collections;
	using System.Text;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using System.Diagnostics;

	
	/// <summary>
	/// A row of a text list.
	/// </summary>
	[TypeGuid("{53DA1BE7-AD25-47c3-B0E8-E26286DAD2E0}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class TextListRow : GenericObject2, ITextListRow2
	{
		public TextListRow()
		{
		}

		#region Internal members




		[DefaultSerialization("TextID")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Interface)]
		private string	_stID = string.Empty;
		

		[DefaultSerialization("TextDefault")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Interface)]
		private string	_stDefault = string.Empty;
			
		[DefaultSerialization("LanguageTexts")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Interface)]
		private ArrayList _stLanguageTexts = new ArrayList();

		private bool	_bUsed;
		private bool	_bChanged;
		/// <summary>
		/// Set only through the write-only OwningTextList and read only to forward change
		/// notifications; Clone carries it over.
		/// </summary>
		private ITextListObject2 _owningTextList;
		#endregion



		#region debugger
		internal string DebuggerDisplay
		{
			get
			{
				StringBuilder result = new StringBuilder();
				if (IsEmpty) result.Append("<empty>");
				else
				{
					result.AppendFormat("{0}  {1} ", _stID, _stDefault);
					// Each element is cast to string, as elsewhere in this class.
					foreach(string t in _stLanguageTexts) result.AppendFormat(" {0}", t);
				}
				return result.ToString();
			}
		}
		#endregion

		#region ITextListRow2 Members

		


		public bool IsEmpty
		{
			get{return (string.IsNullOrEmpty(_stID) && string.IsNullOrEmpty(_stDefault));}
		}


		public bool Used
		{
			set
			{
				_bUsed = value;
			}
			get
			{
				return _bUsed;
			}
		}

		public bool Changed
		{
			set
			{
				_bChanged = value;
			}
			get
			{
				return _bChanged;
			}
		}


		#endregion

		#region ITextListRow Members

		/// <summary>
		/// ID of the row
		/// </summary>
		public string ID
		{
			set
			{
				string old = _stID;
				_stID = value;
				// Reported as column 0 with an empty title, even when the new value equals the old
				// one.
				RaiseTextListRowChanged(0, string.Empty, old, value);
			}
			get
			{
				return _stID;
			}
		}

		/// <summary>
		/// Default value
		/// </summary>
		public string Default
		{
			set
			{
				string old = _stDefault;
				_stDefault = value;
				// Reported as column 1, the same column index the table uses for Default.
				RaiseTextListRowChanged(1, string.Empty, old, value);
			}
			get
			{
				return _stDefault;
			}
		}


		public int Count
		{
			get { return _stLanguageTexts.Count;}
		}

		/// <summary>
		/// The text itself
		/// </summary>
		public ArrayList LanguageTexts
		{
			set
			{
				// Replacing the list, or writing an entry of it, raises no change notification.
				_stLanguageTexts = value;
			}
			get
			{
				return _stLanguageTexts;
			}
		}

		#endregion

		#region ITextListRow2 Members


		public ITextListObject2 OwningTextList
		{
			set
			{
				_owningTextList = value;
			}
		}
		#endregion



		public override object Clone()
		{
			TextListRow result = base.Clone() as TextListRow;
			// The clone is given the same owner so its ID and Default changes reach the same list.
			result._owningTextList = _owningTextList;
			return result;
		}

		#region Equality

		public bool Equals(TextListRow other)
		{
			// Rows with different language counts are unequal; every comparison is ordinal, and
			// other must not be null.
			if (!String.Equals(ID, other.ID, StringComparison.Ordinal) || 
				!String.Equals(Default, other.Default, StringComparison.Ordinal) || 
				LanguageTexts.Count != other.LanguageTexts.Count)
			{
				return false;
			}
			else 
			{
				for (int i = 0; i < LanguageTexts.Count; i++)
				{
					if (!String.Equals((string)LanguageTexts[i], (string)other.LanguageTexts[i], StringComparison.Ordinal))
					{
						return false;
					}
				}
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Returns false when the IDs differ or this row and the changed row both changed a field
		/// from base to different values; otherwise fields changed only in changedRow are copied
		/// here. Example: base "A", this "A", changed "B" makes Default "B"; base "A", this "C",
		/// changed "B" returns false.
		/// </summary>
		public bool Merge(TextListRow changedRow, TextListRow baseRow)
		{
			if (!String.Equals(ID, changedRow.ID, StringComparison.Ordinal) || 
				!String.Equals(ID, baseRow.ID, StringComparison.Ordinal))
			{
				return false;
			}

			if (changedRow.Equals(baseRow))
			{
				return true;
			}

			if (!String.Equals(Default, baseRow.Default, StringComparison.Ordinal) && !String.Equals(changedRow.Default, baseRow.Default, StringComparison.Ordinal))
			{
				if(!String.Equals(Default, changedRow.Default, StringComparison.Ordinal))
				{
					return false;
				}
			}
			else if (!String.Equals(changedRow.Default, baseRow.Default, StringComparison.Ordinal))
			{
				// Uses the property setter, so the owning list is notified of the new Default.
				Default = changedRow.Default;
			}
			// Loops over this row's language count, so changedRow and baseRow need at least as
			// many entries; changes applied before a conflict is found stay in place.
			for (int i = 0; i < LanguageTexts.Count; i++)
			{
				if (!String.Equals((string)LanguageTexts[i], (string)baseRow.LanguageTexts[i], StringComparison.Ordinal) && !String.Equals((string)changedRow.LanguageTexts[i], (string)baseRow.LanguageTexts[i], StringComparison.Ordinal))
				{
					if (!String.Equals((string)LanguageTexts[i], (string)changedRow.LanguageTexts[i], StringComparison.Ordinal))
					{
						return false;
					}
				}
				else if (!String.Equals((string)changedRow.LanguageTexts[i], (string)baseRow.LanguageTexts[i], StringComparison.Ordinal))
				{
					// Written straight into the list, so no change notification is raised.
					LanguageTexts[i] = changedRow.LanguageTexts[i];
				}
			}

			return true;
		}

		#region Privates
		private void RaiseTextListRowChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
		{
			// Only an owner that is a TextListObject receives the notification; with no owner or
			// another type it is dropped.
			TextListObject tlo = _owningTextList as TextListObject;
			if(tlo != null)
			{
				tlo.RaiseTextListRowChanged(iColumnIndex, stColumnTitle, stOldValue, stNewValue);
			}
		}
		#endregion
	}
}
