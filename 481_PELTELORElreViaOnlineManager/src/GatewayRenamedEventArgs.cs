/*
 * Holds a renamed gateway instance together with the name it had before the rename, as read-only
 * event data that is fixed when the object is built.
 */
using System;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class GatewayRenamedEventArgs : EventArgs
	{
		private readonly GatewayInstance _gwInstance;
		private readonly string _stOldName;

		public GatewayRenamedEventArgs(GatewayInstance gwInstance, string stOldName)
		{
			_gwInstance = gwInstance;
			_stOldName = stOldName;
		}

		public GatewayInstance GatewayInstance
		{
			get
			{ 
				return _gwInstance;
			}
		}

		public string OldName
		{
			get
			{ 
				return _stOldName;
			}
		}
		
	}
}
