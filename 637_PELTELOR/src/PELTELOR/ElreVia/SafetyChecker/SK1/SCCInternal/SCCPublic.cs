namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    using PELTELOR.ElreVia.Engine.Reporting;
    using PELTELOR.ElreVia.SafetyChecker;
    using PELTELOR.ElreVia.Tus.QueryClient;
    using PELTELOR.ElreVia.XmlSerialization;
    using PELTELOR.ElreVia.SafetyChecker.SK1;
    using PELTELOR.ElreVia.Tus.DataCollection;
    using PELTELOR.ElreVia.Core.Services;
    using System.Xml.Serialization;
    using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Analysis;
    using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
    using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Execution;
    using PELTELOR.ElreVia.SafetyEditor;
    using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
    using _3S.ElreVia.SafetyChecker.CodeChecker;
    using PELTELOR.ElreVia.Core.Objects;

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal abstract class AbstractObjectProvider
    {
        private const int SIZE_SECTION_HEAD = 8;
        private const int SIZE_INSTRUCTION = 4;

        internal abstract int SignificantCharacters { get; }
        internal abstract ICodeObject PObject { get; }
        internal abstract _3S.ElreVia.SafetyChecker.CodeChecker.CodeObjectPositions PPositions { get; }
        internal abstract ObjectAttributes PAttribs { get; }
        internal abstract bool PIsLibraryElement { get; }

        internal IPositionProvider PPosObjectNoPosition
        {
            get
            {
                IPositionProvider position = new ObjGenericPosition(this.PPositions);
                return position;
            }
        }

        internal IPositionProvider PPosONameOTypeOUseage
        {
            get
            {
                IPositionProvider position = new ObjGenericPosition(this.PPositions);
                return position;
            }
        }

        internal IPositionProvider PPosProperties
        {
            get
            {
                IPositionProvider position = new ObjGenericPosition(this.PPositions, this.PPositions.SafetyProperties);
                return position;
            }
        }

        internal IPositionProvider PPosDeclpart
        {
            get
            {
                IPositionProvider position = new ObjGenericPosition(this.PPositions, this.PPositions.Declpart);
                return position;
            }
        }

        internal IPositionProvider PPosImplpart
        {
            get
            {
                IPositionProvider position = new ObjGenericPosition(this.PPositions, this.PPositions.Implpart);
                return position;
            }
        }

        internal XIdentifier PIdentifier
        {
            get
            {
                XIdentifier ident = this.PAttribs.ObjectIdent;
                return ident;
            }
        }

        internal SCCOutputPosition PDeclarationPosition(int nDeclEntryNr)
        {
            CodeObjectPositions objPositions = this.PPositions;
            // An entry number past the end of DeclarationPositions falls back to the start of the
            // declaration part, so positions are never looked up out of range.
            long nDeclPosition = (nDeclEntryNr < objPositions.DeclarationPositions.Length) ?
                objPositions.DeclarationPositions[nDeclEntryNr] : objPositions.Declpart;
            SCCOutputPosition pos = new SCCOutputPosition(objPositions.ContainingProject, objPositions.ContainingObject, nDeclPosition);
            return pos;
        }

        internal long PTryCallcodePrimaryElementId(int nInstrNr)
        {
            // Callcode offset of instruction nInstrNr: an 8-byte section head, then 4 bytes per
            // instruction. Example: instruction 3 gives 8 + 4*3 = 20.
            int pos = SIZE_SECTION_HEAD + SIZE_INSTRUCTION * nInstrNr;

            CodeObjectPositions objPositions = this.PPositions;
            // Returns -1 when there are no callcode positions or neither key matches. The entry at
            // pos + 1 takes precedence over the one at pos when both exist.
            return
                (objPositions.CallcodePositions == null) ? -1L :
                objPositions.CallcodePositions.ContainsKey(pos + 1) ? objPositions.CallcodePositions[pos + 1] :
                objPositions.CallcodePositions.ContainsKey(pos) ? objPositions.CallcodePositions[pos] :
                -1L;
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal abstract class AbstractDeclarationProvider : IPositionProvider, ITypeProvider, IScopeProvider
    {
        /* DEFINITION OF TERMS
         * ===================   
         * Declaration variable name
         * - a string like ".sAusgang1" or ".sLogik1.fbSub2.stError" (notice: ignoring "case" and "countcharacters")
         * - abbr. DEFN, or "relative name"
         * 
         * Declaration entry
         * - a record like { Scope, TypenameOrInitIndex, VarnameIndex, bOutCommented }    (517, 10, 11, FALSE), ...
         * - auxiliary abbr. DENT
         * - auxiliary abbr. DEND for valid Declaration entry
         * 
         * Declaration element name
         * - as a name like "sAusgang1" or "sLogik1.fbSub2.stError"      (because of absence of the leading dot)
         * - as a "curled name": "[sLogik1].fbSub2.stError"              (chopping off the leading part ".sLogik1" by given elemRef: "sLogik1.")
         * - as a key like ".slogik1.fbsub2.sterror"                     (comparisation instead of lowercase)
         * 
         * Aggregate name
         * - as a name like "sLogik1"
         * - abbr. aggRef
         * 
         * Typeclass
         * - a name like "BOOL", "SAFESINT", "OBJECTNAME", "FileHandle", "VAR_SUB", "FeatureSpecial"
         * - abbr. typCls 
         * 
         * Type 
         * - a row of eventually indirect classified types like {"BOOLEAN", "SafeBOOL"} or "OBJECTNAME", "Calc.MyTime"
         * - often automatically composed value "64" encoding "FeatureSpecial & OutComment & \(SafetyUsageTable[index SafeType==true of SAFEBOOL ...])"
         * */

        private const string ST_DOT = ".";
        private const char CH_DOT = '.';
        // "$" as a generalized wildcard
        private const string ST_WILDCARD = "$";

        private AbstractObjectProvider _oproContainingObject;
        private ICodeObject _cobContainingObject;

        internal abstract DeclarationEntry PEntry { get; }
        internal abstract DeclarationAttributes PAttribs { get; }
        internal abstract int PEntryNumber { get; }

        internal AbstractDeclarationProvider(AbstractObjectProvider oproContainingObject)
        {
            // Every position and type lookup goes through the containing object, so a provider
            // without one is rejected here.
            if (oproContainingObject == null)
            {
                throw new ArgumentNullException("opro");
            }

            _oproContainingObject = oproContainingObject;
            _cobContainingObject = oproContainingObject.PObject;
        }

        /// <summary>
        /// Copy constructor for derived providers. It shares the same containing object as the
        /// source provider.
        /// </summary>
        protected AbstractDeclarationProvider(AbstractDeclarationProvider dpro)
        {
            if (dpro == null)
            {
                throw new ArgumentNullException("opro");
            }

            _oproContainingObject = dpro._oproContainingObject;
            _cobContainingObject = dpro._cobContainingObject;
        }

        internal IObjectMetaInfo ContextObjectMetaInfo
        {
            get
            {
                IObjectMetaInfo info = _cobContainingObject.ObjectMetaInfo;
                return info;
            }
        }

        internal bool ContextIsLibraryElement
        {
            get
            {
                bool isLibraryElement = _oproContainingObject.PIsLibraryElement;
                return isLibraryElement;
            }
        }

        //-------------------
        // IPositionProvider
        public SCCOutputPosition PPosition
        {
            get
            {
                SCCOutputPosition pos = _oproContainingObject.PDeclarationPosition(this.PEntryNumber);
                return pos;
            }
        }

        //-----------------
        // ITypeProvider
        public string PTypename
        {
            get
            {
                string stTypename = this.PAttribs.PTypename;
                return stTypename;
            }
        }

        public TypeClass PTypeclass
        {
            get
            {
                TypeClass typeClass = this.PAttribs.PTypeclass;
                return typeClass;
            }
        }

        public AbstractObjectProvider PInsttype
        {
            get
            {
                AbstractObjectProvider opro = this.PAttribs.PInsttype;
                return opro;
            }
        }

        public bool PIsElementary
        {
            get
            {
                bool bRes = (this.PTypeclass != TypeClass.UserdefType);
                return bRes;
            }
        }

        public FullScope PDecl
        {
            get
            {
                FullScope decl = this.PEntry.Scope;
                return decl;
            }
        }

        public FullScope PDefn
        {
            get
            {
                FullScope defn = this.PAttribs.PDefn;
                return defn;
            }
        }

        //-------------------
        // other getters
        internal XIdentifier PIdentifier
        {
            get
            {
                XIdentifier ident = this.PAttribs.VarIdent;
                return ident;
            }
        }

        internal string PVarname
        {
            get
            {
                string stName = this.PAttribs.VarIdent.VisibleName;
                return stName;
            }
        }

        internal string PVarnameKey
        {
            get
            {
                string key = this.PAttribs.VarIdent.IecMatchKey(Same.Resolution);
                return key;
            }
        }

        internal int SignificantCharacters
        {
            get
            {
                int nChI = _oproContainingObject.SignificantCharacters;
                return nChI;
            }
        }

        internal bool PIsCompoAccess
        {
            get
            {
                bool bIsComp = this.PVarname.Contains(ST_DOT);
                return bIsComp;
            }
        }

        /// <summary>
        /// Provides the component referencing 
        /// e.g. without component referencing it is ".sAusgang1"      => here it provides "sAusgang1", 
        ///      with component referencing it is: ".sLogik1.fbSub2.stError" => here it provides "sLogik1.fbSub2.stError" 
        /// </summary>
        internal string PCompoElementRef
        {
            get
            {
                string stName = this.PVarname;
                // Everything after the first dot is kept. Example: ".sLogik1.fbSub2.stError" gives
                // "sLogik1.fbSub2.stError". A name without a dot is returned unchanged.
                string stCompoElemRef = stName.Contains(ST_DOT) ? stName.Substring(stName.IndexOf(CH_DOT) + 1) : stName;
                return stCompoElemRef;
            }
        }

        internal string PCompoElementKey
        {
            get
            {
                // The invariant lowercase form makes keys match regardless of case. It does not
                // cut the name to the significant characters.
                string key = this.PCompoElementRef.ToLowerInvariant();
                return key;
            }
        }

        /// <summary>
        /// Provides the aggregate name, if existent 
        /// e.g. without component referencing it is ".sAusgang1"      => here it provides null  
        ///      with component referencing it is: ".sLogik1.fbSub2.stError" => here it provides "sLogik1" 
        /// </summary>
        internal string PCompoAggregateRef
        {
            get
            {
                string stName = this.PVarname;
                // Remove at the first dot keeps only the text before it. For a name that starts
                // with a dot this gives an empty string, not null. Null is returned only when
                // there is no dot at all.
                string stCompoAggregateRef = stName.Contains(ST_DOT) ? stName.Remove(stName.IndexOf(CH_DOT)) : null;
                return stCompoAggregateRef;
            }
        }

        /// <summary>
        /// Provides a What-is-it-element-of description.
        /// Significant for ".fbSub.XYZ" we return "fbSub", but for external sVariables we return its typename like "MAIN"
        /// </summary>
        internal string PDisplayElementOf
        {
            get
            {
                DeclarationAttributes declPA = this.PAttribs;
                string stAggregate;
                // A resolved aggregate from VAR_INPUT, VAR_IN_OUT or VAR_OUTPUT takes precedence
                // over the textual part of the name.
                if (declPA.VarSubTypeOfAggregate != null)
                {// a real resolved AGGREGATE defined by VAR_INPUT / VAR_IN_OUT / VAR_OUTPUT
                    stAggregate = declPA.VarSubTypeOfAggregate.PObject.ObjectMetaInfo.ObjectName;
                }
                else
                {// the name left of the first dot character of the declaration entry
                    stAggregate = PCompoAggregateRef;
                };

                return stAggregate;
            }
        }

        internal string PEntryTypename
        {
            get
            {
                string stDeclType;
                int valID;
                TypeClass tcDeclType;
                PEntryTypeAndValue(out stDeclType, out tcDeclType, out valID);
                return stDeclType;
            }
        }

        // Used with the constant table version indicating the value table 
        // Denotes, whether a constant value is declared and which VALUE ID (variable or constant)  
        // is related to the declaration entry.
        internal void PEntryTypeAndValue(out string stDeclType, out TypeClass tcDeclType, out int valID)
        {
            ///* DEFINITION OF TERM type
            // * ======================
            // * Type is a human readable name identifying a type.
            // * Type is a combination of 
            // * - TypeClass, see PDTDeclTypeclass and below
            // * - type modifier, modelled as a boolean flag "type is safetype"; 
            // *     statement, expression, instruction (jump or call) 
            // * Type may point to the array type table in the optional checker extension (v2.0.0.0).
            // * */

            DeclarationEntry declEntry = this.PEntry;

            if (declEntry.HasValueRef)
            {
                // VALUEREF
                valID = declEntry.TypenameOrInitvalID;
                tcDeclType = _cobContainingObject.ValueTable.GetValueType(valID);
                // The value table gives only the type class. The type name is read from the
                // predefined-type string range, which is the class ORed with the 0x8100 marker.
                // Example: a class value of 0x05 reads string 0x8105.
                int nStringID = ((int)tcDeclType) | 0x8100;
                stDeclType = _cobContainingObject.StringTable.GetString(nStringID);
            }
            else
            {
                // -1 means no value ID is related to this declaration entry.
                valID = -1;

                int nDeclType = declEntry.TypenameOrInitvalID;

                // 0xFFFF is read as a user defined type marker, not as a string index of a
                // predefined type. VAR_SUB entries get a fixed placeholder instead of a name.
                if (nDeclType == 0xFFFF)
                {
                    //{ The notion "TypeClass.UserdefType" is not given by the declentry, but by a stringID of 0xFFFF                                                        
                    if (declEntry.Scope.BaseScope == ScopeBase.VAR_SUB)
                    {// VAR_SUB has no type
                        stDeclType = "(unresolved)";
                        tcDeclType = TypeClass.UnresolvedVarRef;
                    }
                    else
                    {
                        stDeclType = _cobContainingObject.StringTable.GetString(nDeclType);
                        tcDeclType = TypeClass.UserdefType;
                    }
                }
                else if ((nDeclType & 0x8100) != 0x8100)
                {// a predefined type is marked by the marker 0x8100,
                 // therefore, without the marker bits it is a userdef type
                    stDeclType = _cobContainingObject.StringTable.GetString(nDeclType);
                    tcDeclType = TypeClass.UserdefType;
                }
                else
                {// nDeclType contains the marker 0x8100
                    stDeclType = _cobContainingObject.StringTable.GetString(nDeclType);
                    // The low byte of a marked ID is the type class. Example: 0x8103 gives class
                    // 0x03.
                    tcDeclType = (TypeClass)(nDeclType & 0xFF);

                    // Only the elementary and safe elementary classes listed below are accepted
                    // after the marker. Any other low byte throws, so a new predefined type must
                    // be added here.
                    switch (tcDeclType)
                    {
                        case TypeClass.BOOL:
                        case TypeClass.SAFEBOOL:
                        case TypeClass.BYTE:
                        case TypeClass.SAFEBYTE:
                        case TypeClass.WORD:
                        case TypeClass.SAFEWORD:
                        case TypeClass.INT:
                        case TypeClass.SAFEINT:
                        case TypeClass.DWORD:
                        case TypeClass.SAFEDWORD:
                        case TypeClass.TIME:
                        case TypeClass.SAFETIME:
                        case TypeClass.DINT:
                        case TypeClass.SAFEDINT:
                            break;

                        default:
                            throw new InternalLogicErrorException(CodesClass.PredefTypes);
                    }
                }
            }
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class MockSubDeclarationProvider : AbstractDeclarationProvider
    {
        private AbstractDeclarationProvider _dproSub;
        private DeclarationAttributes _attribsRelPou;

        private MockSubDeclarationProvider(AbstractDeclarationProvider dproSub, DeclarationAttributes attribsRelPou)
            : base(dproSub)
        {
            _dproSub = dproSub;
            _attribsRelPou = attribsRelPou;
        }

        /// <summary>
        /// Some sub-declaration is found in the context of some pou.
        /// use the obj.ref. as the pou context object and search the corresponding relative declaration 
        /// consisting in a name disclosure with a difference in directness information actually.
        /// The declaration contains some context-specific direction if bIsFirst.
        /// </summary>
        internal static AbstractDeclarationProvider FindRelPou(AbstractDeclarationProvider dproSub, AbstractObjectProvider oproCalledPou)
        {
            if (dproSub == null)
            {
                throw new ArgumentNullException("dproSub");
            }

            // The path after the leading aggregate is looked up again inside the called POU.
            string stCompoPath = dproSub.PCompoElementRef;
            DeclarationCursor declCursor = new DeclarationCursor(oproCalledPou);
            if (declCursor.MoveToFirstResolution(stCompoPath))
            {// "stCompoPath" found in relative POU context
                DeclarationAttributes attribsRelPou = dproSub.PAttribs.RedirectAggregateToPou(oproCalledPou, declCursor.PAttribs);
                AbstractDeclarationProvider dpro = new MockSubDeclarationProvider(dproSub, attribsRelPou);
            	return dpro;
            }
            else
            {
                // Null means the path does not resolve in the called POU, and callers must handle
                // that case.
                return null;
            }
        }

        internal override int PEntryNumber
        {
            // A redirected sub-declaration has no entry of its own in the called object, so asking
            // for its number is a logic error. PPosition on this provider therefore throws as
            // well.
            get
            {
                throw new InternalLogicErrorException();
            }
        }

        /// <summary>
        /// The raw entry, and so the scope, stays that of the original declaration. Only the
        /// attributes are redirected to the POU.
        /// </summary>
        internal override DeclarationEntry PEntry { get { DeclarationEntry entry = _dproSub.PEntry; return entry; } }
        internal override DeclarationAttributes PAttribs { get { DeclarationAttributes attribs = _attribsRelPou; return attribs; } }
    }


    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal abstract class AbstractInstructionProvider : IPositionProvider
    {
        /* Some requirements:
         * - orientation in status only (without providing the instruction)  
         * - orientation in result only (without providing the instruction) 
         * - best effort mapping into a work object (a work object = e.g. sNetwork1, sINSTR5, Step2)
         * 
         * - looped surrounding recourse on SIMPLECALLS pos |array|
         *   * e.g. INSTR 3 is not a SIMPLECALL -> surrounding CALL1 -> surrounding CALL2, ...
         * - iteration of ops
         *   * paired with complex operation schemes
         * */

        internal const int NO_CONTEXT_INSTR = -1;

        private AbstractObjectProvider _oproContainingObject;
        private bool _bIsCallcode;

        internal abstract Instruction PInstruction { get; }
        internal abstract int PInstructionNr { get; }
        internal abstract int PInstrNrNetworkBegin { get; }
        internal abstract int PInstrNrBeginSurroundingCall { get; }

        internal AbstractInstructionProvider(AbstractObjectProvider oproContainingObject, bool bIsCallcode)
        {
            if (oproContainingObject == null)
            {
                throw new ArgumentNullException("opro");
            }

            _oproContainingObject = oproContainingObject;
            _bIsCallcode = bIsCallcode;
        }

        protected AbstractInstructionProvider(AbstractInstructionProvider ipro)
        {
            if (ipro == null)
            {
                throw new ArgumentNullException("opro");
            }

            _oproContainingObject = ipro._oproContainingObject;
            _bIsCallcode = ipro._bIsCallcode;
        }

        //-------------------
        // IPositionProvider
        public SCCOutputPosition PPosition
        {
            get
            {
                SCCOutputPosition outPos;
                if (!_bIsCallcode)
                {// compile iec object
                    outPos = _oproContainingObject.PPosObjectNoPosition.PPosition;
                }
                else
                {// compile sc object
                    // Callers go from the most precise context to the widest: the instruction
                    // itself, then the surrounding call, then the network start, and finally the
                    // whole implementation part. bIsInstruction stays true only when the
                    // instruction itself was mapped.
                    bool bIsInstruction = true;
                    long pos = _oproContainingObject.PTryCallcodePrimaryElementId(this.PInstructionNr);
                    // -1 is the "no mapping" result of PTryCallcodePrimaryElementId.
                    if (pos == -1)
                    {// instruction is no calls, therefore return call context
                        pos = _oproContainingObject.PTryCallcodePrimaryElementId(this.PInstrNrBeginSurroundingCall);
                        bIsInstruction = false;
                    }
                    if (pos == -1)
                    {// instruction is no calls, call context is also invalid, therefore return network context
                        pos = _oproContainingObject.PTryCallcodePrimaryElementId(this.PInstrNrNetworkBegin);
                        bIsInstruction = false;
                    }
                    // Every lookup failed, so the error is reported against the implementation
                    // part.
                    if (pos == -1)
                    {// instruction is outside networks, network context is also invalid,
                     // therefore return implementation part
                        outPos = _oproContainingObject.PPosImplpart.PPosition;
                    }
                    else
                    {// found some context in the object, provide it to error indication
                        outPos = new SCCOutputPosition(_oproContainingObject.PPositions.ContainingProject, _oproContainingObject.PPositions.ContainingObject, pos, bIsInstruction);
                    }
                }

                return outPos;
            }
        }
    }
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    internal class ConditionalActivateMessagesAttribute : Attribute
    {
        string _condition;
        public ConditionalActivateMessagesAttribute(string condition)
        {
            _condition = condition;
        }
        public string Condition
        {
            get
            {
                string result = _condition;
                return result;
            }
        }
    }

    /// <summary>
    /// Provides all CRC related functionality
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class CrcHandling
    {
        private const uint STARTVALUE_OBJCRC = 0x00000000;
        /// <summary>
        /// The application CRC and the object CRCs use different start values. If either one
        /// changes, every checksum stored for an existing application stops matching.
        /// </summary>
        private const uint STARTVALUE_APPCRC = 0x5AFEC0DE;

        private ISafetyCrcCalculator _crccalcEXTERNAL;

        internal CrcHandling(ISafetyCrcCalculator crcCheckedCalculator)
        {
            _crccalcEXTERNAL = crcCheckedCalculator;
        }



        //------------
        // application

        internal void CheckApplicationCrc(byte[] abyAppCode, uint uiAppCrc)
        {
            uint uiExpectedCrc;

            // The CRC is computed over the whole application code in one pass. Any mismatch aborts
            // the check with a report.
            uiExpectedCrc = _crccalcEXTERNAL.CalculateEther32Crc(STARTVALUE_APPCRC, abyAppCode);

            if (uiExpectedCrc != uiAppCrc)
            {
                throw new ReportAndAbortException("PSERR1_AppCorrupted");
            }
        }


        //-------------
        // objects

        internal ObjectCrcHandler NewObjectCrcHandler()
        {
            ObjectCrcHandler generatedCrcHandler = new ObjectCrcHandler(_crccalcEXTERNAL);
            return generatedCrcHandler;
        }




        /// <summary>
        /// The object CRC builds up over successive Add calls, starting from STARTVALUE_OBJCRC. The
        /// codewords and byte pieces must be added in the same order the checksum was created in.
        /// </summary>
        internal class ObjectCrcHandler
        {
            private ISafetyCrcCalculator _crccalcEXTERNAL;
            private uint _uiCrcSoFar;

            internal ObjectCrcHandler(ISafetyCrcCalculator crccalcEXTERNAL)
            {
                _crccalcEXTERNAL = crccalcEXTERNAL;
                _uiCrcSoFar = STARTVALUE_OBJCRC;
            }

            /// <summary>
            /// A codeword is folded in through the calculator's int overload, not as a byte array.
            /// </summary>
            internal void Add(int nCodeword)
            {
                _uiCrcSoFar = _crccalcEXTERNAL.CalculateEther32Crc(_uiCrcSoFar, nCodeword);
            }

            internal void Add(byte[] abyPieceOfCode)
            {
                _uiCrcSoFar = _crccalcEXTERNAL.CalculateEther32Crc(_uiCrcSoFar, abyPieceOfCode);
            }

            internal bool CheckObjectCrc(uint expectedObjectCrc)
            {
                bool result = (_uiCrcSoFar == expectedObjectCrc);
                return result;
            }
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal struct SExecutionKey
    {
        private uint _uiCodeCrc;
        private int _nCodeLength;
        private int _nNumObjects;

        /// <summary>
        /// The header starts with its own size, 16, so four 4-byte fields fill exactly 16 bytes.
        /// HEADER_SIZE is a uint, so Write emits 4 bytes. Changing its type changes the header
        /// layout.
        /// </summary>
        private const uint HEADER_SIZE = 16;

        internal void SetData(uint uiAppCrc, int nAppLength, int nNumObjects)
        {
            _uiCodeCrc = uiAppCrc;
            _nCodeLength = nAppLength;
            _nNumObjects = nNumObjects;
        }

        internal byte[] GenerateCodeHeader()
        {
            MemoryStream mem;
            BinaryWriter binW;
            mem = new MemoryStream();
            binW = new BinaryWriter(mem);

            // write 16 byte header
            binW.Write(HEADER_SIZE);    // header code
            binW.Write(_uiCodeCrc);         // crc code
            binW.Write(_nCodeLength);       // byte code
            binW.Write(_nNumObjects);       // checked objects
            binW.Flush();
            // The buffer is copied out before Close, because closing the writer also closes the
            // underlying stream.
            byte[] codeHeader = mem.ToArray();
            binW.Close();

            return codeHeader;
        }
    }
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal static class ExternalObjectsHandling
    {
        static readonly Guid TYPEGUID_CRCCALC = new Guid("{20A6DD3D-FC94-471f-829D-DC1210906ACB}");

        private static bool MyIsInstanceOf(object o, Guid g)
        {
            // Only the first TypeGuid attribute declared directly on the runtime type is checked.
            // Inherited attributes are ignored because inherit is false.
            Type myT = o.GetType();
            object[] attributes = myT.GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false);
            if (attributes.Length == 0)
            {
                return false;
            }
            PELTELOR.ElreVia.Core.Components.TypeGuidAttribute myA = attributes[0] as PELTELOR.ElreVia.Core.Components.TypeGuidAttribute;
            return myA != null && Object.Equals(myA.Guid, g);
        }

        /// <summary>
        /// Identifies the calculator by its type GUID, not by its interface. A null calculator
        /// would throw in GetType.
        /// </summary>
        internal static bool IsYellowCrcCalculator(ISafetyCrcCalculator crcCalculator)
        {
            bool bResult;

            bResult = MyIsInstanceOf(crcCalculator, TYPEGUID_CRCCALC);

            return bResult;
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal static class VersionHandling
    {
        private const int SH_BY3 = 3 * 8;
        private const int SH_BY2 = 2 * 8;
        private const int SH_BY1 = 1 * 8;
        private const int MASK_BY = 255;

        // layout of version word: [8-Pattern][8-Major][8-Minor][8-Micro]

        // this information is understood by ElreVia.Engine.dll V2.20.0.0 and higher!
        private const int CHECKER_EXECVER16_CHANGELEVEL_SEMANTICS_OR_FORMAT = 1 << (SH_BY3);

        // this information is understood by ElreVia.Engine.dll V2.20.0.0 and higher!
        private const int CHECKER_EXECVER16_SUPPORTLEVEL_OF_OPTIONAL_FORMAT_ADDITIONS = 0;

        // these global constants apply to the checkers output stream structure 
        private const int SHIFTED_CHECKER_SECTFMT8_STRUCT_VER = 0;
        private const int SHIFTED_CHECKER_SECTFMT8_NEWCODES_VER = 0;
        private const int SHIFTED_CHECKER_SECTFMT8_APPENDIX_VER = 0;

        internal static bool CanCheckAgainst(uint nApplicationExecversion)
        {
            // Only an exact match of the whole version word is accepted. Any other pattern, major,
            // minor or micro value is rejected.
            bool bCanCheckWithNewestVersion =
                (uint)CHECKER_EXECVER16_CHANGELEVEL_SEMANTICS_OR_FORMAT == nApplicationExecversion;

            return bCanCheckWithNewestVersion;
        }

        internal static string DisplayTgtExecVersion(uint v)
        {
            string stResult = string.Format("{0}.{1}.{2}.{3}", (byte)(v >> SH_BY3), (byte)(v >> SH_BY2), (byte)(v >> SH_BY1), (byte)v);
            return stResult;
        }

        internal static bool SectionIsIncompatibleVariant(int nFullTag)
        {
            // Any nonzero bit in the third byte marks a section that this checker must not
            // interpret.
            bool bResult = (nFullTag & 0x00ff0000 /* stand alone tag == PATAG_EXECVER16_CHANGELEVEL_SEMANTICS_OR_FORMAT */) != 0;
            return bResult;
        }

        internal static bool SectionMayContainNewCodes(int nFullTag)
        {
            // Byte 1 (mask 0xFF00) signals new codes, but only for a section that is not an
            // incompatible variant.
            bool bResult = !SectionIsIncompatibleVariant(nFullTag) && ((nFullTag & 0x0000ff00) > 0 /* supported new feature is checker version support level */);
            return bResult;
        }

        internal static bool SectionMayContainAppendixData(int nFullTag)
        {
            // The lowest byte signals appendix data, with the same compatibility condition.
            bool bResult = !SectionIsIncompatibleVariant(nFullTag) && ((nFullTag & MASK_BY) > 0 /* appendix magic is present */);
            return bResult;
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal struct FullScope
    {
        private uint _nBase;
        private uint _nModifier;

        internal FullScope(uint uBinaryScopePattern)
        {
            // extract those bits having a meaning for elrevia and checker,
            // namely resolution and modifier which are eventually ORed in the decl entry pattern
            _nBase = uBinaryScopePattern & 0x0FE00000u;
            _nModifier = uBinaryScopePattern & 0x001C0000u;
        }

        internal FullScope(ScopeBase scBase, ScopeModifier mod)
        {
            _nBase = (uint)scBase;
            _nModifier = (uint)mod;
        }

        internal ScopeBase BaseScope
        {
            get
            {
                ScopeBase result = (ScopeBase)_nBase;
                return result;
            }
        }

        internal ScopeModifier Modifier
        {
            get
            {
                ScopeModifier result = (ScopeModifier)_nModifier;
                return result;
            }
        }

        public override string ToString()
        {
            // The NORMAL modifier is left out of the text, so plain scopes print only the base
            // name.
            string result =
                ScopeModifier.NORMAL != this.Modifier ?
                    this.BaseScope.ToString() + " " + this.Modifier.ToString() :
                    this.BaseScope.ToString();

            return result;
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    public class DeclarationEntry
    {
        // as a field of the bit 28 in the checker declaration entry format
        private const int VALUEREF_FLAG = 1 << 28;

        // as a fieldmask of the resolution and modifier bits in the checker declaration entry format
        private const int SCOPE_MASK = 0x0FFC0000;

        // as a used constant to carrier word of the 4-byte record declaration entry 
        private const uint HALFWORD_MASK = 0x0000ffff;

        // as a used constant of underlying VM32-architecture
        private const int HALFWORD_BITS = 16;

        internal FullScope Scope;
        internal int TypenameOrInitvalID;
        internal int VarnameID;
        internal bool OutCommented;

        internal bool HasValueRef;

        internal DeclarationEntry(uint uDeclCodeAndComment, uint uTypeOrInitAndName)
        {
            // bit 31: the declaration is commented out
            this.Scope = new FullScope(uDeclCodeAndComment & SCOPE_MASK);
            // The high half-word holds the type name string ID or the init value ID, and the low
            // half-word holds the variable name ID. Example: 0x000A000B gives 10 and 11.
            this.TypenameOrInitvalID = (int)(uTypeOrInitAndName >> HALFWORD_BITS) & (int)HALFWORD_MASK;
            this.VarnameID = (int)uTypeOrInitAndName & (int)HALFWORD_MASK;
            // Bit 31 is read from the unmasked word, so it does not pass through SCOPE_MASK.
            this.OutCommented = (uDeclCodeAndComment & 0x80000000) != 0;

            // Bit 28 decides how TypenameOrInitvalID is read: as a value ID when set, otherwise as
            // a string ID.
            this.HasValueRef = (uDeclCodeAndComment & VALUEREF_FLAG) != 0;
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class CheckerParams
    {
        // the maximal length of declared variable names OR labels that are considered significantly different
        // number of characters the checker considered significant (default 20. Attention! "PosX", "PosX1", "PosX2", ... up to "PosXXX1" [20 PosX-s] will be considered equal. 
        // (20 is here a practical case limitation, the definition of IEC/ElreVia is: 32.)
        private const int DEFAULT_SIGNIFICANT = 20;
        // a typical table size supported by checker implementors (default 50)
        private const int DEFAULT_MAXUSERDECL = 50;
        // a typical no networks that could be processed (default 50)
        private const int DEFAULT_MAXNETWORKS = 50;
        // a typical number of calls in a networks that could be processed (default 20)
        private const int DEFAULT_MAXCALLS = 20;

        // warning-proposal flags as used in the framing XSC document
        // recommend to supply extensive "severe warnings" in the default checker setting
        private const uint DEFAULT_WARN = (1U << 0 /* WARN_OBJ_COMMENT */) | (1U << 1 /*WARN_OBJ_USEAGE*/) | (1U << 2 /*WARN_VAR_USEAGE*/) | (1U << 3 /*WARN_OUTCOMMENTED*/);
        private const uint WARN_OBJ_COMMENT = 1U << 0;   // function block declaration shall carry a description
        private const uint WARN_OBJ_USEAGE = 1U << 1;    // function block instance shall not be multiply used
        private const uint WARN_VAR_USEAGE = 1U << 2;    // variable or label declaration shall not be multiply used
        private const uint WARN_OUTCOMMENTED = 1U << 3;    // function block call shall not be executed more than once in the safety code
        private const uint WARN_AS_ERRORS = 1U << 31;   // severity level shall be declared as errors
        // any new pattern shall have only undefined, previously unused bit position of uint 
        // recommended: do not use the newest bit patterns before the flags are thoroughly implemented, to prevent applications from broken behaviour when checker is updated

        private const uint UNKNOWN_FLAGS_MASK = ~((1U << 4) - 1U | (1U << 31));

        // this is the typical string in ElreVia.Engine.dll, because the base is the known object creator, 
        // namely "ElreVia Target Support Build"
        private string _stObjectCreatorVersion = "(checker default)";
        private uint _nTgtExecVersion = 0;
        private int _nMaxNumSignificantCharacters = DEFAULT_SIGNIFICANT;
        private int _nMaxNumUserDeclarations = DEFAULT_MAXUSERDECL;
        private int _nMaxNumNetworks = DEFAULT_MAXNETWORKS;
        private int _nMaxNumCalls = DEFAULT_MAXCALLS;
        private uint _nWarningFlags = DEFAULT_WARN; // maximal warning compliance is the default

        internal CheckerParams(string stObjectCreatorVersion, uint nTgtExecVersion)
        {
            _stObjectCreatorVersion = stObjectCreatorVersion;
            _nTgtExecVersion = nTgtExecVersion;
        }

        #region Normal properties

        internal virtual string ObjectCreatorVersion
        {
            get
            {
                string stObjectCreatorVersion = _stObjectCreatorVersion;
                return stObjectCreatorVersion;
            }
        }

        internal virtual uint TgtExecVersion
        {
            get
            {
                uint nTgtExecVersion = _nTgtExecVersion;
                return nTgtExecVersion;
            }
        }

        #endregion

        #region embedded options configuration ... -dbg -significant=20 -maxdecl=50
        // the options are taken from optional configuration file 
        // and supported as optional arguments in the 
        // SC tools standalone command line

        internal int MaxNumSignificantCharacters
        {
            get
            {
                int nMaxNumSignificantCharacters = _nMaxNumSignificantCharacters;
                return nMaxNumSignificantCharacters;
            }
        }

        internal int MaxNumUserDeclarations
        {
            get
            {
                int nMaxNumUserDeclarations = _nMaxNumUserDeclarations;
                return nMaxNumUserDeclarations;
            }
        }

        internal int MaxNumNetworks
        {
            get
            {
                int nMaxNetworks = _nMaxNumNetworks;
                return nMaxNetworks;
            }
        }

        internal int MaxNumCalls
        {
            get
            {
                int nMaxCalls = _nMaxNumCalls;
                return nMaxCalls;
            }
        }

        /// <summary>
        /// The values are stored as given, with no range checks. A significant-characters or limit
        /// value of zero or less goes through unchanged.
        /// </summary>
        internal void SetWarningOptions(uint nWarningFlags, int nMaxSign, int nMaxDecl, int nMaxNetworks, int nMaxCalls)
        {
            _nWarningFlags = nWarningFlags;
            _nMaxNumSignificantCharacters = nMaxSign;
            _nMaxNumUserDeclarations = nMaxDecl;
            _nMaxNumNetworks = nMaxNetworks;
            _nMaxNumCalls = nMaxCalls;
        }

        // the handler could use the following flags setting enablation/disablement of additional warnings

        internal bool WarnMissingObjectComments
        {
            get
            {
                return (_nWarningFlags & WARN_OBJ_COMMENT) != 0;
            }
        }

        internal bool WarnObjectUseage
        {
            get
            {
                return (_nWarningFlags & WARN_OBJ_USEAGE) != 0;
            }
        }

        internal bool WarnVarOrLabelUseage
        {
            get
            {
                return (_nWarningFlags & WARN_VAR_USEAGE) != 0;
            }
        }

        internal bool WarnOutcommented
        {
            get
            {
                return (_nWarningFlags & WARN_OUTCOMMENTED) != 0;
            }
        }

        // each warning has severity level 1 by default (WARNING); this could be changed
        // the handler could use the following flags setting a build to fail eventually in case of warnings

        internal bool WarningsAsErrors
        {
            get
            {
                bool bResult = (_nWarningFlags & WARN_AS_ERRORS) != 0;
                return bResult;
            }
        }

        // If the program (and thereby the build process) is used in future environment it could check
        // for unknown warning flags and detect non-supported program option combinations
        internal bool HasUnknownWarningFlags
        {
            get
            {
                bool bResult = (_nWarningFlags & UNKNOWN_FLAGS_MASK) != 0;
                return bResult;
            }
        }

        /// <summary>
        /// Clears only the unknown bits, so the known warning and severity settings stay as they
        /// are.
        /// </summary>
        internal void ResetUnknownWarningFlags()
        {
            // deactivating all unknown flags lets the checker program proceed gracefully 
            _nWarningFlags &= ~UNKNOWN_FLAGS_MASK;
        }
        #endregion
    }
}
