/*
 * Parses a single constant literal and records what it is: its value as a 32-bit int, a type name,
 * the best-fitting base type, and every base type the value may be used as. All work happens once,
 * in the constructor, through the language scanner. The properties only expose that result. A
 * leading minus is stripped before scanning and is applied only to integer literals.
 * SafetyValueEncoder.DetermineConstant reads Value, Type and BestType, and uses IsValidValue to
 * build the list of valid types.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
    public class SafetyValueChecker
    {
        /// <summary>
        /// Set only when the text starts with '-'; only the integer branch negates the value
        /// because of it.
        /// </summary>
        bool _bIsNegative = false;
        List<CodeFormatBaseType> _validForTypes = new List<CodeFormatBaseType>();
        /// <summary>
        /// Stays UNKNOWN for string literals and for tokens of any other kind.
        /// </summary>
        CodeFormatBaseType _bestType = CodeFormatBaseType.UNKNOWN;
        /// <summary>
        /// Stays "ILLEGAL" for tokens that are not literals and for integer literals with a type
        /// marker outside the listed cases.
        /// </summary>
        string _stType = "ILLEGAL";

        int _nValue = 0;

        bool _bOverflow = false;

        public SafetyValueChecker(string stValue)
        {
            bool bOverflow;
            // The overflow result is copied into the field only after CheckValue finishes.
            CheckValue(stValue, out bOverflow);
            _bOverflow = bOverflow;
        }

        public bool Overflow
        {
            get { return _bOverflow; }
        }

        public List<CodeFormatBaseType> ValidForTypes
        {
            get { return _validForTypes; }
        }

        public CodeFormatBaseType BestType
        {
            get { return _bestType; }
        }

        public string Type
        {
            get { return _stType; }
        }

        public int Value
        {
            get { return _nValue; }
        }

        void CheckValue(string stValue, out bool bOverflow)
        {
            if(stValue.StartsWith("-"))
            {
                _bIsNegative = true;
            }

            string stStrippedOffUnaryMinus = _bIsNegative ? stValue.Substring(1) : stValue;

            // Only the first token is read, so anything after the first literal in the text is
            // ignored.
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stStrippedOffUnaryMinus, false, false, false, false);
            IToken currentToken;
            scanner.GetNext(out currentToken);

            switch (currentToken.Type)
            {
                case TokenType.BooleanLiteral:
                {
                    _stType = SafetyTypes.stSAFEBOOL;
                    _nValue = scanner.GetBoolean(currentToken) ? 1 : 0;
                    _bestType = CodeFormatBaseType.SAFEBOOL;
                    _validForTypes.Add(CodeFormatBaseType.BOOL);
                    _validForTypes.Add(CodeFormatBaseType.SAFEBOOL);
                    bOverflow = false;
                }
                break;

                case TokenType.IntegerLiteral:
                {
                    bOverflow = false;

                    ulong ulValue;
                    bool bExplicitTypePrefix;
                    Operator opImplicitType;
                    // Combined with the type-specific cases below, this comes from the scanner.
                    bool bScanOverflow;
                    // The overflow flag from the scanner is kept aside and reported after the
                    // type selection below.
                    scanner.GetInteger(currentToken, out ulValue, out bExplicitTypePrefix, out opImplicitType, out bScanOverflow);

                    // integer literals like -12 imply a negation
                    long lValue = (long)ulValue;
                    if (_bIsNegative)
                    {
                        // Example: "-12" is scanned as 12 and becomes -12 here, before the type
                        // and range choices are made.
                        lValue *= -1;
                    }

                    // An explicit type prefix fixes the type, and the listed types are its plain
                    // and SAFE forms only, whatever the value is.
                    switch (opImplicitType)
                    {
                        case Operator.BOOL:
                            _stType = SafetyTypes.stSAFEBOOL;
                            _bestType = CodeFormatBaseType.SAFEBOOL;
                            _validForTypes.Add(CodeFormatBaseType.BOOL);
                            _validForTypes.Add(CodeFormatBaseType.SAFEBOOL);
                            bOverflow = false;
                            break;

                        case Operator.BYTE:
                            _stType = SafetyTypes.stSAFEBYTE;
                            _bestType = CodeFormatBaseType.SAFEBYTE;
                            _validForTypes.Add(CodeFormatBaseType.BYTE);
                            _validForTypes.Add(CodeFormatBaseType.SAFEBYTE);
                            bOverflow = false;
                            break;

                        case Operator.WORD:
                            _stType = SafetyTypes.stSAFEWORD;
                            _bestType = CodeFormatBaseType.SAFEWORD;
                            _validForTypes.Add(CodeFormatBaseType.WORD);
                            _validForTypes.Add(CodeFormatBaseType.SAFEWORD);
                            bOverflow = false;
                            break;

                        case Operator.DWORD:
                            _stType = SafetyTypes.stSAFEDWORD;
                            _bestType = CodeFormatBaseType.SAFEDWORD;
                            _validForTypes.Add(CodeFormatBaseType.DWORD);
                            _validForTypes.Add(CodeFormatBaseType.SAFEDWORD);
                            bOverflow = false;
                            break;

                        case Operator.INT:
                            _stType = SafetyTypes.stSAFEINT;
                            _bestType = CodeFormatBaseType.SAFEINT;
                            _validForTypes.Add(CodeFormatBaseType.INT);
                            _validForTypes.Add(CodeFormatBaseType.SAFEINT);
                            bOverflow = false;
                            break;

                        case Operator.DINT:
                            _stType = SafetyTypes.stSAFEDINT;
                            _bestType = CodeFormatBaseType.SAFEDINT;
                            _validForTypes.Add(CodeFormatBaseType.DINT);
                            _validForTypes.Add(CodeFormatBaseType.SAFEDINT);
                            bOverflow = false;
                            break;

                        case Operator.NONE:  // no specific type defined, oppurtunity to select one of others
                            // The type name comes from the checker service for the value cast to
                            // int, while the valid-type list uses the full long value.
                            _stType = SafetyInstances.CheckerService.TypeOfNumber((long)(int)lValue);
                            _bestType = SafetyTypes.ToBaseType(_stType);
                            AddValidIntegerTypes(lValue);
                            bOverflow = false;
                            break;

                        default:
                            // For any other type marker, SAFEDINT is the best and only valid type,
                            // and the type name stays "ILLEGAL".
                            _bestType = CodeFormatBaseType.SAFEDINT;
                            _validForTypes.Add(CodeFormatBaseType.SAFEDINT);
                            bOverflow = false;
                            break;
                    }

                    // This replaces the false set in every branch above, so Overflow reports
                    // exactly what the scanner reported for the integer.
                    bOverflow = bScanOverflow;

                    // The long value is narrowed to int here; callers get its low 32 bits.
                    _nValue = (int)lValue;
                }
                break;

                case TokenType.DurationLiteral:
                {
                    _stType = SafetyTypes.stSAFETIME;
                    uint uValue;
                    scanner.GetDuration(currentToken, out uValue, out bOverflow);
                    // Durations above int.MaxValue come out negative here; the scanner's flag
                    // covers duration overflow.
                    _nValue = (int)uValue;
                    _bestType = CodeFormatBaseType.SAFETIME;
                    _validForTypes.Add(CodeFormatBaseType.TIME);
                    _validForTypes.Add(CodeFormatBaseType.SAFETIME);
                }
                break;

                case TokenType.StringLiteral:
                {
                    // String literals get an empty type name, which is different from the
                    // "ILLEGAL" that non-literal tokens keep.
                    _stType = string.Empty;
                    _validForTypes.Add(CodeFormatBaseType.UNKNOWN);
                    bOverflow = false;
                }
                break;

                default:
                {
                    _validForTypes.Add(CodeFormatBaseType.UNKNOWN); // raw constants!
                    bOverflow = false;
                }
                break;
            }
        }

        /// <summary>
        /// Adds the plain and SAFE type pair for every range the value fits, from smallest to
        /// largest. Example: -5 adds INT, SAFEINT, DINT and SAFEDINT, and 300 adds every pair
        /// except the byte pair.
        /// </summary>
        private void AddValidIntegerTypes(long lValue)
        {
            if (SafetyValueEncoder.IsValidValue(lValue, CodeFormatBaseType.SAFEBYTE))
            {
                _validForTypes.Add(CodeFormatBaseType.BYTE);
                _validForTypes.Add(CodeFormatBaseType.SAFEBYTE);
            }

            if (SafetyValueEncoder.IsValidValue(lValue, CodeFormatBaseType.SAFEWORD))
            {
                _validForTypes.Add(CodeFormatBaseType.WORD);
                _validForTypes.Add(CodeFormatBaseType.SAFEWORD);
            }

            // INT and SAFEINT have the same signed 16-bit range, so checking INT also covers
            // SAFEINT.
            if (SafetyValueEncoder.IsValidValue(lValue, CodeFormatBaseType.INT))
            {
                _validForTypes.Add(CodeFormatBaseType.INT);
                _validForTypes.Add(CodeFormatBaseType.SAFEINT);
            }

            if (SafetyValueEncoder.IsValidValue(lValue, CodeFormatBaseType.SAFEDWORD))
            {
                _validForTypes.Add(CodeFormatBaseType.DWORD);
                _validForTypes.Add(CodeFormatBaseType.SAFEDWORD);
            }

            if (SafetyValueEncoder.IsValidValue(lValue, CodeFormatBaseType.SAFEDINT))
            {
                _validForTypes.Add(CodeFormatBaseType.DINT);
                _validForTypes.Add(CodeFormatBaseType.SAFEDINT);
            }
        }
    }
}
