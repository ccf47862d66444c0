using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.EdsFiles.Extensions;
using _3S.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.EdsFiles
{
	/// <summary>
	/// Klasse für die Datenhaltung und den Zugriff der EDS/DCF Datei
	/// </summary>
	public class CanEdsFile
    {
        #region private fields
        /// <summary>
        /// Eindeutige Kennung in der EDS/DCF Datei für den Hersteller
        /// </summary>
        uint _uiVendorNumber;
        /// <summary>
        /// Eindeutige Kennung in der EDS/DCF Datei für das Produkt
        /// </summary>
        uint _uiProductNumber;
        /// <summary>
        /// Ermittelt ob es sich bei dem CANopenfähigen Gerät um ein CANopen Safety Gerät handelt.
        /// </summary>
        bool? _bIsCANopenSafety;
        /// <summary>
        /// Helperklasse zur Rückgabe von Defaultwerten bei Zugriff auf nicht vorhandene 
        /// EDS/DCF-Dateieinträge (Objekten)
        /// </summary>
        IniFileHelper _iniFile;

        /// <summary>
        /// Pfadangabe der EDS/DCF-Datei
        /// </summary>
        string _stFilePath;

        /// <summary>
        /// Geräte Anzeigename nach eine CANopen Geräteprofil (z.B von Eingangs-, Ausgangs-, Fehlermodul) in der EDS/DCF Datei
        /// </summary>
        string _stProductName;
        /// <summary>
        /// Anzahl der maximal unterstützen RXPDOs; Wenn der Wert in der EDS/DCF Datei gegeüber den Prozessdatenobjekte weniger ist wird der 
        /// Wert aus den Prozessdatenobjekten übernommen; 
        /// </summary>
        uint _nNumberOfRxPDOs;
        /// <summary>
        /// Anzahl der maximal unterstützen TXPDOs;Wenn der Wert in der EDS/DCF Datei gegeüber den Prozessdatenobjekte weniger ist wird der 
        /// Wert aus den Prozessdatenobjekten übernommen; 
        /// </summary>
        uint _nNumberOfTxPDOs;
        /// <summary>
        /// Existieren TXPDO-Einträge im Objektverzeichnis
        /// </summary>
        bool _bHasTXPDOs;
        /// <summary>
        /// Gibt es mindestens ein aktives TXPDO
        /// </summary>
        bool _bHasActiveTXPDOs;
        /// <summary>
        /// Existieren RXPDO-Enträge im Objektverzeichnis
        /// </summary>
        bool _bHasRXPDOs;
        /// <summary>
        /// Gibt es mindestens ein aktives RXPDO
        /// </summary>
        bool _bHasActiveRXPDOs;
        /// <summary>
        ///Handelt es sich um eine EDS
        /// </summary>
        bool _bIsCANopenEDS;
        /// <summary>
        /// Handelt es sich um eine DCF-Datei
        /// </summary>
        bool _bIsCANopenDCF;
        /// <summary>
        /// Gesamtanzahl der Objekte in der EDS/DCF-Datei
        /// </summary>
        int _nSupportedObjects;
        /// <summary>
        /// Anzahl der mandantory Objekte in der EDS/DCF-Datei
        /// </summary>
        int _nMandatoryObjects;
        /// <summary>
        /// Anzahl der optionalen Objekte in der EDS/DCF Datei Sektion [OptionalObject]
        /// </summary>
        int _nOptionalObjects;
        /// <summary>
        /// Anzahl der Hersteller spezifischen Objekte in der EDS/DCFDatei Sektion [ManufacturerObjects]
        /// ManufacturerObjects können optional sein
        /// </summary>
        int _nManufacturerObjects;
        /// <summary>
        /// Aus den Eintrag in der EDS/DCF-Datei berechnet werden die unterstützten Feature
        /// </summary>
        EnumSupportedFunctions _SupportedFunctions;
        /// <summary>
        /// Aus den Eintägen der EDS/DCF-Datei gebildete Gerätekennung; zB. 1A_2B;
        /// </summary>
        string _DeviceID;
        /// <summary>
        /// Aus den Einträgen der EDS/DCF-Datei gebildete Geräteversion zB. Revision=16#00000007, FileVersion=2.1
        /// </summary>
        string _DeviceVersion;
        /// <summary>
        /// Gibt es unterstützende Module.
        /// </summary>
        bool _bHasModules;
        /// <summary>
        /// Hashtable, welche anhand des KEy den Klassentyp CanModuleObject zurück gibt.
        /// </summary>
        Hashtable _ModuleObjects;
        /// <summary>
        /// Hashtable, welche anhand des KEy den Klassentyp CanModuleObject zurück gibt.
        /// </summary>
        Hashtable _ModuleFixedObjects;
        /// <summary>
        /// Mapping von Identifikation auf Modulnummer
        /// </summary>
        Dictionary<UInt16, List<ushort>> _dtModuleIdentNumbers;
        #endregion

        #region Constructor & Destructor
        public CanEdsFile(Stream stream, string stFilePath)
        {
            _stFilePath = stFilePath;

            var reader = new StreamReader(stream, System.Text.Encoding.Default, true);
            var pEDSAccess = new IniFile();
            pEDSAccess.Load(reader);

            //check if it's an EDS without an iso encoding
            if(pEDSAccess.Sections.Length == 0)
            {
                // The file is read a second time with the reader's own default encoding, because
                // the first pass found no sections at all. Both passes load into the same IniFile
                // instance.
                if (stream.CanSeek)
                    stream.Position = 0;
                reader = new StreamReader(stream);
                pEDSAccess.Load(reader);
            }

            _iniFile = new IniFileHelper(pEDSAccess);

            EdsFileInit();
        }

        public CanEdsFile(string stFilePath)
        {
            _stFilePath = stFilePath;

            var pEDSAccess = new IniFile();

            AuthFileStream authFileStream = null;
            try
            {
                authFileStream = AuthFile.OpenRead(stFilePath);

                using (var reader = new StreamReader(authFileStream, System.Text.Encoding.Default, true))
                {
                    // The reader now owns the stream and disposes it with the using block. Nulling
                    // the local stops the finally block from disposing it a second time. It still
                    // lets the finally block dispose the stream if the StreamReader constructor
                    // throws.
                    authFileStream = null;
                    pEDSAccess.Load(reader);
                }
            }
            finally
            {
                authFileStream?.Dispose();
            }


            //check if it's an EDS without an iso encoding
            if (pEDSAccess.Sections.Length == 0)
            {
                //with iso encoding language specific parameter names will be destroyed
                try
                {
                    authFileStream = AuthFile.OpenRead(stFilePath);

                    using (var reader = new StreamReader(authFileStream))
                    {
                        // Same ownership hand-over as above. The reader disposes the stream, and
                        // the finally block only handles a failure before this line.
                        authFileStream = null;
                        pEDSAccess.Load(reader);
                    }
                }
                finally
                {
                    authFileStream?.Dispose();
                }
            }
            _iniFile = new IniFileHelper(pEDSAccess);

            EdsFileInit();
        }

        private void EdsFileInit()
        {
            // ToLowerInvariant makes ".EDS" and ".eds" match alike.
            string ext = Path.GetExtension(_stFilePath).ToLowerInvariant().Trim();

            // The file type comes from the extension alone, and a [DeviceInfo] section is also
            // required. Any other extension throws below.
            if (String.Equals(ext, ".dcf") && _iniFile.Find("DeviceInfo") != null)
                _bIsCANopenDCF = true;
            else if (String.Equals(ext, ".eds") && _iniFile.Find("DeviceInfo") != null)
                _bIsCANopenEDS = true;

            if (!_bIsCANopenEDS && !_bIsCANopenDCF)
                throw new Exception(Strings.ExceptionNoCANopenDevdesc);

            _stProductName = _iniFile.ReadString("DeviceInfo", "ProductName", "");
            _stProductName = IniFileHelper.TrimString(_stProductName);

            // The object counts are read first. An invalid mandatory count throws here and aborts
            // construction.
            initSupportedObjects();

            // _bHasModules must be set before anything builds a module section name.
            // BuildSectionName returns empty for modules while it is false.
            if (GetNrOfSupportedModules() > 0)
            {
                _bHasModules = true;
                GetModuleObjects();
            }

            // Supported functions are worked out before the identifiers, but they do not depend on
            // them.
            InitializeSupportedFunctions();

            try
            {
                // A failure while building the ID is swallowed. _DeviceID then stays empty, or
                // null if it fails before the first assignment.
                CreateDeviceID();
            }
            catch
            {
            }

            try
            {
                // CreateDeviceVersion reads the missing-number flags set by CreateDeviceID, so
                // this call has to stay after it.
                if (!CreateDeviceVersion())
                {
                    throw new Exception(Strings.ExceptionInvalidDeviceVersion);
                }
            }
            catch
            {
                // The fallback version string used whenever building the version fails.
                _DeviceVersion = "Revision=16#00000000, FileVersion=0.0";
            }
        }

        private void initSupportedObjects()
        {
            //#Entry in der [DeviceInfo] des EDS/DCF,'optionale' Objekte (hex)
            _nOptionalObjects = _iniFile.ReadInt("OptionalObjects", "SupportedObjects", 0);
            //#Entry die [DeviceInfo] des EDS/DCF.'mandadory' Objekte (hex)
            _nMandatoryObjects = _iniFile.ReadInt("MandatoryObjects", "SupportedObjects", -1);
            //#Entry in der [DeviceInfo] des EDS/DCF, 'herstellerspezifische'Objekte (hex)
            _nManufacturerObjects = _iniFile.ReadInt("ManufacturerObjects", "SupportedObjects", 0);
            // Negative counts from the optional and manufacturer sections are clamped to 0.
            if (_nOptionalObjects < 0)
                _nOptionalObjects = 0;
            // A missing MandatoryObjects count reads as -1, and fewer than two mandatory objects
            // count as an invalid description.
            if (_nMandatoryObjects < 2)
                throw new Exception(Strings.ExceptionInvalidNrOfSuppObj);
            if (_nManufacturerObjects < 0)
                _nManufacturerObjects = 0;
            // The total is the sum of the three section counts, for example 2 + 5 + 10 = 17.
            _nSupportedObjects = _nMandatoryObjects + _nManufacturerObjects + _nOptionalObjects;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Helperklasse zur Rückgabe von Defaultwerten und Parameterwerten bei Zugriff auf nicht 
        /// vorhandene EDS/DCF-Dateieinträge (Objekten)
        /// </summary>
        public IniFile iniFile
		{
			get
			{
				return _iniFile.iniFile;
			}
		}

        /// <summary>
        /// Gibt die Produktnummer zurück.
        /// </summary>
        /// <returns></returns>
        public uint ProductNumber
        {
            get { return _uiProductNumber; }
        }

        public uint VendorNumber
        {
            get { return _uiVendorNumber; }
        }
        
        void CreateDeviceID()
        {
            StringBuilder sb = new StringBuilder();
            _DeviceID = string.Empty;

            // These flags are fields, because CreateDeviceVersion later reads them to decide
            // whether to add the file name.
            _bVendorNumberMissing = !GetVendorNumber(out _uiVendorNumber);
            _bProductCodeMissing = !GetProductNumber(out _uiProductNumber);

            // The ID is "<vendor hex>_<product hex>", with "_DCF" appended for DCF files. Example:
            // vendor 0x1A and product 0x2B give "1A_2B".
            sb.Append(_uiVendorNumber.ToString("X"));
            sb.Append("_");
            if (_bProductCodeMissing)
            {
                // Without a product number, the file name without extension stands in for it, so
                // the ID stays distinct per file.
                sb.Append(GetFileNameWithoutSuffix());
            }
            else
            {
                sb.Append(_uiProductNumber.ToString("X"));
            }
            if (_bIsCANopenDCF)
            {
                sb.Append("_DCF");
            }
            _DeviceID = sb.ToString();
        }

        bool CreateDeviceVersion()
        {
            uint uiProductRevision = 0;
            byte byFileVersion = 0;
            StringBuilder sb = new StringBuilder();
            _DeviceVersion = string.Empty;

            GetProductRevision(out uiProductRevision);
            // The revision is printed as 8 hex digits. Example: revision 7, FileVersion 2,
            // FileRevision 1 give "Revision=16#00000007, FileVersion=2.1".
            sb.Append("Revision=16#" + uiProductRevision.ToString("X").PadLeft(8, '0') + ", FileVersion=");
            GetFileVersion(out byFileVersion);
            sb.Append(byFileVersion.ToString() + ".");
            // byFileVersion is reused here to hold the file revision. A missing entry prints as 0.
            GetFileRevision(out byFileVersion);
            sb.Append(byFileVersion.ToString());
            if (!_bProductCodeMissing)
            {
                // When the product number exists but a number is 0 or the vendor is missing, the
                // file name is appended so the version stays distinct.
                if (_uiProductNumber == 0 || _uiVendorNumber == 0 || _bVendorNumberMissing)
                {
                    sb.Append(", File=" + GetFileName());
                }
            }
            _DeviceVersion = sb.ToString();
            return true;
        }

        void InitializeSupportedFunctions()
        {
            //Kommunikationsobjekt

            //Mindestens einer der beiden Fehlerkontrollmechanismus in den 
            //Objektverzeichnis vorhanden
            if (SupportsNodeguarding())
                _SupportedFunctions = EnumSupportedFunctions.Nodeguarding_Supported;
            if (SupportsHeartbeatConsuming())
                _SupportedFunctions |= EnumSupportedFunctions.HeartbeatConsuming_Supported;
            if (SupportsHeartbeatProducing())
                _SupportedFunctions |= EnumSupportedFunctions.HeartbeatProducing_Supported;
            

            if (SupportsTimeStamp())
                _SupportedFunctions |= EnumSupportedFunctions.TimeStamp_Supported;
            if (Supports29BitTimeCOBID())
                _SupportedFunctions |= EnumSupportedFunctions.Time29BitCOBID;
            if (SupportsHighResolutionTimestamp())
                _SupportedFunctions |= EnumSupportedFunctions.TimeHighResolution;
            

            if (SupportsSync())
                _SupportedFunctions |= EnumSupportedFunctions.Sync_Supported;
            if (Supports29BitSyncCOBID())
                _SupportedFunctions |= EnumSupportedFunctions.Sync29BitCOBID;
            
            
            if (SupportsEmergency())
                _SupportedFunctions |= EnumSupportedFunctions.EMCY_Supported;
            if (Supports29BitEMCYCOBID())
                _SupportedFunctions |= EnumSupportedFunctions.EMCY29BitCOBID;
            
            //Inhibit time EMCY
            if (SupportsInhibitTime())
                _SupportedFunctions |= EnumSupportedFunctions.InhibitTimeAvailable;
            //Synchronous window length
            if (SupportsSyncWindowLength())
                _SupportedFunctions |= EnumSupportedFunctions.SyncWindowLengthAvailable;
            //Simple bootup master; nach NMT reset initiate wird NMT reset
            //communication an alle Knoten gesendet
            if (IsSimpleBootUpMaster())
                _SupportedFunctions |= EnumSupportedFunctions.SimpleBootupMaster;
            //Simple bootup slave
            //bei NMT reset communication wird NMT reset anwendungsspezifisch
            //ausgeführt und eine bootup message gesendet, ohen state == 0
            if (IsSimpleBootUpSlave())
                _SupportedFunctions |= EnumSupportedFunctions.SimpleBootupSlave;

            //mehrere SDO Kanäle supported 
            if (SupportsMultipleSDOChannels())
                _SupportedFunctions |= EnumSupportedFunctions.MultipleSDOChannelsSupported;

            //Anzahl RXPDOs
            InitializeNrOfRxPDOs();
            //Empfangs PDOs
            InitializeHasRXPDOs();
            if (_bHasRXPDOs)
                _SupportedFunctions |= EnumSupportedFunctions.RXPDO;
            //Anzahl TXPDOs
            InitializeNrOfTXPDOs();
            //Sendende PDOs
            InitializeHasTXPDOs();
            if (_bHasTXPDOs)
                _SupportedFunctions |= EnumSupportedFunctions.TXPDO;
            //Empfangende PDO-Mapping
            if (HasRXPDOMapping())
                _SupportedFunctions |= EnumSupportedFunctions.RXPDOMapping;
            //Sendende PDO-Mapping
            if (HasTXPDOMapping())
                _SupportedFunctions |= EnumSupportedFunctions.TXPDOMapping;

            //dynamic channels supported
            if (SupportsDynamicChannels())
                _SupportedFunctions |= EnumSupportedFunctions.DynamicChannelsSupported;

            //group messaging supported
            if (SupportsGroupMessaging())
                _SupportedFunctions |= EnumSupportedFunctions.GroupMessagingSupported;
        }

        /// <summary>
        /// Gibt die Anzahl der eingelagerten Objects für 
        /// das Module zurück einer Submodules zurück.
        /// </summary>
        /// <param name="iSubModule"></param>
        /// <returns></returns>
        public int GetNrOfSupportedObjects(int iSubModule)
        {
            int nrOfModules = GetNrOfSupportedModules();

            // Module numbers are 1-based and go up to NrOfEntries in [SupportedModules].
            // Out-of-range numbers give 0.
            if (iSubModule >= 1 && iSubModule <= nrOfModules)
            {
                return _iniFile.ReadInt("M" + iSubModule.ToString() + "SubExtends", "NrOfEntries", 0);
            }
            return 0;
        }

        /// <summary>
        /// Gibt die Anzahl der eingelagerten fixen Objecte für die Submodule zurück.
        /// </summary>
        /// <param name="iSubModule"></param>
        /// <returns></returns>
        public int GetNrOfFixedObjects(int iSubModule)
        {
            int nrOfModules = GetNrOfSupportedModules();

            if (iSubModule >= 1 && iSubModule <= nrOfModules)
            {
                return _iniFile.ReadInt("M" + iSubModule.ToString() + "FixedObjects", "NrOfEntries", 0);
            }
            return 0;
        }

        /// <summary>
        /// Gibt Indexwert für das angegebene Module zurück.
        /// </summary>
        /// <param name="iSubModule"></param>
        /// <param name="iEntry"></param>
        /// <returns></returns>
        public int GetObjectIndexModule(int iSubModule, int iEntry)
        {
            int nrOfModules = GetNrOfSupportedModules();

            if (iSubModule >= 1 && iSubModule <= nrOfModules)
            {
                // The entry number is checked against the module's own NrOfEntries. -1 marks an
                // invalid module or entry.
                int SubObjectEntries = GetNrOfSupportedObjects(iSubModule);

                if (iEntry >= 1 && iEntry <= SubObjectEntries)
                {
                    return _iniFile.ReadInt("M" + iSubModule.ToString() + "SubExtends", iEntry.ToString(), 0);
                }
            }

            return -1;
        }

        public int GetFixedObjectModule(int iSubModule, int iEntry)
        {
            int nrOfModules = GetNrOfSupportedModules();

            if (iSubModule >= 1 && iSubModule <= nrOfModules)
            {
                int FixedObjectEntries = GetNrOfFixedObjects(iSubModule);

                if (iEntry >= 1 && iEntry <= FixedObjectEntries)
                {
                    return _iniFile.ReadInt("M" + iSubModule.ToString() + "FixedObjects", iEntry.ToString(), 0);
                }
            }
            return -1;
        }
        /// <summary>
        /// Gibt die Erweiterung (die Anzahl der Submodul Objekte) eines Moduls zurück, falls
        /// spezifiziert.
        /// </summary>
        /// <param name="iSubModule"></param>
        /// <param name="iIndex"></param>
        /// <param name="bDataInBit"></param>
        /// <returns></returns>
        public int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit)
        {
            int iRetVal = -1;

            bDataInBit = false;

            int nrOfModules = GetNrOfSupportedModules();

            if (iSubModule >= 1 && iSubModule <= nrOfModules)
            {
                string hexIndex = Convert.ToString(iIndex, 16);

                // The index goes into the section name as lowercase hex without leading zeros.
                // Example: module 2 and index 0x6A00 give "M2SubExt6a00".
                string sectionName = "M" + iSubModule.ToString() + "SubExt" + hexIndex;

                string val = _iniFile.ReadString(sectionName, "Count");

                // A "0;" prefix marks the count as given in bits. The prefix is removed,
                // bDataInBit is set, and the remainder is parsed.
                if(val.StartsWith("0;"))
                {
                    val = val.Replace("0;", "");

                    bDataInBit = true;

                    if (!ValueConverter.TryParseInt(val, out iRetVal))
                        iRetVal = -1;
                }
                else if (!ValueConverter.TryParseInt(val, out iRetVal))
                    iRetVal = -1;                
            }
            // -1 means the module number is out of range or the Count entry did not parse.
            return iRetVal;
        }


        /// <summary>
        /// Gibt den Eintrag ObjExtend eines Submodul-Objektes zurück.
        /// </summary>
        /// <param name="iSubModule"></param>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        public byte GetObjectExtendInfo(int iSubModule, int iIndex)
        {
            uint ui = 0;
            try
            {
                int nrOfModules = GetNrOfSupportedModules();

                if (iSubModule >= 1 && iSubModule <= nrOfModules)
                {
                    string hexIndex = Convert.ToString(iIndex, 16);

                    string sectionName = string.Format("M{0}SubExt{1}", iSubModule, hexIndex);

                    if (!ValueConverter.TryParseUInt(_iniFile.ReadString(sectionName, "ObjExtend", "0"), out ui))
                        ui = 0;                    
                }
            }
            catch
            {
            }
            // The cast keeps only the low byte of the parsed value. Any parse or lookup failure
            // yields 0.
            return ((byte)ui);
		}

        private void GetModuleObjects()
        {
            int nCount = GetNrOfSupportedModules();
            _ModuleObjects = new Hashtable();
            _ModuleFixedObjects = new Hashtable();
            // Maps each object index to every module that lists it. A key with several modules
            // means the object is shared.
            for (int i = 1; i <= nCount; i++)
            {
                int NrOfEntries = _iniFile.ReadInt("M" + i.ToString() + "SubExtends", "NrOfEntries", 0);
                for (int j = 1; j <= NrOfEntries; j++)
                {
                    // A missing entry reads as index 0 and is still recorded under key 0.
                    int index = _iniFile.ReadInt("M" + i.ToString() + "SubExtends", j.ToString(), 0);
                    ArrayList al;
                    if (_ModuleObjects.Contains(index))
                    {
                        al = (ArrayList)_ModuleObjects[index];
                        al.Add(i);
                    }
                    else
                    {
                        al = new ArrayList();
                        al.Add(i);
                        _ModuleObjects.Add(index, al);
                    }
                }
                NrOfEntries = _iniFile.ReadInt("M" + i.ToString() + "FixedObjects", "NrOfEntries", 0);
                for (int j = 1; j <= NrOfEntries; j++)
                {
                    int index = _iniFile.ReadInt("M" + i.ToString() + "FixedObjects", j.ToString(), 0);
                    ArrayList al;
                    if (_ModuleFixedObjects.Contains(index))
                    {
                        al = (ArrayList)_ModuleFixedObjects[index];
                        al.Add(i);
                    }
                    else
                    {
                        al = new ArrayList();
                        al.Add(i);
                        _ModuleFixedObjects.Add(index, al);
                    }
                }
            }
        }

        /// <summary>
        /// Ist das DUT gleichzeitig nach CANopen Simple Boot Up Master (CiA304) in der EDS/DCF-Datei konfiguriert
        /// </summary>
        /// <returns></returns>
        public bool IsSimpleBootUpMaster()
        {
            return _iniFile.ReadBool("DeviceInfo", "SimpleBootUpMaster", false);
        }

        /// <summary>
        /// Ist ein Simple-Boot-Up Slave in der EDS/DCF-Datei vorhanden(CiA304)
        /// </summary>
        /// <returns></returns>
        public bool IsSimpleBootUpSlave()
        {
            return _iniFile.ReadBool("DeviceInfo", "SimpleBootUpSlave", false);
        }

        /// <summary>
        /// Read supported baudrates from EDS/DCF file.
        /// </summary>
        /// <returns></returns>
        public ArrayList GetSupportedBaudrates()
        {
            ArrayList baudrates = new ArrayList();

            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_10", false))
            {
                // Values are in bit/s. Each BaudRate_<kbit> flag adds its rate in ascending order.
                baudrates.Add((int)10000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_20", false))
            {
                baudrates.Add((int)20000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_50", false))
            {
                baudrates.Add((int)50000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_100", false))
            {
                baudrates.Add((int)100000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_125", false))
            {
                baudrates.Add((int)125000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_250", false))
            {
                baudrates.Add((int)250000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_500", false))
            {
                baudrates.Add((int)500000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_800", false))
            {
                baudrates.Add((int)800000);
            }
            if (_iniFile.ReadBool("DeviceInfo", "BaudRate_1000", false))
            {
                baudrates.Add((int)1000000);
            }
            return baudrates;
        }

        /// <summary>
        /// Gibt die Anzahl der unterstützten Module zurück.
        /// </summary>
        /// <returns></returns>
        public int GetNrOfSupportedModules()
        {
            try
            {
                // A read error counts as no modules.
                return _iniFile.ReadInt("SupportedModules", "NrOfEntries", 0);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Gibt die untere Grenze eines Objective in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public int GetLowLimit(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            // -1 is returned when LowLimit is missing. This cannot be told apart from a real limit
            // of -1.
            return _iniFile.ReadInt(stSectionName, "LowLimit", -1);
        }

        /// <summary>
        /// Gibt die untere Grenze eines Objective in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public int GetLowLimit(int nIndex, int nSubIndex)
        {
            return GetLowLimit(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt die untere Grenze als String eines Objective in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            return _iniFile.ReadString(stSectionName, "LowLimit", "");
        }

        /// <summary>
        /// Gibt die obere Grenze eines Objective in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public int GetHighLimit(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            // Same -1 default for a missing HighLimit.
            return _iniFile.ReadInt(stSectionName, "HighLimit", -1);
        }

        /// <summary>
        /// Gibt die obere Grenze eines Objective als String in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            return _iniFile.ReadString(stSectionName, "HighLimit", "");
        }
        /// <summary>
        /// Gibt die obere Grenze eines Objective in der EDS Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public int GetHighLimit(int nIndex, int nSubIndex)
        {
            return GetHighLimit(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt die Product-Ordernummer für das angegebene SubModule zurück.
        /// </summary>
        /// <param name="modulnr"></param>
        /// <returns></returns>
        public string GetOrderCodeFromModule(int modulnr)
        {
            if (modulnr <= GetNrOfSupportedModules() && modulnr > 0)
            {
                return _iniFile.ReadString("M" + Convert.ToString(modulnr, 10) + "ModuleInfo", "OrderCode", "");
            }
            return "";
        }

        /// <summary>
        /// Gibt der Produktanzeigenamen für das angegebene Submodule zurück.
        /// </summary>
        /// <param name="modulnr"></param>
        /// <returns></returns>
        public string GetProductNameOfModule(int modulnr)
        {

            if (modulnr <= GetNrOfSupportedModules() && modulnr > 0)
            {
                // Inside the valid range a missing name gives "no-name". Out of range gives an
                // empty string.
                return _iniFile.ReadString("M" + Convert.ToString(modulnr, 10) + "ModuleInfo", "ProductName", "no-name");
            }
            return "";
        }

        private void InitializeHasTXPDOs()
        {
            _bHasTXPDOs = false;
            uint maxNrTx = GetNrOfTXPDO();

            // The scan is capped at 256 PDOs. That is the full 0x1800-0x18FF block, however large
            // the header value is.
            if (maxNrTx > 0x100)
                maxNrTx = 0x100;

            // _bHasTXPDOs depends only on the count. Whether one is active is decided separately
            // in the loop, which stops at the first active PDO.
            if (maxNrTx > 0)
            {
                _bHasTXPDOs = true;
                for (int i = 0; i < maxNrTx; i++)
                {
                    _bHasActiveTXPDOs = IsPDOActive(0x1800 + i);
                    if (_bHasActiveTXPDOs)
                        return;
                }
            }
        }

        /// <summary>
        /// Gibt konfigurierten aktiven TXPDO's zurück 
        /// true -> Es gibt min. ein aktives TXPDO
        /// </summary>
        public bool HasActiveTXPDOs()
        {
            return _bHasActiveTXPDOs;
        }

        /// <summary>
        /// gibt konfiguriete TXPDO's zurück
        /// </summary>
        public bool HasTXPDOs()
        {
            return _bHasTXPDOs;
        }


        private void InitializeHasRXPDOs()
        {
            _bHasRXPDOs = false;
            uint maxNrRx = GetNrOfRXPDO();

            // Same 256-PDO cap for receive PDOs, starting at 0x1400.
            if (maxNrRx > 0x100)
                maxNrRx = 0x100;

            if (maxNrRx > 0)
            {
                _bHasRXPDOs = true;
                // The loop stops at the first active RXPDO. If none is active, the flag ends as
                // false from the last checked PDO.
                for (int i = 0; i < maxNrRx; i++)
                {
                    _bHasActiveRXPDOs = IsPDOActive(0x1400 + i);
                    if (_bHasActiveRXPDOs)
                        return;
                }
            }
        }

        /// <summary>
        /// Gibt konfigurierten aktiven RXPDO's zurück 
        /// true -> Es gibt min. ein aktives RXPDO
        /// </summary>
        public bool HasActiveRXPDOs()
        {
            return _bHasActiveRXPDOs;
        }

        /// <summary>
        /// gibt konfiguriete RXPDO's zurück
        /// </summary>
        public bool HasRXPDOs()
        {
            return _bHasRXPDOs;
        }


        /// <summary>
        /// Gibt die Objectmapping der Process-datenobjekte zurück, falls beschrieben.
        /// </summary>
        public bool HasTXPDOMapping()
        {
            if (_bHasTXPDOs)
            {
                uint maxNrTx = GetNrOfTXPDO();
                if (maxNrTx > 0)
                {
                    for (int i = 0; i < maxNrTx; i++)
                    {
                        if (HasObject(0x1A00 + i, -1))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gibt die Objectmapping der Process-datenobjekte zurück, falls beschrieben.
        /// </summary>
        public bool HasRXPDOMapping()
        {
            if (_bHasRXPDOs)
            {
                uint maxNrRx = GetNrOfRXPDO();
                if (maxNrRx > 0)
                {
                    for (int i = 0; i < maxNrRx; i++)
                    {
                        if (HasObject(0x1600 + i, -1))
                            return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Prüfung ob PDO-Objekt konfiguriert wird
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public bool IsPDOActive(int nIndex)
        {
            if ((nIndex >= 0x1400 && nIndex <= 0x15FF) || (nIndex >= 0x1800 && nIndex <= 0x19FF))
            {
                string pszValue = GetValue(nIndex, 1);
                if (!string.IsNullOrWhiteSpace(pszValue))
                {
                    uint cobID = CalcCobID(pszValue);
                    if (cobID == 0)
                        return false;
                    // Bit 31 of a PDO COB-ID marks the PDO as not valid, so a set bit means
                    // inactive. A COB-ID that computes to 0, including unparsable text, is also
                    // treated as inactive.
                    return (!Convert.ToBoolean(cobID & 0x80000000));
                }
            }

            return false;
        }

        /// <summary>
        /// Gibt die Access-Rechte für zusätzliche SDO-Server-Parameter zurück
        /// </summary>
        public List<AccessType> GetSDOServerChannelAccessRights()
        {
            List<AccessType> list = new List<AccessType>();

            // add access rights for default SDO server (0x1200 / 0x20)
            list.Add(AccessType.ACCESS_RO);

            // Extra SDO servers are taken from 0x1201 upward only while they exist. The first
            // missing index ends the list.
            for (int i = 0x1201; i <= 0x127F; i++)
            {
                if (HasObject(i, -1))
                {
                    int subCount = 0;

                    // A server with two or fewer subentries is listed as read-only without
                    // checking access.
                    if ((subCount = GetSubNumber(i, false)) > 2)
                    {
                        bool bReadWrite = true;

                        // Subindex 0 is skipped. Any CONST or unknown subentry makes the channel
                        // read-only.
                        for (int j = 1; j < subCount; j++)
                        {
                            AccessType access = GetAccessType(i, j);

                            if (access == AccessType.ACCESS_UNKNOWN || access == AccessType.ACCESS_CONST)
                            {
                                bReadWrite = false;
                                break;
                            }
                        }
                        
                        if(bReadWrite)
                        {
                            list.Add(AccessType.ACCESS_RW);
                            continue;
                        }
                        else
                        {
                            list.Add(AccessType.ACCESS_RO);
                            continue;
                        }
                    }
                    else
                    {
                        list.Add(AccessType.ACCESS_RO);
                        continue;
                    }
                }
                else
                    break;
            }
            return list;
        }

        /// <summary>
        /// Gibt "dynamic Channel Supported" bool zurück
        /// </summary>
        public bool SupportsDynamicChannels()
        {
            return _iniFile.ReadBool("DeviceInfo", "DynamicChannelsSupported", false);
        }

        /// <summary>
        /// Gibt "groupMessaging" bool zurück
        /// </summary>
        public bool SupportsGroupMessaging()
        {
            return _iniFile.ReadBool("DeviceInfo", "GroupMessaging", false);
        }

        /// <summary>
        /// Prüft ob mehrfache SDO Kanäle unterstützt sind
        /// </summary>
        /// <returns></returns>
        public bool SupportsMultipleSDOChannels()
        {
            List<AccessType> accessList = GetSDOServerChannelAccessRights();
            // Only the list count is tested. The first entry is always the default SDO server.
            return (accessList != null && accessList.Count > 1);
        }

        /// <summary>
        /// Kapselt den unterstützen NodeGuarding.
        /// </summary>
        /// <returns></returns>
        public bool SupportsNodeguarding()
        {
            bool b100c100d = false;
			// Node guarding needs both 0x100C and 0x100D. A read-only object whose default is 0 or
			// unreadable disables it.
			if (HasObject(0x100C, -1) && HasObject(0x100D, -1))
			{
                b100c100d = true;
                uint n100c = 0;
                uint n100d = 0;
                 
                //Abfrage und Kennzeichnung ob 100C und 100D read only ist und diese verwendet 
				//wird als supports Nodeguarding oder nicht
                if (CANopenAccessTypeExtension.IsReadOnly(GetAccessType(0x100C, -1)))
				{
                    try
                    {
                        n100c = GetDefaultUIntValue(0x100C, -1);
                    }
                    catch
                    {   
                    }
                    if (n100c == 0)
						b100c100d = false;
				}
                if (CANopenAccessTypeExtension.IsReadOnly(GetAccessType(0x100D, -1)))
				{
                    try
                    {
                        n100d = GetDefaultUIntValue(0x100D, -1);
                    }
                    catch
                    {   
                    }
                    if (n100d == 0)
						b100c100d = false;
				}
			}
			return b100c100d;
        }

        /// <summary>
        /// HeartbeatProducer belegt aus 1017h
        /// </summary>
        /// <returns></returns>
        public bool SupportsHeartbeatProducing()
        {
			return HasObject(0x1017, -1);
        }

        public bool SupportsHeartbeatConsuming()
        {
			// Heartbeat consuming needs 0x1016 with a subindex 0 and at least one consumer entry
			// beyond it.
			if (HasObject(0x1016, -1) && HasObject(0x1016, 0)
				&& GetSubNumber(0x1016, true) > 1)
				return true;			
			return false;
        }

        public bool SupportsSync()
        {
			return HasObject(0x1005, -1) && HasObject(0x1006, -1);
        }

        public bool Supports29BitSyncCOBID()
        {
			uint n1005;
			bool b1005;

			if (SupportsSync())
			{
                if (!ValueConverter.TryParseUInt(GetValue(0x1005, -1), out n1005))
                    return false;

				// Bit 29 of the SYNC COB-ID selects a 29-bit identifier. Any other bit is masked
				// off before the test.
				n1005 &= (uint)0x20000000;
                try
                {
                    b1005 = Convert.ToBoolean(n1005);
                }
                catch
                {
                    b1005 = false;
                }
			}
			else
                return false;
			return b1005;
        }

        public bool SupportsEmergency()
        {
			return HasObject(0x1014, -1);
        }

        /// <summary>
        /// Berechnet die COB-ID aus einem Eintrag der EDS/DCF-Datei (z.B. $NODEID+0x80).
        /// </summary>
        /// <returns></returns>
        public uint CalcCobID(string stValue)
        {
            int value = 0;
            uint uiReturn = 0;

            try
            {
                stValue = stValue.ToUpperInvariant();
                if (stValue.Contains(" "))
                    stValue = stValue.Replace(" ", "");
                if (stValue.Contains("\""))
                    stValue = stValue.Replace("\"", "");
                if (stValue.Contains("'"))
                    stValue = stValue.Replace("'", "");
                if (stValue.Contains(";"))
                {
                    int semicolon = stValue.IndexOf(';');
                    // A ';' at position 0 is left in place. Only text after a value is cut off as
                    // a comment.
                    if (semicolon > 0)
                        stValue = stValue.Substring(0, semicolon);
                }
                if (stValue.Contains("NODEID"))
                    stValue = stValue.Replace("NODEID", "");
                if (stValue.Contains("NODE-ID"))
                    stValue = stValue.Replace("NODE-ID", "");
                if (stValue.Contains("$"))
                    stValue = stValue.Replace("$", "");

                char[] divider = new char[] { '+', '-', '|' };
                value = 0;
                int index;

                // IndexOfAny starts at position 1, so a leading '+' or '-' stays with its own term
                // instead of ending an empty one. Each pass adds one term and then cuts the string
                // at the next divider. Worked example: CalcCobID("$NODEID+0x180", 5) turns the
                // text into "5+0x180", which splits into "5" and "+0x180". The result is 5 + 0x180
                // = 0x185, provided ValueConverter accepts the 0x prefix.
                while ((index = stValue.IndexOfAny(divider,1)) >= 0 || stValue.Length > 0)
                {
                    string stTmp;
                    int iTmp = 0;
                    uint uiVal = 0;

                    if (index > 0)
                        stTmp = stValue.Substring(0,index);
                    else
                        stTmp = stValue;

                    if (stTmp.StartsWith("-"))
                    {
                        stTmp = stTmp.Substring(1);
                        if (ValueConverter.TryParseInt(stTmp, out iTmp))
                            value += iTmp;
                    }
                    else
                    {
                        if(stTmp.StartsWith("+"))
                            stTmp = stTmp.Substring(1);
                        if (ValueConverter.TryParseUInt(stTmp, out uiVal))
                            value += (int)uiVal;
                    }

                    if (index <= 0) break;
                    stValue = stValue.Substring(index);
                }
                // The signed sum is reinterpreted as uint, so a negative total wraps to a large
                // value.
                uiReturn = (uint)value;
            }
            catch
            {
            }

            // Any exception while parsing yields 0.
            return uiReturn;
        }

        public uint CalcCobID(string stFormula, byte byNodeID)
        {
            stFormula = stFormula.ToLowerInvariant();
            // The formula is lowercased so that "$NODEID" in any case is replaced by the decimal
            // node ID before evaluation.
            stFormula = stFormula.Replace("$nodeid", byNodeID.ToString());
            return CalcCobID(stFormula);
        }

        /// <summary>
        /// Prüft ob ein EmergencyCOBID einen 29Bit Identifier hat.
        /// </summary>
        /// <returns></returns>
        public bool Supports29BitEMCYCOBID()
        {
            string value;
            bool bResult;

            if (SupportsEmergency())
            {
                value = GetValue(0x1014, -1);

                try
                {
                    // Unlike the SYNC and TIME checks, this value goes through CalcCobID. A
                    // $NODEID expression therefore still yields a number whose bit 29 can be
                    // tested.
                    bResult = Convert.ToBoolean(CalcCobID(value) & 0x20000000);
                }
                catch
                {
                    bResult = false;
                }
            }
            else
                return false;
            return bResult;
        }

        /// <summary>
        /// Pruefe ob ein High-Resolution-Timestamp unterstützt wird.
        /// </summary>
        /// <returns></returns>
        public bool SupportsHighResolutionTimestamp()
        {
			return HasObject(0x1013, -1);
        }

        /// <summary>
        /// Prüfe ob Zeitstempel String unterstützt wird.
        /// </summary>
        /// <returns></returns>
        public bool SupportsTimeStamp()
        {
			return HasObject(0x1012, -1);
        }

        /// <summary>
        /// Prüft ob der 1012 Eintrag einen 29bit Identifier unterstützt.
        /// </summary>
        /// <returns></returns>
        public bool Supports29BitTimeCOBID()
        {
			if (SupportsTimeStamp())
			{
                try
                {
                    var str = GetValue(0x1012, -1);
                    uint uiValue = 0;
                    if (!ValueConverter.TryParseUInt(str, out uiValue))
                        return false;
					// Bit 29 of the TIME COB-ID flags a 29-bit identifier. Text that does not
					// parse gives false, not an exception.
					uiValue &= 0x20000000;
					return Convert.ToBoolean(uiValue);
				}
                catch
                {
					//Bei dabei auftreten einer Exception wird einfach false weiterverarbeitet
					return false;
				}
			}

			return false;
        }

        /// <summary>
        /// Gibt InhibitTime für das Emergency vor. (3 priority, 1 reserved).
        /// </summary>
        /// <returns></returns>
        public bool SupportsInhibitTime()
        {
			return HasObject(0x1015, -1);
        }

        /// <summary>
        /// Gibt das Fenster zurück in welchem ein SYNC angenommen wird.
        /// </summary>
        /// <returns></returns>
        public bool SupportsSyncWindowLength()
        {
			return HasObject(0x1007, -1);
        }

		/// <summary>
		/// Gibt die Anzahl der Objekte im angeben Range zurück.
		/// </summary>
		/// <param name="nLowerBound"></param>
		/// <param name="nUpperBound"></param>
		/// <returns></returns>
		public uint GetNumOfObjectsInRange(int nLowerBound, int nUpperBound)
		{
			uint uiTempIndex;
			uint uiCount = 0;

			// Optionale Objekte
			for (int i = 1; i <= _nOptionalObjects; i++)
			{
				uiTempIndex = _iniFile.ReadUInt("OptionalObjects", i.ToString(), 0);
				if (uiTempIndex >= nLowerBound && uiTempIndex <= nUpperBound)
					uiCount++;
			}
			// Pflicht Objekte
			for (int i = 1; i <= _nMandatoryObjects; i++)
			{
				uiTempIndex = _iniFile.ReadUInt("MandatoryObjects", i.ToString(), 0);
				if (uiTempIndex >= nLowerBound && uiTempIndex <= nUpperBound)
					uiCount++;
			}
			//Hersteller spezifische Objekte
			for (int i = 1; i <= _nManufacturerObjects; i++)
			{
				uiTempIndex = _iniFile.ReadUInt("ManufacturerObjects", i.ToString(), 0);
				if (uiTempIndex >= nLowerBound && uiTempIndex <= nUpperBound)
					uiCount++;
			}
			return uiCount;
		}

		/// <summary>
		/// Gibt den Index des Objektes im angeben Range zurück.
		/// </summary>
		/// <param name="nLowerBound"></param>
		/// <param name="nUpperBound"></param>
		/// <param name="iNum"></param>
		/// <returns></returns>
		public uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum)
		{

			// Entries are numbered across sections in the order manufacturer, mandatory, optional.
			// Example: with 3 manufacturer and 2 mandatory objects, iNum 4 reads MandatoryObjects
			// entry 1, and iNum 6 reads OptionalObjects entry 1.
			uint uiRetVal = 0;
			if (iNum <= _nManufacturerObjects)
			{
				//Hersteller spezifische Objekte
				uiRetVal = _iniFile.ReadUInt("ManufacturerObjects", iNum.ToString(), 0);
				if (uiRetVal >= nLowerBound && uiRetVal <= nUpperBound)
					return uiRetVal;
				else
					return 0xFFFF;
			}
			else if (iNum <= (_nManufacturerObjects + _nMandatoryObjects))
			{
				// Pflicht objekte
				iNum -= _nManufacturerObjects;
				uiRetVal = _iniFile.ReadUInt("MandatoryObjects", iNum.ToString(), 0);
				if (uiRetVal >= nLowerBound && uiRetVal <= nUpperBound)
					return uiRetVal;
				else
					return 0xFFFF;
			}
			else
			{
				// Optionale Objekte
				iNum -= (_nManufacturerObjects + _nMandatoryObjects);
				uiRetVal = _iniFile.ReadUInt("OptionalObjects", iNum.ToString(), 0);
				if (uiRetVal >= nLowerBound && uiRetVal <= nUpperBound)
					return uiRetVal;
				else
					return 0xFFFF;
			}
		}

        public uint GetManufacturerObject(int nNum)
		{
			return _iniFile.ReadUInt("ManufacturerObjects", nNum.ToString(), 0);
		}

        /// <summary>
        /// Gibt die Subanzahl eines Datentyps im Object Dictionary zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bAllowGaps"></param>
        /// <returns></returns>
        public int GetSubNumber(int nIndex,int iModule, bool bAllowGaps)
		{
			uint ui = 0;
			try
            {
				string val = _iniFile.ReadString(BuildSectionName(nIndex,-1,iModule,false),"CompactSubObj", "-1");
				if (!string.IsNullOrEmpty(val) && !val.Equals("-1"))
				{
					if (val.Contains(";"))
						val = val.Remove(val.IndexOf(";",StringComparison.InvariantCultureIgnoreCase)).Trim();
					// CompactSubObj gives the number of data subentries. One is added for subindex
					// 0. Example: CompactSubObj=4 gives 5.
					if (ValueConverter.TryParseUInt(val, out ui) && ui > 0)
                        return (int)ui + 1;
                }

                if (bAllowGaps)
                { 
                    //check for maximum sub index with gaps
                    ui = System.Math.Min(ReadUIntValue(nIndex, 0, "0"), 255);
                    if (ui > 0)
                        return ((int)ui + 1);
                }

                // Fallback to the SubNumber key. A trailing ';' comment is cut off, and unparsable
                // text yields 0.
                val = _iniFile.ReadString(BuildSectionName(nIndex, -1, iModule, false), "SubNumber", "0");

                if (val.Contains(";"))
                    val = val.Remove(val.IndexOf(";", StringComparison.InvariantCultureIgnoreCase)).Trim();
                
                if (!ValueConverter.TryParseUInt(val, out ui))
                    ui = 0;

                return (int)ui;
            }
			catch
			{
                // ui may already hold a partly computed value when the exception hits, so the
                // catch returns that rather than a fixed 0.
                return ((int)ui);
            }
        }

        /// <summary>
        /// Gibt die Subanzahl eines Datentypen im Object Dictionary zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="bAllowGaps"></param>
        /// <returns></returns>
        public int GetSubNumber(int nIndex, bool bAllowGaps)
        {
            return GetSubNumber(nIndex, -1, bAllowGaps);
        }

        /// <summary>
        /// Prüft ob es sich um ein optionales Objekt handelt.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static bool IsOptionalObject(int nIndex)
        {
			if (nIndex >= 0x1000 && nIndex <= 0x1FFF)
				return true;
			if (nIndex >= 0x6000 && nIndex <= 0xFFFF)
				return true;
			return false;
		}

        /// <summary>
        /// Prüft ob es sich um ein ManufacturerObjekt handelt.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static bool IsManufacturerObject(int nIndex)
        {
			if (nIndex >= 0x2000 && nIndex <= 0x5FFF)
				return true;
			return false;
		}


        /// <summary>
        /// Gibt den Namen des Parameters, falls vorhanden zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            if (nIndex == -1)
                return GetDataTypeName(nSubIndex);

            string stSectionName;
            bool bCompactSubObj = false;

            if (!bSubExtends && IsCompactSubObject(nIndex, iModule))
            {
                bCompactSubObj = true;

                // Subindex 0 of a compact object gets the fixed name "NrOfObjects". The others get
                // the parent name plus the decimal subindex, e.g. "Value3".
                if (nSubIndex == 0)
                    return "NrOfObjects";

                stSectionName = BuildSectionName(nIndex, -1, iModule, false);
            }
            else
                stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);

            string stName = _iniFile.ReadString(stSectionName, "ParameterName", "");

            // An empty or missing ParameterName becomes "no-name".
            if (stName == "")
                stName = "no-name";
            if (bCompactSubObj && nSubIndex != -1)
                stName += nSubIndex.ToString();

			return stName;
        }

        /// <summary>
        /// Gibt den Namen des Parameters, falls vorhanden zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetParameterName(int nIndex, int nSubIndex)
        {
            return GetParameterName(nIndex, nSubIndex, -1, false);
        }
		
        /// <summary>
        /// Gibt den Denotationsnamen des Parameters, falls vorhanden zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetDenotationName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return _iniFile.ReadString(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "Denotation", "");
		}

        /// <summary>
        /// Gibt den Denotationsnamen des Parameters, falls vorhanden zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetDenotationName(int nIndex, int nSubIndex)
        {
            return GetDenotationName(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt den Namen für das Object EDS/DCF spezifisch zurück.
        /// SubObjekte welche als CompactSubObjects angegeben sind erhalten eine Anhangsnummer.
        /// </summary>
        /// <param name="nIndex"></param>        
        /// <param name="nSubIndex"></param>      
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            if (_bIsCANopenEDS)
                return GetParameterName(nIndex, nSubIndex, iModule, bSubExtends);
            else if (_bIsCANopenDCF)
            {
                // A DCF prefers Denotation and uses ParameterName only when Denotation is empty.
                string returnName = GetDenotationName(nIndex, nSubIndex, iModule, bSubExtends);
                if (string.IsNullOrEmpty(returnName))
                    returnName = GetParameterName(nIndex, nSubIndex, iModule, bSubExtends);
                return returnName;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Gibt den Namen für das Object EDS/DCF spezifisch zurück.
        /// SubOjekte welche als CompactSubObjects angegeben sind erhalten eine Anhangsnummer.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetObjectName(int nIndex, int nSubIndex)
        {
            return GetObjectName(nIndex, nSubIndex, -1, false);
		}

        /// <summary>
        /// Gibt den Objecttyp eines Objectes zurück, falls vorhanden.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public int GetObjectType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stReturn = string.Empty;
			uint uiValue = 0;
            // Every subentry of a compact object reports object type 7.
            if (IsCompactSubObject(nIndex, iModule) && nSubIndex != -1)
                return 7;	
            
            stReturn = _iniFile.ReadString(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "ObjectType", "0");

            if (ValueConverter.TryParseUInt(stReturn, out uiValue))
                return (int)uiValue;
            else
                return -1;
        }

        /// <summary>
        /// Gibt den Objecttyp eines Objectes zurück, falls vorhanden.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public int GetObjectType(int nIndex, int nSubIndex)
        {
            return GetObjectType(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt den Datentypindex eines Objektes zurück, falls bei der Enum mit dem angegeben Datentypindex übereinstimmt.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName;
            uint ulValue = 0;

            if (IsCompactSubObject(nIndex, iModule))
            {
                // Subindex 0 of a compact object is always UNSIGNED8. All other subindices share
                // the parent's DataType.
                if (nSubIndex == 0)
                    return (int)CanDataType.UNSIGNED8;

                stSectionName = BuildSectionName(nIndex, -1, iModule, bSubExtends);
            }
            else
                stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);

            if (ValueConverter.TryParseUInt(_iniFile.ReadString(stSectionName, "DataType", "0"), out ulValue))
                return (int)ulValue;
            else
                return -1;
        }

        /// <summary>
        /// Gibt den Datentypindex eines Objektes zurück, falls bei der Enum mit dem angegeben Datentypindex übereinstimmt.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public int GetDataTypeIndex(int nIndex, int nSubIndex)
        {
            return GetDataTypeIndex(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt den Dateinamen der Geraetebeschreibungsdatei (EDS/DCF) zurück.
        /// </summary>
        /// <returns></returns>
        public string GetFileName()
        {
            if (!string.IsNullOrWhiteSpace(_stFilePath))
            {
                return Path.GetFileName(_stFilePath);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Gibt den Dateinamen ohne Endung der Gerätebeschreibungsdatei (EDS/DCF) zurück.
        /// </summary>
        /// <returns></returns>
        public string GetFileNameWithoutSuffix()
        {
            if (!string.IsNullOrWhiteSpace(_stFilePath))
            {
                return Path.GetFileNameWithoutExtension(_stFilePath);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gibt die Granularität zurück.
        /// </summary>
        /// <returns></returns>
        public ushort GetGranularity()
        {
			uint uiValue = 0;
			// The cast to ushort keeps only the low 16 bits of a larger value.
			if (ValueConverter.TryParseUInt(_iniFile.ReadString("DeviceInfo", "Granularity", "0"), out uiValue))
				return (ushort)uiValue;
			else
                return 0;
        }

        /// <summary>
        /// Gibt den Enum Typ eines Objektes zurück, falls bei der Enum mit dem angegeben Datentypindex übereinstimmt.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public CanTypeclass GetDataType(int nIndex, int nSubIndex)
        {
            return GetDataType(nIndex, nSubIndex, -1, false);
        }


        /// <summary>
        /// Gibt den Enum Typ eines Objektes zurück, falls bei der Enum mit dem angegeben Datentypindex übereinstimmt.
        /// </summary>
        /// <returns></returns>
        public CanTypeclass GetDataType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
			uint uiReturn;

            // A negative index means nSubIndex already holds a data type code.
            if (nIndex < 0)
                uiReturn = (uint)nSubIndex;
            else
			    uiReturn = (uint)GetDataTypeIndex(nIndex, nSubIndex, iModule, bSubExtends);
			switch (uiReturn)
			{
                //Signed Basistyp
                case ((uint)CanDataType.BOOLEAN):
                    return CanTypeclass.TYPE_BOOL;
                case ((uint)CanDataType.INTEGER8):
                    return CanTypeclass.TYPE_SINT;
                case ((uint)CanDataType.INTEGER16):
                    return CanTypeclass.TYPE_INT;
                case ((uint)CanDataType.INTEGER32):
                    return CanTypeclass.TYPE_DINT;
                //Unsigned Basistyp
                case ((uint)CanDataType.UNSIGNED8):
                    return CanTypeclass.TYPE_USINT;
                case ((uint)CanDataType.UNSIGNED16):
                    return CanTypeclass.TYPE_UINT;
                case ((uint)CanDataType.UNSIGNED32):
                    return CanTypeclass.TYPE_UDINT;
                //Float Typ
				case ((uint)CanDataType.REAL32):
					return CanTypeclass.TYPE_REAL;
                //String
                case ((uint)CanDataType.VISIBLE_STRING):
                    return CanTypeclass.TYPE_STRING;
                case ((uint)CanDataType.OCTET_STRING):
                    return CanTypeclass.TYPE_OCTET_STRING;
                case ((uint)CanDataType.UNICODE_STRING):
                    return CanTypeclass.TYPE_UNICODE_STRING;
                //Andere
                case ((uint)CanDataType.TIME_OF_DAY):
                    return CanTypeclass.TYPE_TOD;
                case ((uint)CanDataType.TIME_DIFFERNCE):
                    return CanTypeclass.TYPE_TIME;
                case ((uint)CanDataType.DOMAIN):
                    return CanTypeclass.TYPE_DOMAIN;               
				
				//Signed Basic
				case ((uint)CanDataType.REAL64):
					return CanTypeclass.TYPE_LREAL;
				case ((uint)CanDataType.INTEGER64):
					return CanTypeclass.TYPE_LINT;
				//Unsigned Basic
				case ((uint)CanDataType.UNSIGNED64):
					return CanTypeclass.TYPE_ULINT;
				
                //Arraytypen
                case ((uint)CanDataType.RESERVED16):
                case ((uint)CanDataType.RESERVED18):
                case ((uint)CanDataType.RESERVED19):
                case ((uint)CanDataType.RESERVED20):
                case ((uint)CanDataType.RESERVED22):
                case ((uint)CanDataType.RESERVED24):
                case ((uint)CanDataType.RESERVED25):
                case ((uint)CanDataType.RESERVED26):
					return CanTypeclass.TYPE_ARRAY;
				
				// Types not listed, including strings of unknown kind, are treated as arrays.
				default:
					return CanTypeclass.TYPE_ARRAY;
			}
		}

        /// <summary>
        /// Gibt die Anzahl an Bits für den Datentyp zurück.
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public int GetBitsOfDatatype(int datatype)
        {
			switch (datatype)
			{
                case ((int)CanDataType.BOOLEAN):
					return 1;

                case ((int)CanDataType.INTEGER8):
                case ((int)CanDataType.UNSIGNED8):
					return 8;

                case ((int)CanDataType.INTEGER16):
                case ((int)CanDataType.UNSIGNED16):
					return 16;

				case ((int)CanDataType.INTEGER32):
                case ((int)CanDataType.UNSIGNED32):
                case ((int)CanDataType.REAL32):
					return 32;

				case ((int)CanDataType.RESERVED16):
                case ((int)CanDataType.RESERVED22):
					return 24;


				case ((int)CanDataType.REAL64):
                case ((int)CanDataType.INTEGER64):
                case ((int)CanDataType.UNSIGNED64):
					return 64;

				case ((int)CanDataType.RESERVED18):
                case ((int)CanDataType.RESERVED24):
					return 40;

				case ((int)CanDataType.RESERVED19):
                case ((int)CanDataType.RESERVED25):
					return 48;

				case ((int)CanDataType.RESERVED20):
                case ((int)CanDataType.RESERVED26):
					return 56;

                case ((int)CanDataType.TIME_OF_DAY):
                case ((int)CanDataType.TIME_DIFFERNCE):
					return 48;
				// 0 signals a type without a fixed bit width, such as strings and domains.
				default:
					return 0;
			}
		}

        /// <summary>
        /// Erstellt einen Sectionnamen für die EDS/DCF-Datei.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        private string BuildSectionName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName = string.Empty;

            // Module section names are built only when the file declares modules. With iModule >=
            // 1 and no modules the result is an empty string, which matches no section.
            if (iModule >= 1)
            {
                if (_bHasModules)
                {
                    if (bSubExtends)
                        stSectionName = "M" + iModule.ToString() + "SubExt" + Convert.ToString(nIndex, 16);
                    else
                    {
                        // Fixed objects use "M<n>Fixed<hex>" and "M<n>Fixed<hex>sub<hex>".
                        // Example: "M3Fixed6000sub1".
                        if (nSubIndex < 0)
                            stSectionName = "M" + iModule.ToString() + "Fixed" + Convert.ToString(nIndex, 16);
                        else
                            stSectionName = "M" + iModule.ToString() + "Fixed" + Convert.ToString(nIndex, 16) + "sub" + Convert.ToString(nSubIndex, 16);
                    }
                }
            }
            else
            {
                    // A plain object uses its lowercase hex index, e.g. "1018". A subentry appends
                    // "sub" and the hex subindex, e.g. "1018sub2".
                    if (nSubIndex < 0)
                        stSectionName = Convert.ToString(nIndex, 16);
                    else
                        stSectionName = Convert.ToString(nIndex, 16) + "sub" + Convert.ToString(nSubIndex, 16);
            }

        return stSectionName;
        }
        /// <summary>
        /// Gibt den Zugriffstyp eines Objektes zurück, falls Null wird ein RO zurückgegeben.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public AccessType GetAccessType(int nIndex, int nSubIndex)
        {
            return GetAccessType(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt den Zugriffstyp eines Objektes zurück, falls Null wird ein RO zurückgegeben.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public AccessType GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stValue = GetAccessTypeString(nIndex, nSubIndex, iModule, bSubExtends);

            // An empty or unknown access string maps to read-only, so unknown input never grants
            // write access.
            if (string.IsNullOrEmpty(stValue))
                return AccessType.ACCESS_RO;
            stValue = stValue.Trim().ToUpperInvariant();

            if (stValue.Equals("RO"))
                return AccessType.ACCESS_RO;
            else if (stValue.Equals("WO"))
                return AccessType.ACCESS_WO;
            else if (stValue.Equals("RW"))
                return AccessType.ACCESS_RW;
            else if (stValue.Equals("RWR"))
                return AccessType.ACCESS_RWR;
            else if (stValue.Equals("RWW"))
                return AccessType.ACCESS_RWW;
            else if (stValue.Equals("CONST"))
                return AccessType.ACCESS_CONST;
            else
                return AccessType.ACCESS_RO;
        }

        /// <summary>
        /// Gibt den Zugriffstyp eines angegebenen Objektes als String zurück, falls vorhanden.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetAccessTypeString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName;
            if (!bSubExtends && IsCompactSubObject(nIndex, iModule))
            {
                // Subindex 0 of a compact object is always read-only. All other subindices inherit
                // the parent's AccessType.
                if (nSubIndex == 0)
                    return "RO";

                stSectionName = BuildSectionName(nIndex, -1, iModule, false);
            }
            else
                stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
                
            return IniFileHelper.TrimString(_iniFile.ReadString(stSectionName, "AccessType", "RO"));
        }

        /// <summary>
        /// Gibt den Zugriffstyp eines angegebenen Objektes als String zurück, falls vorhanden.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetAccessTypeString(int nIndex, int nSubIndex)
        {
            return GetAccessTypeString(nIndex, nSubIndex, -1, false);
		}

        /// <summary>
        /// Gibt den dokumentierten Defaultwert für ein Objekt wieder, falls CompactSubObj auf 1 gesetzt ist.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string sectionName;
            int retValue = 0;

            if (!bSubExtends && IsCompactSubObject(nIndex,iModule, out retValue))
            {
                // For a compact object, the default of subindex 0 is the CompactSubObj count
                // itself.
                if (nSubIndex == 0)
                    return retValue.ToString();

                sectionName = BuildSectionName(nIndex, -1, iModule, false);
            }
            else
                sectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            
            return (_iniFile.ReadString(sectionName, "DefaultValue", ""));
        }

        /// <summary>
        /// Gibt den dokumentierten Defaultwert für ein Objekt wieder.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetDefaultValue(int nIndex, int nSubIndex)
        {
            return GetDefaultValue(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Die Identifikationsnummer eines Moduls erfragen.
        /// </summary>
        /// <param name="iModule">Number of the module</param>
        /// <param name="uiIdentNr">Identification Number</param>
        /// <returns>true = successfully</returns>
        public bool GetModuleIdentNumber(int iModule, out ushort uiIdentNr)
        {
            // The ident number always comes from object 0x1027 in the module's SubExt section,
            // truncated to 16 bits.
            string stSection = "M" + iModule.ToString() + "SubExt1027";

            string stValue = _iniFile.ReadString(stSection, "DefaultValue", "");
            UInt32 uiIndent = 0;
            if (ValueConverter.TryParseUInt(stValue, out uiIndent))
            {
                uiIdentNr = (UInt16)uiIndent;
                return true; 
            }

            uiIdentNr = 0;
            return false;
        }

        /// <summary>
        /// Modulnummer in Abhängigkeit von der Identifikationsnummer ermitteln
        /// Es werden alle MIDs zurückgegeben.
        /// </summary>
        /// <param name="usIdentNumber"></param>
        /// <returns></returns>
        public List<UInt16> GetModuleIdsByIdentNr(UInt16 usIdentNumber)
        {
            List<UInt16> mids;
            if(_dtModuleIdentNumbers == null)
            {
                _dtModuleIdentNumbers = new Dictionary<ushort, List<ushort>>();
                int iModulCount = GetNrOfSupportedModules();
                if (iModulCount > 0)
                {
                    for(int i = 1; i <= iModulCount; i++)
                    {
                        UInt16 uiIdentNumber = 0;
                        if(GetModuleIdentNumber(i, out uiIdentNumber))
                        {
                            // The ident-to-module map is built lazily on the first call and kept
                            // afterwards. Several modules may share one ident number.
                            if (!_dtModuleIdentNumbers.ContainsKey(uiIdentNumber))
                            {
                                _dtModuleIdentNumbers.Add(uiIdentNumber, new List<UInt16>());
                            }
                            _dtModuleIdentNumbers[uiIdentNumber].Add((UInt16)i);
                        }
                    }
                }
            }

            if(!(_dtModuleIdentNumbers.TryGetValue(usIdentNumber, out mids)))
            {
                mids = new List<UInt16>();
            }

            return mids;
        }

        /// <summary>
        /// Modulnummer in Abhängigkeit von der Identifikationsnummer ermitteln
        /// </summary>
        /// <param name="uiIdentNumber">ident number of the module</param>
        /// <returns>module number -1 if ident number does not exist</returns>
        public int GetModuleIdByIdentNr(UInt16 uiIdentNumber)
        {
            List<UInt16> mids = GetModuleIdsByIdentNr(uiIdentNumber);
            int value = -1;
            if(mids.Count > 0)
            {
                // The lowest module number with this ident is returned, because modules are added
                // in ascending order.
                value = mids[0];
            }

            return value;
        }

        /// <summary>
        /// Gibt den Defaultintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public int GetDefaultIntValue(int nIndex, int nSubIndex, int iModule = -1, bool bSubExtends = false)
        {
            return ReadIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, "0");
        }

        /// <summary>
        /// Gibt den Defaultuintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public uint GetDefaultUIntValue(int nIndex, int nSubIndex, int iModule = -1, bool bSubExtends = false)
        {
            return ReadUIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, "0");
        }

        /// <summary>
        /// Gibt den Parameterwert eines angegebenen Objektes zurück, falls vorhanden.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetParameterValue(int nIndex, int nSubIndex, int iModule = -1, bool bSubExtends = false)
        {
            return (_iniFile.ReadString(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "ParameterValue", ""));
        }

        /// <summary>
        /// Gibt den Parameterintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public int GetParameterIntValue(int nIndex, int nSubIndex, int iModule = -1, bool bSubExtends = false)
        {
            return ReadIntParameterValue(nIndex, nSubIndex, iModule, bSubExtends, "0");
        }

        /// <summary>
        /// Gibt den Parameteruintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public uint GetParameterUIntValue(int nIndex, int nSubIndex, int iModule = -1, bool bSubExtends = false)
        {
            return ReadUIntParameterValue(nIndex, nSubIndex, iModule, bSubExtends, "0");
        }

        /// <summary>
        /// Vereinheitlicht EDS/DCF-Objectdefaultwert .
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public string GetValue(int nIndex, int nSubIndex)
        {
            return GetValue(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Vereinheitlicht EDS/DCF-Objectdefaultwert .
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string value;
            // In an EDS only DefaultValue counts. In a DCF, ParameterValue wins if the key exists,
            // even when it is empty.
            if (_bIsCANopenEDS)
            {
                value = GetDefaultValue(nIndex, nSubIndex, iModule, bSubExtends);

            }
            else
            {
                if (HasParameterValue(nIndex, nSubIndex, iModule, bSubExtends))
                    value = GetParameterValue(nIndex, nSubIndex, iModule, bSubExtends);
                else
                    value = GetDefaultValue(nIndex, nSubIndex, iModule, bSubExtends);
            }
            return value;
        }
		
        /// <summary>
        /// Gibt den IntValue zurück, der Bezug wird auf den pszDefault oder ParameterValue aufgebaut.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public int ReadIntValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadIntValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt den IntValue zurück, der Bezug wird auf den pszDefault oder ParameterValue aufgebaut.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public int ReadIntValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
            // Same EDS/DCF precedence as GetValue, applied to integers.
            if (_bIsCANopenEDS)
                return ReadIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
            else
            {
                if (HasParameterValue(nIndex, nSubIndex, iModule, bSubExtends))
                    return ReadIntParameterValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
                else
                    return ReadIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
            }
        }
		
        /// <summary>
        /// Gibt den UintValue zurück, der Bezug wird auf den pszDefault oder ParameterValue aufgebaut.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public uint ReadUIntValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadUIntValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt den UintValue zurück, der Bezug wird auf den pszDefault oder ParameterValue aufgebaut.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="pszDefault"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public uint ReadUIntValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
			if (_bIsCANopenEDS)
				return ReadUIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
			else
			{
                if (HasParameterValue(nIndex, nSubIndex, iModule, bSubExtends))
                    return ReadUIntParameterValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
                else
                    return ReadUIntDefaultValue(nIndex, nSubIndex, iModule, bSubExtends, pszDefault);
            }
        }

        /// <summary>
        /// Prüft, ob ein Parameterintrag existiert, falls ja true.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
		/// <param name="bSubExtends"></param>
		/// <returns></returns>
		private bool HasParameterValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			bool bValue = false;
			try
			{
				// Only the existence of the ParameterValue key is checked, not its content. Lookup
				// errors count as absent.
				IniSection pSection = _iniFile.iniFile.ReadSection(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends));
				if (pSection != null)
					bValue = pSection.HasEntry("ParameterValue");

			}
			catch
			{
			}
			return bValue;
		}

        /// <summary>
        /// Gibt den Defaultintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public int ReadIntDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
            int iDefault = 0;
            try
            {
                // Unparsable default text falls back to 0. The catch returns that default when
                // reading the entry throws.
                if(!ValueConverter.TryParseInt(pszDefault, out iDefault))
                    iDefault = 0;
                return _iniFile.ReadInt(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "DefaultValue", iDefault);
            }
            catch
            {
                return iDefault;
            }
        }
        public int ReadIntDefaultValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadIntDefaultValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt den Defaultuintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public uint ReadUIntDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
			uint iDefault = 0;
			try
			{
                if(!ValueConverter.TryParseUInt(pszDefault, out iDefault))
                    iDefault = 0;

                return _iniFile.ReadUInt(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "DefaultValue", iDefault);
			}
			catch
			{
				return iDefault;
			}
        }
        public uint ReadUIntDefaultValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadUIntDefaultValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt den Parameterintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public int ReadIntParameterValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
            int iDefault = 0;
            try
            {
                if (!ValueConverter.TryParseInt(pszDefault, out iDefault))
                    iDefault = 0;

                return _iniFile.ReadInt(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "ParameterValue", iDefault);
            }
            catch
            {
                return iDefault;
            }
        }
        public int ReadIntParameterValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadIntParameterValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt den Parameteruintwert zurück; falls nicht vorhanden wird der first Parameter forgereicht.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <param name="pszDefault"></param>
        /// <returns></returns>
        public uint ReadUIntParameterValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends, string pszDefault)
        {
			uint iDefault = 0;
			try
			{
                if (!ValueConverter.TryParseUInt(pszDefault, out iDefault))
                    iDefault = 0;

                return _iniFile.ReadUInt(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends), "ParameterValue", iDefault);
			}
			catch
			{
				return iDefault;
			}
        }
        public uint ReadUIntParameterValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return ReadUIntParameterValue(nIndex, nSubIndex, -1, false, pszDefault);
        }

        /// <summary>
        /// Gibt die Default PDO Mapping Informationen aus einer EDS/DCF-Datei als Referenzwert zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="nMapIndex"></param>
        /// <param name="nMapSubIndex"></param>
        /// <param name="nMapLength"></param>
        /// <returns></returns>
        public bool GetDefaultMapping(int nIndex, int nSubIndex, out uint nMapIndex, out uint nMapSubIndex, out uint nMapLength)
        {
            nMapIndex = 0;
            nMapSubIndex = 0;
            nMapLength = 0;

            // Only mapping objects are accepted: 0x1600-0x17FF for receive and 0x1A00-0x1BFF for
            // transmit. The next check rejects the parameter range between them.
            if (nIndex < 0x1600 || nIndex > 0x1BFF)
            {
                return false;
            }

            if (nIndex > 0x17FF && nIndex < 0x1A00)
            {
                return false;
            }
            // This reads the EDS DefaultValue even in a DCF. GetMapping reads the effective value
            // instead.
            uint uiMapValue = (uint)ReadIntDefaultValue(nIndex, nSubIndex, "0");
            if (uiMapValue != 0)
            {
                // The 32-bit mapping entry splits into object index, subindex and bit length.
                // Example: 0x60000108 gives index 0x6000, subindex 0x01 and length 8 bits.
                nMapIndex = (uiMapValue & 0xFFFF0000) >> 16;         // Objektnr
                nMapSubIndex = (uiMapValue & 0x0000FF00) >> 8;       // SubIndex
                nMapLength = uiMapValue & 0x000000FF;              // Anz. der Bits
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt die PDO Mapping Informationen aus einer EDS/DCF-Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="nMapIndex"></param>
        /// <param name="nMapSubIndex"></param>
        /// <param name="nMapLength"></param>
        /// <returns></returns>
        public bool GetMapping(int nIndex, int nSubIndex, out uint nMapIndex, out uint nMapSubIndex, out uint nMapLength)
        {
            nMapIndex = 0;
            nMapSubIndex = 0;
            nMapLength = 0;

            if (nIndex < 0x1600 || nIndex > 0x1BFF)
                return false;
            if (nIndex > 0x17FF && nIndex < 0x1A00)
                return false;

            // This goes through ReadIntValue, so a DCF ParameterValue takes precedence over
            // DefaultValue. A value of 0 means the entry is unmapped, and the method returns
            // false.
            uint uiMapValue = (uint)ReadIntValue(nIndex, nSubIndex, "0");
            if (uiMapValue != 0)
            {
                nMapIndex = (uiMapValue & 0xFFFF0000) >> 16; // Objektnr					
                nMapSubIndex = (uiMapValue & 0x0000FF00) >> 8; // SubIndex				
                nMapLength = uiMapValue & 0x000000FF; // Anz. der Bits					
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gibt eine Liste der verfügbaren Objekte im angegeben Bereich zurück.
        /// </summary>
        /// <param name="StartIndex"></param>
        /// <param name="EndIndex"></param>
        /// <returns></returns>
        public IList<int> GetAvailableObjects(int StartIndex, int EndIndex)
        {
            List<int> resultList = new List<int>();
            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex <= EndIndex)
            {
                for (int i = StartIndex; i <= EndIndex; i++)
                {
                    if (HasObject(i, -1))
                        resultList.Add(i);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Gibt die verfügbaren Rx PDO-Parameter zurück.
        /// </summary>
        /// <returns></returns>
        public IList<int> GetAvailableRPDOs()
        {
            return this.GetAvailableObjects(0x1400, 0x15FF);
        }
        
        /// <summary>
        /// Gibt die verfügbaren Tx Pdo Parameter zurück.
        /// </summary>
        /// <returns></returns>
        public IList<int> GetAvailableTPDOs()
        {
            return this.GetAvailableObjects(0x1800, 0x19FF);
        }
        
        /// <summary>
        /// Gibt die verfügbaren Safety Transmission Data Objects zurück (0x1300-0x1340).
        /// </summary>
        /// <returns></returns>
        public IList<int> GetAvailableSRDOs()
        {
            return this.GetAvailableObjects(0x1300, 0x1340);
        }

        /// <summary>
        /// Gibt die PDO Mapping Informationen aus einer EDS/DCF-Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public bool GetPDOMapping(int nIndex, int nSubIndex)
        {
            return GetPDOMapping(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Gibt die PDO Mapping Informationen aus einer EDS/DCF-Datei zurück.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            string stSectionName;
            bool bStatus = false;

            if (!bSubExtends && IsCompactSubObject(nIndex, -1))
            {
                // Subindex 0 of a compact object is never mappable.
                if (nSubIndex == 0)
                    return false;

                stSectionName = BuildSectionName(nIndex, -1, iModule, false);
            }
            else
                stSectionName = BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends);
            
            if (ValueConverter.TryParseBool(_iniFile.ReadString(stSectionName, "PDOMapping", "0"),out bStatus))
                return bStatus;
            else
                return false;
        }

        private bool IsCompactSubObject(int nIndex, int iModule, out int nSubCount)
        {
            nSubCount = 0;

            string stIsCompactSubObj = _iniFile.ReadString(BuildSectionName(nIndex, -1, iModule, false), "CompactSubObj", "-1");

            if (!string.IsNullOrEmpty(stIsCompactSubObj) && !stIsCompactSubObj.Equals("-1"))
            {
                if (stIsCompactSubObj.Contains(";"))
                    stIsCompactSubObj = stIsCompactSubObj.Remove(stIsCompactSubObj.IndexOf(";")).Trim();
                try
                {
                    uint uiTemp = 0;
                    if(ValueConverter.TryParseUInt(stIsCompactSubObj, out uiTemp))
                        nSubCount = (int)uiTemp;
                }
                catch
                {
                }

                if (nSubCount > 0)
                    return true;
            }

            return false;
        }

        private bool IsCompactSubObject(int nIndex, int iModule)
        {
            int nDummy = 0;
            return IsCompactSubObject(nIndex, iModule, out nDummy);
        }

        /// <summary>
        /// Prüft ob eine Dummyverwendung eingetragen ist.
        /// </summary>
        /// <param name="nDataTypeIndex"></param>
        /// <returns></returns>
        public bool IsDataTypeMappable(int nDataTypeIndex)
        {
            string stKey = "Dummy" + nDataTypeIndex.ToString();

            // With no DummyUsage entry, the type counts as mappable.
            return _iniFile.ReadBool("DummyUsage", stKey, true);
        }

        /// <summary>
        /// Geraete Anzeigename nach eine CANopen Geraeteprofil (z.B von Eingangs-, 
        /// Ausgangs-, Fehlermodul) in der EDS/DCF Datei
        /// </summary>
        /// <returns></returns>
        public string GetProductName()
        {
            return _stProductName;
        }

        #region Eigenschaften für eine DCF-Datei
        /// <summary>
        /// Prüft ob die DCF-Datei eine Liste der Knoten enthält.
        /// </summary>
        /// <returns></returns>
        public bool DCFHasModuleList()
        {
            // Only the presence of NrOfEntries is tested. An entry of 0 still counts as having a
            // list.
            if (string.IsNullOrEmpty(_iniFile.ReadString("ConnectedModules", "NrOfEntries")))
                return false;
            return true;
        }

        /// <summary>
        /// Gibt die Knotenliste Eine DCF-Datei zurück.
        /// </summary>
        /// <returns></returns>
        public List<UInt16> DCFGetModuleList()
        {
            string stValue = _iniFile.ReadString("ConnectedModules", "NrOfEntries");
            List<UInt16> ModuleList = new List<UInt16>();

            if (!string.IsNullOrEmpty(stValue))
            {
                int iNrOfModules = 0;
                iNrOfModules = _iniFile.ReadInt("ConnectedModules", "NrOfEntries", 0);
                for (int iCount = 1; iCount <= iNrOfModules; iCount++)
                {
                    int iClient = _iniFile.ReadInt("ConnectedModules", iCount.ToString(), -1);
                    // A single missing or non-positive entry discards the whole list, so callers
                    // get either every node or none.
                    if (iClient > 0)
                        ModuleList.Add(((UInt16)iClient));
                    else
                    {
                        ModuleList.Clear();
                        return ModuleList;
                    }
                }
            }
            return ModuleList;
        }
        /// <summary>
        /// Node Name einer DCF-Datei.
        /// </summary>
        public string DCFGetNodeName()
        {
            return _iniFile.ReadString("DeviceComissioning", "NodeName", "");
        }

        /// <summary>
        /// Node ID einer DCF-Datei.
        /// </summary>
        public byte DCFGetNodeId()
        {
			string pszValue = _iniFile.ReadString("DeviceComissioning", "NodeID", "");
			uint uiValue = 0;

			// Node IDs above 255 are not truncated. They give 0, as unparsable text does.
			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= byte.MaxValue)
				return ((byte)uiValue);
			else
				return (0);
        }

        /// <summary>
        /// Baudrate einer DCF-Datei.
        /// </summary>
        public ushort DCFGetBaudrate()
        {
			string pszValue = _iniFile.ReadString("DeviceComissioning", "Baudrate", "");
			uint uiValue = 0;

			// Values above 65535 give 0 rather than a truncated baud rate.
			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= ushort.MaxValue)
				return ((ushort)uiValue);
			else
				return (0);
        }

        /// <summary>
        /// Manager-Eigenschaft einer DCF-Datei.
        /// </summary>
        public bool DCFIsCANopenManager()
        {
			string pszValue = _iniFile.ReadString("DeviceComissioning", "CANopenManager", "");
			bool bValue = false;

			if (ValueConverter.TryParseBool(pszValue, out bValue))
				return (bValue);
			else
				return (false);
        }
        #endregion


        /// <summary>
        /// Gibt den Herstellernamen an.
        /// </summary>
        /// <returns></returns>
        public string GetVendorName()
        {
			return _iniFile.ReadString("DeviceInfo", "VendorName", "").Replace("\"","").Replace("'","");
        }

        /// <summary>
        /// Gibt die Herstellernummer an.
        /// </summary>
        /// <param name="uiVendorNumber"></param>
        /// <returns></returns>
        public bool GetVendorNumber(out uint uiVendorNumber)
        {
            uiVendorNumber = 0;            
            bool bOk = false;
            try
            {
                // Vendor from 0x1018 sub 1 first. A zero or missing value falls back to
                // VendorNumber, then VendorID in [DeviceInfo].
                if (HasObject(0x1018, 1))
                {
                    bOk = true;
                    uiVendorNumber = GetDefaultUIntValue(0x1018, 1);
                }

            }
            catch
            {
            }

            if (uiVendorNumber == 0)
            {
                string pszValue = _iniFile.ReadString("DeviceInfo", "VendorNumber", "");
                if (string.IsNullOrEmpty(pszValue))
                    pszValue = _iniFile.ReadString("DeviceInfo", "VendorID", "");

                if (ValueConverter.TryParseUInt(pszValue, out uiVendorNumber))
                {
                    bOk = true;
                }
            }

            return bOk;
        }

        /// <summary>
        /// Gibt die Produktnummer zurück.
        /// </summary>
        /// <param name="uiProductNumber"></param>
        /// <returns></returns>
        public bool GetProductNumber(out uint uiProductNumber)
        {
            uiProductNumber = 0;
            string pszValue;
            bool bOk = false;
            try
            {
                // Product code from 0x1018 sub 2 first. The [DeviceInfo] entry is used only when
                // that yields 0.
                if (HasObject(0x1018, 2))
                {
                    bOk = true;
                    uiProductNumber = GetDefaultUIntValue(0x1018, 2);
                }
            }
            catch
            {              
            }

            if (uiProductNumber == 0)
            {
                pszValue = _iniFile.ReadString("DeviceInfo", "ProductNumber", "");

                if (!ValueConverter.TryParseUInt(pszValue, out uiProductNumber))
                {
                    var sb = new StringBuilder();
                    // When the product number does not parse, only its digits are kept. Example:
                    // "AB-123" becomes 123. Text without digits leaves 0 and false.
                    foreach (var c in pszValue)
                    {
                        if (char.IsNumber(c))
                            sb.Append(c);
                    }
                    pszValue = sb.ToString();
                    
                    if (ValueConverter.TryParseUInt(pszValue, out uiProductNumber))
                        bOk = true;
                }
                else
                    bOk = true;
            }

            return bOk;
        }

        /// <summary>
        /// Gibt die Produktversion nach der CiA301 Norm als String zurück.
        /// !!Die CiA301 spezifiziert das Feld ProductVersion nicht mehr!!
        /// </summary>
        /// <returns></returns>
        [Obsolete("ProductVersion is no specified field by CiA.")]
        public string GetProductVersion()
        {
            return _iniFile.ReadString("DeviceInfo", "ProductVersion", "");
        }

        /// <summary>
        /// Gibt die OrderCode zurück.
        /// </summary>
        /// <returns></returns>
        public string GetOrderCode()
        {
            return _iniFile.ReadString("DeviceInfo", "OrderCode", "");                
        }

        /// <summary>
        /// Gibt die Produktrevisionsnummer als uint zurück.
        /// </summary>
        /// <param name="uiProductRevision"></param>
        /// <returns></returns>
        public bool GetProductRevision(out uint uiProductRevision)
        {
            string stTemp = string.Empty;
            bool bOk = false;

            uiProductRevision = 0;
            try
            {
                // Revision from 0x1018 sub 3 first, then RevisionNumber, then ProductRevision in
                // [DeviceInfo].
                if (HasObject(0x1018, 3))
                {
                    bOk = true;
                    uiProductRevision = GetDefaultUIntValue(0x1018, 3);
                }
            }
            catch
            {
            }

            if (uiProductRevision == 0)
            {
                try
                {
                    stTemp = _iniFile.ReadString("DeviceInfo", "RevisionNumber", "");
                    if (string.IsNullOrEmpty(stTemp))
                        stTemp = _iniFile.ReadString("DeviceInfo", "ProductRevision", "");

                    if (ValueConverter.TryParseUInt(stTemp, out uiProductRevision))
                    {
                        bOk = true;
                    }
                }
                catch
                {
                }

            }
            return bOk;
        }

        /// <summary>
        /// Gibt die Dateiversion zurück.
        /// </summary>
        /// <param name="byFileVersion"></param>
        /// <returns></returns>
        public bool GetFileVersion(out byte byFileVersion)
        {
            string stFileVersion = _iniFile.ReadString("FileInfo", "FileVersion", "");
            uint uiVersion = 0;
            byFileVersion = 0;

            if (string.IsNullOrEmpty(stFileVersion))
                return false;

            // Values above 255 are rejected rather than truncated, and the out value stays 0.
            if (ValueConverter.TryParseUInt(stFileVersion, out uiVersion) && (uiVersion <= byte.MaxValue))
            {
                byFileVersion = ((byte)uiVersion);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Gibt die Dateirevision zurück.
        /// </summary>
        /// <param name="byFileRevision"></param>
        /// <returns></returns>
        public bool GetFileRevision(out byte byFileRevision)
        {
            string stFileRevision = _iniFile.ReadString("FileInfo", "FileRevision", "");
            uint uiVersion = 0;
            byFileRevision = 0;

            if (string.IsNullOrEmpty(stFileRevision))
                return false;

            // Same byte range check as for the file version.
            if (ValueConverter.TryParseUInt(stFileRevision, out uiVersion) && (uiVersion <= byte.MaxValue))
            {
                byFileRevision = ((byte)uiVersion);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Gibt den Eintrag LastEDS der Datei zurück.
        /// </summary>
        /// <returns></returns>
        public string GetLastEDS()
        {
            return _iniFile.ReadString("FileInfo", "LastEDS", string.Empty);
        }

        /// <summary>
        /// Menuanzeigename für die Devicemanager-Ergänzung der Profile
        /// </summary>
        /// <param name="bWithFileName"></param>
        /// <returns></returns>
        public string GetMenuName(bool bWithFileName)
        {
			StringBuilder sb = new StringBuilder(GetProductName());
			if (bWithFileName)
				sb.Append(" (" + _iniFile.ReadFileName(false) + ")");
			else
				if (_bIsCANopenEDS)
					sb.Append(" (EDS) ");
				else
				{
					sb.Append(" (DCF");
					string name = DCFGetNodeName();
					if (name.Length != 0)
						sb.Append(" - " + name + ")");
					else
						sb.Append(")");
				}
			return sb.ToString();
        }

        /// <summary>
        /// Gibt den Datentypen des Parameters zurück.
        /// </summary>
        /// <param name="nKey"></param>
        /// <returns></returns>
        public static string GetDataTypeName(int nKey)
        {

            switch (nKey)
            {
                case ((int)CanDataType.BOOLEAN):
                    return "Boolean";
                case ((int)CanDataType.INTEGER8):
                    return "Integer8";
                case ((int)CanDataType.INTEGER16):
                    return "Integer16";
                case ((int)CanDataType.INTEGER32):
                    return "Integer32";
                case ((int)CanDataType.UNSIGNED8):
                    return "Unsigned8";
                case ((int)CanDataType.UNSIGNED16):
                    return "Unsigned16";
                case ((int)CanDataType.UNSIGNED32):
                    return "Unsigned32";
                case ((int)CanDataType.REAL32):
                    return "Float";
                case ((int)CanDataType.VISIBLE_STRING):
                    return "Visible String";
                case ((int)CanDataType.OCTET_STRING):
                    return "Octed String";
                case ((int)CanDataType.UNICODE_STRING):
                    return "Date";
                case ((int)CanDataType.TIME_OF_DAY):
                    return "Time Of Day";
                case ((int)CanDataType.TIME_DIFFERNCE):
                    return "Time Difference";
                case ((int)CanDataType.BIT_STRING):
                    return "Bit String";
                case ((int)CanDataType.DOMAIN):
                    return "Domain";

                //Arraytypen 24Bit
                case ((int)CanDataType.RESERVED16):
                case ((int)CanDataType.RESERVED22):
                    return "ARRAY [1..3] OF BYTE";

                //Arraytypen 40Bit
                case ((int)CanDataType.RESERVED18):
                case ((int)CanDataType.RESERVED24):
                    return "ARRAY [1..5] OF BYTE";
                
                //Arraytypen 48Bit
                case ((int)CanDataType.RESERVED19):
                case ((int)CanDataType.RESERVED25):
                    return "ARRAY [1..6] OF BYTE";

                //Arraytypen 56Bit
                case ((int)CanDataType.RESERVED20):
                case ((int)CanDataType.RESERVED26):
                    return "ARRAY [1..7] OF BYTE";

                //Arraytypen 64Bit
                case ((int)CanDataType.RESERVED21):
                case ((int)CanDataType.RESERVED27):
                    return "ARRAY [1..8] OF BYTE";

                // Any code not listed is named "LReal".
                default:
                    return "LReal";
            }
        }

        /// <summary>
        /// Gibt den Herstellergerätetyp zurück.
        /// </summary>
        /// <returns></returns>
        public uint GetDeviceType()
        {
            string stTemp = GetValue(0x1000, -1);

            //Dcf. fehlt unter Umständen
            if (_bIsCANopenDCF && string.IsNullOrEmpty(stTemp))
            {
                stTemp = GetDefaultValue(0x1000, -1);
            }

            if (string.IsNullOrEmpty(stTemp))
                return 0;

            uint uiDeviceType = 0;
            if (ValueConverter.TryParseUInt(stTemp,out uiDeviceType))
                return uiDeviceType;
            else 
                return 0;
        }

        /// <summary>
        /// Gibt im Fall von anfügbaren Modulen die Liste an Geräteprofilen zurück.
        /// </summary>
        /// <returns></returns>
        public IList<ushort> GetDeviceProfiles()
        {
            List<ushort> uiReturn = new List<ushort>();

            uint uiDeviceType = GetDeviceType();
            ushort uiProfile = (ushort)(uiDeviceType & 0xFFFF);
            // Extra profiles are read only when the high word of the device type is 0xFFFF, or
            // when the profile is 402 and the high word is 0x0FFF. In every other case the list
            // holds just the low word of the device type.
            bool bAddPorfiles = (uiDeviceType & 0xFFFF0000) == 0xFFFF0000 || ((uiProfile == 402) && (uiDeviceType & 0xFFFF0000) == 0x0FFF0000);

            uiReturn.Add(uiProfile);

            if (bAddPorfiles)
            {
                for (int i = 0; i <= 7; i++)
                {
                    // The profile objects lie 0x800 apart: i=0 gives 0x67FF, i=1 gives 0x6FFF, and
                    // i=7 gives 0x9FFF. The loop stops at the first index that is missing, so a
                    // gap hides every later profile.
                    int index = 0x67FF + i * 0x800;
                    if (!HasObject(index, -1))
                        break;

                    uiProfile = (ushort)(ReadIntDefaultValue(index, -1, "0") & 0xFFFF);
                    // The first profile object does not add an entry. It only fills in the primary
                    // profile when the low word of the device type was 0.
                    if (i == 0)
                    {
                        if (uiReturn[0] == 0)
                            uiReturn[0] = uiProfile;
                    }
                    else
                        uiReturn.Add(uiProfile);
                }
            }
            return uiReturn;
        }
        #region Eigenschaften für Communication parameter
        /// <summary>
        /// Synchronisation COB-ID bei CANopen.
        /// </summary>
        public uint GetSyncCOBID()
        {
           if (SupportsSync())
            {
                string pszValue = GetValue(0x1005, -1);
                if (string.IsNullOrEmpty(pszValue))
                    pszValue = "128";
				uint uiValue = 0;
				if (ValueConverter.TryParseUInt(pszValue, out uiValue))
				{
					// A SYNC COB-ID of 0 is replaced by 0x80000080, and an empty value by 128.
					// Text that does not parse returns 128.
					if (uiValue == 0)
						uiValue = 0x80000080;
					return uiValue;
				}
				else
					return 128;
            }
            else
                return 0;
        }

        /// <summary>
        /// Kommunikationszykluszeit.
        /// </summary>
        public uint GetCommCyclePeriod()
        {
            string pszValue;
			uint uiValue = 0;

            pszValue = GetValue(0x1006, -1);            
            
            if (string.IsNullOrEmpty(pszValue))
				pszValue = "0";

			if (ValueConverter.TryParseUInt(pszValue, out uiValue))
                return uiValue;
            else
				return 0;
        }

        /// <summary>
        /// Synchronisation Window Length.
        /// </summary>
        public uint GetSyncWindowLength()
        {
			string pszValue;
			uint uiValue = 0;

			pszValue = GetValue(0x1007, -1);

			if (string.IsNullOrEmpty(pszValue))
				pszValue = "0";

			if (ValueConverter.TryParseUInt(pszValue, out uiValue))
				return uiValue;
			else
				return 0;
        }

        /// <summary>
        /// Guardzeit für Nodeguarding (für CANopen).
        /// </summary>
        public int GetGuardTime()
        {
            string pszValue;
			uint uiValue = 0;

            // These read section "100c" directly, so compact or module forms are not resolved. An
            // EDS uses DefaultValue and a DCF uses ParameterValue, with no fallback between them.
            if(_bIsCANopenEDS)
                pszValue = _iniFile.ReadString("100c", "DefaultValue", "0");
            else
                pszValue = _iniFile.ReadString("100c", "ParameterValue", "0");

			// Values above int.MaxValue give 0, the same as unparsable text.
			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= int.MaxValue)
				return ((int)uiValue);
			else
				return (0);
        }

        /// <summary>
        /// Lifetimefactor für den Slave in Nodeguarding (nur bei CANopen).
        /// </summary>
        public int GetLifeTimeFactor()
        {
			string pszValue;
			uint uiValue = 0;

            if(_bIsCANopenEDS)
                pszValue = _iniFile.ReadString("100d", "DefaultValue", "0");
            else
                pszValue = _iniFile.ReadString("100d", "ParameterValue", "0");

			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= int.MaxValue)
				return ((int)uiValue);
			else
				return (0);
        }

        /// <summary>
        /// Guard COB-ID für den Nodeguarding.
        /// </summary>
        public int GetGuardCOBID()
        {
			string pszValue;
			uint uiValue = 0;

            if(_bIsCANopenEDS)
                pszValue = _iniFile.ReadString("100e", "DefaultValue", "0");
            else
                pszValue = _iniFile.ReadString("100e", "ParameterValue", "0");
			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= int.MaxValue)
				return ((int)uiValue);
			else
				return (0);
        }
        #endregion

        /// <summary>
        /// Prüft ob es ein allgemeines Object in der EDS/DCF-Datei gibt
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <returns></returns>
        public bool HasObject(int nIndex, int nSubIndex)
        {
            return HasObject(nIndex, nSubIndex, -1, false);
        }

        /// <summary>
        /// Prüft ob es ein allgemeines Object im DCF/EDS in abhängigkeit von SubParameter und Module existiert.
        /// Ist CompactSubobj aktiv kann das Object auch im Compact sein.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nSubIndex"></param>
        /// <param name="iModule"></param>
        /// <param name="bSubExtends"></param>
        /// <returns></returns>
        public bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            // The direct section lookup comes first. Only when it fails is the parent's
            // CompactSubObj entry consulted.
            if (_iniFile.Find(BuildSectionName(nIndex, nSubIndex, iModule, bSubExtends)) == null)
            {
				string pszCompact = _iniFile.ReadString(BuildSectionName(nIndex, -1, iModule, bSubExtends), "CompactSubObj", "-1");
				if (!string.IsNullOrEmpty(pszCompact) && !pszCompact.Equals("-1"))
				{
					uint uiTemp = 0;

					try
					{
						if (pszCompact.Contains(";"))
							pszCompact = pszCompact.Remove(pszCompact.IndexOf(";")).Trim();

							ValueConverter.TryParseUInt(pszCompact, out uiTemp);
						// For a compact object, any subindex up to the CompactSubObj count counts
						// as present, even without its own section. nSubIndex = -1 passes this
						// test whenever the count parses.
						if (nSubIndex <= uiTemp)
							return true;
					}
					catch
					{
                        return false;
                    }
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gibt die EmergencyCOBID zurück.
        /// </summary>
        /// <returns></returns>
        public string GetEmergencyCOBID()
        {
            string stValue = GetValue(0x1014, -1);
            if (string.IsNullOrEmpty(stValue))
                stValue = "0";
            return stValue;
        }
        
        /// <summary>
        /// Gibt die InhibitTime zurück.
        /// </summary>
        /// <returns></returns>
        public uint GetInhibitTime()
        {
			uint uiInhibitTime = 0;
            string stValue = GetValue(0x1015, -1);
            if(string.IsNullOrEmpty(stValue))
                stValue = "0";

            if (ValueConverter.TryParseUInt(stValue, out uiInhibitTime))
                return uiInhibitTime;
            else
			    return (0);
        }

        /// <summary>
        /// Gibt HeartBeatProdubertime zurück.
        /// </summary>
        /// <returns></returns>
        public int GetHeartbeatProducerTime()
        {
			string pszValue;
			uint uiValue = 0;

			// Same direct EDS/DCF split as for the guard time. A DCF without ParameterValue yields
			// 0 here.
			if (_bIsCANopenEDS)
				pszValue = _iniFile.ReadString("1017", "DefaultValue", "0");
			else
				pszValue = _iniFile.ReadString("1017", "ParameterValue", "0");

			if (ValueConverter.TryParseUInt(pszValue, out uiValue) && uiValue <= int.MaxValue)
				return ((int)uiValue);
			else
				return (0);
        }

        /// <summary>
        /// Gibt die TimeStamp COBID zurück.
        /// </summary>
        /// <returns></returns>
        public uint GetTimeCOBID()
        {
            if (SupportsTimeStamp())
            {
                string pszValue = GetValue(0x1012, -1);
				uint uiValue = 0;
				if (ValueConverter.TryParseUInt(pszValue, out uiValue))
				{
					// A TIME COB-ID of 0, or text that does not parse, becomes 0x100.
					if (uiValue == 0)
						uiValue = 0x100;
					return uiValue;
				}
				else
					return 0x100;
            }
            else
                return 0;
        }

        /// <summary>
        /// Ermittelt die maximal unterstützte Anzahl der RX-PDOs.
        /// </summary>
        /// <returns></returns>
        private void InitializeNrOfRxPDOs()
        {
            string stValue = _iniFile.ReadString("DeviceInfo", "NrOfRXPDO", "0");
            uint uiValue = 0;
            int iHasObjectNrOfRxPdos = 0;
            // Only PDO parameter objects without gaps from 0x1400 upward are counted. The first
            // missing index ends the count.
            while (HasObject((iHasObjectNrOfRxPdos + 0x1400), -1))
                iHasObjectNrOfRxPdos++;

            if (!ValueConverter.TryParseUInt(stValue, out uiValue))
            {
                _nNumberOfRxPDOs = (uint)iHasObjectNrOfRxPdos;
                return;
            }
            // The larger value of NrOfRXPDO and the object count wins, so a header that says too
            // little cannot hide existing objects. Unparsable header text falls back to the object
            // count alone.
            _nNumberOfRxPDOs = (uint)Math.Max(uiValue, iHasObjectNrOfRxPdos);
         }

        public uint GetNrOfRXPDO()
        {
            return _nNumberOfRxPDOs;
}

        /// <summary>
        /// Ermittelt die maximal unterstützte Anzahl der TX-PDOs.
        /// </summary>
        /// <returns></returns>
        private void InitializeNrOfTXPDOs()
        {
            string stValue = _iniFile.ReadString("DeviceInfo", "NrOfTXPDO", "0");
            uint uiValue = 0;
            int iHasObjectNrOfTxPdos = 0;
            // Same contiguous count as for RX, starting at 0x1800.
            while (HasObject((iHasObjectNrOfTxPdos + 0x1800), -1))
                iHasObjectNrOfTxPdos++;

            if (!ValueConverter.TryParseUInt(stValue, out uiValue))
            {
                _nNumberOfTxPDOs = (uint)iHasObjectNrOfTxPdos;
                return;
            }
            // The larger value of NrOfTXPDO and the counted objects is used.
            _nNumberOfTxPDOs = (uint)Math.Max(uiValue, iHasObjectNrOfTxPdos);
        }

        public uint GetNrOfTXPDO()
        {
            return _nNumberOfTxPDOs;
        }

        #endregion

        #region public Class Properties

        /// <summary>
        /// Wird für das Setzen der Schütter in einer DCF verwendet.
        /// </summary>
        public EnumSupportedFunctions SupportedFunctions
        {
            get { return _SupportedFunctions; }
        }

        /// <summary>
        /// Eindeutige identifizierende HID für eine EDS/DCF Datei, so dass der 
        /// Manager den Installationsdialog für die EDS/DCF zum Besitzergerät nicht anbietet
        /// </summary>
        /// <returns></returns>
        public string DeviceID
        {
            get { return _DeviceID; }
        }

        /// <summary>
        /// Prüft ob der Hersteller in der EDS/DCF vorhanden ist.
        /// </summary>
        /// <returns></returns>
        public bool VendorNumberMissing
        {
            get { return _bVendorNumberMissing; }
        }

        /// <summary>
        /// Exstiert eine Produktcode in der EDS/DCF.
        /// </summary>
        /// <returns></returns>
        public bool ProductCodeMissing
        {
            get { return _bProductCodeMissing; }
        }

        /// <summary>
        /// Aus Datei und Produktinformationen (Revisionsnummer, Dateiversion, Dateirevision) gebildete Version 
        /// der Gerätebeschreibungsdatei (EDS/DCF); zB(z. B. Revision=16#00000007,FileVersion=2.1)
        /// </summary>
        /// <returns></returns>
        public string DeviceVersion
        {
            get { return _DeviceVersion; }
        }

        /// <summary>
        /// gibt die DeviceVersion mit Filenamen als String aus.
        /// </summary>
        public string DeviceVersionWithFileName
        {
            // The file name is appended only when the version does not already hold "file=", so it
            // never appears twice.
            get { return _DeviceVersion.ToLowerInvariant().Contains("file=") ? _DeviceVersion : _DeviceVersion + ", File=" + GetFileName(); }
        }

        /// <summary>
        /// Gibt Module vom Typ Hashtable zurück.
        ///  </summary>
        /// <returns></returns>
        public Hashtable Modules
        {
            get { return _ModuleObjects; }
        }

        /// <summary>
        /// Die Anzahl der Object in der EDS/DCF-Datei.
        /// </summary>
        public int nSupportedObjects
        {
            get { return _nSupportedObjects; }
        }

        /// <summary>
        /// Die Anzahl an mandatory Objekten in der EDS/DCF-Datei.
        /// </summary>
        public int nMandatoryObjects
        {
            get { return _nMandatoryObjects; }
        }

        /// <summary>
        /// Die Anzahl an ManufacturerObjekten in der EDS/DCF-Datei.
        /// </summary>
        public int nManufacturerObjects
        {
            get { return _nManufacturerObjects; }
        }

        /// <summary>
        /// Die Anzahl der optionalen Objecte in der EDS/DCF-Datei.
        /// </summary>
        public int nOptionalObjects
        {
            get { return _nOptionalObjects; }
        }

        /// <summary>
        /// Gibt zurück, ob ein Modul
        /// </summary>
        /// <returns></returns>
        public bool bHasModules
        {
            get { return _bHasModules; }
        }

        /// <summary>
        /// Ermittelt ob es sich bei dem CANopenfähigen Gerät um ein CANopen Safety Gerät handelt.
        /// </summary>
        public bool IsCANopenSafety
        {
            get
            {
                // Tool sections are read from the raw IniFile on each call.
                var toolsSection = GetToolSection(_iniFile.iniFile);
                string simpleTag = toolsSection.GetToolEntryValue("IsSafetyDevice");
                if (simpleTag != null)
                {
                    simpleTag = simpleTag.Trim();
                    if (simpleTag.Equals("1")) return true;
                    if (simpleTag.Equals("0")) return false;
                }
                // Only the object-based result is cached. The tool entry "IsSafetyDevice" is read
                // again on every access and overrides it when it is "1" or "0".
                if (!_bIsCANopenSafety.HasValue)
                {
                    _bIsCANopenSafety = HasObject(0x13FE, -1) 
                                        || HasObject(0x13FF, 0);
                    if (!_bIsCANopenSafety.Value)
                    {
                        // Safety is also assumed when any object in 0x1301-0x1340 exists.
                        for (var i = 0x1301; i <= 0x1340; i++)
                        {
                            _bIsCANopenSafety = HasObject(i, -1);
                            if (_bIsCANopenSafety.Value) break;
                        }
                    }
                }
                return _bIsCANopenSafety.Value;
            }
        }
        #endregion

        #region public Class Methods

        /// <summary>
        /// Reads the "tool" sections which are listed by the "items" entry of the "tools" section.
        /// </summary>
        /// <returns>A List of IniSections with the key "tool"</returns>
        public static List<IniSection> GetToolSection(IniFile iniFile)
        {
            IniSection activeSection = null;
            var toolsSection = new List<IniSection>();
            int toolsItems = 0;

            // Tools section
            if ((activeSection = iniFile.ReadSection("tools")) != null)
            {
                var toolsEntryItems = activeSection.GetSectionEntry("items");
                if (toolsEntryItems != null)
                    int.TryParse(toolsEntryItems.GetValue(), out toolsItems);
            }

            // Items = 1, means that the only tool section is [tool1]
            for (int i = 0; i < toolsItems; i++)
            {
                activeSection = iniFile.ReadSection("tool" + (i + 1).ToString());
                if (activeSection != null)
                    toolsSection.Add(activeSection);
            }
            return toolsSection;
        }
                

        public static int GetBase(ref string str)
        {
            return GetBase(str);
        }

        public static int GetBase(string str)
        {
            // Null or empty text gives base 0 without calling ValueConverter.
            if (str == null || str.Length == 0)
                return 0;

            return ValueConverter.GetBase(str);
        }
        #endregion

        #region public Class Eigenschaften

         /// <summary>
        /// Handelt es sich um eine DCF.
        /// </summary>
       public bool IsCANopenDCF
		{
			get
			{
				return _bIsCANopenDCF;
            }
		}

		public bool IsCANopenEDS
		{
			get
			{
				return _bIsCANopenEDS;
			}
		}
        #endregion

        #region private variablen
        /// <summary>
        /// True, wenn in der EDS-Datei der Hersteller nicht vorhanden ist.
        /// </summary>
        private bool _bVendorNumberMissing = true;

        /// <summary>
        /// True, wenn in der EDS Datei der Produktcode nicht vorhanden ist.
        /// </summary>
        private bool _bProductCodeMissing = true;

		#endregion
	}
}
