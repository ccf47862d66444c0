/*
 * Represents one simulated connection on a channel, identified by a string Id. Opening or closing
 * it starts or stops simulation of the device that the channel's simulation adapter returns for
 * that Id. Equality, hashing and ToString all go by that Id alone.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
	internal class Connection : IConnection
	{
		private readonly ITracing tracing;

		public Connection(IChannel channel, string id)
		{
			tracing = SystemManager.GetTracing(this);
			Channel = channel;
			Id = id;
		}

		public IChannel Channel { get; }

		public string Id { get; }

		public bool IsOpen { get; private set; }

		public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

		public UserIdentity UserIdentity { get; set; }
		public Credentials Credentials { get; set; }

		public bool StoreCredentials { get; } = false;

		public void WriteCredentials()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Casts the channel's adapter, so this throws InvalidCastException if the channel belongs
		/// to another adapter type.
		/// </summary>
		public CommunicationAdapterSimulation SimulationAdapter => (CommunicationAdapterSimulation)Channel.CommunicationAdapter;

		internal void Open()
		{
			tracing.EnterMethod();
			// If no device exists for this Id, the null result is skipped and the connection is
			// still marked open.
			SimulationAdapter.GetDevice(Id)?.StartSimulation();
			IsOpen = true;
			tracing.LeaveMethod();
		}

		internal void Close()
		{
			tracing.EnterMethod();
			SimulationAdapter.GetDevice(Id)?.StopSimulation();
			IsOpen = false;
			tracing.LeaveMethod();
		}

		public override bool Equals(object obj)
		{
			if (obj == null) {
				return false;
			}

			if (ReferenceEquals(this, obj)) {
				return true;
			}

			if (!(obj is Connection other)) {
				return false;
			}

			// Only Id is compared, so two distinct instances with the same Id are equal even if
			// their channels differ.
			return Id == other.Id;
		}

		public override int GetHashCode()
		{
			// Requires a non-null Id and stays consistent with Equals, which compares Id only.
			return Id.GetHashCode();
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
