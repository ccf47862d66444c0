/*
 * Data holders for device description content. SDOITEM describes one object-dictionary entry with
 * its value, limits, access flags and enum texts; its sDataType setter rewrites "double" to
 * "LREAL" and gives bool or bit types False/True texts. IDN packs a P/S flag, a three-bit
 * parameter set and a twelve-bit number into one 16-bit word, and converts between that word and
 * text such as "P-2-0023". The remaining classes are field containers for module PDO groups,
 * slots, slot groups and distributed-clock settings, and they set a few non-zero defaults of their
 * own.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// One object-dictionary entry; uiIndex and usSubIndex address it, and the remaining fields
	/// carry value, limits, access and mapping flags.
	/// </summary>
	public class SDOITEM
	{
		public UInt32 uiLine;				// Zeilennummer im Eingabefenster
		public UInt32 uiIndex;			
		public UInt16 usSubIndex;
		public UInt32 uiSize;				// Bitanzahl in Datenbereich (8, 16, 32, ...)
		public UInt32 uiBitOffs;			// Bitoffset im Datenobjekt (vor allem für DOMAIN-Objekte), wird defaultmäßig 0 gesetzt
		public String sName;				// Beschreibung
		private String _sDataType;		
        public UInt16 wDataType;
		public string sValue;			// Defaultwert
        public string sDefaultValue;
		public string sDefault;			// Defaultwert
		public string sFlags;            // Flags
		public string sComment;			// Parameter-Kommentar
		public string sTransition;		// PO (preop --> safeop), PS (preop --> safeop),  OS (safeop --> op), SO (safeop --> op), SP (safeop --> preop)
		public bool bAbortWhenError;	// bei fehlerhafter Ausführung der Task abbrechen
		public bool bJumpLineWhenError; // bei fehlerhafter Ausführung Sprung zur angegebenen Zeile
		public UInt32 uiJumpLine;		// anzuspringende Zeile
		public bool bReadOnly;			// Auslesen - ist immer möglich
		public UInt32 uiStartBit;		// Bits im korrespondierenden Datenobjekt 
		public UInt32 uiEndBit;
		public bool bIsMappable;		// TxPDO - RxPDO Mapping vorhanden
		public bool bIsReceivePDO;
		public bool bIsTransmitPDO;

		public bool bIsWritable;	    // Datenwerte können geschrieben werden
		public bool bIsReadable;	    // Datenwerte können gelesen werden
		/// <summary>
		/// Limits default to an empty string rather than null, so callers can test them with string
		/// methods.
		/// </summary>
		public string stMaxValue = string.Empty;		// Maximalwert
		public string stMinValue = string.Empty;		// Minimalwert
		/// <summary>
		/// Keys are the values and entries are the display texts; SortedList keeps them ordered by
		/// key.
		/// </summary>
		public SortedList htEnumTexts = new SortedList();		// Beschreibungen durch Enum-Konstanten
        public bool bCompleteAccess;    // complete access SDO
		public bool bDependsOnSlot; // 1.Byte of index, sub used as index, inc 16
		public bool bDependsOnSlotGroup; // 2.Byte of index, sub used as index, inc 1
		public bool bCompleteAccessPossible;	// complete access possible for this element
        public bool bIsSercos3;
        public Int32 iSercosChannel;
        public bool bIsSafetyMapping;

		/// <summary>
		/// The comparisons are case-insensitive, so "Double" is also stored as "LREAL" and "BOOL"
		/// or "Bit" also get the enum texts. A null value is stored first and then throws
		/// NullReferenceException at ToLowerInvariant.
		/// </summary>
		public string sDataType
        {
            get
            {
                return this._sDataType;
            }
            set
            {
                this._sDataType = value;
                if (this._sDataType.ToLowerInvariant() == "double")
                {
                    this._sDataType = "LREAL";
                }
                //Fill Enum Texts for Bool-Values to enable displaying strings in the sdo page.
                if (this._sDataType.ToLowerInvariant() == "bool" || this._sDataType.ToLowerInvariant() == "bit")
                {
                    // SortedList.Add throws on a duplicate key, so this check keeps a second bool
                    // assignment from failing, and it leaves texts that are already present
                    // untouched.
                    if (this.htEnumTexts.Count == 0)
                    {
                        this.htEnumTexts.Add(0, "False");
                        this.htEnumTexts.Add(1, "True");
                    }
                }
            }
        }

		/// <summary>
		/// The constructor sets _sDataType directly, so no enum texts are added. sDefaultValue,
		/// bIsReceivePDO and bIsTransmitPDO keep their language defaults of null and false.
		/// </summary>
		public SDOITEM()
		{
			uiLine = 0;					
			uiIndex = 0;			
			usSubIndex = 0;
			uiSize = 0;				
			sName = "";					
			_sDataType = "";		
			sValue = "";				
			sDefault = "";				
			sFlags = "";				
			sComment = "";				
			bAbortWhenError = false;	
			bJumpLineWhenError = false; 
			uiJumpLine = 0;	
			bReadOnly = false;			
			uiStartBit = 0;				
			uiEndBit = 0;				
			bIsMappable = false;		

			bIsWritable = false;
			bIsReadable = false;
            sTransition = "PS";	
            bCompleteAccess = false;
			bCompleteAccessPossible = false;
            bIsSercos3 = false;
            iSercosChannel = 0;
		}

		/// <summary>
		/// Compares only index, name, sub-index, value, size, both error flags, jump line and
		/// comment; data type, flags, default, limits and access bits are ignored. String fields
		/// are compared ordinally and case-sensitively, and a null argument throws.
		/// </summary>
		public bool IsEqual(SDOITEM compare)
		{
			if (this.uiIndex != compare.uiIndex)
				return false;
			if (this.sName != compare.sName)
				return false;
			if (this.usSubIndex != compare.usSubIndex)
				return false;
			if (this.sValue != compare.sValue)
				return false;
			if (this.uiSize != compare.uiSize)
				return false;
			if (this.bAbortWhenError != compare.bAbortWhenError)
				return false;
			if (this.bJumpLineWhenError != compare.bJumpLineWhenError)
				return false;
			if (this.uiJumpLine != compare.uiJumpLine)
				return false;
			if (this.sComment != compare.sComment)
				return false;
			return true;
		}
	}
    public class IDN
    {
        public UInt16 uiIDN;
        public bool bPParameter;
        public UInt16 usParamSet;

        public IDN()
        {
            this.uiIDN = 0;
            this.usParamSet = 0;
            this.bPParameter = false;
        }

        /// <summary>
        /// Bit 15 holds the P flag, bits 12–14 the parameter set and bits 0–11 the number. Example:
        /// P, set 2, number 23 gives 0x8000 | 0x2000 | 0x0017 = 0xA017; the setter turns 0xA017
        /// back into the same three fields.
        /// </summary>
        public UInt16 Bin
        {
            get
            {
                return (UInt16)(((this.usParamSet & 0x0007) << 12) | (this.uiIDN & 0x0FFF) | (this.bPParameter ? 0x8000 : 0x0000));
            }
            set
            {
                this.bPParameter = (0x8000 & value) != 0;
                this.usParamSet = (UInt16)((value >> 12) & 0x0007);
                this.uiIDN = (UInt16)(value & 0x0FFF);
            }
        }

        /// <summary>
        /// Splits on '-' or '.' and needs exactly three pieces, so "S-0-1000" and "P.2.23" both
        /// parse; the letter is matched case-insensitively. Any other input throws FormatException,
        /// and fields assigned before the failing check keep their new values.
        /// </summary>
        public void Parse(string stValue)
        {
            string[] pieces;
            char[] delimiters = { '-', '.' };
            pieces = stValue.Split(delimiters);

            if (pieces.Length == 3)
            {
                if (pieces[0].ToUpperInvariant() == "P")
                {
                    this.bPParameter = true;
                }
                else if (pieces[0].ToUpperInvariant() == "S")
                {
                    this.bPParameter = false;
                }
                else
                {
                    throw new FormatException();
                }

                if (!UInt16.TryParse(pieces[1], out this.usParamSet))
                {
                    throw new FormatException();
                }
                // These ranges match the bit widths used by Bin: three bits for the set (0–7) and
                // twelve bits for the number (0–4095).
                if (this.usParamSet > 7)
                {
                    throw new FormatException();
                }
                if (!UInt16.TryParse(pieces[2], out this.uiIDN))
                {
                    throw new FormatException();
                }
                if (this.uiIDN > 4095)
                {
                    throw new FormatException();
                }
            }
            else
            {
                throw new FormatException();
            }
        }

        public override string ToString()
        {
            // The number is padded to four digits, so P, set 2, number 23 gives "P-2-0023", and
            // Parse reads that text back to the same values.
            return String.Format("{0:S}-{1:D}-{2:D04}", this.bPParameter ? "P" : "S", this.usParamSet, this.uiIDN);
        }
    }

    public class ModulePdoGroup
    {
        public uint uiAlignment;
        public UInt16 usRxPdo;
        public UInt16 usTxPdo;
    }
    public class SlotsData
    {
        public uint uiMaxSlotCount;
        public uint uiMaxSlotGroupCount;
        public uint uiSlotPdoIncrement = 1;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement = 16;
        public uint uiSlotGroupIndexIncrement;
    }
    public class SlotData
    {
        public uint uiMinInstances;
        public uint uiMaxInstances;
        public uint uiSlotPdoIncrement;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement;
        public uint uiSlotGroupIndexIncrement;
        public string stSlotName;
        /// <summary>
        /// Starts at uint.MaxValue rather than 0, so slot group 0 has to be assigned explicitly.
        /// </summary>
        public uint uiSlotGroup = uint.MaxValue;
    }
    public class SlotGroupData
    {
        public string stSlotName;
        public uint uiSlotGroup = uint.MaxValue;
    }
    /// <summary>
    /// Plain settings container; the four factors default to 1 and liSm is created empty, so it is
    /// not null after construction.
    /// </summary>
    public class DistributedClockItem
    {
        public bool bDCEnabled;
        public bool bSync0Enabled;
        public bool bSync1Enabled;
        public int iSync0Factor;
        public int iSync1Factor;
        public bool bSync0FactorSpecified;
        public bool bSync1FactorSpecified;
        public int iShiftTimeSync0;
        public bool bShiftTimeSync0InputBase;
        public int iShiftTimeSync1;
        public byte byCyclicUnitControl;
        public bool bShiftTime0FactorSpecified;
        public bool bShiftTime1FactorSpecified;
        public string stName = String.Empty;
        public string stDescription = String.Empty;
        public int iCycleTimeSync0Factor = 1;
        public int iCycleTimeSync1Factor = 1;
        public int iShiftTimeSync0Factor = 1;
        public int iShiftTimeSync1Factor = 1;
        public List<DistributedClockSm> liSm = new List<DistributedClockSm>();
    }
    public class DistributedClockSm
    {
        /// <summary>
        /// -1 is the starting value here and for iPdoOsFac and iPdo below, set apart from 0.
        /// </summary>
        public int iNumber = -1;
        public List<DistributedClockSmPdo> liSmPdo = new List<DistributedClockSmPdo>();
    }
    public class DistributedClockSmPdo
    {
        public int iPdoOsMax;
        public int iPdoOsMin;
        public int iPdoOsFac = -1;
        public int iPdo = -1;
    }
}
