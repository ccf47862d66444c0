using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Adds the target's default constraints to the editor's constraint list: active for all elements, named as the
	/// constraint names give them. In no part: written from the editor view's calls.
	/// </summary>
	internal static class TargetConstraintListExtensions
	{
		/// <summary>Adds the constraint with its value.</summary>
		internal static void AddDefaultConstraint(this List<IVisualElemTargetConstraint> constraints, TargetConstraintNamesEnum name, object value)
		{
			constraints.Add(new VisualElemTargetConstraint(name.ToString(), value, string.Empty, VisualElemTargetContraintFlags.Default, true));
		}

		/// <summary>
		/// Adds the constraint, set (true), where the provider is of the given kind and it answers true; else nothing.
		/// </summary>
		internal static void AddDefaultBoolConstraintTrueIfType<T>(this List<IVisualElemTargetConstraint> constraints, object provider, Func<T, bool> isSupported, TargetConstraintNamesEnum name)
			where T : class
		{
			if (provider is T typedProvider && isSupported(typedProvider))
				constraints.AddDefaultConstraint(name, true);
		}
	}
}
