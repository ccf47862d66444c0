/*
 * Wraps a visualization variable name as a value whose equality ignores case under the invariant
 * culture. Lists and hash sets therefore treat names differing only in case as one entry.
 */
#region using

using System;
using System.Diagnostics;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
	[DebuggerDisplay("VariableName = {VariableName}")]
	internal class UserDefTypeContext : IUserDefTypeContext
	{
		private readonly string _stVariableName;

		public UserDefTypeContext(string stVariableName)
		{
			this._stVariableName = stVariableName;
		}

		public override bool Equals(object obj)
		{
			UserDefTypeContext userDefTypeContext = obj as UserDefTypeContext;

			return (userDefTypeContext != null && string.Equals(this._stVariableName, userDefTypeContext.VariableName,
				StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Uses the same comparer as Equals, so objects that compare equal also hash equally.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this._stVariableName);
		}

		/// <summary>
		/// The name of the used visualization variable.
		/// </summary>
		public string VariableName
		{
			get { return _stVariableName; }
		}
	}
}
