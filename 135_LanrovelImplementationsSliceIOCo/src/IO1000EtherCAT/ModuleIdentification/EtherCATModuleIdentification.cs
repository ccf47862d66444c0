using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.ModuleIdentification
{
    /// <summary>
    /// Maps encoded identity codes to ModuleType for EtherCAT-based modules. Unlike the C5xx table,
    /// each listed code maps to exactly one type, and the table adds EPMS208–210, 311, 312,
    /// 409–416, 504, 505 and 606.
    /// </summary>
    public class EtherCATModuleIdentification : IModuleIdentification
    {
        /// <summary>
        /// Returns null for a null description, for an EncodedType that is not a valid decimal
        /// Int32, or for any code not listed below.
        /// </summary>
        public ModuleType? GetModuleType(IDeviceModuleDescription moduleDescription)
        {
            ModuleType? moduleType = null;

            if (moduleDescription == null)
                return null;

            // Identity is dereferenced without a null check, so a description without an Identity
            // throws here instead of returning null.
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out int encodedType))
                return null;

            // The codes here are a subset of the C5xx table's codes for the shared types, plus
            // entries for types found only here. The second code of each C5xx pair (first +
            // 268435456) is not listed, so those identities return null from this class.
            switch (encodedType)
            {
                case 106370: //(UINT#16#1, UINT#16#102) 1As Short Circuit mit Klappen
                    moduleType = ModuleType.EPMS200;
                    break;
                case 237444: //(UINT#16#3, UINT#16#102)
                    moduleType = ModuleType.EPMS201;
                    break;
                case 368577: //(UINT#16#5, UINT#16#102) - EPMS201 with "CAN on Board" firmware
                    moduleType = ModuleType.EPMS202;
                    break;
                case 565124: //(UINT#16#8, UINT#16#144,UINT#16#204) - EtherCAT firmware
                    moduleType = ModuleType.EPMS203;
                    break;
                case 171906: //(UINT#16#1, UINT#16#102) 10A Short Circuit mit Keramikteil
                    moduleType = ModuleType.EPMS204;
                    break;
                case 302980: //(UINT#16#3, UINT#16#102)
                    moduleType = ModuleType.EPMS205;
                    break;
                case 499649: //(UINT#16#7, UINT#16#102) -  EPMS201with "CAN on Board" firmware
                    moduleType = ModuleType.EPMS206;
                    break;
                // EPMS207 and EPMS310 accept only the first of the two codes that the C5xx table
                // accepts.
                case 251742145:
                    moduleType = ModuleType.EPMS207;
                    break;
                case 251873218:
                    moduleType = ModuleType.EPMS208;
                    break;
                case 1286081:
                    moduleType = ModuleType.EPMS209;
                    break;
                case 1187649:
                    moduleType = ModuleType.EPMS210;
                    break;

                case 16887696:    //(UINT#16#1, UINT#16#102) fuse disconnector switch
                    moduleType = ModuleType.EPMS300;
                    break;
                case 17084320:  //(UINT#16#1, UINT#16#102) load breaker switch
                    moduleType = ModuleType.EPMS301;
                    break;
                case 17215432:  //(UINT#16#3, UINT#16#102) EPMS301 with "CAN on Board" firmware
                    moduleType = ModuleType.EPMS302;
                    break;
                case 17018768:  //(UINT#16#1, UINT#16#102) Brückenstecker L1
                    moduleType = ModuleType.EPMS303;
                    break;
                case 17149856:  //(UINT#16#1, UINT#16#102) Brückenstecker L1 2phasig
                    moduleType = ModuleType.EPMS304;
                    break;
                case 17280968:  //(UINT#16#1, UINT#16#102) Brückenstecker L1 3phasig
                    moduleType = ModuleType.EPMS305;
                    break;
                case 16953232:  //(UINT#16#1, UINT#16#102) Brückenstecker L1 Typ 1
                    moduleType = ModuleType.EPMS306;
                    break;
                case 17411984:  // (UINT#16#1, UINT#16#102) Brückenstecker L1 mit eingeschränkter Spannungssymmetrie
                    moduleType = ModuleType.EPMS308;
                    break;
                case 17346464:  //(UINT#16#1, UINT#16#102) PTC Brückenstecker L1
                    moduleType = ModuleType.EPMS309;
                    break;
                case 255940577:
                    moduleType = ModuleType.EPMS310;
                    break;
                case 256071650:
                    moduleType = ModuleType.EPMS311;
                    break;
                case 18034504:
                    moduleType = ModuleType.EPMS312;
                    break;

                case 67179971:  //(UINT#16#1, UINT#16#102) 10A Overload 1.8A
                    moduleType = ModuleType.EPMS400;
                    break;
                case 67376580:  //(UINT#16#1, UINT#16#102) 10A Overload 6A
                    moduleType = ModuleType.EPMS401;
                    break;
                case 67245507:  //(UINT#16#1, UINT#16#102) 10A Overload 10A
                    moduleType = ModuleType.EPMS402;
                    break;
                case 67442116:  //(UINT#16#1, UINT#16#102) 10A Overload 16A
                    moduleType = ModuleType.EPMS403;
                    break;
                case 67507524:  //(UINT#16#1, UINT#16#0102)
                    moduleType = ModuleType.EPMS404;
                    break;
                case 67310915:  //(UINT#16#1, UINT#16#102) 10A Overload 4A
                    moduleType = ModuleType.EPMS405;
                    break;
                case 67900739:  //(UINT#16#1, UINT#16#0102) 10A Overload 32A
                    moduleType = ModuleType.EPMS406;
                    break;
                case 67835203:  //(UINT#16#1, UINT#16#0102)
                    moduleType = ModuleType.EPMS408;
                    break;
                case 68228419:
                    moduleType = ModuleType.EPMS409;
                    break;
                case 67573187:
                    moduleType = ModuleType.EPMS410;
                    break;
                case 138483721:
                    moduleType = ModuleType.EPMS411;
                    break;
                case 67966276:
                    moduleType = ModuleType.EPMS412;
                    break;
                case 68293956:
                    moduleType = ModuleType.EPMS413;
                    break;
                case 68031812:
                    moduleType = ModuleType.EPMS414;
                    break;
                case 68097347:
                    moduleType = ModuleType.EPMS415;
                    break;
                case 142878848:
                    moduleType = ModuleType.EPMS416;
                    break;

                case 83961304:  //(UINT#16#1, UINT#16#102) S-Loadmodule 7,5kW/11Kw 400V
                    moduleType = ModuleType.EPMS500;
                    break;
                case 84092384:  //(UINT#16#1, UINT#16#102) S-Loadmodule 15kW 400V
                    moduleType = ModuleType.EPMS501;
                    break;
                case 84026840:  //(UINT#16#1, UINT#16#102) S-Loadmodule 11kW 460V
                    moduleType = ModuleType.EPMS502;
                    break;
                case 84157920:  //(UINT#16#1, UINT#16#102) S-Loadmodule 18.5kW 460V
                    moduleType = ModuleType.EPMS503;
                    break;
                case 84616664:
                    moduleType = ModuleType.EPMS504;
                    break;
                case 84551136:
                    moduleType = ModuleType.EPMS505;
                    break;

                case 146880512: //(UINT#16#1, UINT#16#102) M-Loadmodule 7,5kW/11Kw 400V
                    moduleType = ModuleType.EPMS600;
                    break;
                case 147011594: //(UINT#16#1, UINT#16#102) M-Loadmodule 15kW/18,5kW 400V
                    moduleType = ModuleType.EPMS601;
                    break;
                case 146946049: //(UINT#16#1, UINT#16#102) M-Loadmodule 11kW/15kW 460V
                    moduleType = ModuleType.EPMS602;
                    break;
                case 147077259: //(UINT#16#1, UINT#16#102) M-Loadmodule 20kW 460V
                    moduleType = ModuleType.EPMS603;
                    break;
                case 163674112: //(UINT#16#1, UINT#16#102) M-Loadmodule 7.5kW/11Kw 400V
                    moduleType = ModuleType.EPMS604;
                    break;
                case 142682240:
                    moduleType = ModuleType.EPMS606;
                    break;
                case 151079040:  //(UINT#16#1, UINT#16#102) M - Loadmodule 9kW 400V
                    moduleType = ModuleType.EPMS620;
                    break;
                // EPMS640 and EPMS650 accept two codes here, compared with three in the C5xx
                // table.
                case 167844879:
                case 234948352:
                    moduleType = ModuleType.EPMS640;
                    break;
                case 172039199:
                case 239146752:  //(UINT#16#3, DATE#2018 - 01 - 15)
                    moduleType = ModuleType.EPMS650;
                    break;
            }

            return moduleType;
        }
    }
}
