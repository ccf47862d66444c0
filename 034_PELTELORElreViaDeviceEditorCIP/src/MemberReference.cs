/*
 * Holds a member's name, optional bit size, indirect-parameter flags and parameter list, and
 * clones itself so the copy gets its own parameter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	public class MemberReference : ICloneable
	{
		public int? BitSize { get; set; }
		public bool HasIndirectParameters { get; set; }
		public bool SkippedByIndirectParameter { get; set; }
		public String Name { get; set; } = String.Empty;
		public List<AssemblyParameter> UnshrinkedParamList { get; set; }

		public object Clone()
		{
			var c = this.MemberwiseClone() as MemberReference;

			if (c == null)
			{
				throw new InvalidOperationException();
			}

			if (this.UnshrinkedParamList != null)
			{
				// MemberwiseClone copies only the list reference, so a new list of cloned
				// parameters is built; a null list stays null in the copy.
				c.UnshrinkedParamList = new List<AssemblyParameter>(this.UnshrinkedParamList.Select(param => param.Clone() as AssemblyParameter));
			}

			return c;
		}
	}
}
