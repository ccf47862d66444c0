/*
 * Fetches auto-update information for one license container and applies the tickets it returns.
 * The caller stores the result of GetAutoUpdateInformation in UpdateInfo, which ExecuteAutoUpdates
 * requires. ExecuteAutoUpdates validates the answer, obtains a remote context buffer for the
 * serial and firmcode, and passes that buffer to each ticket. Any exception is recorded on the
 * state instead of being thrown.
 */
using System;
using PELTELOR.ElreVia.CodeMeter;
using WibuLcGatewayApi;

namespace LicenseManager
{
    public class AutoUpdateService
    {
        public JsonGetAutoUpdateInformation GetAutoUpdateInformation(AutoUpdateState updateState)
        {
            // An empty serial is rejected with ArgumentNullException just like a null state.
            if (updateState == null || string.IsNullOrEmpty(updateState.Serial)) { throw new ArgumentNullException(nameof(updateState)); }

            return CodeMeterWebCommunicationManager.GetAutoUpdateInformation(updateState);
        }

        public AutoUpdateState ExecuteAutoUpdates(AutoUpdateState updateState)
        {
            if (updateState == null || updateState.UpdateInfo == null) { throw new ArgumentNullException(nameof(updateState)); }
            // Having no tickets is a normal outcome: the state comes back unchanged with no
            // exception set.
            if (updateState.UpdateInfo.Result == null || updateState.UpdateInfo.Result.Tickets == null || updateState.UpdateInfo.Result.Tickets.Length == 0) { return updateState; }

            // Redundancyterminal server is not supported
            if (updateState.UpdateInfo.Result.CmContainers == null || updateState.UpdateInfo.Result.CmContainers.Length != 1) { return updateState; }

            // JSON-API was open to other uses. Make sure the serial number is the one we expect
            if (updateState.UpdateInfo.Result.CmContainers[0].CmSerial != updateState.Serial) { return updateState; }

            try
            {
                string remoteContext;
                // If the buffer cannot be obtained, the state is returned with no exception, so
                // the caller sees neither an error nor updated licenses.
                if (!WibuLcGatewayApi.CodeMeter.GetRemoteContextBuffer(updateState.Serial, updateState.Firmcode, out remoteContext)) { return updateState; }

                // An exception from any ticket ends the loop; the remaining tickets are skipped
                // and the error lands on the state.
                foreach (var ticket in updateState.UpdateInfo.Result.Tickets)
                {
                    ExecuteAutoUpdates_HandleTicket(updateState, ticket, remoteContext);
                }
            }
            catch (Exception ex)
            {
                updateState.Exception = ex;
                updateState.ResultMessage = ex.Message;
            }

            return updateState;
        }

        /// <summary>
        /// Makes at most one update call per ticket, triggered by the first license marked for
        /// replacement that has no activation date. If the call sets an exception, the loop breaks
        /// without recording the name; otherwise the name is added and the method returns, so later
        /// licenses in the ticket are not examined.
        /// </summary>
        private void ExecuteAutoUpdates_HandleTicket(AutoUpdateState state, JsonTicket ticket, string remoteContext)
        {
            if (ticket == null || ticket.Licenses == null || ticket.Licenses.Length == 0) { return; }

            // handle ActionReplace==true licenses that are not yet activated
            foreach (var license in ticket.Licenses)
            {
                if (license.ActionReplace == true && !license.ActivationDate.HasValue)
                {
                    CodeMeterWebCommunicationManager.DoAutoUpdate(state, remoteContext);
                    if (state.Exception != null) { break; }
                    state.UpdatedLicenses.Add(license.Name);
                    return;
                }
            }
        }
    }
}
