/*
 * Records one branch: the index of the subnetwork that produces it, the subnetwork indices that
 * consume it in insertion order, and an online value slot set from outside.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	internal class BranchInformation : IHasOnlineValue
	{
		private int				_nSource;
		private LList<int>		_destinations = new LList<int>();

		private INWLOnlineValue	_online = null;

		public BranchInformation(int nSource)
		{
			_nSource = nSource;
		}

		public int Source
		{
			get
			{
				return _nSource;
			}
		}

		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public int[] Destinations
		{
			get
			{
				return _destinations.ToArray();
			}
		}
		
		/// <summary>
		/// Rejects a subnetwork already listed, so each destination appears once;
		/// AddDestinationNoCheck skips this test.
		/// </summary>
		public void AddDestination(int nNetwork)
		{
			if (_destinations.Contains(nNetwork))
			{
				throw new System.ArgumentException("Network is already in the destinations list");
			}
			_destinations.Add(nNetwork);
		}

		public void AddDestinationNoCheck(int nNetwork)
		{
			_destinations.Add(nNetwork);
		}

		public INWLOnlineValue Online
		{
			get
			{
				return _online;
			}
			set
			{
				_online = value;
			}
		}
	}
}
