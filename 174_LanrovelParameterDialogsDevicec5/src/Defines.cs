using System.Collections.Generic;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicec500.Communication;

namespace Lanrovel.ParameterDialogs.Devicec500
{
    /// <summary>
    /// The settings dialog tree of the c500 controllers, declared by no part: the communication pages
    /// of this assembly, the EtherCAT master (11.3) and the firewall.
    /// </summary>
    public class Defines
    {
        public const string PdIdEtherCatMaster = "Devicec500.Communication.EtherCatMaster";
        public const string PdIdFirewall = "Devicec500.Communication.Firewall";

        public IList<ParameterDialogDescription> SettingsOverview(IDevice device)
        {
            return new List<ParameterDialogDescription>
            {
                new ParameterDialogDescription(PdIdEtherCatMaster, "EtherCAT Master", typeof(EtherCatMasterControl), null),
                new ParameterDialogDescription(PdIdFirewall, "Firewall", typeof(FirewallControl), null)
            };
        }
    }
}
