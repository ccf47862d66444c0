/*
 * Holds one PDB file as a tree of keyed child segments. ReadFrom walks the lines of a
 * PDBLineScanner and recognises each segment by its opening keyword. That segment consumes its own
 * lines and is then stored under a key. WriteTo emits the segments in a fixed order, whatever
 * order they were read in. EvaluateReferences must run after reading, because it is the only place
 * that sets the module flag used by ParameterSetCount and SpecificValidation. A static
 * PDBCorrigendum is shared by every instance and is pointed at the PDB being read, and static
 * helpers test and convert decimal and hexadecimal number strings.
 */
using System;
using System.Linq;
using System.IO;

namespace JalmeNia
{
    /// <summary>
    /// The PDB is the root of its own segment tree: it is its own enclosing PDB, and its children
    /// are looked up by the key constants below, except that repeated Menue segments get generated
    /// keys.
    /// </summary>
    public class PDB : PDBSegment
    {
        #region Subtypes

        /// <summary>
        /// Keys under which ReadFrom stores child segments and the typed properties fetch them.
        /// ReadFrom matches most keywords against literal text instead, so changing one of these
        /// constants alters the key but not the keyword recognised in the file. The exception is
        /// Add, whose keyword test uses AddStr itself.
        /// </summary>
        public const string AddStr = "Add";
        public const string DefaultParameterTypesStr = "DefaultParamTypes";
        public const string DllStr = "DLL";
        public const string DriveStr = "Drive";
        public const string GroupsOfSelTxtGroupsStr = "GroupsOfSelTxtGroups";
        public const string HelpStr = "Help";
        public const string IndexParametersStr = "Index_Params";
        public const string LocalParametersStr = "LocalParams";
        public const string MonitorDataStr = "MonitorData";
        public const string MenueStr = "Menue";
        public const string OcxStr = "OCX";
        public const string ParametersStr = "Params";
        public const string PdbHeaderStr = "PDBHeader";
        public const string RedefineStr = "Redefine";
        public const string SelTxtGroupsStr = "SelTxtGroups";
        public const string SlotsStr = "Slots";
        public const string ToolsStr = "Tools";
        public const string WriteFirstStr = "WriteFirst";

        #endregion Subtypes


        #region Constructor

