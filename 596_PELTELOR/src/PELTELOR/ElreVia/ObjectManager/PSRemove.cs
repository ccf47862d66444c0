/*
 * Change record for a removal that keeps the object given at construction alongside the affected
 * node; that object is not checked for null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PSRemove : AbstractPSChange, IPSRemove
	{
		private readonly IObject _object;

		internal PSRemove(IPSNode affectedNode, IObject obj)
			: base(affectedNode)
		{
			this._object = obj;
		}

		public override PSChangeAction Action
		{
			get { return PSChangeAction.Remove; }
		}

		public IObject Object
		{
			get { return _object; }
		}
	}
}
