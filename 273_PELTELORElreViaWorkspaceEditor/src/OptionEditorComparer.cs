/*
 * Orders option editors by display name, case-insensitively and ordinally, so "Build" and "build"
 * compare equal.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	internal class OptionEditorComparer : IComparer<IOptionEditor>
	{
		#region IComparer<IOptionEditor> Members

		public int Compare(IOptionEditor x, IOptionEditor y)
		{
			return String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}