        /// <summary>
        /// Each constructor makes the PDB its own enclosing PDB and creates the static Corrigendum
        /// only if no earlier instance did, so all PDBs share one correction table. This
        /// constructor leaves fileInfo null, so the path properties and LabelPath cannot be read on
        /// such an instance.
        /// </summary>
        public PDB()
        {
            labelVar = "PDB";
            enclosingPDBVar = this;
            if (PDB.Corrigendum == null)
            {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        }

        public PDB(FileInfo fileInfo)
        {
            labelVar = "PDB";
            enclosingPDBVar = this;

            this.fileInfo = fileInfo;

            if (PDB.Corrigendum == null)
            {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        }

        /// <summary>
        /// Only this constructor sets logWriter, which Corrigendum.Correct uses to report every
        /// replacement it makes while this PDB is being read.
        /// </summary>
        public PDB(LogWriter logWriter, FileInfo fileInfo)
        {
            labelVar = "PDB";
            enclosingPDBVar = this;

            this.logWriter = logWriter;
            this.fileInfo = fileInfo;

            if (PDB.Corrigendum == null)
            {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        }
        #endregion Constructor


        #region Public Properties

        /// <summary>
        /// Drops the last four characters of the name, so "Unit1.pdb" gives "Unit1". It assumes a
        /// four-character extension such as ".pdb", and Substring throws for names shorter than
        /// four characters.
        /// </summary>
        public string FileNameWithoutExtension
        {
            get
            {
                //return the filename without .pdb
                return fileInfo.Name.Substring(0, (fileInfo.Name.Length - 4));
            }
        }
        /// <summary>
        /// Returns only the directory; FullPathAndFileName includes the file name as well.
        /// </summary>
        public string FullPath
        {
            get
            {
                return fileInfo.DirectoryName;
            }
        }
        public string FullPathAndFileName
        {
            get
            {
                return fileInfo.FullName;
            }
        }
        public string FullFileName
        {
            get
            {
                return fileInfo.Name;
            }
        }

        /// <summary>
        /// Requires EvaluateReferences to have run, since isModule is only set there; modules
        /// always count one set. Other PDBs default to two and must have a PDBHeader, which is
        /// dereferenced unguarded. With no ParameterSets entry, a header FileName starting with
        /// "93" lowers the count to one. Otherwise the upper-cased ParameterSets text selects four
        /// for two listed values, one for seven others, and keeps two for anything unlisted. For
        /// example, "starttec_2" becomes "STARTTEC_2" and yields 4.
        /// </summary>
        public int ParameterSetCount
        {
            get
            {
                int calcReturn = 1;

                if (!isModule)
                {
                    calcReturn = 2;

                    if (pdbHeader.ParameterSets == null)
                    {
                        if (pdbHeader.FileName != null && pdbHeader.FileName.AsString.StartsWith("93"))
                        {
                            //For 9300 positioning modules, the number of parameter sets is not 2
                            calcReturn = 1;
                        }
                    }
                    else
                    {
                        string parameterSetsString = pdbHeader.ParameterSets.AsString.ToUpper();

                        if (parameterSetsString.Equals("8200NEU") || parameterSetsString.Equals("STARTTEC_2"))
                        {
                            calcReturn = 4;
                        }
                        else if (parameterSetsString.Equals("STARTTEC") ||
                            parameterSetsString.Equals("9300") ||
                            parameterSetsString.Equals("9300POS") ||
                            parameterSetsString.Equals("9300KUR") ||
                            parameterSetsString.Equals("IEC1131") ||
                            parameterSetsString.Equals("CLAMP") ||
                            parameterSetsString.Equals("DM4-340"))
                        {
                            calcReturn = 1;
                        }
                    }
                }

                return calcReturn;
            }
        }

        /// <summary>
        /// Each segment property fetches the child stored under its key constant and casts it.
        /// WriteTo and SpecificValidation treat a null result as an absent segment. These
        /// properties do not read the private fields, which ReadFrom uses only to detect
        /// duplicates.
        /// </summary>
        public PDBSegment_Add Add
        {
            get
            {
                return (PDBSegment_Add)(GetChildSegment(PDB.AddStr));
            }
        }
        public PDBSegment_DefaultParamTypes DefaultParamTypes
        {
            get
            {
                return (PDBSegment_DefaultParamTypes)(GetChildSegment(PDB.DefaultParameterTypesStr));
            }
        }
        public PDBSegment_Dll Dll
        {
            get
            {
                return (PDBSegment_Dll)(GetChildSegment(PDB.DllStr));
            }
        }
        public PDBSegment_Drive Drive
        {
            get
            {
                return (PDBSegment_Drive)(GetChildSegment(PDB.DriveStr));
            }
        }
        public PDBSegment_GroupsOfSelTxtGroups GroupsOfSelTxtGroups
        {
            get
            {
                return (PDBSegment_GroupsOfSelTxtGroups)(GetChildSegment(PDB.GroupsOfSelTxtGroupsStr));
            }
        }
        public PDBSegment_Help Help
        {
            get
            {
                return (PDBSegment_Help)(GetChildSegment(PDB.HelpStr));
            }
        }
        public PDBSegment_Index_Params IndexParameters
        {
            get
            {
                return (PDBSegment_Index_Params)(GetChildSegment(PDB.IndexParametersStr));
            }
        }
        public PDBSegment_LocalParams LocalParams
        {
            get
            {
                return (PDBSegment_LocalParams)(GetChildSegment(PDB.LocalParametersStr));
            }
        }
        public PDBSegment_MonitorData MonitorData
        {
            get
            {
                return (PDBSegment_MonitorData)(GetChildSegment(PDB.MonitorDataStr));
            }
        }
        /// <summary>
        /// The first Menue segment read; further Menue segments are kept under their own keys.
        /// </summary>
        public PDBSegment_Menue Menue
        {
            get
            {
                return (PDBSegment_Menue)(GetChildSegment(PDB.MenueStr));
            }
        }
        public PDBSegment_Ocx Ocx
        {
            get
            {
                return (PDBSegment_Ocx)(GetChildSegment(PDB.OcxStr));
            }
        }
        public PDBSegment_Params Params
        {
            get
            {
                return (PDBSegment_Params)(GetChildSegment(PDB.ParametersStr));
            }
        }
        public PDBSegment_PDBHeader PDBHeader
        {
            get
            {
                return (PDBSegment_PDBHeader)(GetChildSegment(PDB.PdbHeaderStr));
            }
        }
        public PDBSegment_Redefine Redefine
        {
            get
            {
                return (PDBSegment_Redefine)(GetChildSegment(PDB.RedefineStr));
            }
        }
        public PDBSegment_SelTxtGroups SelTxtGroups
        {
            get
            {
                return (PDBSegment_SelTxtGroups)(GetChildSegment(PDB.SelTxtGroupsStr));
            }
        }
        public PDBSegment_Slots Slots
        {
            get
            {
                return (PDBSegment_Slots)(GetChildSegment(PDB.SlotsStr));
            }
        }
        public PDBSegment_Tools Tools
        {
            get
            {
                return (PDBSegment_Tools)(GetChildSegment(PDB.ToolsStr));
            }
        }
        public PDBSegment_WriteFirst WriteFirst
        {
            get
            {
                return (PDBSegment_WriteFirst)(GetChildSegment(PDB.WriteFirstStr));
            }
        }

        /// <summary>
        /// Labels the root by its file name without extension, so a PDB built without a FileInfo
        /// cannot supply a label path.
        /// </summary>
        public override String LabelPath
        {
            get
            {
                return FileNameWithoutExtension;
            }
        }

        /// <summary>
        /// Assigned by the two-argument constructor or directly by callers; Corrigendum.Correct
        /// logs through the logWriter of the PDB currently assigned to it.
        /// </summary>
        public LogWriter logWriter;
        /// <summary>
        /// Shared by all instances and created by the first constructor call; each ReadFrom
        /// re-targets it at the PDB being read.
        /// </summary>
        public static PDBCorrigendum Corrigendum;
        /// <summary>
        /// When true, WriteTo leaves out the MonitorData segment.
        /// </summary>
        public bool ReducedWriting;

        /// <summary>
        /// Set to true by EvaluateReferences when the Drive segment has a Module; until then every
        /// PDB counts as a non-module.
        /// </summary>
        private bool isModule;
        private FileInfo fileInfo;
        /// <summary>
        /// Set while ReadFrom creates each segment so that a second occurrence of a single-instance
        /// segment can be detected and rejected; menue holds only the most recently read Menue
        /// segment.
        /// </summary>
        private PDBSegment_Add add;
        private PDBSegment_DefaultParamTypes defaultParamTypes;
        private PDBSegment_Dll dll;
        private PDBSegment_Drive drive;
        private PDBSegment_GroupsOfSelTxtGroups groupsOfSelTxtGroups;
        private PDBSegment_Help help;
        private PDBSegment_Index_Params index_Params;
        private PDBSegment_LocalParams localParams;
        private PDBSegment_MonitorData monitorData;
        private PDBSegment_Menue menue;
        private PDBSegment_Ocx ocx;
        private PDBSegment_Params privateParams;
        private PDBSegment_PDBHeader pdbHeader;
        private PDBSegment_Redefine redefine;
        private PDBSegment_SelTxtGroups selTxtGroups;
        private PDBSegment_Slots slots;
        private PDBSegment_Tools tools;
        private PDBSegment_WriteFirst writeFirst;



        #region Validation related

        /// <summary>
        /// True when the result stored by the most recent validation counts no errors; it reflects
        /// no change made since that validation.
        /// </summary>
        public bool ValidatedWithoutErrors
        {
            get
            {
                if (recentValidateResultVar.CountOfAllIncludedErrors == 0)
                {
                    return true;
                }
                else return false;
            }
        }
        public bool ValidatedWithoutWarnings
        {
            get
            {
                if (recentValidateResultVar.CountOfAllIncludedWarnings == 0)
                {
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Only meaningful after EvaluateReferences has run.
        /// </summary>
        public bool IsModule
        {
            get
            {
                return isModule;
            }
        }

        #endregion Validation related

        public FileInfo FileInfo { get => fileInfo; }


        #endregion Public Properties


        #region Public Functions

        /// <summary>
        /// Sets the module flag before forwarding the call, so later ParameterSetCount and
        /// SpecificValidation calls see it. Each child then resolves its own references in index
        /// order.
        /// </summary>
        public override void EvaluateReferences()
        {
            if (Drive != null)
            {
                if (Drive.Module != null)
                {
                    isModule = true;
                }
            }

            for (int childIndex = 0; childIndex < ChildSegmentCount; childIndex++)
            {                     
                GetChildSegmentByIndex(childIndex).EvaluateReferences();
            }
        }

        #endregion Public Functions


        #region Non-Public Functions

        /// <summary>
        /// True when the trimmed text before the first ';' passes IsNumber. The text after the ';'
        /// is not checked, so "12;abc" passes and "abc;12" fails. Text without a ';' fails.
        /// </summary>
        internal static bool IsPDBNumberStringPair(String partOfLine)
        {
            bool calcReturn = false;

            int delimPos = partOfLine.IndexOf(";");
            if (delimPos != -1)
            {
                if (IsNumber(partOfLine.Substring(0, delimPos).Trim()))
                {
                    calcReturn = true;
                }
            }

            return calcReturn;
        }

        /// <summary>
        /// Both trimmed parts around the first ';' must pass IsNumber, e.g. " 3 ; -4" passes.
        /// Further semicolons stay in the second part, so "1;2;3" fails because "2;3" is not a
        /// number.
        /// </summary>
        internal static bool IsPDBPairOfNumbers(String partOfLine)
        {
            bool calcReturn = false;

            int delimPos = partOfLine.IndexOf(";");
            if (delimPos != -1)
            {
                if (IsNumber(partOfLine.Substring(0, delimPos).Trim()) && IsNumber(partOfLine.Substring(delimPos + 1).Trim()))
                {
                    calcReturn = true;
                }
            }

            return calcReturn;
        }

        /// <summary>
        /// The left part must pass IsHexString and the right part IsNumber, so "1AH;5" passes while
        /// "5;1A" fails.
        /// </summary>
        internal static bool IsPDBHexStringNumberPair(String partOfLine)
        {
            bool calcReturn = false;

            int delimPos = partOfLine.IndexOf(";");
            if (delimPos != -1)
            {
                if (IsHexString(partOfLine.Substring(0, delimPos).Trim()) && IsNumber(partOfLine.Substring(delimPos + 1).Trim()))
                {
                    calcReturn = true;
                }
            }

            return calcReturn;
        }

        /// <summary>
        /// Accepts decimal digits and the letters A to F in either case, plus a single H or h as
        /// the last character. For example, "ff" and "1AH" pass, while "87 654I" fails at the
        /// space. Null and empty strings fail.
        /// </summary>
        public static bool IsHexString(String candidate)
        {
            if (candidate == null)
            {
                return false;
            }

            if (candidate.Equals(""))
            {
                return false;
            }

            int i = 0;

            for (i = 0; i < candidate.Length; i++)
            {
                if (!Char.IsDigit(candidate, i))
                {
                    char character = candidate[i];
                    if (!character.ToString().ToUpper().Equals("A") &&
                        !character.ToString().ToUpper().Equals("B") &&
                        !character.ToString().ToUpper().Equals("C") &&
                        !character.ToString().ToUpper().Equals("D") &&
                        !character.ToString().ToUpper().Equals("E") &&
                        !character.ToString().ToUpper().Equals("F"))
                    {
                        // An H escapes rejection only in the last position; anywhere else it ends
                        // the scan like any other invalid character.
                        if (!((i == candidate.Length - 1)&&(character.ToString().ToUpper().Equals("H"))))
                        {
                            //Hits us when we test "87 654I"
                            i = candidate.Length + 1;
                        }
                    }
                }
            }

            // After a complete scan i equals the length; a rejected character set it to length +
            // 1, which both ended the loop and signals failure here.
            if (i > candidate.Length)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts an optional leading '-' followed by decimal digits, such as "-12" or "007".
        /// "1-2", "1.5", " 5", null and empty text fail. No range check is made, so digit strings
        /// too long for an int still pass.
        /// </summary>
        internal static bool IsNumber(String candidate)
        {
            if (candidate == null)
            {
                return false;
            }

            if (candidate.Equals(""))
            {
                return false;
            }

            int i = 0;

            for (i = 0; i < candidate.Length; i++)
            {
                if (!Char.IsDigit(candidate, i))
                {
                    if (i == 0)
                    {
                        if (candidate[i].Equals('-'))
                        {
                            continue;
                        }
                    }

                    // Same sentinel as in IsHexString: pushing i past the end exits the loop and
                    // marks the candidate as rejected.
                    i = candidate.Length + 1;
                }
            }

            if (i > candidate.Length)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the line begins with "IF" in any letter case and is followed directly by a
        /// space, a tab or '('. So "if (x)" and "IF\tx" qualify, while "IFX" and "Ifdef" do not.
        /// </summary>
        internal static bool IFSegmentOpenedBy(String line)
        {
            if (line.ToUpper().StartsWith("IF"))
            {
                String rest = line.Substring(2);
                if (rest[0].Equals(' ') || rest[0].Equals('\t'))
                {
                    return true;
                }
                else if (rest[0].Equals('('))
                {
                    return true;
                }
                else 
                {
                    return false;
                }                      
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads until the scanner returns null. Each line must start with a segment keyword; that
        /// segment then reads its own following lines from the same scanner before this loop
        /// fetches the next line. Keywords are matched case-sensitively with StartsWith, except
        /// OCX, which is tested on the upper-cased line. An unrecognised line, or a second copy of
        /// a segment allowed once, throws an ApplicationException naming the scanner's current
        /// line. Menue may repeat.
        /// </summary>
        public override void ReadFrom(PDBLineScanner pdbLineScanner)
        {
            //Make PDB instance available for corrigendum castigations
            PDB.Corrigendum.AssignPDBAndScanner(this, pdbLineScanner);

            // Any PDBEntry built from a line while the segments read passes through
            // Corrigendum.Correct, which logs with the PDB and scanner assigned just before this
            // loop. Because Corrigendum is static, the latest ReadFrom call decides where those
            // messages go.
            for (String line = pdbLineScanner.ReadLine(true); line != null; line = pdbLineScanner.ReadLine(true))
            {
                // A segment is registered as a child only after its own ReadFrom returns, so an
                // exception thrown while reading it adds no child under its key.
                if (line.StartsWith(PDB.AddStr))
                {
                    if (add == null)   //only one Add segment allowed
                    {                      
                        add = new PDBSegment_Add(this);
                        add.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.AddStr, add);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Add-Segment found");
                }
                
                else if (line.StartsWith("DefaultParamTypes"))
                {
                    if (defaultParamTypes == null)  //only one DefaultParamTypes segment allowed
                    {
                        defaultParamTypes = new PDBSegment_DefaultParamTypes(this);
                        defaultParamTypes.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.DefaultParameterTypesStr, defaultParamTypes);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one DefaultParamTypes-Segment found");

                }
                else if (line.StartsWith("DLL"))
                {
                    if (dll == null)  //only one DLL segment allowed
                    {                        
                        dll = new PDBSegment_Dll(this);
                        dll.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.DllStr, dll);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one DLL-Segment found");
                }
                else if (line.StartsWith("Drive"))
                {
                    // Presence of a Drive segment is checked only by SpecificValidation; this
                    // branch merely rejects a second one.
                    if (drive == null)  //one and only one Drive segment component required
                    {
                        drive = new PDBSegment_Drive(this);
                        drive.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.DriveStr, drive);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Drive-Segment found");
                }
                
                else if (line.StartsWith("GroupsOfSelTxtGroups"))
                {
                    if (groupsOfSelTxtGroups == null)  //only one GroupsOfSelTxtGroups segment allowed
                    {
                        groupsOfSelTxtGroups = new PDBSegment_GroupsOfSelTxtGroups(this);
                        groupsOfSelTxtGroups.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.GroupsOfSelTxtGroupsStr, groupsOfSelTxtGroups);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one GroupsOfSelTxt-Segment found");
                }
                
                else if (line.StartsWith("Help"))
                {
                    if (help == null)   //only one Help segment allowed
                    {
                        help = new PDBSegment_Help(this);
                        help.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.HelpStr, help);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Help-Segment found");
                }
                
                else if (line.StartsWith("Index_Params"))
                {
                    if (index_Params == null) //only one Index_Params segment allowed
                    {
                        index_Params = new PDBSegment_Index_Params(this);
                        index_Params.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.IndexParametersStr, index_Params);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one IndexParams-Segment found");
                }
                
                else if (line.StartsWith("LocalParams"))
                {
                    if (localParams == null)
                    {
                        localParams = new PDBSegment_LocalParams(this);
                        localParams.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.LocalParametersStr, localParams);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one LocalParams-Segment found");
                }
                
                else if (line.StartsWith("MonitorData"))
                {
                    if (monitorData == null)   //only one MonitorData segment allowed
                    {
                        monitorData = new PDBSegment_MonitorData(this);
                        monitorData.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.MonitorDataStr, monitorData);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one MonitorData-Segment found");
                }
                
                else if (line.StartsWith("Menue"))
                {
                    // Every Menue line starts a new segment and the loop body runs once. The first
                    // segment is stored under "Menue", and each later one under "Menue" followed
                    // by the child count at that moment, e.g. "Menue7" when ChildSegmentCount is
                    // 7.
                    for (; ; )    //several Menue segments allowed
                    {
                        menue = new PDBSegment_Menue(this);
                        menue.ReadFrom(pdbLineScanner);
                        AddChildSegment(HasChildSegment(PDB.MenueStr) ? PDB.MenueStr + ChildSegmentCount : PDB.MenueStr, menue);
                        break;                       
                    }
                }
                
                else if (line.ToUpper().StartsWith("OCX"))
                {
                    // The keyword test for this branch upper-cases the line, so "ocx" and "Ocx"
                    // also open this segment.
                    if (ocx == null)
                    {
                        ocx = new PDBSegment_Ocx(this);
                        ocx.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.OcxStr, ocx);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one OCX-Segment found");
                }
                
                else if (line.StartsWith("Params"))
                {
                    if (privateParams == null)
                    {
                        privateParams = new PDBSegment_Params(this);
                        privateParams.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.ParametersStr, privateParams);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Params-Segment found");
                }
                
                else if (line.StartsWith("PDBHeader"))
                {
                    if (pdbHeader == null) //only one PDBHeader segment allowed
                    {
                        pdbHeader = new PDBSegment_PDBHeader(this);
                        pdbHeader.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.PdbHeaderStr, pdbHeader);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one PDBHeader-Segment found");
                }
                
                else if (line.StartsWith("Redefine"))
                {
                    if (redefine == null)   //only one Redefine segment allowed
                    {
                        redefine = new PDBSegment_Redefine(this);
                        redefine.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.RedefineStr, redefine);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Redefine-Segment found");
                }
               
                else if (line.StartsWith("SelTxtGroups"))
                {
                    if (selTxtGroups == null)  //only one SelTxtGroups segment allowed
                    {
                        selTxtGroups = new PDBSegment_SelTxtGroups(this);
                        selTxtGroups.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.SelTxtGroupsStr, selTxtGroups);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one SelTxtGroups-Segment found");
                }
                
                else if (line.StartsWith("Slots"))
                {
                    if (slots == null)   //only one Slots segment allowed
                    {
                        slots = new PDBSegment_Slots(this);
                        slots.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.SlotsStr, slots);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Slots-Segment found");
                }
                
                else if (line.StartsWith("Tools"))
                {
                    if (tools == null)  //only one Tools segment allowed
                    {
                        tools = new PDBSegment_Tools(this);
                        tools.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.ToolsStr, tools);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Tools-Segment found");
                }
                
                else if (line.StartsWith("WriteFirst"))
                {
                    if (writeFirst == null) //only one WriteFirst segment allowed
                    {
                        writeFirst = new PDBSegment_WriteFirst(this);
                        writeFirst.ReadFrom(pdbLineScanner);
                        AddChildSegment(PDB.WriteFirstStr, writeFirst);
                    }
                    else throw new ApplicationException("error in PDB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one WriteFirst-Segment found");
                }
                
                else throw new ApplicationException("Unexpected content in line " + pdbLineScanner.CurrentLineNumber.ToString() + " (missing name of a PDB segment?)");
            }
        }

        /// <summary>
        /// Writes the segments in a fixed order that does not depend on the order in the source
        /// file: PDBHeader first and Redefine last. Absent segments are skipped, and MonitorData is
        /// also skipped while ReducedWriting is set. The same writer and indentation values are
        /// handed to every segment.
        /// </summary>
        public override void WriteTo(StreamWriter strWriter, String indentationValue, String currentIndentation)
        {
            #region PDB Segment

            #region PDBHeader

            if (PDBHeader != null)
            {
                PDBHeader.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Drive

            if (Drive != null)
            {
                Drive.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Slots

            if (Slots != null)
            {
                Slots.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Dll

            if (Dll != null)
            {
                Dll.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Help

            if (Help != null)
            {
                Help.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Tools

            if (Tools != null)
            {
                Tools.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Ocx

            if (Ocx != null)
            {
                Ocx.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region SelTxtGroups

            if (SelTxtGroups != null)
            {
                SelTxtGroups.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region DefaultParamTypes

            if (DefaultParamTypes != null)
            {
                DefaultParamTypes.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region LocalParams

            if (LocalParams != null)
            {
                LocalParams.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Params

            if (Params != null)
            {
                Params.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region WriteFirst

            if (WriteFirst != null)
            {
                WriteFirst.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region MonitorData

            //omit rendering of large monitor data if reduced writing is requested
            if (MonitorData != null && !ReducedWriting)
            {
                MonitorData.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #region Menue

            // Scans all children by type instead of using the Menue property, which returns only
            // the segment under the plain key, so every repeated Menue segment is written, in
            // index order.
            for (int childIndex = 0; childIndex < ChildSegmentCount; childIndex++)
            {
                if (GetChildSegmentByIndex(childIndex) is PDBSegment_Menue menueSegment)
                {
                    menueSegment.WriteTo(strWriter, indentationValue, currentIndentation);
                }
            }

            #endregion

            #region Redefine

            if (Redefine != null)
            {
                Redefine.WriteTo(strWriter, indentationValue, currentIndentation);
            }

            #endregion

            #endregion PDB Segment

        }
        #endregion Non-Public Functions


        #region Methods
        /// <summary>
        /// Reads the digits from right to left, multiplying each by a place value that grows by a
        /// factor of 16 per digit. A trailing H is skipped without advancing the place value. For
        /// "1AH", the H is skipped, A adds 10 × 1 and 1 adds 1 × 16, giving 26. Letters are
        /// accepted in either case, and text that fails IsHexString throws an ApplicationException.
        /// </summary>
        public static int ConvertHexadecimalStringToInteger(String hexValue)
        {
            if (IsHexString(hexValue))
            {
                int counter = 1;
                int value = 0;
                int digitValue;

                for (int index = hexValue.Length - 1; index >= 0; index--)
                {
                    digitValue = 0;

                    if (index == hexValue.Length - 1 && (hexValue[index].Equals('h') | hexValue[index].Equals('H')))
                    {
                        continue;
                    }

                    if (Char.IsDigit(hexValue[index]))
                    {
                        digitValue = int.Parse(hexValue[index].ToString());
                    }
                    else if (hexValue[index].Equals('a') | hexValue[index].Equals('A'))
                    {
                        digitValue = 10;
                    }
                    else if (hexValue[index].Equals('b') | hexValue[index].Equals('B'))
                    {
                        digitValue = 11;
                    }
                    else if (hexValue[index].Equals('c') | hexValue[index].Equals('C'))
                    {
                        digitValue = 12;
                    }
                    else if (hexValue[index].Equals('d') | hexValue[index].Equals('D'))
                    {
                        digitValue = 13;
                    }
                    else if (hexValue[index].Equals('e') | hexValue[index].Equals('E'))
                    {
                        digitValue = 14;
                    }
                    else if (hexValue[index].Equals('f') | hexValue[index].Equals('F'))
                    {
                        digitValue = 15;
                    }
                    else
                    {
                        throw new ApplicationException("Converting hex to dec: unexpected character '" + hexValue[index].ToString() + "' in hexadecimal string");
                    }

                    value += counter * digitValue;

                    counter = counter * 16;
                }

                return value;
            }
            else
            {
                throw new ApplicationException("Could not decode decimal value from string '" + hexValue + "'");
            }
        }

        /// <summary>
        /// Builds the hex text by repeated division by 16, prepending one digit per step to
        /// startValue; concatenating a null startValue adds nothing. For 300, quotient 18 and
        /// remainder 12 give "C". Since 18 is above 15, the call recurses with 18 and "C", where
        /// quotient 1 and remainder 2 give "1" + "2" + "C" = "12C". Output uses upper-case letters
        /// without an H suffix, and 0 gives "0".
        /// </summary>
        public static String ConvertIntegerToHexadecimalString(int decimalValue, String startValue)
        {
            String calcReturn;

            int quotient = Convert.ToInt32(Math.Floor(((double)decimalValue) / 16.0));
            int remainder = decimalValue - (quotient * 16);

            if (quotient > 15)
            {
                //recursive call
                //startValue typically is null in first call
                String modifiedStartValue = getHexDigitAsStringFromDigit(remainder) + startValue;

                calcReturn = ConvertIntegerToHexadecimalString(quotient, modifiedStartValue);
            }
            else if (quotient > 0)
            {
                calcReturn = getHexDigitAsStringFromDigit(quotient) + getHexDigitAsStringFromDigit(remainder) + startValue;
            }
            else
            {
                calcReturn = getHexDigitAsStringFromDigit(remainder) + startValue;
            }

            return calcReturn;
        }

        /// <summary>
        /// Maps 0 to 9 onto their decimal text and 10 to 15 onto "A" to "F"; 16 or more throws an
        /// ApplicationException.
        /// </summary>
        private static String getHexDigitAsStringFromDigit(int number)
        {
            if (number < 10)
            {
                return number.ToString();
            }
            else if (number == 10)
            {
                return "A";
            }
            else if (number == 11)
            {
                return "B";
            }
            else if (number == 12)
            {
                return "C";
            }
            else if (number == 13)
            {
                return "D";
            }
            else if (number == 14)
            {
                return "E";
            }
            else if (number == 15)
            {
                return "F";
            }
            else
            {
                throw new ApplicationException("Could not convert this digit to hex digit: " + number.ToString());
            }
        }
        #endregion Methods


        #region Validation related

        /// <summary>
        /// Reports each problem found rather than stopping at the first: a missing PDBHeader or
        /// Drive, a Slots segment in a module, and an Add or Redefine segment in a non-module.
        /// Module status comes from isModule, so EvaluateReferences must run first; otherwise every
        /// PDB is judged as a non-module.
        /// </summary>
        protected override void SpecificValidation()
        {
            //PDBHeader must exist
            if (PDBHeader == null)
            {
                ValidationErrorDetected("PDB does not contain a PDBHeader segment");
            }

            //Drive must exist
            if (Drive == null)
            {
                ValidationErrorDetected("PDB does not contain a Drive segment");
            }

            if (IsModule)
            {
                if (Slots != null)
                {
                    ValidationErrorDetected("Slots segment found - not allowed in a PDB which describes a module");
                }
            }
            else
            {
                if (Add != null)
                {
                    ValidationErrorDetected("PDB encloses an Add segment - this is only allowed for module PDB's");
                }
                if (Redefine != null)
                {
                    ValidationErrorDetected("PDB encloses a Redefine segment - this is only allowed for module PDB's");
                }
            }
        }

        #endregion Validation related
    }
}
