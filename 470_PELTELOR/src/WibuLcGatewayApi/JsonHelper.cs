/*
 * Derives the distinct firm code and activation id pairs to search for from ticket information. It
 * also picks the container kind for a pair from its firm code range.
 */
using System.Linq;
using System.Collections.Generic;

namespace WibuLcGatewayApi
{
    public class JsonHelper
    {
        /// <summary>
        /// Ranges are checked from the top: 5000000 and above, or 5000 to 99999, give CmActLicense;
        /// 100000 to 4999999, or below 5000, give CmDongle. For example 6000 gives CmActLicense,
        /// 200000 gives CmDongle and 10 gives CmDongle. The activation id is not consulted.
        /// </summary>
        public static CodeMeter.CmContainerType getLicenseType(CmContainerTypeDetails cmContainerTypeDetails)
        {
            if (cmContainerTypeDetails.FirmCode >= 5000000)
            {
                return CodeMeter.CmContainerType.CmActLicense;
            }

            if (cmContainerTypeDetails.FirmCode >= 100000)
            {
                return CodeMeter.CmContainerType.CmDongle;
            }

            if (cmContainerTypeDetails.FirmCode >= 5000)
            {
                return CodeMeter.CmContainerType.CmActLicense;
            }

            return CodeMeter.CmContainerType.CmDongle;
        }



        /// <summary>
        /// Returns null when Result is null. Distinct relies on CmContainerTypeDetails equality and
        /// hashing, so repeated pairs collapse into their first occurrence.
        /// </summary>
        public static CmContainerTypeDetails[] getFirmCodes(JsonGetTicketInformation TicketInformation)
        {
            List<CmContainerTypeDetails> cmContainerdetails = new List<CmContainerTypeDetails>();

            if (TicketInformation.Result != null)
            {
                foreach (var ticketLicense in TicketInformation.Result.ticketLicense)
                {
                    foreach (var licensingSystem in ticketLicense.licensingSystem)
                    {
						string cmActIdForSearch = "";
						// With zero or several schemes the id stays empty, so the pair carries the
						// firm code with an empty id.
						if ((licensingSystem.activationScheme != null) && (licensingSystem.activationScheme.Count() == 1))
						{
							cmActIdForSearch = licensingSystem.activationScheme[0].cmActId;
						}

						CmContainerTypeDetails cmContainerTypeDetails = new CmContainerTypeDetails(licensingSystem.firmCode, cmActIdForSearch);
                        cmContainerdetails.Add(cmContainerTypeDetails);
                    }
                }
                return cmContainerdetails.Distinct().ToArray();
            }
            else
            {
                return null;
            }
        }
    }
}
