/*
 * Decodes one safety instruction from its opcode, a packed flag word and a packed argument,
 * working out every derived value once in the constructor and exposing them read-only. The flag
 * word supplies an extended bit and an arity. The argument's two low bytes hold two type classes,
 * and the extended bit decides which one is the conversion input.
 */
using System;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    [ConditionalActivateMessages("AP.Safety")]
    public class Instruction
    {
        private const uint EXTENDED_FLAG = 0x00010000;
        private const Int32 ARITY_RSHIFT = 16;
        private const uint TYPE_MASK = 0xFF;
        private const Int32 TYPE1_RSHIFT = 8;

        private SafetyOpCodes _opcode; // the opcode of the instruction
        private Int32 _nArg;
        private bool _bOutCommented; // opcode is commented
        private bool _bViewOnlySpecial;
        private SafetyOpCodes _uncommentedOpcode;
        private bool _bOpIsExtended;
        private Int32 _nErrOpArity;
        private TypeClass _tcConversionInType;
        private TypeClass _tcConversionOutType;

        internal Instruction(SafetyOpCodes opcode, uint nFlags, Int32 nArg)
        {
            _opcode = opcode;
            _nArg = nArg;
            _bOutCommented = (_opcode & SafetyOpCodes.Commented) != 0;
            // True only when all Crc bits are set, not just some of them.
            _bViewOnlySpecial = (_opcode & SafetyOpCodes.Crc) == SafetyOpCodes.Crc;
            _uncommentedOpcode = (_opcode & ~SafetyOpCodes.Commented);
            _bOpIsExtended = (nFlags & EXTENDED_FLAG) != 0;
            // Takes the upper 16 bits of the flag word, which include the extended bit; for
            // example, 0x00030000 gives an arity of 3 and also marks the instruction as extended.
            _nErrOpArity = (Int32)(nFlags >> ARITY_RSHIFT);
            // For nArg 0x0205, tcType1 is 2 and tcType2 is 5; a plain instruction converts 2 to 5,
            // and an extended one converts 5 to 2.
            TypeClass tcType1 = (TypeClass)((_nArg >> TYPE1_RSHIFT) & TYPE_MASK);
            TypeClass tcType2 = (TypeClass)(_nArg & TYPE_MASK);
            _tcConversionInType = _bOpIsExtended ? tcType2 : tcType1;
            _tcConversionOutType = _bOpIsExtended ? tcType1 : tcType2;
        }

        internal SafetyOpCodes Opcode { get { return _opcode; } }
        internal Int32 OpArg { get { return _nArg; } }
        internal bool OutCommented { get { return _bOutCommented; } }
        internal bool ViewOnlySpecial { get { return _bViewOnlySpecial; } }
        internal SafetyOpCodes UncommentedOpcode { get { return _uncommentedOpcode; } }
        internal bool OpIsExtended { get { return _bOpIsExtended; } }
        internal Int32 ErrOpArity { get { return _nErrOpArity; } }
        internal TypeClass ConversionInType { get { return _tcConversionInType; } }
        internal TypeClass ConversionOutType { get { return _tcConversionOutType; } }
        /// <summary>
        /// Uses the enum names, so a type code with no defined member shows up as its number.
        /// </summary>
        internal string ConversionName { get { return ConversionInType.ToString() + "_TO_" + ConversionOutType.ToString(); } }
    }
}
