using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Provides a StrategyComponent of the class SliceIOModuleDataAccessC5xx.
    /// </summary>
    [StrategyComponent]
    public class SliceIOModuleDataAccessC5xx : SliceIOModuleDataAccessEtherCAT
    {
        
        /// <summary>
        /// Returns true only for the analog encoded types listed below; a null module, a missing
        /// description or a non-numeric encoded type all give false.
        /// </summary>
        public override bool IsAnalog(IDeviceModule module)
        {
            // check if module isn't null
            if (module == null) return false;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);

            // check if description isn't null
            if (moduleDescription == null) return false;

            // check encoded type
            int moduleID;
            // int.TryParse fails on empty, non-numeric or out-of-range text, so such modules count
            // as non-analog instead of throwing.
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out moduleID))
                return false;

            // This list joins the analog input IDs from IsInput and the analog output IDs from
            // IsOutput; keep all three lists in step when a module is added.
            switch (moduleID)
            {
                // all analog IO slices are written here
                case 67179971:          // "EC-AI2L-C5"           
                case 67245507:          // "EC-AI2LH-C5"     
                case 67310915:          // "EC-AICO2-C5"     
                case 67376580:          // "EC-AICO4-C5"     
                case 67442116:          // "EC-AICO4E-C5"          
                case 67507524:          // "EC-AI4S-C5"              
                case 67835203:          // "EC-AI2LU-C5"      
                case 67900739:          // "EC-AI2U-C5"                                  
                case 83961304:          // "EC-AO2L-C5"                       
                case 84026840:          // "EC-AO2LH-C5"            
                case 84092384:          // "EC-AO2C-C5"            
                case 84157920:          // "EC-AO4C-C5"                      
                case 335746371:         // "EC-AIO2E12L-C5"      
                case 335942980:         // "EC-AIO4L-C5"           
                case 336270659:         // "EC-AIO2LTC-C5"            
                case 336336195:         // "EC-AIO2LTCH-C5"            
                case 352396760:         // "EC-AO2L-P5"                 
                case 352462296:         // "EC-AO2LH-P5"            
                case 352527840:         // "EC-AO4C-P5"            
                case 352593376:         // "EC-AO4L-P5"                                         
                    // This is an analog module
                    return true;
               

                // no analog module
                default:

                    return false;
            }
        }
        
        /// <summary>
        /// Returns true only for the counter encoded types below; failed lookups or unparsable
        /// types give false.
        /// </summary>
        public override bool IsCounter(IDeviceModule module)
        {
            // check if module isn't null
            if (module == null) return false;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);

            // check if description isn't null
            if (moduleDescription == null) return false;

            // check encoded type
            int moduleID;
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out moduleID))
                return false;

            // The counter IDs also appear in GetNumberOfChannels, with one or two channels each,
            // so a new counter needs an entry there too.
            switch (moduleID)
            {
                // all counter slices are written here
                case 146880512:  // "EC-CI2IEC-C5"   
                case 146946049:  // "EC-CI2IITEC-C5" 
                case 147011594:  // "EC-CI2EC-C5"    
                case 147077259:  // "EC-CI2ITEC-C5"  
                case 415315968:  // "EC-CI2IEC-P5"         
                case 415381505:
                case 415447050:
                case 415512715:  // "EC-CI2ITEC-P5"        
                    // This is a counter module
                    return true;

                // no counter module
                default:
                    return false;
            }
        }

        /// <summary>
        /// Matches the module's encoded type against the one to three IDs tied to the requested
        /// SliceIOModuleType.
        /// </summary>
        public override bool IsSpecifiedModule(IDeviceModule module, SliceIOModuleType sliceIOModuleType)
        {
            // Any ID slot left unset keeps 0, and the comparison below still checks it.
            int moduleID1 = 0;
            int moduleID2 = 0;
            int moduleID3 = 0;

            // check if module isn't null
            if (module == null) return false;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);
            
            // check if description isn't null
            if (moduleDescription == null) return false;

            // get the module id
            switch (sliceIOModuleType)
            {
                // Each type maps to more than one encoded type, and any one of them is a match.
                case SliceIOModuleType.IOLINK:
                    moduleID1 = 251742145;
                    moduleID2 = 520177601;
                    break;
                case SliceIOModuleType.IOLINKTHREE:
                    moduleID1 = 255940577;
                    moduleID2 = 524376033;
                    break;                 
                case SliceIOModuleType.DILN4TEC:
                    moduleID1 = 163674112;
                    moduleID2 = 432109568;
                    break;
                case SliceIOModuleType.DILM4EC:
                    moduleID1 = 151079040;
                    moduleID2 = 419514496;
                    break;
                // The two OSSD types each have three accepted IDs, so they fill moduleID3 as well.
                case SliceIOModuleType.OSSD2:
                    moduleID1 = 234948352;
                    moduleID2 = 167844879;
                    moduleID3 = 503383808;
                    break;
                case SliceIOModuleType.OSSD1:
                    moduleID1 = 239146752;
                    moduleID2 = 172039199;
                    moduleID3 = 507582208;
                    break;
            }
            
            // check if module id is correct
            int numericEncodedType;
            // The encoded type must parse as an int before it is compared; otherwise the result is
            // false.
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out numericEncodedType))
                return false;
            // Only one of the up to three IDs has to match.
            if (numericEncodedType != moduleID1 && numericEncodedType != moduleID2 && numericEncodedType != moduleID3) 
                 return false;

            return true;
        }

        /// <summary>
        /// Returns true for the listed input encoded types; failed lookups or unparsable types give
        /// false.
        /// </summary>
        public override bool IsInput(IDeviceModule module)
        {
            // check if module isn't null
            if (module == null) return false;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);

            // check if description isn't null
            if (moduleDescription == null) return false;

            // check encoded type
            int moduleID;
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out moduleID))
                return false;

            // Analog input and combined analog I/O IDs are repeated from IsAnalog, so they count
            // as both analog and input.
            switch (moduleID)
            {
                // all input IO slices are written here
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                case 67179971:          // "EC-AI2L-C5"   
                case 67245507:          // "EC-AI2LH-C5"      
                case 67310915:          // "EC-AICO2-C5"      
                case 67376580:          // "EC-AICO4-C5"      
                case 67442116:          // "EC-AICO4E-C5"    
                case 67507524:          // "EC-AI4S-C5"      
                case 67835203:          // "EC-AI2LU-C5"      
                case 67900739:          // "EC-AI2U-C5"      
                case 335746371:         // "EC-AIO2E12L-C5"      
                case 335942980:         // "EC-AIO4L-C5"    
                case 336270659:         // "EC-AIO2LTC-C5"              
                case 336336195:         // "EC-AIO2LTCH-C5"            
                    // This is an input module
                    return true;
            
                // no input module
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the listed output encoded types; failed lookups or unparsable types
        /// give false.
        /// </summary>
        public override bool IsOutput(IDeviceModule module)
        {
            // check if module isn't null
            if (module == null) return false;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);

            // check if description isn't null
            if (moduleDescription == null) return false;

            // check encoded type
            int moduleID;
            if (!int.TryParse(moduleDescription.Identity.EncodedType, out moduleID))
                return false;

            // The analog output IDs are repeated from IsAnalog; the combined analog I/O IDs are
            // not in this list and count only as input.
            switch (moduleID)
            {
                // all output IO slices are written here
                case 16887696:
                case 16953232:
                case 17018768:
                case 17084320:
                case 17149856:
                case 17215432:
                case 17280968:
                case 17346464:
                case 17411984:
                case 83961304:              // "EC-AO2L-C5"
                case 84026840:              // "EC-AO2LH-C5"
                case 84092384:              // "EC-AO2C-C5"
                case 84157920:              // "EC-AO4C-C5"
                case 352396760:             // "EC-AO2L-P5"
                case 352462296:             // "EC-AO2LH-P5"
                case 352527840:             // "EC-AO4C-P5"
                case 352593376:             // "EC-AO4L-P5"
                    // This is an output module
                    return true;

                // no output module
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the channel count for a known encoded type, or 0 when the module, its
        /// description or its type is unknown.
        /// </summary>
        public override int GetNumberOfChannels(IDeviceModule module)
        {
            // check if module isn't null
            if (module == null) return 0;

            // get description
            IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(module);

            // check if description isn't null
            if (moduleDescription == null) return 0;

            // assign number of channels
            switch (moduleDescription.Identity.EncodedType)
            {
                // 2 channel slices
                case "106370":
                case "171906":
                case "16887696":
                case "17018768":
                case "16953232":
                case "17411984":
                case "67179971":  // "EC-AI2L-C5"
                case "67245507":  // "EC-AI2LH-C5"
                case "83961304":  // "EC-AO2L-C5"
                case "84026840":  // "EC-AO2LH-C5"
                case "147011594": // "EC-CI2EC-C5"
                case "147077259": // "EC-CI2ITEC-C5"
                // 151079040 and 419514496 are the DILM4EC IDs from IsSpecifiedModule.
                case "151079040":
                case "67900739":  // "EC-AI2U-C5"
                // 251742145, 520177601, 255940577 and 524376033 are IDs from the IO-Link types in
                // IsSpecifiedModule.
                case "251742145":
                case "255940577":
                case "524376033":
                case "67310915":  // "EC-AICO2-C5"
                case "67835203":  // "EC-AI2LU-C5"
                case "520177601":
                case "335746371": // "EC-AIO2E12L-C5"
                case "336336195": // "EC-AIO2LTCH-C5"
                case "336270659": // "EC-AIO2LTC-C5"
                case "352396760": // "EC-AO2L-P5"
                case "352462296": // "EC-AO2LH-P5"
                case "415447050":
                case "415512715": // "EC-CI2ITEC-P5"
                case "419514496":
                    return 2;

                // 4 channel slices
                case "237444":
                case "565124":
                case "302980":
                case "17084320":
                case "17149856":
                case "17346464":
                case "67376580":  // "EC-AICO4-C5"
                case "67442116":  // "EC-AICO4E-C5"
                case "84092384":  // "EC-AO2C-C5"
                case "84157920":  // "EC-AO4C-C5"
                case "67507524":  // "EC-AI4S-C5"
                case "335942980": // "EC-AIO4L-C5"
                case "352527840": // "EC-AO4C-P5"
                case "352593376": // "EC-AO4L-P5"
                    return 4;

                // 8 channel slices
                case "368577":
                case "499649":
                case "17215432":
                case "17280968":
                    return 8;

                // 1 channel slice
                case "146880512": // "EC-CI2IEC-C5"
                case "146946049": // "EC-CI2IITEC-C5"
                case "163674112":
                case "167844879":
                case "234948352":
                case "172039199":
                case "239146752":
                case "415315968": // "EC-CI2IEC-P5"
                case "415381505":
                case "432109568":
                case "503383808":
                case "507582208":
                    return 1;

                // unknown encoded module type
                default:
                    // 0 also works as the "not found" result of the early returns, so callers
                    // cannot tell an unknown type from a missing module.
                    return 0;
            }
        }
    }
}
