using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	#region FlatTreeTableNodeBase with no children

	/// <summary>
	/// Base class for tree nodes with no children.
	/// Implements ITreeTableNode so that derived classes just need to implement IFlatTreeTableNode.
	/// This avoids formest 'nonsense' code in each class
	/// </summary>
	internal abstract class FlatTreeTableNodeBase : ITreeTableNode
	{
		#region IFlatTreeTableNode Members

		public abstract object GetValue(int nColumnIndex);

		public abstract bool IsEditable(int nColumnIndex);

		public abstract void SetValue(int nColumnIndex, object value);

		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// There are never any children, so every index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			throw new InvalidOperationException("Unexpected call to GetIndex because there are no children");
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException("Unexpected call to SwapChildren because there are no children");
		}

		#endregion
	}

	#endregion

	/// <summary>
	/// Utility class, holding a value and a visibility.
	/// Used as ContentType in MappingTypesModel and other places.
	/// This normally leads to only one column being shown in the grid.
	/// </summary>
	class ValueWithVisibility<T>
	{
		private T _value;
		private bool _visible;

		internal ValueWithVisibility(T value, bool visible)
		{
			_value = value;
			_visible = visible;
		}

		internal T Value
		{
			get { return _value; }
			set { _value = value; }
		}

		internal bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
	}

	/// <summary>
	/// A helper class to deal with scalar types
	/// </summary>
	static class ScalarClass
	{
		/// <summary>
		/// All scalar types that ElreVia supports
		/// </summary>
		static readonly System.Collections.Generic.HashSet<string> s_scalarTypes;

		static ScalarClass()
		{
			s_scalarTypes = new System.Collections.Generic.HashSet<string>();
			s_scalarTypes.Add("BOOL");
			s_scalarTypes.Add("BIT");
			s_scalarTypes.Add("BYTE");
			s_scalarTypes.Add("WORD");
			s_scalarTypes.Add("DWORD");
			s_scalarTypes.Add("LWORD");

			s_scalarTypes.Add("SINT");
			s_scalarTypes.Add("INT");
			s_scalarTypes.Add("DINT");
			s_scalarTypes.Add("LINT");

			s_scalarTypes.Add("USINT");
			s_scalarTypes.Add("UINT");
			s_scalarTypes.Add("UDINT");
			s_scalarTypes.Add("ULINT");

			s_scalarTypes.Add("REAL");
			s_scalarTypes.Add("LREAL");

			s_scalarTypes.Add("STRING");
			s_scalarTypes.Add("WSTRING");

			s_scalarTypes.Add("DATE");
			s_scalarTypes.Add("LDATE");

			s_scalarTypes.Add("TIME");
			s_scalarTypes.Add("LTIME");

			s_scalarTypes.Add("TIME_OF_DAY");
			s_scalarTypes.Add("LTIME_OF_DAY");
			s_scalarTypes.Add("TOD");

			s_scalarTypes.Add("DT");
			s_scalarTypes.Add("LTOD");
			s_scalarTypes.Add("LDT");
			s_scalarTypes.Add("DATE_AND_TIME");
			s_scalarTypes.Add("LDATE_AND_TIME");
		}

		/// <summary>
		/// Checks whether a given type is a scalar type.
		/// This includes checking for STRING(n) and WSTRING(n) with the requested length.
		/// The check is case-sensitive, so theType should already be in uppercase.
		/// </summary>
		internal static bool IsScalarType(string stType)
		{
			// STRING(n) and WSTRING(n) count as scalar only when n parses as an int. Example:
			// "STRING(80)" splits into {"STRING","80"}. "STRING()" yields a single element, so
			// indexing [1] throws.
			if (stType.StartsWith("STRING("))
			{
				int val;
				
				if (int.TryParse(stType.Split(new char[]{'(', ')'}, StringSplitOptions.RemoveEmptyEntries)[1], out val))
				{
					return true;
				}
			}
			else if (stType.StartsWith("WSTRING("))
			{
				int val;

				if (int.TryParse(stType.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[1], out val))
				{
					return true;
				}
			}

			// The lookup is exact and case-sensitive, so "int" is not treated as scalar.
			return s_scalarTypes.Contains(stType);
		}

		internal static System.Collections.Generic.IEnumerable<string> AllScalarTypes
		{
			get
			{
				return s_scalarTypes.AsEnumerable();
			}
		}
	}
}
