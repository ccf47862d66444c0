/*
 * Change record for a rename that stores the old and new names alongside the affected node;
 * neither string is checked, so either may be null or equal the other.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PSRename : AbstractPSChange, IPSRename
	{
		private readonly string _stOldName;
		private readonly string _stNewName;

		internal PSRename(IPSNode affectedNode, string stOldName, string stNewName)
			: base(affectedNode)
		{
			this._stOldName = stOldName;
			this._stNewName = stNewName;
		}

		public override PSChangeAction Action
		{
			get { return PSChangeAction.Rename; }
		}

		public string OldName
		{
			get { return _stOldName; }
		}

		public string NewName
		{
			get { return _stNewName; }
		}
	}
}
