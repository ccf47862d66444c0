using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>This class describes arguments for events fired from INetwork and IIlModel</summary>
	[ReleasedClass]
	public class NetworkEventArgs : System.EventArgs
	{
		/// <summary>
		/// Stored as given and never changed afterwards; the event args are read-only.
		/// </summary>
		private INetwork _network;			// Network affected by operation
		/// <summary>
		/// Position of the affected network in the owning object's network list at the time the
		/// event fires.
		/// </summary>
		private int		_nIndex;			// Index of network array
		NetworkOperation _nwop;				// Operation performed

		public NetworkEventArgs(INetwork network, int nIndex, NetworkOperation nwop)
		{
			_network = network;
			_nIndex = nIndex;
			_nwop = nwop;
		}

		public INetwork Network
		{
			get { return _network; }
		}

		public int Index
		{
			get { return _nIndex  ; }
		}

		public NetworkOperation Operation
		{
			get { return _nwop; }
		}
	}

	/// <summary>This class describes (event) arguments for an event about replacing a network</summary>
	[ReleasedClass]
	public class NetworkEventArgs2 : NetworkEventArgs
	{
		/// <summary>
		/// Keeps the ID of the network that was replaced, because Network already refers to the new
		/// one.
		/// </summary>
		private long _lIdNetwork; // ID of the network that has been replaced
		/// <summary>
		/// The old network's ID is passed separately, since the replaced network object is no
		/// longer in the list.
		/// </summary>
		public NetworkEventArgs2(INetwork network, long lIdNetworkOld, int nIndex, NetworkOperation nwop)
			: base(network, nIndex, nwop)
		{
			_lIdNetwork = lIdNetworkOld;
		}

		public long NetworkID { get { return _lIdNetwork; } }
	}
}
