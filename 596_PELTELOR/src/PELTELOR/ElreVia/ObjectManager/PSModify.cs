/*
 * Change record for a modification, carrying the affected node and an untyped editor object that
 * is stored unchecked and may be null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PSModify : AbstractPSChange, IPSModify
	{
        private readonly object _editor;

        internal PSModify(IPSNode affectedNode, object editor)
			: base(affectedNode)
		{
            _editor = editor;
		}

		public override PSChangeAction Action
		{
			get { return PSChangeAction.Modify; }
		}

        public object Editor
		{
			get { return _editor; }
		}
	}
}
