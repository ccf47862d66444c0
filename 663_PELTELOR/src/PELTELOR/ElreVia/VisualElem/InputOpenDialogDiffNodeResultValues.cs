using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Result values of an open-dialog action, held as integers and shown through a localized label
	/// list.
	/// </summary>
	internal class InputOpenDialogDiffNodeResultValues : InputActionSimpleValueAssignmentNodeFormattable
	{
		internal InputOpenDialogDiffNodeResultValues(InputActionsDiffSnippetProviderBase provider,
													 IDiffGenericSnippetContext ctx,
													 IEnumerable<int> values)
		:
			base(provider, ctx, values, new InputActionValueAssignment(DoAssign),
										new InputActionValueFormat(FormatResultValues))
		{
		}

		#region InputActionSimpleValueAssignmentNodeBase overrides
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputOpenDialogDiffNodeResultValues other = other_ as InputOpenDialogDiffNodeResultValues;
			if (other == null)
			{
				return false;
			}

			// Order and duplicates count here, e.g. {1,2} differs from {2,1}, although both
			// display the same text.
			int[] thisArr = Fun.ToArr((IEnumerable<int>)this.Value);
			int[] otherArr = Fun.ToArr((IEnumerable<int>)other.Value);
			if (thisArr.Length != otherArr.Length)
			{
				return false;
			}

			for (int u = 0; u < thisArr.Length; u++)
			{
				if (thisArr[u] != otherArr[u])
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		private static void DoAssign(IInputAction actToModify, object value)
		{
			((InputOpenDialogAction)actToModify).ResultValues = (IEnumerable<int>)value;
		}

		private static string FormatResultValues(object value)
		{
			// IMPORTANT: we know, that the enumerable passed to this list is unsorted and perhaps
			// has dublicates, because of the real-world values of the VC Output Mapped Variables
			// having the same names.
			// To assure a deterministic output formatting, we must first sort (thus remove duplicates)
			// and then proceed...
			IEnumerable<int> results = value as IEnumerable<int>;
			Debug.Assert(results != null, "results != null");

			SortedSet<int> sortedDistinct = new SortedSet<int>(results);
			// Each integer indexes the semicolon-separated labels, e.g. input 2,0,2 gives labels 0
			// and 2 joined with ", ". A value outside the label range throws.
			string[] stringValues = Strings.InputDialog_Result.Split(new char[]{ ';' });
			return string.Join(", ", Fun.Map(new Fun1<int, string>(numericValue => stringValues[numericValue]), sortedDistinct));
		}
	}
}
