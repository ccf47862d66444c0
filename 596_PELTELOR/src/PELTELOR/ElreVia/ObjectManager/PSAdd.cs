/*
 * Change record for an addition: besides the affected node it carries the pasted object, which is
 * not checked and so may be null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal partial class PSAdd : AbstractPSChange, IPSAdd
	{
		private readonly IPastedObject _pastedObject;

		internal PSAdd(IPSNode affectedNode, IPastedObject pastedObject)
			: base(affectedNode)
		{
			this._pastedObject = pastedObject;
		}

		public override PSChangeAction Action
		{
			get { return PSChangeAction.Add; }
		}

		public IPastedObject PastedObject
		{
			get { return _pastedObject; }
		}
	}
}
