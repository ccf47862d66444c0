/*
 * Turns a parsed PDB object tree into an LXD element tree in one pass started by Convert. Convert
 * resets the shared per-run state and writes description data, then branches. A plain device gets
 * identity, services, codes, menus, monitors and slots. A module gets identity, codes, menus and
 * its conditioned IF parts, which are first collected into condition-keyed tables and then written
 * as base-device-specific blocks. Codes and code templates both go through
 * ConvertCodeElementsGroup, and every generated RID goes through MakeUniqueRIDStringFrom, so
 * earlier calls in a run keep the plain RID names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using DorsaVo;
using JalmeNia;

namespace SelleVik
{
    /// <summary>
    /// Keeps per-run state in instance fields, so one instance converts one PDB at a time. Convert
    /// clears that state before each run, so the instance can be reused one run after another.
    /// </summary>
    public class PDB2LXDConverter
    {
        /// <summary>
        /// Kind of value a code holds, chosen in ConvertCode; templates get only LinearValue or
        /// String. It decides whether a display factor is written (LinearValue and AllowedValueList
        /// only) and whether a step is computed (LinearValue only).
        /// </summary>
        internal enum PDBParameterType
        {
            LinearValue,
            AllowedValueList,
            BitField,
            String
        }

        /// <summary>
        /// Condition of an IF segment reduced to comparable parts: a 14-character slice of the
        /// first expression, the operator, and a 14-character slice of the second.
        /// RegisterIF_Segment uses instances as Hashtable keys and groups segments whose conditions
        /// are equal field by field.
        /// </summary>
        internal class EkzCondition
        {
            internal string FirstExpression;
            internal string Operator;
            internal string SecondExpression;

            /// <summary>
            /// Erstellt eine neue Instanz der Klasse EKZCondition
            /// </summary>
            internal EkzCondition() { }

            /// <summary>
            /// Erstellt eine neue Instanz der Klasse EKZCondition
            /// </summary>
            internal EkzCondition(PDBSegment_IF PDBSegment_IF)
            {
                // The prefix test is case-insensitive because of ToUpper, but the slice below is
                // taken from the unmodified text. Both accepted prefixes lead to the same slice
                // position, so a B condition and an F condition with the same slice compare as
                // identical.
                if (PDBSegment_IF.FirstExpression.ToUpper().StartsWith("MASK(DRIVE.SWID_" + "B"+"[0],"))
                {
                    // Takes 14 characters from index 23. An expression shorter than 37 characters
                    // makes Substring throw ArgumentOutOfRangeException.
                    this.FirstExpression = PDBSegment_IF.FirstExpression.Substring(23, 14);//len is vrsnmmlszms(14)
                }
                else if (PDBSegment_IF.FirstExpression.ToUpper().StartsWith("MASK(DRIVE.SWID_" + "F"+"[0],"))
                {
                    this.FirstExpression =  PDBSegment_IF.FirstExpression.Substring(23, 14);//len is vrsnmmlszms(14)
                }
                else
                {
                    // Any other first expression aborts the whole conversion, because
                    // RegisterIF_Segment and its callers do not catch the exception.
                    throw new System.ApplicationException("Unexpected first expression in IF statement");
                }
                
                // Only equality and inequality are accepted. RegisterIF_Segment relies on this
                // when it inverts the operator for an IF whose content sits in the ELSE part.
                if (PDBSegment_IF.Operator.Equals("!=") || PDBSegment_IF.Operator.Equals("=="))
                {
                    this.Operator = PDBSegment_IF.Operator;
                   
                }
                else
                {
                    throw new System.ApplicationException("Unexpected operator in IF statement");
                }
                // Skips the first character and keeps the next 14, so the second expression must
                // be at least 15 characters long. WriteBaseDeviceSpecific later turns this slice
                // into the constraint pattern.
                this.SecondExpression = PDBSegment_IF.SecondExpression.Substring(1, 14);//len is vrsnmmlszms(14)
            }

            /// <summary>
            /// Compares all three parts with ordinal string Equals. RegisterIF_Segment needs this
            /// method because the class does not override Equals or GetHashCode, so a Hashtable
            /// compares these keys by reference only.
            /// </summary>
            internal bool IsIdenticalWith(PDB2LXDConverter.EkzCondition EKZCondition)
            {
                if (EKZCondition.FirstExpression.Equals(this.FirstExpression)
                    && EKZCondition.Operator.Equals(this.Operator)
                    && EKZCondition.SecondExpression.Equals(this.SecondExpression)
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                    }
            }

            /// <summary>
            /// Compares the segment's fields as they stand with the stored parts, without the
            /// slicing the constructor applies. A match therefore needs the segment's expressions
            /// to equal the stored slices exactly.
            /// </summary>
            internal bool FitsToSegment(PDBSegment_IF PDBSegment_IF)
            {
                if (PDBSegment_IF.FirstExpression.Equals(this.FirstExpression)
                    && PDBSegment_IF.Operator.Equals(this.Operator)
                    && PDBSegment_IF.SecondExpression.Equals(this.SecondExpression)
                    )
                {
                    return true;
                }
                else { return false; }
            }
        }

        /// <summary>
        /// Culture-independent format info from the parameterless constructor.
        /// ConvertDescriptionInformation uses its sortable pattern, so the creation stamp does not
        /// depend on the machine's culture.
        /// </summary>
        internal static readonly DateTimeFormatInfo Dtfi = new DateTimeFormatInfo();

        private LXD lxd;
        /// <summary>
        /// Input of the current run. Every Convert* method reads it instead of taking it as a
        /// parameter, so Convert must set it first.
        /// </summary>
        private PDB pdb;
        private LXDDevice lxdDevice;
        private LXDDeviceModule lxdDeviceModule;

        /// <summary>
        /// Every RID handed out during the current run. MakeUniqueRIDStringFrom adds to it and
        /// Convert clears it, so RIDs are unique within one output document.
        /// </summary>
        private readonly StringCollection usedRIDStrings;

        /// <summary>
        /// Copied from the PDB in Convert. ConvertCodeList writes the code list once per parameter
        /// set and offsets code numbers by 2000 for each set.
        /// </summary>
        private int parameterSetCount;

        private int menueRIDCounter;
        /// <summary>
        /// Maps each condition of an IF segment under Params to the ArrayList of IF segments
        /// sharing that condition. RegisterIF_Segment fills it and WriteBaseDeviceSpecific reads
        /// it.
        /// </summary>
        private readonly Hashtable baseDeviceSpecificSegmentList;
        /// <summary>
        /// Same mapping as the table above, for IF segments found inside the Params children of
        /// Redefine.
        /// </summary>
        private readonly Hashtable baseDeviceSpecificRedefineSegmentList;
        /// <summary>
        /// Conditions in the order they were first seen, because Hashtable keys have no order.
        /// WriteBaseDeviceSpecific follows this order, and the order also decides the _Bds&lt;i&gt;
        /// RID fragments.
        /// </summary>
        private readonly ArrayList orderedBDSRedefine_EKZs;
        private readonly ArrayList orderedBDS_EKZs;


        /// <summary>
        /// Only creates the collections; everything else is set in Convert.
        /// </summary>
        public PDB2LXDConverter()
        {

            this.usedRIDStrings = new StringCollection();

            this.baseDeviceSpecificSegmentList = new Hashtable();
            this.baseDeviceSpecificRedefineSegmentList = new Hashtable();
            this.orderedBDS_EKZs = new ArrayList();
            this.orderedBDSRedefine_EKZs = new ArrayList();

        }


        /// <summary>
        /// Converts one PDB and returns a fresh LXD root. All shared state is reset first, so
        /// nothing from a previous run carries over. Throws NotImplementedException for control
        /// units starting with X8 or X1. Exceptions from the converters, such as missing defaults,
        /// unexpected IF conditions or parse failures, pass through unchanged.
        /// </summary>
        public LXD Convert(PDB pdbToConvert)
        {
            this.pdb = pdbToConvert;

            this.parameterSetCount = this.pdb.ParameterSetCount;

            this.usedRIDStrings.Clear();

            this.baseDeviceSpecificSegmentList.Clear();
            this.baseDeviceSpecificRedefineSegmentList.Clear();
            this.orderedBDS_EKZs.Clear();
            this.orderedBDSRedefine_EKZs.Clear();

            this.lxdDevice = null;
            this.lxdDeviceModule = null;
            // SchemaVersion is fixed at 1.0 for every output.
            this.lxd = new LXD();
            this.lxd.SchemaVersion = "1.0";

            // Only language id 049 maps to German. Every other id, including an unknown one, gives
            // en-US.
            if (this.pdb.PDBHeader.LanguageId.AsString.Equals("049")) {this.lxd.Lang = "de-DE";}
            else {this.lxd.Lang = "en-US";}

            // The IP20 check runs before anything is written. It is skipped when SWIdB is null.
            if (this.pdb.Drive.SWIdB != null)
            {
                if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("X8") || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("X1"))
                {
                    throw new NotImplementedException("PDB to LXD conversion is currently not implemented for IO system IP20!");
                }
            }

            // Description info is written for devices and modules alike, before the branch below.
            this.ConvertDescriptionInformation(this.lxd);

            // A module gets an LXDDeviceModule root with condition handling. A device gets an
            // LXDDevice root with services, monitors and slots.
            if (this.pdb.IsModule)
            {
                this.ConvertActiveDeviceModule(this.lxd);
            }
            else
            {
                this.ConvertDevice(this.lxd);
            }

            return this.lxd;

        }

        private void ConvertDescriptionInformation(LXDElement lxdParent)
        {
            LXDDescriptionInfo info = new LXDDescriptionInfo(lxdParent);
            info.DocumentVersion = new System.Version("1.0.0.0").ToString();
            info.Creation = System.DateTime.UtcNow.ToString(Dtfi.SortableDateTimePattern);
            info.PDBID = pdb.PDBHeader.Id.AsString;
        }

        /// <summary>
        /// Returns without writing a device when the header, drive, SWIdB or its control unit is
        /// missing; Convert then returns a document holding only description info. Otherwise it
        /// picks a catalog content type and calls the sub-converters in a fixed order.
        /// ConvertCodeList runs before ConvertMenu, so code RIDs claim their plain names before
        /// menu RIDs are made unique.
        /// </summary>
        private void ConvertDevice(LXDElement lxdParent)
        {
            if (this.pdb.PDBHeader == null)
            {
                return;
            }
            if (this.pdb.Drive == null)
            {
                return;
            }
            if (this.pdb.Drive.SWIdB == null)
            {
                return;
            }
            if (this.pdb.Drive.SWIdB.ControlUnit == null)
            {
                return;
            }

            this.lxdDevice = new LXDDevice(lxdParent);

            // The checks run in order and the first match wins. The 93CEM test comes first so that
            // the later rules never classify that unit.
            if (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().Contains("93CEM"))
            {
                this.lxdDevice.CatalogContentType = "PowerSupply";
            }
            else
            {
                if ((this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().EndsWith("I")) && (!this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().Equals("93CAI")))
                {
                    this.lxdDevice.CatalogContentType = "PLC";
                }
                else if ((this.pdb.PDBHeader.Classification != null) && (this.pdb.PDBHeader.Classification.AsString.ToUpperInvariant().Contains("I/O SYSTEM")))
                {
                    this.lxdDevice.CatalogContentType = "IOInterface";
                }
                else if (this.pdb.PDBHeader.DeviceType != null && (this.pdb.PDBHeader.DeviceType.AsString.ToUpperInvariant().Contains("REMOTE ACCESS")))
                {
                    this.lxdDevice.CatalogContentType = "RemoteMaintenance";
                }
                else
                {
                    // Default when no earlier rule matched.
                    this.lxdDevice.CatalogContentType = "DriveController";
                }
            }

            this.ConvertAdapterUsing(this.lxdDevice);
            this.ConvertStrategyList(this.lxdDevice);
            this.ConvertIdentity(this.lxdDevice);
            this.ConvertInverter(this.lxdDevice);
            this.ConvertHelp(this.lxdDevice);
            this.ConvertCodeList(this.lxdDevice);
            this.ConvertWriteFirst(this.lxdDevice);
            this.ConvertMenu(this.lxdDevice);
            this.ConvertMonitorWindowsConfiguration(this.lxdDevice);
            this.ConvertSlotList(this.lxdDevice);
        }

        /// <summary>
        /// Adds service bindings as interface and implementation name pairs. The implementation
        /// depends on control unit, memory type, device variant and which codes exist. The blocks
        /// are independent, so one control unit can collect bindings from several of them. Assumes
        /// SWIdB and its control unit are set, which ConvertDevice checks before calling.
        /// </summary>
        private void ConvertAdapterUsing(LXDElement lxdParent)
        {
            LXDAdapterUsing adapterUsing = new LXDAdapterUsing(lxdParent);

            // The identification implementation depends only on whether the drive has a SubClass
            // entry. ConvertIdentity also writes SubClass as a property for devices.
            if (this.pdb.Drive.SubClass != null) {adapterUsing.AddService("IIdentification", "IdDevEkzSubClass");}
            else {adapterUsing.AddService("IIdentification", "IdDevEkz");}

            adapterUsing.AddService("IDeviceModuleIdentification", "IdDevModAifFif");
            adapterUsing.AddService("IControllerState", "ControllerStateC40");


            if ((this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().StartsWith("93")) && (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().EndsWith("I")))
            {
                adapterUsing.AddService("IParameterObservation", "CodeObservationC150C2108");
            }
            else
            {
                adapterUsing.AddService("IParameterObservation", "CodeObservationC150");
            }

            // Exact, case-sensitive list match; unlike the tests around it, no upper-casing is
            // applied here.
            List<string> ControlUnits = new List<string>(new string[] { "93CAI", "93CEM", "9300M" , "9300I"});
            if (ControlUnits.Contains(this.pdb.Drive.SWIdB.ControlUnit))
            {
                adapterUsing.AddService("ISaveParameterSet", "SaveParameterSetC3");
            }

            adapterUsing.AddService("IParameterSetUpload", "ParameterSetUploadDefault");

            adapterUsing.AddService("IParameterSetDownload", "ParameterSetDownloadDefault");

            if ( this.pdb.Drive.SWIdB.ControlUnit.Equals("9300I")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("93CAI")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("93CEM")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("9300M")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("8212V")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("8213V")
                 || this.pdb.Drive.SWIdB.ControlUnit.Equals("8215V")
               )
            {
                // The user-menu service is added only for the listed units, and only when the
                // parameter list contains code 517.
                if (this.pdb.Params.HasCodeSegmentWithCodeNumber(517))
                {
                    adapterUsing.AddService("IUserMenu", "UserMenuParameterizedC517");
                }
            }
            
            if (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().StartsWith("93") && pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().EndsWith("I"))
            {
                adapterUsing.AddService("IProgramBinFileDownload", "ProgramBinFileDownloadDefault");
            }
            // Curve download needs all three conditions: a device type mentioning CAM, control
            // unit 9300M, and variant 60.
            if (this.pdb.PDBHeader.DeviceType != null && this.pdb.PDBHeader.DeviceType.AsString.ToUpperInvariant().Contains("CAM")
                && this.pdb.Drive.SWIdB.ControlUnit.Equals("9300M")
                && this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("60"))
            {
                adapterUsing.AddService("ICurveLC7FileDownload", "CurveLC7FileDownloadDefault");
            }
            if (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().StartsWith("93") && pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().EndsWith("I"))
            {
                adapterUsing.AddService("IApplicationState", "ApplicationStateC2108");
            }


            // Picks the complete-parameter-set download variant. For 9300M the memory type and
            // device variant decide. The four-set variant is used for _ with 00, 40 or 01, for V
            // with 00 or 02, and for H with 10. The one-set variant is used for _ with 20 or 60.
            // Any other combination adds nothing. Example: memory type H with variant 10 gives
            // FourPs.
            if (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().Equals("9300M"))
            {
                if (this.pdb.Drive.SWIdB.MemoryType.ToUpperInvariant().Equals("_"))
                {
                    if (this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("00") || this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("40") || this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("01"))
                    {
                        adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358FourPs");
                    }
                }
                if (this.pdb.Drive.SWIdB.MemoryType.ToUpperInvariant().Equals("V"))
                {
                    if (this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("00") || this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("02"))
                    {
                        adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358FourPs");
                    }
                }
                if (this.pdb.Drive.SWIdB.MemoryType.ToUpperInvariant().Equals("H"))
                {
                    if (this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("10"))
                    {
                        adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358FourPs");
                    }
                }
                if (this.pdb.Drive.SWIdB.MemoryType.ToUpperInvariant().Equals("_"))
                {
                    if (this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("20") || this.pdb.Drive.SWIdB.DeviceVariant.ToUpperInvariant().Equals("60"))
                    {
                        adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358OnePs");
                    }
                }
            }
            else if (((this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().StartsWith("93")) && (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().EndsWith("I")))
                    ||
                    (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().Equals("93CEM"))
                  )//Support 93CEM
            {
                //support combinations 93CEM and 93CAI as well
                adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358OnePs");
            }
            else if (this.pdb.Drive.SWIdB.ControlUnit.ToUpperInvariant().StartsWith("82"))
            {
                // Units starting with 82 also get the one-set variant. Units that match none of
                // these branches get no complete-download service at all.
                adapterUsing.AddService("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358OnePs");
            }
        }

        /// <summary>
        /// Writes a strategy list holding one logbook reader strategy, only for control units
        /// starting with 9300, 93CAI or 93CEM. Other devices get no strategy list element.
        /// </summary>
        private void ConvertStrategyList(LXDElement lxdParent)
        {

            if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300")
                || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93CAI")
                || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93CEM")
               )
            {
                LXDStrategyList strategies = lxdParent.CreateChild<LXDStrategyList>();

                LXDStrategy strategy = strategies.CreateChild<LXDStrategy>();
                strategy.Name = "ILogbookReader";
                LXDImplementation impl = strategy.CreateChild<LXDImplementation>();
                impl.Name = "LogbookReaderParameters";
            }

        }

        /// <summary>
        /// Writes identity data for devices and modules. Missing header or drive entries fall back
        /// to ---, and the revision falls back to 1.0. The software identification instead throws
        /// when the SWID entry it needs is absent. Device family and product family come from
        /// control unit prefixes, and the first match wins.
        /// </summary>
        private void ConvertIdentity(LXDElement lxdParent)
        {

            LXDIdentity identity = new LXDIdentity(lxdParent);

            LXDElement orderNumber = new LXDElement(identity, "OrderNumber");
            // Order number and product number are both taken from the header's Order entry.
            if (this.pdb.PDBHeader.Order != null)
            {
                orderNumber.CDATA = this.pdb.PDBHeader.Order.AsString;
            }
            else
            {
                orderNumber.CDATA = "---";
            }

            LXDElement vendorName = new LXDElement(identity,"VendorName");
            vendorName.CDATA = "Lanrovel";

            LXDLocalizedElement deviceFamily =new LXDLocalizedElement(identity,"DeviceFamily");
            deviceFamily.RID = "DeviceFamily";
            deviceFamily.CDATA = "---";
            // The rules are ordered so that a 9300M with memory type V becomes Inverter before the
            // later 9300M rule can make it Servo Inverter. A device whose control unit matches no
            // rule keeps ---.
            if (!this.pdb.IsModule)
            {
                if (this.pdb.Drive.SWIdB != null)
                {
                    if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("7100M")
                        || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("82")
                        || (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300M") && this.pdb.Drive.SWIdB.MemoryType.ToUpperInvariant().Equals("V"))
                        )
                    {
                        deviceFamily.CDATA = "Inverter";
                    }
                    else if (this.pdb.Drive.SWIdB.ControlUnit.Equals("9391I"))
                    {
                        deviceFamily.CDATA = "PLC";
                    }
                    else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300M")
                             || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300I")
                             || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93CAI")
                        )
                    {
                        deviceFamily.CDATA = "Servo Inverter";
                    }
                    else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("X") && this.pdb.Drive.SWIdB.ControlUnit.EndsWith("T"))
                    {
                        deviceFamily.CDATA = "I/O system";
                    }
                    else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("218"))
                    {
                        deviceFamily.CDATA = "Remote maintenance";
                    }
                    else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93CEM"))
                    {
                        deviceFamily.CDATA = "Power supply modules";
                    }
                }
            }
            else
            {
                deviceFamily.CDATA = "Device modules";
            }

            LXDLocalizedElement productFamily = new LXDLocalizedElement(identity, "ProductFamily");
            productFamily.CDATA = "---";
            // Product family comes from SWIdB when it is present; the module type is consulted
            // only when SWIdB is null. Example: 93CAI does not start with 9300, so it reaches the
            // 93C rule and gives ECS.
            if (this.pdb.Drive.SWIdB != null)
            {
                if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("7100M") || this.pdb.Drive.SWIdB.ControlUnit.StartsWith("82"))
                {
                    productFamily.CDATA = "8200";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300"))
                {
                    productFamily.CDATA = "9300";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93C"))
                {
                    productFamily.CDATA = "ECS";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.Equals("9391I"))
                {
                    productFamily.CDATA = "DrivePLC";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("X") && this.pdb.Drive.SWIdB.ControlUnit.EndsWith("T"))
                {
                    productFamily.CDATA = "I/O system IP20";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("2180"))
                {
                    productFamily.CDATA = "EthernetCAN";
                }
                else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("2181"))
                {
                    productFamily.CDATA = "ModemCAN";
                }
            }
            else if (this.pdb.IsModule && this.pdb.Drive.Module != null && (!String.IsNullOrEmpty(this.pdb.Drive.Module.Type)))
            {
                if (this.pdb.Drive.Module.Type.Trim().ToUpperInvariant().Equals("AIF"))
                {
                    productFamily.CDATA = "AIF modules";
                }
                if (this.pdb.Drive.Module.Type.Trim().ToUpperInvariant().Equals("FIF"))
                {
                    productFamily.CDATA = "FIF modules";
                }
            }

            productFamily.RID = "ProductFamily";

            LXDLocalizedElement productInfoText = new LXDLocalizedElement(identity, "ProductInfoText");
            productInfoText.CDATA = "---";
            productInfoText.RID = "ProductInfoText";

            LXDLocalizedElement productName = new LXDLocalizedElement(identity, "ProductName");
            // CorrectProductName removes a version marker and extra spaces from the drive name;
            // see that method for an example.
            productName.CDATA = PDB2LXDConverter.CorrectProductName(this.pdb.Drive.Name.AsString);
            productName.RID = "ProductName";

            LXDElement productNumber = new LXDElement(identity, "ProductNumber");
            if (this.pdb.PDBHeader.Order != null)
            {
                productNumber.CDATA = this.pdb.PDBHeader.Order.AsString;
            }
            else
            {
                productNumber.CDATA = "---";
            }
            
            LXDElement productRevision = new LXDElement(identity, "ProductRevision");
            if (this.pdb.Drive.VersionValidity != null)
            {
                productRevision.CDATA = this.pdb.Drive.VersionValidity.AsString;
            }
            else
            {
                productRevision.CDATA = "1.0";
            }

            // Devices are identified by SWIdB and modules by SWIdF. A missing entry aborts with
            // ApplicationException.
            LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification = new LXDLanrovelSoftwareIdentification(identity);
            if (!this.pdb.IsModule)
            {
                if (this.pdb.Drive.SWIdB == null)
                {
                    throw new ApplicationException("Missing SWID_B entry in Segment Drive");
                }

                lanrovelSoftwareIdentification.EncodedType = this.pdb.Drive.SWIdB.ControlUnit + this.pdb.Drive.SWIdB.MemoryType;
                // Each revision part is left-padded to two digits, and two zero parts are
                // appended. Example: main 3 and sub 12 give 03.12.00.00.
                lanrovelSoftwareIdentification.Version = this.pdb.Drive.SWIdB.SWRevisionMain.PadLeft(2,'0') + "." + this.pdb.Drive.SWIdB.SWRevisionSub.PadLeft(2, '0') +".00.00";
                lanrovelSoftwareIdentification.AddProperty("DeviceVariant", this.pdb.Drive.SWIdB.DeviceVariant);
            }
            else
            {
                if (this.pdb.Drive.SWIdF == null)
                {
                    throw new ApplicationException("Missing SWID_F entry in Segment Drive");
                }

                lanrovelSoftwareIdentification.EncodedType = this.pdb.Drive.SWIdF.ControlUnit + this.pdb.Drive.SWIdF.MemoryType;
                lanrovelSoftwareIdentification.Version = this.pdb.Drive.SWIdF.SWRevisionMain.PadLeft(2,'0') + "." + this.pdb.Drive.SWIdF.SWRevisionSub.PadLeft(2,'0') + ".00.00";
                lanrovelSoftwareIdentification.AddProperty("DeviceVariant", this.pdb.Drive.SWIdF.DeviceVariant);
            }

            // The project name comes from SWIdE and is written for devices and modules whenever
            // that entry is present.
            if (this.pdb.Drive.SWIdE != null)
            {
                LXDProperty project = new LXDProperty(lanrovelSoftwareIdentification);
                project.Name = "ProjectName";
                project.Value = this.pdb.Drive.SWIdE;
            }

            if (!this.pdb.IsModule && (this.pdb.Drive.SubClass != null))
            {
                lanrovelSoftwareIdentification.AddProperty("SubClass", this.pdb.Drive.SubClass.AsString);
            }
            
        }

        /// <summary>
        /// Writes an inverter element with a motor data partition chosen by control unit. When no
        /// rule matches, for example a 9300M whose memory type is not _, V or H, no inverter
        /// element is written.
        /// </summary>
        private void ConvertInverter(LXDElement lxdParent)
        {
            if (this.pdb.Drive.SWIdB == null)
            {
                return;
            }

            string motorDataPartition = null;

            if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("9300M"))
            {
                if (this.pdb.Drive.SWIdB.MemoryType.Equals("_"))
                {
                    motorDataPartition = "9300 Servo";
                }
                else if (this.pdb.Drive.SWIdB.MemoryType.Equals("V") || this.pdb.Drive.SWIdB.MemoryType.Equals("H"))
                {
                    motorDataPartition = "9300 Vector";
                }
            }
            else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("82"))
            {
                motorDataPartition = "8200 Vector, 400V";
            }
            else if (this.pdb.Drive.SWIdB.ControlUnit.StartsWith("93CAI"))
            {
                motorDataPartition = "ECS, 400V";
            }

            if (motorDataPartition != null)
            {
                LXDInverter inverter = new LXDInverter(lxdParent);
                inverter.LanrovelMotorDataPartition = motorDataPartition;
            }
        }

        /// <summary>
        /// Writes a help element naming the help file without directory or extension. Entry 1 is
        /// preferred over entry 0, and with neither entry nothing is written. Example: an entry
        /// help/manual.chm gives the name manual.
        /// </summary>
        private void ConvertHelp(LXDElement lxdParent)
        {
            if (this.pdb.Help == null)
            {
                return;
            }

            string helpFilePath = null;
            if (this.pdb.Help.HasEntry(1)) {helpFilePath = this.pdb.Help.GetHelpEntry(1).AsString;}
            else if (this.pdb.Help.HasEntry(0)) {helpFilePath = this.pdb.Help.GetHelpEntry(0).AsString;}
            if (helpFilePath == null) {return;}

            LXDHelp help = new LXDHelp(lxdParent);
            help.Name = Path.GetFileNameWithoutExtension(helpFilePath);
        }

        /// <summary>
        /// Decides whether a code must write its own attribute element. Returns true when there is
        /// no template, when the code has ParamSet2, or when Access, RSP_dependent or WriteAll is
        /// set on the code but missing or different (ignoring case) on the template. The flag turns
        /// false at the first mismatch, the later comparisons are then skipped, and the method
        /// returns its negation.
        /// </summary>
        private static bool AttributesDifferFromTemplate(PDBSegment_Code code)
        {
            if (code.ReferencedDefaultParamType == null) {return true;}
            
            bool differ = true;

            if (code.Access != null)
            {
                if ( (code.ReferencedDefaultParamType.Access == null) || (!code.Access.AsString.ToUpperInvariant().Equals(code.ReferencedDefaultParamType.Access.AsString.ToUpperInvariant())) ) {differ = false;}
            }
            if (differ && code.RSPDependent != null)
            {
                if ((code.ReferencedDefaultParamType.RSPDependent == null) || (!code.RSPDependent.AsString.ToUpper().Equals(code.ReferencedDefaultParamType.RSPDependent.AsString.ToUpper()))) {differ = false;}
            }

            if (differ && code.WriteAll != null)
            {
                if ((code.ReferencedDefaultParamType.WriteAll == null) || (!code.WriteAll.AsString.ToUpper().Equals(code.ReferencedDefaultParamType.WriteAll.AsString.ToUpper()))) {differ = false;}
            }

            if (code.ParamSet2 != null) {differ = false;}

            // Example: a code with Access RW, a template with Access rw, and nothing else set
            // leave the flag true. The result is false, so the code writes no attributes of its
            // own.
            return !differ;
        }

        /// <summary>
        /// Brings a default into the written limits, then into the select list. A limit that the
        /// database does not give is not applied.
        /// Example: lo 0, hi 100, default 150 becomes 100. With keys {2,5}, a default of 3 becomes
        /// 2, the smallest key.
        /// </summary>
        private static double CheckDefaultValue(string dataType, double defaultValue, double loLimitValue, double hiLimitValue, SortedList<int, string> allowedSelectValues, PDBParameter pdbParameter, int correctedCodeNumber)
        {

            // String types skip every check and return the value unchanged.
            if (dataType.ToUpper().Contains("STRING")) {return defaultValue;}

            // The limit entries are looked up again because a limit value of 0 cannot be told
            // apart from a missing limit.
            if (pdbParameter.GetOwnOrReferencedEntry("LoLimit") != null && defaultValue < loLimitValue) {defaultValue = loLimitValue;}
            if (pdbParameter.GetOwnOrReferencedEntry("HiLimit") != null && defaultValue > hiLimitValue) {defaultValue = hiLimitValue;}
            // The default is rounded to an int for the lookup, so 2.6 is tested as key 3.
            // SortedList keeps keys ascending, so Keys[0] is the smallest key.
            if (allowedSelectValues.Count > 0)
            {
                int defValInAVL = System.Convert.ToInt32(defaultValue);
                int firstKeyInAVL = allowedSelectValues.Keys[0];
                if (!allowedSelectValues.ContainsKey(defValInAVL)) {defaultValue = System.Convert.ToDouble(firstKeyInAVL); }
            }

            return defaultValue;
        }

        /// <summary>
        /// Clamps a value in device units to the range of the named integer type. Unknown type
        /// names, including the empty string, return the value unchanged. Callers divide by the
        /// display factor first and multiply back afterwards. Example: UNSIGNED_16 with a factor of
        /// 0.1 turns a limit of 7000 into 70000, clamps that to 65535, and gives back 6553.5.
        /// </summary>
        private static double CheckValueRangeAndCorrectDeviceValue(double candidate, string dataType)
        {
            switch (dataType.ToUpperInvariant())
            {
                case "UNSIGNED_8":
                    if (candidate > ((double)byte.MaxValue)) { candidate = (double)byte.MaxValue; }
                    if (candidate < ((double)byte.MinValue)) { candidate = (double)byte.MinValue; }
                    break;
                case "UNSIGNED_16":
                    if (candidate > (double)ushort.MaxValue) { candidate = (double)ushort.MaxValue; }
                    if (candidate < ((double)ushort.MinValue)) { candidate = (double)ushort.MinValue; }
                    break;
                case "UNSIGNED_32":
                    if (candidate > (double)uint.MaxValue) { candidate = (double)uint.MaxValue; }
                    if (candidate < ((double)uint.MinValue)) { candidate = (double)uint.MinValue; }
                    break;
                case "UNSIGNED_64":
                    if (candidate > (double)ulong.MaxValue) { candidate = (double)ulong.MaxValue; }
                    if (candidate < ((double)ulong.MinValue)) { candidate = (double)ulong.MinValue; }
                    break;

                case "INTEGER_8":
                    if (candidate > (double)sbyte.MaxValue) { candidate = (double)sbyte.MaxValue; }
                    if (candidate < (double)sbyte.MinValue) { candidate = (double)sbyte.MinValue; }
                    break;
                case "INTEGER_16":
                    if (candidate > (double)short.MaxValue) { candidate = (double)short.MaxValue; }
                    if (candidate < (double)short.MinValue) { candidate = (double)short.MinValue; }
                    break;
                case "INTEGER_32":
                    if (candidate > (double)int.MaxValue) { candidate = (double)int.MaxValue; }
                    if (candidate < ((double)int.MinValue)) { candidate = (double)int.MinValue; }
                    break;
                case "INTEGER_64":
                    if (candidate > (double)long.MaxValue) { candidate = (double)long.MaxValue; }
                    if (candidate < (double)long.MinValue) { candidate = (double)long.MinValue; }
                    break;
            }

            return candidate;
        }

        /// <summary>
        /// Writes the attribute element from the parameter's own or template entries. Read access
        /// needs an Access value starting with R; write access needs one of six exact values.
        /// Example: RW gives read only, RWA gives read and write, WA gives write only.
        /// </summary>
        private static void ConvertAttributes(LXDElement lxdParent, PDBParameter pdbParameter)
        {
            LXDCodeAttributes attributes = new LXDCodeAttributes(lxdParent);

            attributes.AccessRead = false;
            PDBEntry pdbEntry = pdbParameter.GetOwnOrReferencedEntry("Access");
            if (pdbEntry != null)
            {
                if (pdbEntry.AsString.ToUpper().StartsWith("R")) {attributes.AccessRead = true;}
            }

            attributes.AccessWrite = false;
            if (pdbEntry != null)
            {
                if (pdbEntry.AsString.ToUpper().Equals("WA") || pdbEntry.AsString.ToUpper().Equals("RWA") || 
                    pdbEntry.AsString.ToUpper().Equals("WG") || pdbEntry.AsString.ToUpper().Equals("RWG") ||
                    pdbEntry.AsString.ToUpper().Equals("WP") || pdbEntry.AsString.ToUpper().Equals("RWP")
                   )
                {attributes.AccessWrite = true;}
            }

            // CinhDependend is set only when RSP_dependent is exactly 1. ExcludeFromDownload is
            // set only when WriteAll is exactly 0. Other values and missing entries leave both
            // false.
            attributes.CinhDependend = false;
            pdbEntry = pdbParameter.GetOwnOrReferencedEntry("RSP_dependent");
            if (pdbEntry != null)
            {
                if (pdbEntry.AsString.Equals("1")) {attributes.CinhDependend = true;}
            }

            // PlcStopDependend and Invisible are always written as false.
            attributes.PlcStopDependend = false;

            attributes.ExcludeFromDownload = false;
            pdbEntry = pdbParameter.GetOwnOrReferencedEntry("WriteAll");
            if (pdbEntry != null)
            {
                if (pdbEntry.AsString.Equals("0")) {attributes.ExcludeFromDownload = true;}
            }

            attributes.Invisible = false;

            // ParamSet2 defaults to true and becomes false only when the parameter's ParamSet2
            // entry is exactly 0. Unlike the entries above, it is not looked up through the
            // template.
            attributes.ParamSet2 = true;
            if (pdbParameter.ParamSet2 != null)
            {
                if (pdbParameter.ParamSet2.AsString.Equals("0")) {attributes.ParamSet2 = false;}
            }
        }

        /// <summary>
        /// Writes one code element. correctedCodeNumber already includes the parameter set offset
        /// and is used for Number and for every RID. additionalRIDFragment (empty, _Rdf or
        /// _Bds&lt;i&gt;) keeps RIDs of the same code apart across the main, redefine and
        /// conditioned lists, before MakeUniqueRIDStringFrom has to append x.
        /// </summary>
        private void ConvertCode(LXDElement lxdParent, PDBSegment_Code code, int correctedCodeNumber, string additionalRIDFragment)
        {
            LXDCode lxdCode = new LXDCode(lxdParent);
            lxdCode.Number = correctedCodeNumber;

            LXDLocalizedElement lxdCodeName = new LXDLocalizedElement(lxdCode, "Name");
            string ridStringUID1 = this.MakeUniqueRIDStringFrom("C" + correctedCodeNumber.ToString() + "_N" + additionalRIDFragment);
            lxdCodeName.RID = ridStringUID1;
            // Name text priority is text 0, then C<number> for arrays, otherwise text 1, then
            // C<number>. Arrays skip text 1 because texts from index 1 name their sub codes.
            if (code.HasText(0))
            {
                lxdCodeName.CDATA = code.GetText(0);
            }
            else
            {
                if (code.IsArray)
                {
                    lxdCodeName.CDATA = "C" + correctedCodeNumber.ToString();
                }
                else
                {
                    if (code.HasText(1))
                    {
                        lxdCodeName.CDATA = code.GetText(1);
                    }
                    else
                    {
                        lxdCodeName.CDATA = "C" + correctedCodeNumber.ToString();
                    }
                }
            }

            // A code can reference both a default parameter template and a select text group, and
            // each reference gets its own element.
            if (code.ReferencedDefaultParamType != null)
            {
                LXDRefTemplate reftemplate = new LXDRefTemplate(lxdCode);
                reftemplate.AddAttribute("Name", code.ReferencedDefaultParamType.IdName);
            }

            if (code.HasSelTxtRef)
            {
                LXDRefTemplate reftemplate = new LXDRefTemplate(lxdCode);
                reftemplate.AddAttribute("Name", code.SelTxtRef.AsString);
            }

            LXDParameterType parameterType = new LXDParameterType(lxdCode);
            parameterType.Value = "LinearValue";
            PDBParameterType pdbParameterType = PDBParameterType.LinearValue;
            // Type priority: select texts, own or referenced, beat bit texts or BitCoded 1, which
            // beat a string data type; anything else stays LinearValue. A code that reaches the
            // string test must have an own or referenced DataType entry.
            if (code.SelTxtCount > 0 || code.HasSelTxtRef)
            {
                pdbParameterType = PDBParameterType.AllowedValueList;
                parameterType.Value = "AllowedValueList";
            }
            else if (code.BitTxtCount > 0 || (code.BitCoded != null && code.BitCoded.AsString.Equals("1")))
            {
                pdbParameterType = PDBParameterType.BitField;
                parameterType.Value = "BitField";
            }
            else if (code.GetOwnOrReferencedEntry("DataType").AsString.ToUpper().Contains("STRING"))
            {
                pdbParameterType = PDBParameterType.String;
                parameterType.Value = "String";
            }

            this.ConvertCodeElementsGroup(lxdCode, code, pdbParameterType, correctedCodeNumber, additionalRIDFragment);
        }

        //wird von ConvertCode und von ConvertCodeTemplates verwendet
        private void ConvertCodeElementsGroup(LXDElement lxdParent, PDBParameter pdbParameter, PDBParameterType pdbParameterType, int correctedCodeNumber, string additionalRIDFragment)
        {
            // Shared by codes and templates. When pdbParameter is not a PDBSegment_Code, the
            // code-only parts (default values, unit, bit texts, sub code array) are skipped and
            // attributes are always written. The steps run in a fixed order because later ones
            // reuse earlier results: data type feeds clamping and the default check, the display
            // factor scales limits, the step formats limits and defaults, and select values
            // constrain defaults.
            string ridStringUID2 = "";//attention, this variable should be overwritten where used below
            bool isCode = false;
            PDBSegment_Code code = pdbParameter as PDBSegment_Code;
            if (code != null)//avoid unnecessary casts
            {
                isCode = true;
            }

            string dataType = string.Empty;
            PDBEntry pdbEntry = pdbParameter.GetOwnOrReferencedEntry("DataType");
            if (pdbEntry != null)
            {
                // Maps the PDB type names to the output names by prefix. A name not listed leaves
                // the empty string, which turns off clamping in
                // CheckValueRangeAndCorrectDeviceValue.
                if (pdbEntry.AsString.ToUpper().StartsWith("UNSIGNED8")) {dataType = "UNSIGNED_8";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("UNSIGNED16")) {dataType = "UNSIGNED_16";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("UNSIGNED32")) {dataType = "UNSIGNED_32";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("INTEGER8")) {dataType = "INTEGER_8";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("INTEGER16")) {dataType = "INTEGER_16";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("INTEGER32")) {dataType = "INTEGER_32";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("VISIBLE-STRING")) {dataType = "VISIBLE_STRING";}
                else if (pdbEntry.AsString.ToUpper().StartsWith("OCTET-STRING")) {dataType = "OCTET_STRING";}

                // The data type element is written only when the parameter's DataType property is
                // set. A DataTypeLen entry that is not an integer makes Int32.Parse throw.
                if (pdbParameter.DataType != null)
                {
                    LXDDataType cDataType = new LXDDataType(lxdParent);
                    PDBEntry pdbDataTypeLength = pdbParameter.DataTypeLen;
                    if (pdbDataTypeLength != null)
                    {
                        int len = Int32.Parse(pdbDataTypeLength.AsString);
                        cDataType.ByteLength = (len.ToString());
                    }
                    cDataType.Value = dataType;
                }

            }
            // The display factor defaults to 1/1, and each part may come from the parameter or its
            // template. Example: numerator 1 and denominator 10 give df = 0.1. A denominator of 0
            // makes df infinite.
            int dfn = 1;
            pdbEntry = pdbParameter.GetOwnOrReferencedEntry("DisplayFactorNum");
            if (pdbEntry != null)
            {
                dfn = int.Parse(pdbEntry.AsString);
            }
            int dfd = 1;
            pdbEntry = pdbParameter.GetOwnOrReferencedEntry("DisplayFactorDenom");
            if (pdbEntry != null)
            {
                dfd = int.Parse(pdbEntry.AsString);
            }
            double df =(double)dfn/(double)dfd;



            // Bit fields and strings never get a display factor element, even when factor entries
            // exist.
            if (pdbParameterType == PDBParameterType.LinearValue || pdbParameterType == PDBParameterType.AllowedValueList)
            {
                if (pdbParameter.DisplayFactorNumerator != null || pdbParameter.DisplayFactorDenominator != null)
                {
                    LXDDisplayFactor displayFactor = new LXDDisplayFactor(lxdParent);
                    displayFactor.Numerator = dfn.ToString(LXD.NUMERICFORMATPROVIDER);
                    displayFactor.Denominator = dfd.ToString(LXD.NUMERICFORMATPROVIDER);
                }
            }

            PDBEntry loLimitEntry = pdbParameter.GetOwnOrReferencedEntry("LoLimit");
            double loLimitValue = 0;

            if (loLimitEntry != null)
            {
                // Limits may use a comma or a dot. Extra fraction digits are cut first, then the
                // value is clamped in device units. A missing limit stays 0 and is written as 0 if
                // a limits element is created.
                loLimitValue = Double.Parse(PDB2LXDConverter.CutUselessAfterCommaDigits(pdbParameter, loLimitEntry.AsString).Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                loLimitValue = (PDB2LXDConverter.CheckValueRangeAndCorrectDeviceValue((loLimitValue/df), dataType))*df;
            }


            PDBEntry hiLimitEntry = pdbParameter.GetOwnOrReferencedEntry("HiLimit");
            double hiLimitValue = 0;
            if (hiLimitEntry != null)
            {
                hiLimitValue = Double.Parse(PDB2LXDConverter.CutUselessAfterCommaDigits(pdbParameter, hiLimitEntry.AsString).Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                hiLimitValue = (PDB2LXDConverter.CheckValueRangeAndCorrectDeviceValue((hiLimitValue/df), dataType))*df;
            }

            double step = 0;
           
            // Only linear values get a step. It starts as ten to the power of minus AfterCommaMax,
            // or 1 without that entry, and then takes the smaller of that and the Step entry
            // (default 1). Example: AfterCommaMax 2 with Step 0.5 gives 0.01; no AfterCommaMax
            // with Step 5 gives 1.
            if (pdbParameterType == PDBParameterType.LinearValue)
            {
                step = 1;
                if (pdbParameter.AfterCommaMax != null)
                {
                    string afterCommaString = pdbParameter.AfterCommaMax.AsString.Replace(",", ".");
                    // A comma becomes a dot and the text is parsed with en-US culture. Text that
                    // is not an integer makes Convert.ToInt32 throw.
                    step = 1 / Math.Pow(10, System.Convert.ToInt32(afterCommaString, LXD.CiEnUs));
                }
                double tempStep = 1;
                if (pdbParameter.Step != null)
                {
                    tempStep = Double.Parse(pdbParameter.Step.AsString.Replace(",", "."),LXD.CiEnUs);
                }
                step = Math.Min(step, tempStep);

            }

            // For linear values the step is positive unless the Step entry is zero or negative, so
            // a limits element is usually written. Select lists and bit-coded parameters never get
            // one.
            if (loLimitEntry != null || hiLimitEntry != null || step > 0)
            {
                if ((pdbParameter.SelTxtRef == null) && (pdbParameter.SelTxtCount == 0))
                {
                    if ((pdbParameter.BitCoded == null) || (pdbParameter.BitCoded.AsString.Equals("0")))
                    {
                        LXDLimits cLimits = new LXDLimits(lxdParent);
                        cLimits.LowLimit = GetStringRepresentationOfValue(loLimitValue, step);
                        cLimits.HighLimit = GetStringRepresentationOfValue(hiLimitValue, step);
                        // The step is written only when positive, and the limits above are
                        // formatted with the step's number of decimals.
                        if (step > 0)
                        {
                            cLimits.Step = step.ToString(LXD.NUMERICFORMATPROVIDER);
                        }
                    }
                    
                }
            }

            // Key-to-text map of allowed values, used only to correct defaults. A duplicate key
            // keeps the text seen last. Texts of a referenced group only fill this map; no select
            // list element is written for them here.
            SortedList<int, string> allowedSelectValues = new SortedList<int, string>();

            if (pdbParameter.SelTxtCount > 0)
            {
                LXDSelectList selectList = new LXDSelectList(lxdParent);
                for (int cntIndex = 0; cntIndex < pdbParameter.SelTxtCount; cntIndex++)
                {
                    int selTxtKey = pdbParameter.GetSelTxtKey(cntIndex);
                    // The RID has the form C<number>_V_<key><fragment>, for example C12_V_3 for
                    // key 3 of code 12.
                    ridStringUID2 = this.MakeUniqueRIDStringFrom("C" + correctedCodeNumber.ToString() + "_V_" + pdbParameter.GetSelTxtKey(cntIndex).ToString() + additionalRIDFragment);
                    LXDSelectText selectText = new LXDSelectText(selectList);
                    selectText.RID = ridStringUID2;
                    selectText.Value = selTxtKey.ToString();
                    selectText.CDATA = pdbParameter.GetSelTxtByIndex(cntIndex);

                    if (allowedSelectValues.ContainsKey(selTxtKey))
                    {
                        allowedSelectValues.Remove(selTxtKey);
                    }
                    allowedSelectValues.Add(selTxtKey, pdbParameter.GetSelTxtByIndex(cntIndex));
                }
            }
            else if (isCode && code.HasSelTxtRef)
            {
                if (code.ReferencedSelTxtGroup != null)
                {
                    if (code.ReferencedSelTxtGroup.SelTxtCount > 0)
                    {
                        for (int cntIndex = 0; cntIndex < code.ReferencedSelTxtGroup.SelTxtCount; cntIndex++)
                        {
                            int selTxtKey = code.ReferencedSelTxtGroup.GetSelTxtKey(cntIndex);
                            if (allowedSelectValues.ContainsKey(selTxtKey))
                            {
                                allowedSelectValues.Remove(selTxtKey);
                            }
                            allowedSelectValues.Add(selTxtKey, code.ReferencedSelTxtGroup.GetSelTxtByIndex(cntIndex));
                        }
                    }
                }
            }

            // Single default for codes that are neither arrays nor strings: the code's own value
            // 0, else the template's value 0, else the conversion aborts. Example with
            // AfterCommaMax 1 and step 0.1: 12,37 becomes 12.37, is cut to 12.3, checked against
            // the limits and select keys, and written with one decimal.
            if (isCode && (!code.IsArray) && (!dataType.ToUpper().Contains("STRING")))
            {
                string defaultValue = null;
                if (code.HasValue(0) && (!code.GetValue(0).Trim().Equals(""))) {defaultValue = code.GetValue(0);}
                else if (code.ReferencedDefaultParamType.HasValue(0) && (!code.ReferencedDefaultParamType.GetValue(0).Trim().Equals(""))) {defaultValue = code.ReferencedDefaultParamType.GetValue(0);}
                else { throw new ApplicationException("No valid DefaultValue found for Code " + correctedCodeNumber.ToString()); }
                defaultValue = PDB2LXDConverter.CutUselessAfterCommaDigits(pdbParameter, defaultValue.Replace(",", "."));
                double defaultVal = Double.Parse(defaultValue, LXD.NUMERICFORMATPROVIDER);
                defaultVal = PDB2LXDConverter.CheckDefaultValue(dataType, defaultVal, loLimitValue, hiLimitValue, allowedSelectValues, code, correctedCodeNumber);
                LXDElement defaultElement = new LXDElement(lxdParent, "Default");
                defaultElement.AddAttribute("Value", GetStringRepresentationOfValue(defaultVal, step));
            }

            // Unit and bit texts are written only when pdbParameter is a PDBSegment_Code.
            if (isCode)
            {
                pdbEntry = pdbParameter.GetOwnOrReferencedEntry("Unit");
                if (pdbEntry != null)
                {
                    LXDLocalizedElement unit = new LXDLocalizedElement(lxdParent,"Unit");
                    ridStringUID2 = this.MakeUniqueRIDStringFrom("C" + correctedCodeNumber.ToString() + "_U" + additionalRIDFragment);
                    unit.RID = ridStringUID2;
                    unit.CDATA = pdbEntry.AsString;
                }

                if (pdbParameter.BitTxtCount > 0)
                {
                    LXDBitTextList bitTextList = new LXDBitTextList(lxdParent);
                    for (int i = 0; i < pdbParameter.BitTxtCount; i++)
                    {
                        // Bit positions are parsed into a byte, so a key above 255 makes
                        // Byte.Parse throw.
                        ridStringUID2 = this.MakeUniqueRIDStringFrom("C" + correctedCodeNumber.ToString() + "_B_" + pdbParameter.GetBitTxtKey(i).ToString() + additionalRIDFragment);
                        LXDBitText bitText = new LXDBitText(bitTextList);
                        bitText.RID = ridStringUID2;
                        bitText.BitPos = Byte.Parse(pdbParameter.GetBitTxtKey(i).ToString());
                        bitText.CDATA = pdbParameter.GetBitTxtByIndex(i);
                    }
                }
            }

            // Only a number pair becomes a post-change function: the first number goes to Lib and
            // the second to Call.
            if ((pdbParameter.PostChangeFunction != null) && (pdbParameter.PostChangeFunction is PDBPairOfNumbers))
            {
                PDBPairOfNumbers postChangeFunction = pdbParameter.PostChangeFunction as PDBPairOfNumbers;
                LXDPostChangeFunction postChangeFunctionLXD = new LXDPostChangeFunction(lxdParent);
                postChangeFunctionLXD.Lib = postChangeFunction.FirstNumber.ToString();
                postChangeFunctionLXD.Call = postChangeFunction.SecondNumber.ToString();
            }

            // A parameter that is not a PDBSegment_Code always writes attributes. A code writes
            // them only when AttributesDifferFromTemplate returns true.
            if (!isCode || PDB2LXDConverter.AttributesDifferFromTemplate(code))
            {
                PDB2LXDConverter.ConvertAttributes(lxdParent, pdbParameter);
            }
            

            // Writes one sub code per array element, from 1 to ArrayElementCount. Each element's
            // default falls back from its own value i, to the template's value i, to value 0 of
            // the code, to value 0 of the template. The conversion aborts when all of these are
            // empty.
            if (isCode && ((PDBParameter)code).IsArray)
            {
                LXDSubCodeArray subCodeArray = new LXDSubCodeArray(lxdParent);
                int arrayCount = Int32.Parse(((PDBParameter)code).ArrayElementCount.AsString);
                subCodeArray.Count = arrayCount;

                for (int i = 1; i <= arrayCount; i++)
                {
                    // The RID is reserved before the default lookup, so it stays taken even if the
                    // element is dropped below.
                    ridStringUID2 = this.MakeUniqueRIDStringFrom("C" + correctedCodeNumber.ToString() + "_S_" + i.ToString() + additionalRIDFragment);

					string defaultValue = null;
                    
                    if (((PDBParameter)code).HasValue(i) && !((PDBParameter)code).GetValue(i).Trim().Equals(""))
                    {
						defaultValue= ((PDBParameter)code).GetValue(i);
                    }
                    else if (code.ReferencedDefaultParamType.HasValue(i) && !code.ReferencedDefaultParamType.GetValue(i).Trim().Equals(""))
                    {
						defaultValue = code.ReferencedDefaultParamType.GetValue(i);
                    }
                    else if (((PDBParameter)code).HasValue(0) && (!((PDBParameter)code).GetValue(0).Trim().Equals("")))
                    {
                        defaultValue = ((PDBParameter)code).GetValue(0);
                    }
                    else if (code.ReferencedDefaultParamType.HasValue(0) && (!code.ReferencedDefaultParamType.GetValue(0).Trim().Equals("")))
                    {
                        defaultValue = code.ReferencedDefaultParamType.GetValue(0);
                    }
                    else
                    {
                        throw new ApplicationException("No valid DefaultValue found for Code " + correctedCodeNumber.ToString() + " : " + i.ToString());
                    }

                    defaultValue = PDB2LXDConverter.CutUselessAfterCommaDigits(pdbParameter, defaultValue.Replace(",", "."));
                    double defaultVal = Double.Parse(defaultValue, LXD.CiEnUs);
					defaultVal = PDB2LXDConverter.CheckDefaultValue(dataType, defaultVal, loLimitValue, hiLimitValue, allowedSelectValues, code, correctedCodeNumber);

                    string strCode;
                    // When an element has neither its own text nor text 0, the array is cut at the
                    // previous element: Count becomes i - 1 and the method returns. Example: count
                    // 4, texts only for 1 and 2, and no text 0 give Count 2.
                    if (pdbParameter.HasText(i))
                    {
                        strCode = pdbParameter.GetText(i);
                    }
                    else if (pdbParameter.HasText(0))
                    {
                        strCode = pdbParameter.GetText(0);
                    }
                    else
                    {
                        subCodeArray.Count = i - 1;
                        return;
                    }

                    LXDSingleArraySubCode singleArraySubCode = new LXDSingleArraySubCode(subCodeArray);
                    singleArraySubCode.RID = ridStringUID2;
                    singleArraySubCode.Number = i;
                    singleArraySubCode.DefaultValue = GetStringRepresentationOfValue(defaultVal, step);
                    singleArraySubCode.CDATA = strCode;
                }
            }

        }

        /// <summary>
        /// Writes the code templates, then every code once per parameter set. Returns before
        /// creating a list when Params is missing or empty. With zero parameter sets only the
        /// templates are written. Every child of Params must be a PDBSegment_Code, because the cast
        /// below throws otherwise.
        /// </summary>
        private void ConvertCodeList(LXDElement lxdParent)
        {
            if (this.pdb.Params == null) {return;}
            if (this.pdb.Params.ChildSegmentCount == 0) {return;}

            LXDCodeList codeList = new LXDCodeList(lxdParent);

            ConvertCodeTemplates(codeList);

            if (this.parameterSetCount == 0) {return;}

            for (int i = 1; i <= this.parameterSetCount; i++)
            {
                // Set i shifts code numbers by (i - 1) * 2000, so code 12 is written as 12, 2012
                // and 4012 for three sets. The number is part of each RID, so every copy gets
                // distinct RIDs.
                int codeNumBase = (i - 1)*2000;
                for (int j = 0; j < this.pdb.Params.ChildSegmentCount; j++)
                {
                    PDBSegment_Code code = (PDBSegment_Code)this.pdb.Params.GetChildSegmentByIndex(j);

                    // Codes with ParamSet2 0 are written only in the first set.
                    if ((i > 1) && (code.ParamSet2 != null) && (code.ParamSet2.AsString.ToUpper().Equals("0"))) { continue; }
                    this.ConvertCode(codeList, code, codeNumBase + code.Code, "");
                }
            }

        }

        /// <summary>
        /// Writes one template per select text group and one per default parameter type. Returns
        /// quietly when both collections are missing or empty. Throws only when there are no select
        /// text groups and every default parameter type child is skipped because it is not a
        /// PDBSegment_ParamType.
        /// </summary>
        private void ConvertCodeTemplates(LXDElement lxdParent)
        {
            if ((this.pdb.SelTxtGroups == null || this.pdb.SelTxtGroups.ChildSegmentCount <= 0)
                && (this.pdb.DefaultParamTypes == null || this.pdb.DefaultParamTypes.ChildSegmentCount <= 0)) {return;}

            int cnt = 0;

            if (this.pdb.SelTxtGroups != null && this.pdb.SelTxtGroups.ChildSegmentCount > 0)
            {
                for (int i = 0; i < this.pdb.SelTxtGroups.ChildSegmentCount; i++)
                {
                    PDBSegment_TxtGroup txtGroup = this.pdb.SelTxtGroups.GetChildSegmentByIndex(i) as PDBSegment_TxtGroup;
                    this.ConvertSelTxtGroup(lxdParent, txtGroup);
                    cnt++;
                }
            }
            if (this.pdb.DefaultParamTypes != null && this.pdb.DefaultParamTypes.ChildSegmentCount > 0)
            {
                for (int i = 0; i < this.pdb.DefaultParamTypes.ChildSegmentCount; i++)
                {
                    PDBSegment_ParamType paramType = this.pdb.DefaultParamTypes.GetChildSegmentByIndex(i) as PDBSegment_ParamType;
                    if (paramType == null ) {continue;}
                    LXDCodeTemplate template = new LXDCodeTemplate(lxdParent);
                    template.Name = paramType.IdName;

                    PDBParameterType pdbParameterType = PDBParameterType.LinearValue;
                    // Templates are classed only as String or LinearValue. A template's DataType
                    // property must be set, because it is read without a check.
                    if (paramType.DataType.AsString.ToUpper().Contains("STRING"))
                    {
                        pdbParameterType = PDBParameterType.String;
                    }

                    // With number 0 and an empty fragment, a template's select texts get RIDs
                    // C0_V_<key>. Repeats across templates get x appended by
                    // MakeUniqueRIDStringFrom.
                    this.ConvertCodeElementsGroup(template, paramType, pdbParameterType, 0, "");
                    cnt++;
                }
            }
            if (cnt == 0) { throw new ApplicationException("Could not convert templates"); }
        }

        /// <summary>
        /// Writes a template that holds only a select list, with RIDs of the form
        /// &lt;IdName&gt;_V_&lt;key&gt;.
        /// </summary>
        private void ConvertSelTxtGroup(LXDElement lxdParent, PDBSegment_TxtGroup txtGroup)
        {
            LXDCodeTemplate codeTemplate = new LXDCodeTemplate(lxdParent);
            codeTemplate.Name = txtGroup.IdName;
            LXDSelectList selectList = new LXDSelectList(codeTemplate);

            for (int i = 0; i < txtGroup.SelTxtCount; i++)
            {
                int selTxtKey = txtGroup.GetSelTxtKey(i);
                string ridStringTxtGroup = this.MakeUniqueRIDStringFrom(txtGroup.IdName + "_V_" + txtGroup.GetSelTxtKey(i).ToString());
                LXDSelectText selectText = new LXDSelectText(selectList);
                selectText.RID = ridStringTxtGroup;
                selectText.Value = selTxtKey.ToString();
                selectText.CDATA = txtGroup.GetSelTxtByIndex(i);
            }
        }

        /// <summary>
        /// Truncates, without rounding, the fraction digits beyond AfterCommaMax and keeps the
        /// separator that was used. Example with AfterCommaMax 2: 12.3456 gives 12.34; with
        /// AfterCommaMax 0, 12,5 gives 12. Text without a separator, or with more than one of the
        /// same separator, comes back unchanged, and so does every value when AfterCommaMax is
        /// absent.
        /// </summary>
        private static string CutUselessAfterCommaDigits(PDBParameter pdbParameter, string valueToCheck)
        {
            string retVal = valueToCheck;

            if (pdbParameter.AfterCommaMax != null)
            {
                int afterCommaMax = Int32.Parse(pdbParameter.AfterCommaMax.AsString);
                bool useDot = true;
                string[] stringParts = valueToCheck.Split('.');
                if (stringParts.Length < 2)
                {
                    stringParts = valueToCheck.Split(',');
                    useDot = false;
                }

                if ((stringParts.Length == 2 ) && (stringParts[1].Length > afterCommaMax) )
                {
                    retVal = stringParts[0];
                    if (afterCommaMax > 0 )
                    {
                        if (useDot)
                        {
                            retVal = retVal + "." + stringParts[1].Substring(0, afterCommaMax);
                        }
                        else {retVal = retVal + "," + stringParts[1].Substring(0, afterCommaMax);}
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Formats a value with as many decimals as the step has, for steps 0.1 through 0.00001.
        /// Example: 5 with step 0.01 gets two decimals. Any other step, such as 1 or 0.5, uses the
        /// provider's default formatting.
        /// </summary>
        private static string GetStringRepresentationOfValue(double numericValue, double stepValue)
        {
            string retVal = numericValue.ToString(LXD.NUMERICFORMATPROVIDER);

            if (stepValue == 0.1) 
            {
                retVal = numericValue.ToString("#0.0", LXD.NUMERICFORMATPROVIDER);
            }
            else if (stepValue == 0.01)
            {
                retVal = numericValue.ToString("#0.00", LXD.NUMERICFORMATPROVIDER);
            }
            else if (stepValue == 0.001)
            {
                retVal = numericValue.ToString("#0.000", LXD.NUMERICFORMATPROVIDER);
            }
            else if (stepValue == 0.0001)
            {
                retVal = numericValue.ToString("#0.0000", LXD.NUMERICFORMATPROVIDER);
            }
            else if (stepValue == 0.00001)
            {
                retVal = numericValue.ToString("#0.00000", LXD.NUMERICFORMATPROVIDER);
            }

            return retVal;
        }

        /// <summary>
        /// Writes the write-first list as code references, number then sub code, in entry order.
        /// Entries that are not number pairs are skipped.
        /// </summary>
        private void ConvertWriteFirst(LXDElement lxdParent)
        {
            if (this.pdb.WriteFirst == null) {return;}

            LXDWriteFirst writeFirst = new LXDWriteFirst(lxdParent);

            for (int i = 0; i < this.pdb.WriteFirst.EntryCount; i++)
            {
                PDBPairOfNumbers numberPair = this.pdb.WriteFirst.GetEntryByIndex(i) as PDBPairOfNumbers;
                if (numberPair != null)
                {
                    LXDCodeRef reference = new LXDCodeRef(writeFirst);
                    reference.Number = Int32.Parse(numberPair.FirstNumber.ToString());
                    reference.SubCode = Int32.Parse(numberPair.SecondNumber.ToString());
                }
            }
        }

        /// <summary>
        /// Converts the main menu. If the menu ends up with no sub menus, for example because every
        /// item was a separator or had no content, it is removed again.
        /// </summary>
        private void ConvertMenu(LXDElement lxdParent)
        {
            if (this.pdb.Menue == null) {return;}

            this.menueRIDCounter = 0;

            LXDMenu menu = new LXDMenu(lxdParent);

            this.ConvertPDBMenue(menu, this.pdb.Menue, null, "");

            if (menu.ChildCount == 0) {lxdParent.RemoveChild(menu);}

        }

        /// <summary>
        /// Writes one sub menu per usable item, indexed 100, 200, 300 in output order; skipped
        /// items do not use up an index. Top-level RIDs are M&lt;index&gt;, and nested ones append
        /// the index to the parent's RID, so the second child of M200 is M200200. Each item takes
        /// the first content kind that applies: parameter references, then All, then a range, then
        /// a nested menu, which recurses.
        /// </summary>
        private void ConvertPDBMenue(LXDElement lxdParent, PDBSegment_Menue menue, string parentRID, string additionalRIDFragment)
        {
            int iIndex = 100;

            for (int i = 0; i < menue.ChildSegmentCount; i++)
            {
                PDBSegment_MenueItem menueItem = menue.GetChildSegmentByIndex(i) as PDBSegment_MenueItem;
                if (menueItem == null) {continue;}

                // Items whose name starts with five dashes produce nothing.
                if (menueItem.Name.StartsWith("-----")) {continue;}

                // Items without references, All, a sub menu or a range are dropped.
                if (!(menueItem.HasParameterReferences || menueItem.All || menueItem.HasSubMenue || (menueItem.Range != null))) {continue;}
                
                LXDSubMenu subMenu = new LXDSubMenu(lxdParent);

                subMenu.Index = iIndex;
                LXDLocalizedElement name = new LXDLocalizedElement(subMenu,"Name");
                string strRIDFragment;
                if (parentRID == null)
                {
                    strRIDFragment = this.MakeUniqueRIDStringFrom("M" + iIndex.ToString() + additionalRIDFragment);
                }
                else
                {
                    strRIDFragment = this.MakeUniqueRIDStringFrom(parentRID + iIndex.ToString() + additionalRIDFragment);
                }
                iIndex = iIndex + 100;
                name.RID = strRIDFragment;
                name.CDATA = menueItem.Name;
                this.menueRIDCounter++;

                if (menueItem.HasParameterReferences)
                {
                    for (int j = 0; j < menueItem.EntryCount; j++)
                    {
                        PDBEntry entry = menueItem.GetEntryByIndex(j);
                        // Number pairs become code references. Hex-string pairs become object
                        // references, whose index is the hex string's decimal value and whose sub
                        // index is the pair's number. Other entry kinds are ignored.
                        if (entry is PDBPairOfNumbers)
                        {
                            PDBPairOfNumbers numberEntry = entry as PDBPairOfNumbers;
                            LXDCodeRef reference = new LXDCodeRef(subMenu);
                            reference.Number = numberEntry.FirstNumber;
                            reference.SubCode = numberEntry.SecondNumber;
                        }
                        if (entry is PDBHexStringNumberPair)
                        {
                            PDBHexStringNumberPair paramEntry = entry as PDBHexStringNumberPair;
                            LXDObjectRef reference = new LXDObjectRef(subMenu);
                            reference.Index = paramEntry.DecimalValueOfHexString;
                            reference.SubIndex = System.Convert.ToInt32(paramEntry.Number);
                        }
                    }
                }
                else if (menueItem.All)
                {
                    // All covers code numbers 0 to 99999.
                    LXDCodeRange range = new LXDCodeRange(subMenu);
                    range.MinCodeNumber = 0;
                    range.MaxCodeNumber = 99999;

                }
                else if (menueItem.Range != null)
                {
                    LXDCodeRange range = new LXDCodeRange(subMenu);
                    range.MinCodeNumber = menueItem.Range.FirstNumber;
                    range.MaxCodeNumber = menueItem.Range.SecondNumber;
                }
                else if (menueItem.HasSubMenue)
                {
                    this.ConvertPDBMenue(subMenu, menueItem.Menue, strRIDFragment, additionalRIDFragment);
                }
            }
        }

        /// <summary>
        /// Builds a system name from a menu text: separators and brackets become underscores, and
        /// umlauts and sharp s become two-letter forms. Example: Motor-Daten (ü) gives
        /// Motor_Daten__ue_.
        /// </summary>
        private static string CorrectStringForMenuSN(string inputString)
        {
            return (inputString
               .Replace(" ", "_")
               .Replace(".", "_")
               .Replace(";", "_")
               .Replace(":", "_")
               .Replace("-", "_")
               .Replace("=", "_")
               .Replace("/", "_")
               .Replace(@"\", "_")
               .Replace("(", "_")
               .Replace(")", "_")
               .Replace("ß", "ss")
               .Replace("ä", "ae")
               .Replace("ö", "oe")
               .Replace("ü", "ue")
               .Replace("Ä", "Ae")
               .Replace("Ö", "Oe")
               .Replace("Ü", "Ue")
               );
        }

        /// <summary>
        /// Sets a system name on every sub menu at any depth, using each sub menu's en-US text. A
        /// null menu is ignored.
        /// </summary>
        public static void CreateSystemNamesForSubMenues(LXDMenu lxdMenu)
        {
            if (lxdMenu == null) { return; }

            foreach (LXDSubMenu subMenu in lxdMenu.SubMenus)
            {
                PDB2LXDConverter.CreateSystemNameForSingleSubMenu(subMenu);
            }
        }


        /// <summary>
        /// Sets this sub menu's name first, then recurses depth-first into its nested sub menus.
        /// </summary>
        private static void CreateSystemNameForSingleSubMenu(LXDSubMenu lxdSubMenu)
        {
            lxdSubMenu.SystemName = PDB2LXDConverter.CorrectStringForMenuSN(lxdSubMenu.NameElement.GetLocalizedCDATA(LXD.CiEnUs));
            foreach (LXDSubMenu subMenu in lxdSubMenu.SubMenus)
            {
                PDB2LXDConverter.CreateSystemNameForSingleSubMenu(subMenu);
            }
        }

        /// <summary>
        /// Writes one monitor per monitor position whose code is purely numeric; the others are
        /// skipped. A missing Min or Max falls back to the code's own or template LoLimit or
        /// HiLimit, so the referenced code must exist with those entries. The time base is fixed at
        /// 20.
        /// </summary>
        private void ConvertMonitorWindowsConfiguration(LXDElement lxdParent)
        {
            if (this.pdb.MonitorData == null) {return;}

            LXDMonitorWindowsConfiguration monitorWindowsConfig = new LXDMonitorWindowsConfiguration(lxdParent);

            for (int i = 0; i < this.pdb.MonitorData.ChildSegmentCount; i++)
            {
                PDBSegment_MonitorPos monitorPos = this.pdb.MonitorData.GetChildSegmentByIndex(i) as PDBSegment_MonitorPos;
                if (monitorPos == null) {continue;}

                bool isFirstNumber = true;
                // A position is skipped when its code text contains any non-digit, such as a sign
                // or a letter.
                for (int j = 0; j < monitorPos.Code.AsString.Length; j++)
                {
                    if (!(Char.IsDigit(monitorPos.Code.AsString[j])))
                    {
                        isFirstNumber = false;
                        break;
                    }
                }
                if (isFirstNumber == false) {continue;}

                LXDCodeMonitor codeMonitor = new LXDCodeMonitor(monitorWindowsConfig);
                                                
                // The referenced code is looked up only for the limit fallbacks below.
                codeMonitor.Number = Int32.Parse(monitorPos.Code.AsString);

                PDBSegment_Code referencedcode = this.pdb.Params.GetCodeSegmentByCodeNumber(codeMonitor.Number);

                codeMonitor.SubCode = Int32.Parse(monitorPos.SubCode.AsString);
                if (monitorPos.Min != null)
                {
                    // The values are parsed with the same numeric format as the limits in code
                    // conversion.
                    codeMonitor.LowerLimit = Double.Parse(monitorPos.Min.AsString.Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                }
                else
                {
                    codeMonitor.LowerLimit = Double.Parse(referencedcode.GetOwnOrReferencedEntry("LoLimit").AsString.Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                }

                if (monitorPos.Max != null)
                {
                    codeMonitor.UpperLimit = Double.Parse(monitorPos.Max.AsString.Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                }
                else
                {
                    codeMonitor.UpperLimit = Double.Parse(referencedcode.GetOwnOrReferencedEntry("HiLimit").AsString.Replace(",", "."), LXD.NUMERICFORMATPROVIDER);
                }

                codeMonitor.TimeBase = 20;

                // Display types other than the four listed leave InstrumentType unset.
                switch (monitorPos.DisplayType.AsString.ToUpper())
                {
                    case "METER" :
                        codeMonitor.InstrumentType = "pointer";
                        break;

                    case "BAR" :
                        codeMonitor.InstrumentType = "bargraph";
                        break;

                    case "HISTOGRAMM" :
                        codeMonitor.InstrumentType = "log";
                        break;

                    case "STANDARD":
                        codeMonitor.InstrumentType = "text";
                        break;
                }

                // AVERAGE and LAST both map to actual. Other values leave DisplayType unset.
                switch (monitorPos.DisplayData.AsString.ToUpper())
                {
                    case "AVERAGE" :
                        codeMonitor.DisplayType = "actual";
                        break;

                    case "MIN" :
                        codeMonitor.DisplayType = "min";
                        break;

                    case "MAX":
                        codeMonitor.DisplayType = "max";
                        break;

                    case "LAST":
                        codeMonitor.DisplayType = "actual";
                        break;
                }
            }
        }

        /// <summary>
        /// Lists only slots whose type starts with AIF or FIF, ignoring case, and uses the slot
        /// label as both RID and text. An empty list is removed. Every child of Slots must be a
        /// PDBSegment_SingleSlot, because the cast throws otherwise.
        /// </summary>
        private void ConvertSlotList(LXDElement lxdParent)
        {
            LXDSlotList slotList = new LXDSlotList(lxdParent);

            int slotCount = 0;
            if (this.pdb.Slots != null)
            {
                for (int i = 0; i < this.pdb.Slots.ChildSegmentCount; i++)
                {
                    PDBSegment_SingleSlot singleSlot = (PDBSegment_SingleSlot)this.pdb.Slots.GetChildSegmentByIndex(i);
                    if (singleSlot.Type.ToUpper().StartsWith("AIF") || singleSlot.Type.ToUpper().StartsWith("FIF"))
                    {
                        LXDSlot slot = new LXDSlot(slotList);
                        slot.SlotName = singleSlot.labelVar;
                        slot.SlotType = singleSlot.Type;
                        slot.Offset = 0;

                        LXDLocalizedElement lxdName = new LXDLocalizedElement(slot,"Name");
                        lxdName.RID = singleSlot.labelVar;
                        lxdName.CDATA = singleSlot.labelVar;
                        slotCount++;
                    }
                }
            }

            if (slotCount == 0)
            {
                lxdParent.RemoveChild(slotList);
            }

        }

        /// <summary>
        /// Module path. The slot type is FIF unless the Classes entry contains AIF. Identity, codes
        /// and menu come first. FindConditionedSegments must fill the condition tables before
        /// WriteBaseDeviceSpecific runs, and only non-empty tables produce blocks. Modules get no
        /// services, help, monitors or slots.
        /// </summary>
        private void ConvertActiveDeviceModule(LXDElement lxdParent)
        {
            this.lxdDeviceModule = new LXDDeviceModule(lxdParent);

            this.lxdDeviceModule.SlotType = "FIF";

            if (this.pdb.Drive.Module.HasEntry("Classes") && this.pdb.Drive.Module.GetEntry("Classes").AsString.Contains("AIF"))
            {
                this.lxdDeviceModule.SlotType = "AIF";
            }

            this.ConvertIdentity(this.lxdDeviceModule);
            this.ConvertCodeList(this.lxdDeviceModule);
            this.ConvertMenu(this.lxdDeviceModule);
            this.FindConditionedSegments();

            if (this.pdb.Redefine != null)
            {
                this.ConvertRedefine(this.lxdDeviceModule);
            }

            if (this.baseDeviceSpecificRedefineSegmentList.Count > 0 || this.baseDeviceSpecificSegmentList.Count > 0)
            {
                this.WriteBaseDeviceSpecific(this.lxdDeviceModule);
            }
        }

        /// <summary>
        /// Writes the redefine block. Each Params child becomes a code list with code numbers left
        /// uncorrected and the _Rdf fragment. Each Menue child becomes a menu, which is removed
        /// again if empty. Other child kinds are ignored.
        /// </summary>
        private void ConvertRedefine(LXDElement lxdParent)
        {
            LXDRedefine redefine = new LXDRedefine(lxdParent);

            for (int i = 0; i < this.pdb.Redefine.ChildSegmentCount; i++)
            {
                PDBSegment_Params params_ = this.pdb.Redefine.GetChildSegmentByIndex(i) as PDBSegment_Params;
                if (params_ != null)
                {
                    LXDCodeList cCodeList = new LXDCodeList(redefine);
                    for (int j = 0; j < params_.ChildSegmentCount; j++)
                    {
                        PDBSegment_Code code = params_.GetChildSegmentByIndex(j) as PDBSegment_Code;
                        if (code != null)
                        {
                            this.ConvertCode(cCodeList, code, code.Code, "_Rdf");
                        }
                    }
                    continue;
                }

                PDBSegment_Menue menue = this.pdb.Redefine.GetChildSegmentByIndex(i) as PDBSegment_Menue;
                if (menue != null)
                {
                    LXDMenu cMenu = new LXDMenu(redefine);
                    // The redefine menu uses an empty fragment, so any RID already used by the
                    // main menu gets x appended by MakeUniqueRIDStringFrom.
                    this.ConvertPDBMenue(cMenu, menue, null, "");
                    if (cMenu.ChildCount == 0) {redefine.RemoveChild(cMenu);}
                }
            }
        }

        /// <summary>
        /// Writes one base-device-specific block per entry of the combined condition list: the
        /// Params conditions first, then the Redefine conditions, each in first-seen order. Each
        /// block holds a constraint on code 200 sub code 0 and the converted codes of its IF
        /// segments. Redefine codes go inside their own redefine element. Block i uses the RID
        /// fragment _Bds&lt;i&gt;.
        /// </summary>
        private void WriteBaseDeviceSpecific(LXDElement lxdParent)
        {
            ArrayList entityEkzList = new ArrayList();
            entityEkzList = this.orderedBDS_EKZs;
            for (int i = 0; i < this.orderedBDSRedefine_EKZs.Count; i++)
            {
                EkzCondition ekz = this.orderedBDSRedefine_EKZs[i] as EkzCondition;
                if ( ekz  != null)
                {
                    if (!entityEkzList.Contains( ekz ))
                    {
                        entityEkzList.Add( ekz );
                    }
                }
            }

            for (int i = 0; i < entityEkzList.Count; i++)
            {
                EkzCondition ekzcond = entityEkzList[i] as EkzCondition;
                if (ekzcond != null)
                {
                    LXDBaseDeviceSpecific bds = new LXDBaseDeviceSpecific(lxdParent);

                    LXDConstraints cons = new LXDConstraints(bds);
                    LXDCodeValuePattern rltCode = new LXDCodeValuePattern(cons);
                    rltCode.Code = 200;
                    rltCode.SubCode = 0;
                    // Each x in the condition slice becomes a dot in the pattern; for example 3xx4
                    // becomes 3..4.
                    rltCode.Pattern = ekzcond.SecondExpression.Replace("x",".");

                    // Each registration creates a new condition object, and the tables compare
                    // keys by reference, so a condition is a key in only one of the two tables.
                    // One of these lookups therefore returns null, and only the other part is
                    // written.
                    ArrayList bdsIfSegmentList = this.baseDeviceSpecificSegmentList[ekzcond] as ArrayList;
                    if (bdsIfSegmentList != null)
                    {
                        foreach (PDBSegment_IF curIfSegment in bdsIfSegmentList)
                        {
                            this.WriteChildSegmentsOf(bds, curIfSegment, "_Bds" + i.ToString());
                        }
                    }

                    ArrayList bdsRedefineSegmentList = this.baseDeviceSpecificRedefineSegmentList[ekzcond] as ArrayList;
                    if (bdsRedefineSegmentList != null)
                    {
                        LXDRedefine cRedefine = new LXDRedefine(bds);
                        foreach (PDBSegment_IF curIfSegment in bdsRedefineSegmentList)
                        {
                            this.WriteChildSegmentsOf(cRedefine, curIfSegment, "_Bds" + i.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects IF segments. Those under Params go to the plain tables, and those under each
        /// Params child of Redefine go to the redefine tables. Every conditioned child must be a
        /// PDBSegment_IF, because the casts throw otherwise.
        /// </summary>
        private void FindConditionedSegments()
        {
            for (int i = 0; i < this.pdb.Params.ConditionedChildSegmentCount; i++)
            {
                PDBSegment_IF RegisterIF_Segment = (PDBSegment_IF)this.pdb.Params.GetConditionedChildSegmentByIndex(i);
                this.RegisterIF_Segment(RegisterIF_Segment, false);
            }

            if (this.pdb.Redefine != null)
            {
                for (int i = 0; i < this.pdb.Redefine.ChildSegmentCount; i++)
                {
                    PDBSegment_Params paramsSegment = this.pdb.Redefine.GetChildSegmentByIndex(i) as PDBSegment_Params;
                    if (paramsSegment != null)
                    {
                        for (int j = 0; j < paramsSegment.ConditionedChildSegmentCount; j++)
                        {
                            PDBSegment_IF registerIf = (PDBSegment_IF)paramsSegment.GetConditionedChildSegmentByIndex(j);
                            this.RegisterIF_Segment(registerIf, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an IF segment to the table chosen by isRedefine, keyed by its condition. An IF with
        /// an empty THEN part and an ELSE part is stored under the negated condition, so its ELSE
        /// content applies when the original condition fails. An IF with both parts filled aborts.
        /// Segments with field-equal conditions share one list, and each new condition is also
        /// appended to the ordered list.
        /// </summary>
        private void RegisterIF_Segment(PDBSegment_IF PDBSegment_IF, bool isRedefine)
        {
            ArrayList orderedEKZList;
            Hashtable segmentList;

            if (isRedefine)
            {
                segmentList = this.baseDeviceSpecificRedefineSegmentList;
                orderedEKZList = this.orderedBDSRedefine_EKZs;
            }
            else
            {
                segmentList = this.baseDeviceSpecificSegmentList;
                orderedEKZList = this.orderedBDS_EKZs;
            }

            EkzCondition ekz = new EkzCondition(PDBSegment_IF);
            if (PDBSegment_IF.ChildSegmentCount == 0)
            {
                if (PDBSegment_IF.ElseSegment != null)
                {
                    if (ekz.Operator.Equals("!="))
                    {
                        ekz.Operator = "==";
                    }
                    else if (ekz.Operator.Equals("=="))
                    {
                        ekz.Operator = "!=";
                    }
                    else
                    {
                        throw new ApplicationException("Current implementation only supports operator \"==\" and operator \"!=\"");
                    }
                }
            }

            if ((PDBSegment_IF.ChildSegmentCount > 0) && (PDBSegment_IF.ElseSegment != null))
            {
                throw new ApplicationException("Current implementation only supports \n either filled THEN segment \n or \n filled ELSE segment");
            }

            bool ekzActsAlreadyInMenu = false;
            // Keys are compared with IsIdenticalWith because a Hashtable lookup would only find
            // the same object. Example: two IF segments that both test == on the same slice land
            // in one list, and so in one block.
            foreach (EkzCondition key in segmentList.Keys)
            {
                if (key.IsIdenticalWith(ekz))
                {
                    ArrayList al = segmentList[key] as ArrayList;
                    al.Add(PDBSegment_IF);
                    ekzActsAlreadyInMenu = true;
                    break;
                }
            }

            if (!ekzActsAlreadyInMenu)
            {
                ArrayList al = new ArrayList();
                al.Add(PDBSegment_IF);
                segmentList.Add(ekz, al);
                orderedEKZList.Add(ekz);
            }
        }

        /// <summary>
        /// Writes the codes among the segment's own children, then those of its ELSE part. Each
        /// part gets its own code list, created only when that part contains at least one code;
        /// other children are ignored. Code numbers are used without a parameter set offset.
        /// </summary>
        private void WriteChildSegmentsOf(LXDElement lxdParent, PDBSegment_IF PDBSegment_IF, string additionalRIDFragment)
        {
            bool codesExist = false;
            for (int i = 0; i < PDBSegment_IF.ChildSegmentCount; i++)
            {
                if (PDBSegment_IF.GetChildSegmentByIndex(i) as PDBSegment_Code != null) { codesExist = true; break;}
            }
            if (codesExist)
            {
                LXDCodeList cCodeList = new LXDCodeList(lxdParent);
                for (int i = 0; i < PDBSegment_IF.ChildSegmentCount; i++)
                {
                    PDBSegment_Code code = PDBSegment_IF.GetChildSegmentByIndex(i) as PDBSegment_Code;
                    if (code != null)
                    {
                        this.ConvertCode(cCodeList, code, code.Code, additionalRIDFragment);
                    }
                }
            }

            if (PDBSegment_IF.ElseSegment != null)
            {
                codesExist = false;
                for (int i = 0; i < PDBSegment_IF.ElseSegment.ChildSegmentCount; i++)
                {
                    if (PDBSegment_IF.ElseSegment.GetChildSegmentByIndex(i) as PDBSegment_Code != null)
                    {
                        codesExist = true;
                        break;
                    }
                }
                if (codesExist)
                {
                    LXDCodeList cCodeList = new LXDCodeList(lxdParent);
                    for (int i = 0; i < PDBSegment_IF.ElseSegment.ChildSegmentCount; i++)
                    {
                        PDBSegment_Code code = PDBSegment_IF.ElseSegment.GetChildSegmentByIndex(i) as PDBSegment_Code;
                        if (code != null)
                        {
                            this.ConvertCode(cCodeList, code, code.Code, additionalRIDFragment);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Removes a version marker. When the last V has a character before it and is followed by
        /// digit, dot, digit, the character before the V and the four characters starting at the V
        /// are cut. Example: ABC V2.1 gives ABC. Double spaces are then collapsed and the result is
        /// trimmed.
        /// </summary>
        private static string CorrectProductName(string candidate)
        {
            string retVal = candidate;
            int LastPosV = candidate.LastIndexOf("V");
            if ((LastPosV >= 1) && (LastPosV + 3 < candidate.Length))
            {
                if (Char.IsDigit(candidate[LastPosV + 1]) && (candidate[LastPosV + 2] == '.') && Char.IsDigit(candidate[LastPosV + 3]))
                {
                    retVal = candidate.Substring(0, LastPosV - 1) + candidate.Substring(LastPosV + 4);
                }
            }

            while ((retVal.Contains("  "))) {retVal = retVal.Replace("  ", " ");}

            return retVal.Trim();
        }

        /// <summary>
        /// Returns the candidate if it is unused in this run; otherwise it appends x as often as
        /// needed. The result is recorded either way. Example: asking for C5_N three times yields
        /// C5_N, C5_Nx and C5_Nxx. Each Contains check on the StringCollection is a linear search.
        /// </summary>
        private string MakeUniqueRIDStringFrom(string ridString)
        {
            while ((this.usedRIDStrings.Contains(ridString))) {ridString = ridString + "x";}

            this.usedRIDStrings.Add(ridString);

            return ridString;
        }
    }
}
