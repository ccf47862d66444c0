/*
 * Event arguments that carry one ObjectNode, set in the constructor and read-only afterwards.
 */
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class ObjectNodeEventArgs : EventArgs
	{
		private readonly ObjectNode _objectNode;

		public ObjectNodeEventArgs(ObjectNode objectNode)
		{
			this._objectNode = objectNode;
		}

		public ObjectNode ObjectNode
		{
			get
			{
				return _objectNode;
			}
		}
	}
}
