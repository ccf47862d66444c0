/*
 * Answers host customization lookups for the ETHERCAT section, returning false for six of its
 * keys. EtherCATAdaption only holds the key names. EthercatAdaption implements
 * IOEMCustomizationProvider: HasValue claims every key in that section, and GetValue supplies the
 * boxed false values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace EtherCATAdaption
{
    public class EtherCATAdaption
    {
        internal const string ETHERCATSECTION = "ETHERCAT";
        internal const string MESSAGESPERTASKVISIBLE = "MessagePerTaskVisible";
        internal const string AUTORESTARTSLAVESVISIBLE = "AutoRestartSlavesVisible";
        internal const string SLAVEOPTIONALVISIBLE = "SlaveOptionalVisible";
        internal const string SLAVESTARTUPCHECKINGVISIBLE = "SlaveStartupCheckingVisible";
        internal const string SLAVEDCCYCLICCONTROLVISIBLE = "SlaveDCCyclicControlVisible";
        internal const string SLAVESTARTUPPARAMETERSLOGICVISIBLE = "SlaveStartupParametersLogicVisible";
        internal const string SLAVESHOWONLINEMODE = "SlaveShowOnlineMode";

        public EtherCATAdaption()
        {
        }
    }

    [TypeGuid("{9E4871E5-2DE1-4D34-A3A2-A09F065DA8CA}")]
    public class EthercatAdaption : IOEMCustomizationProvider
    {
        bool IOEMCustomizationProvider.HasValue(string stSection, string stKey)
        {
            // This is an ordinal, case-sensitive match on the section alone. Any key in this
            // section, known or not, reports a value, and any other section reports none.
            if (stSection == "ETHERCAT")
            {
                return true;
            }

            return false;
        }

        object IOEMCustomizationProvider.GetValue(string stSection, string stKey)
        {
            bool bVisibility = true;

            if (stSection == "ETHERCAT")
            {
                // The six listed keys get a boxed false. All other keys,
                // SLAVEDCCYCLICCONTROLVISIBLE included, fall through to the null return below.
                switch (stKey)
                {
                    case EtherCATAdaption.MESSAGESPERTASKVISIBLE:
                    case EtherCATAdaption.AUTORESTARTSLAVESVISIBLE:
                    case EtherCATAdaption.SLAVEOPTIONALVISIBLE:
                    case EtherCATAdaption.SLAVESTARTUPCHECKINGVISIBLE:
                    case EtherCATAdaption.SLAVESTARTUPPARAMETERSLOGICVISIBLE:
                    case EtherCATAdaption.SLAVESHOWONLINEMODE:
                        bVisibility = false;
                        return bVisibility;
                    default:
                        break;
                }
            }
            return null;
        }
    }
}
