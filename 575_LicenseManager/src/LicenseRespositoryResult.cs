/*
 * Carries the result of a license repository selection: a ticket id, the selected and unselected
 * license ids, firm codes and a mixed-ticket flag. All are set once in the constructor and are
 * read-only afterwards.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	public class LicenseRespositoryResult : ILicenseRepositoryResult
	{
		/// <summary>
		/// The third argument fills UnselectedLicenseIds, and the second fills SelectedLicenseIds.
		/// </summary>
		public LicenseRespositoryResult(string stTicketId, IEnumerable<int> licenses, IEnumerable<int> unselectedLicenses, IEnumerable<uint> firmCodes, bool bMixedTicket)
		{
			TicketId = stTicketId;
			SelectedLicenseIds = licenses;
			FirmCodes = firmCodes;
			MixedTicket = bMixedTicket;
			UnselectedLicenseIds = unselectedLicenses;
		}

		public string TicketId { get; private set; }

		public IEnumerable<int> SelectedLicenseIds { get; private set; }

		public IEnumerable<uint> FirmCodes { get; private set; }

		public bool MixedTicket { get; private set; }

		public IEnumerable<int> UnselectedLicenseIds { get; private set; }
	}
}
