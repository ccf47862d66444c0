/*
 * Adds ticket ids to a license repository, which is created once in the constructor, and removes
 * them by id. Add failures are reported as false instead of as exceptions. The string overload
 * wraps its arguments in a StoreTicket, and AddTickets sends each item through the single-ticket
 * AddTicket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{ 
	#region class definitions
	/// <summary>
	/// Repository for storing RTS Tickets.
	/// </summary>
	[TypeGuid("{B2FFC8F9-F2C7-46FD-B08F-A74697E05F1C}")]
	internal class RTSTicketStorageService : IRTSTicketStorageService, IDisposable
	{
		private readonly ILicenseRepository _repository;
		/// <summary>
		/// Constructor
		/// </summary>
		public RTSTicketStorageService()
		{
			// If this returns null, every AddTicket call throws, and AddTickets turns that into
			// false.
			_repository = APEnvironment.TryCreateLicenseRepository();
		}

		public bool AddTicket(ISingleLicenseStoreTicket ticket)
		{
			if (_repository == null)
			{
				throw new Exception("RTSTicketStorageService is not initialized correctly.");
			}

			bool result = true;
			try
			{
				// Only the id reaches the repository, and the product name is not passed on; any
				// exception from the repository becomes a false result.
				_repository.AddTicket(ticket.TicketId);
			}
			catch (Exception ex)
			{
				result = false;
			}
			return result;
		}

		public bool AddTicket(string stTicketId, string stProductName)
		{
			StoreTicket ticket = new StoreTicket(stTicketId, stProductName);
			return this.AddTicket(ticket);
		}

		/// <summary>
		/// Returns false when any ticket is rejected, the enumeration itself fails or a
		/// repository is missing.
		/// </summary>
		public bool AddTickets(IList<ISingleLicenseStoreTicket> tickets)
		{
			bool result = true;
			try
			{
				// The loop goes on after a rejected ticket, so later tickets are still added.
				foreach (var ticket in tickets)
				{
					if (!this.AddTicket(ticket))
					{
						result = false;
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
			}
			return result;
		}

		internal void DeleteTicket(string stTicketId)
		{
			// Neither a null repository nor a repository exception is caught here, so both reach
			// the caller.
			_repository.RemoveTicket(stTicketId);
		}

		#region IDisposable implementation

		public void Dispose()
		{
		}
		#endregion
	}

	#endregion
}
