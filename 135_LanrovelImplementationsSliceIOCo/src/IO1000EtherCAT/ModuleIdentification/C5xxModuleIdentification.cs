using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.ModuleIdentification
{
    /// <summary>
    /// Maps a module's encoded identity code to a ModuleType for C5xx hardware. Codes not listed
    /// here yield null, so callers must treat null as an unrecognised module rather than an error.
    /// </summary>
    internal class C5xxModuleIdentification : IModuleIdentification
    {
        /// <summary>
        /// Returns null when the description is null, when EncodedType is not a valid decimal Int32
        /// (empty, non-numeric or overflowing), or when the code is not listed below.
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

            // Each code maps to exactly one module type. C# rejects duplicate case labels at
            // compile time, so one code can never be assigned to two types by accident.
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
                case 565124: //(UINT#16#8, UINT#16#144) - EtherCAT firmware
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
                // Both codes map to EPMS207, so either identity is accepted for the same module.
                case 251742145: //Looks to have duplicate type codes
                case 520177601:
                    moduleType = ModuleType.EPMS207;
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
                 case 16953232:  //(UINT#16#1, UINT#16#102) Brückenstecker für Netzteiltypen mit eingeschränkter Spannungssymmetrie
                    moduleType = ModuleType.EPMS306;
                    break;
                case 17411984:  // (UINT#16#1, UINT#16#102) Brückenstecker L1 mit eingeschränkter Spannungssymmetrie
                    moduleType = ModuleType.EPMS308;
                    break;
                case 17346464:  //(UINT#16#1, UINT#16#102) PTC Brückenstecker L1
                    moduleType = ModuleType.EPMS309;
                    break;
                case 255940577:    //Looks to have duplicate type codes
                case 524376033:
                    moduleType = ModuleType.EPMS310;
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
                // Each overload and load module from here on accepts two codes. In every pair the
                // second code is the first plus 268435456, which is 0x10000000. For example,
                // 67507524 + 268435456 = 335942980.
                case 67507524:  //(UINT#16#1, UINT#16#0102)
                case 335942980:
                    moduleType = ModuleType.EPMS404;
                    break;
                case 67310915:  //(UINT#16#1, UINT#16#102) 10A Overload 4A
                case 335746371:
                    moduleType = ModuleType.EPMS405;
                    break;
                case 67900739:  //(UINT#16#1, UINT#16#0102) 10A Overload 32A
                case 336336195:
                    moduleType = ModuleType.EPMS406;
                    break;
                case 67835203:  //(UINT#16#1, UINT#16#0102)
                case 336270659:
                    moduleType = ModuleType.EPMS408;
                    break;

                case 83961304:  //(UINT#16#1, UINT#16#102) S-Loadmodule 7,5kW/11Kw 400V
                case 352396760:
                    moduleType = ModuleType.EPMS500;
                    break;
                case 84092384:  //(UINT#16#1, UINT#16#102) S-Loadmodule 15kW 400V
                case 352527840:
                    moduleType = ModuleType.EPMS501;
                    break;
                case 84026840:  //(UINT#16#1, UINT#16#102) S-Loadmodule 11kW 460V
                case 352462296:
                    moduleType = ModuleType.EPMS502;
                    break;
                case 84157920:  //(UINT#16#1, UINT#16#102) S-Loadmodule 18.5kW 460V
                case 352593376:
                    moduleType = ModuleType.EPMS503;
                    break;

                case 146880512: //(UINT#16#1, UINT#16#102) M-Loadmodule 7,5kW/11Kw 400V
                case 415315968:
                    moduleType = ModuleType.EPMS600;
                    break;
                case 147011594: //(UINT#16#1, UINT#16#102) M-Loadmodule 15kW/18,5kW 400V
                case 415447050:
                    moduleType = ModuleType.EPMS601;
                    break;
                case 146946049: //(UINT#16#1, UINT#16#102) M-Loadmodule 11kW/15kW 460V
                case 415381505:
                    moduleType = ModuleType.EPMS602;
                    break;
                case 147077259: //(UINT#16#1, UINT#16#102) M-Loadmodule 20kW 460V
                case 415512715:
                    moduleType = ModuleType.EPMS603;
                    break;
                case 163674112: //(UINT#16#1, UINT#16#102) M-Loadmodule 7.5kW/11Kw 400V
                case 432109568:
                    moduleType = ModuleType.EPMS604;
                    break;
                case 151079040:  //(UINT#16#1, UINT#16#102) M - Loadmodule 9kW 400V
                case 419514496:
                    moduleType = ModuleType.EPMS620;
                    break;
                // EPMS640 and EPMS650 accept three codes each. The second and third differ by
                // 268435456, as in the pairs above.
                case 167844879:
                case 234948352:
                case 503383808:
                    moduleType = ModuleType.EPMS640;
                    break;
                case 172039199:
                case 239146752:  //(UINT#16#3, DATE#2018 - 01 - 15)
                case 507582208:
                    moduleType = ModuleType.EPMS650;
                    break;
            }

            return moduleType;
        }
    }
}
