/*
 * Answers questions about what a safety code unit may declare and use, by turning a CodeClass into
 * an object type and a code level and then asking the restriction rules about fixed tables of
 * candidate scopes, modifiers and types. The list queries try every combination from those tables,
 * keep the ones the rules allow, and return them as a sorted string array. Scope strings are a
 * base scope name, optionally followed by one space and a modifier name, and the private parsers
 * split them back into enum values. Invalid arguments are rejected before each try block, so they
 * reach the caller as-is, while any failure inside the rule calls is rethrown as
 * ApplicationException "internal error". No state is kept beyond the read-only tables at the end
 * of the class.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.XlsMessages;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Rules;

namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
    [ConditionalActivateMessages("AP.Safety")]
    static class Language
    {
        /// <summary>
        /// コードPO区分
        /// </summary>
        /// <param name="codeClass">コードPO区分</param>
        /// <returns>外部変数許可</returns>
        internal static bool IsVarExternalAllowed(CodeClass codeClass)
        {
            SafetyObjectType otypeContext;
            SafetyCodeLevel levelContext;

            // The translation runs outside the try, so an unknown code class escapes as
            // ArgumentException instead of being wrapped as an internal error.
            MyTranslateCodeClassThrowIfInvalid(codeClass, out otypeContext, out levelContext);
            try
            {
                string stReason;
                Encode reasonCode;
                // Only the VAR_EXTERNAL base scope is checked here, with no modifier, and the
                // reason text and code are discarded.
                return ( RestrictScopes.IsBaseScopeAllowed
                         ( ScopeBase.VAR_EXTERNAL,
                           otypeContext, levelContext,
                           out stReason, out reasonCode ) );
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        /// <summary>
        /// ユーザ変数スコープ
        /// </summary>
        /// <param name="codeClass">コードPO区分</param>
        /// <returns>変数区分文字列配列</returns>
        internal static string[] GetUserVarScopes(CodeClass codeClass)
        {
            SafetyObjectType otypeContext;
            SafetyCodeLevel levelContext;

            MyTranslateCodeClassThrowIfInvalid(codeClass, out otypeContext, out levelContext);
            try
            {
                List<string> ayResult = new List<string>();

                // Tries all 7 user base scopes against all 6 modifiers, 42 pairs in all, and keeps
                // each pair that MyIsUserScope accepts in the translated context.
                foreach ( ScopeBase bs in Language.ALL_USER_BASESCOPES )
                {
                    foreach ( ScopeModifier mod in Language.ALL_SCOPEMODS )
                    {
                        bool b = MyIsUserScope(bs, mod, otypeContext, levelContext);
                        if ( b )
                        {
                            FullScope sc = new FullScope(bs, mod);
                            ayResult.Add(sc.ToString());
                        }
                        else
                        {
                            //NOP
                        }
                    }
                }

                string[] ayReturn = new string[ayResult.Count];
                // string.Compare is culture-sensitive, so the output order comes from this sort,
                // not from the table order; the array was sized first, and sorting does not change
                // the count.
                ayResult.Sort(string.Compare);
                ayResult.CopyTo(ayReturn);
                return ayReturn;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        //ユーザ変数型
        //コードPO区分
        internal static string[] GetUserVarTypes(CodeClass codeClass)
        {
            SafetyObjectType otypeContext;
            SafetyCodeLevel levelContext;

            MyTranslateCodeClassThrowIfInvalid(codeClass, out otypeContext, out levelContext);
            try
            {
                List<string> ayResult = new List<string>();

                // For each predefined type, searches for the first allowed real scope under which
                // the type may be declared, so each type name is added at most once.
                foreach ( TypeClass tc in Language.ALL_USER_PREDEFTYPES )
                {
                    foreach ( ScopeBase scRealBase in Language.ALL_USER_BASESCOPES )
                    {

                        // Once the type is in the result, the remaining base scopes are skipped;
                        // the break at the inner apply loop alone would not stop these outer
                        // loops.
                        if ( ayResult.Contains(tc.ToString()) ) break;

                        foreach ( ScopeModifier scRealMod in Language.ALL_SCOPEMODS )
                        {

                            // Same early exit for the remaining modifiers of the current base
                            // scope.
                            if ( ayResult.Contains(tc.ToString()) ) break;

                            bool b = MyIsUserScope(scRealBase, scRealMod,
                                                    otypeContext, levelContext);
                            if ( b )
                            {
                                ScopeBase scApplyBase;
                                ScopeModifier[] ayApplyMods;
                                // For a plain VAR_EXTERNAL, the real scope becomes the
                                // declaration, and every VAR_GLOBAL modifier is tried in turn as
                                // the definition; e.g. a type passes for VAR_EXTERNAL if any
                                // VAR_GLOBAL modifier allows it.
                                if ( scRealBase == ScopeBase.VAR_EXTERNAL && scRealMod == ScopeModifier.NORMAL )
                                {
                                    scApplyBase = ScopeBase.VAR_GLOBAL;
                                    ayApplyMods = Language.ALL_SCOPEMODS;
                                }
                                else
                                {
                                    scApplyBase = scRealBase;
                                    ayApplyMods = new ScopeModifier[]{scRealMod};
                                }

                                foreach ( ScopeModifier scApplyMod in ayApplyMods)
                                {
                                    string stReason;
                                    // The provider hands the type rule the real scope as PDecl and
                                    // the applied scope as PDefn.
                                    IScopeProvider provider = new MyScopeProvider(scRealBase, scRealMod, scApplyBase, scApplyMod);

                                    // Asks whether the type may be declared (VarUse.Decl) at the
                                    // context's code level; the reason text is dropped.
                                    bool r = Plcopen.PredeftypeAllowsVarUse(levelContext,
                                                VarUse.Decl,
                                                provider, tc,
                                                out stReason);

                                    if (r)
                                    {
                                        ayResult.Add(tc.ToString());
                                        // Exits only the apply loop; the Contains checks above
                                        // then end the modifier and base loops for this type.
                                        break; //inner
                                    }
                                }
                            }
                            else
                            {
                                //NOP
                            }
                        }
                    }
                }

                string[] ayReturn = new string[ayResult.Count];
                ayResult.Sort(string.Compare);
                ayResult.CopyTo(ayReturn);
                return ayReturn;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        /// <summary>
        /// ユーザ型変換
        /// </summary>
        /// <param name="codeClass">コードPO区分</param>
        /// <returns>ユーザ型変換</returns>
        internal static string[] GetUserConversions(CodeClass codeClass)
        {
            SafetyObjectType otypeContext;
            SafetyCodeLevel levelContext;

            MyTranslateCodeClassThrowIfInvalid(codeClass, out otypeContext, out levelContext);
            try
            {
                List<string> ayResult = new List<string>();

                // A GVL, or any unit at External level, gets no conversions at all, so the result
                // is then an empty array.
                bool bMayUse = (otypeContext != SafetyObjectType.GVL)
                                && (levelContext != SafetyCodeLevel.External);
                if ( bMayUse )
                {
                    // Checks all 14 × 14 ordered type pairs, including a type to itself, against
                    // the conversion rules for this context.
                    foreach ( TypeClass tcFrom in Language.ALL_USER_PREDEFTYPES )
                    {
                        foreach ( TypeClass tcTo in Language.ALL_USER_PREDEFTYPES )
                        {
                            string stReason;
                            bool b = Rules.PlcopenAllowsConversion(
                                        otypeContext,
                                        levelContext,
                                        tcFrom, tcTo,
                                        out stReason);
                            if ( b )
                            {
                                // Builds the conversion name from both type names, e.g. INT and
                                // SAFEINT give "INT_TO_SAFEINT".
                                ayResult.Add(string.Format("{0}_TO_{1}", tcFrom.ToString(), tcTo.ToString()));
                            }
                            else
                            {
                                //NOP
                            }
                        }
                    }
                }
                else
                {
                    //NOP
                }

                string[] ayReturn = new string[ayResult.Count];
                ayResult.Sort(string.Compare);
                ayResult.CopyTo(ayReturn);
                return ayReturn;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        //ユーザ演算子
        //コードPO区分
        internal static string[] GetUserOperators(CodeClass codeClass)
        {
            SafetyObjectType otypeContext;
            SafetyCodeLevel levelContext;

            MyTranslateCodeClassThrowIfInvalid(codeClass, out otypeContext, out levelContext);
            try
            {
                // Basic level gets only the two operators in BASIC_OPS; Extended and External
                // levels get the 16 in ALL_OPS.
                return ( levelContext == SafetyCodeLevel.Basic ) ? BASIC_OPS : ALL_OPS ;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        /// <summary>
        /// 文法禁止確認
        /// </summary>
        /// <param name="stScope">文法禁止</param>
        /// <returns>文法禁止確認</returns>
        internal static bool DeclarationIsUserHidden(string stScope)
        {
            if ( stScope == null ) throw new ArgumentNullException("stScope");
            
            ScopeBase bcScope;
            ScopeModifier modScope;
            // Both parts are parsed before the try, so a malformed scope string is reported as
            // ArgumentException.
            MyTranslateScopeThrowIfInvalid(stScope, out bcScope, out modScope);
            try
            {
                // A scope counts as hidden only when it is a user scope for none of GVL, Program
                // and FunctionBlock, each checked at Extended level only.
                return !MyIsUserScope(bcScope, modScope, SafetyObjectType.GVL, SafetyCodeLevel.Extended)
                       &&
                       !MyIsUserScope(bcScope, modScope, SafetyObjectType.Program, SafetyCodeLevel.Extended)
                       &&
                       !MyIsUserScope(bcScope, modScope, SafetyObjectType.FunctionBlock, SafetyCodeLevel.Extended);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        internal static bool DeclarationAllowsInitialValue(string stScope, string stType)
        {
            if ( stScope == null ) throw new ArgumentNullException("stScope");
            if ( stType == null ) throw new ArgumentNullException("stType");

            // Only the base scope is parsed; a modifier suffix is not checked here, and the base
            // name must match exactly or be followed by the separator.
            ScopeBase bc = MyGetUserBaseScopeThrowIfInvalid(stScope);
            try
            {
                string stReason;
                Encode reasonCode;
                string stClassDummy;
                // Passes the same base scope as both arguments, and the reason outputs are
                // discarded.
                bool b = RestrictInit.ScopeAllowsInit(bc, bc, out stReason, out reasonCode);
                // The type must also be classified as a reserved elementary type name; the class
                // name this returns is ignored.
                return b && ReservedNames.ClassifyReservedElementaryTypeName(stType, out stClassDummy);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        /// <summary>
        /// 安全識別子
        /// </summary>
        /// <param name="st">安全識別子</param>
        /// <param name="bExtFbObjName">外部FBオブジェクト名</param>
        /// <returns>安全識別子</returns>
        internal static bool IsSafetyIdentifier(string st, bool bExtFbObjName)
        {
            if ( st == null ) throw new ArgumentNullException("st");
            // Strings longer than 65535 characters are rejected before any identifier rule runs.
            if ( st.Length > Language.STR_MAX_LENGTH ) throw new ArgumentOutOfRangeException("st");
            try
            {
                string stDiag;
                // External FB object names are checked with the object-name rule at External
                // level; every other identifier is checked with the variable or label rule, using
                // SCCConst.BASTYP_STATIC.
                if ( bExtFbObjName )
                {
                    return ( Rules.IsObjnameIdentifier(SafetyCodeLevel.External, st, out stDiag) );
                }
                else
                {
                    return ( Rules.IsVarOrLabelIdentifier(st, SCCConst.BASTYP_STATIC, out stDiag) );
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }

        /// <summary>
        /// 数値種別
        /// </summary>
        /// <param name="nRawValue">数値</param>
        /// <returns>数値種別</returns>
        internal static string TypeOfNumber(long nRawValue)
        {
            try
            {
                // Returns the narrowest type whose user range holds the value, testing SAFEINT
                // first and then SAFEDINT.
                if ( Rules.IsUserValueInRange(nRawValue, TypeClass.SAFEINT) )
                {
                    return TypeClass.SAFEINT.ToString();
                }
                if ( Rules.IsUserValueInRange(nRawValue, TypeClass.SAFEDINT) )
                {
                    return TypeClass.SAFEDINT.ToString();
                }
                // Values outside both ranges fall through to the SAFELINT string constant, not to
                // a TypeClass value.
                return SAFELINT;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("internal error", ex);
            }
        }


        #region more private stuff
        private static void
        MyTranslateCodeClassThrowIfInvalid(CodeClass codeClass,
                                           out SafetyObjectType otypeRESULT,
                                           out SafetyCodeLevel levelRESULT)
        {
            // Maps the six code classes onto an object type and a code level, e.g. FBSUB5X to
            // FunctionBlock at Basic, FBSUB to FunctionBlock at Extended, and FBAR to
            // FunctionBlock at External.
            switch ( codeClass )
            {
                case CodeClass.GVL:
                    otypeRESULT = SafetyObjectType.GVL;
                    levelRESULT = SafetyCodeLevel.Extended;
                    break;
                case CodeClass.FBSUB5X:
                    otypeRESULT = SafetyObjectType.FunctionBlock;
                    levelRESULT = SafetyCodeLevel.Basic;
                    break;
                case CodeClass.PRGSUB:
                    otypeRESULT = SafetyObjectType.Program;
                    levelRESULT = SafetyCodeLevel.Basic;
                    break;
                case CodeClass.FBSUB:
                    otypeRESULT = SafetyObjectType.FunctionBlock;
                    levelRESULT = SafetyCodeLevel.Extended;
                    break;
                case CodeClass.PRG:
                    otypeRESULT = SafetyObjectType.Program;
                    levelRESULT = SafetyCodeLevel.Extended;
                    break;
                case CodeClass.FBAR:
                    otypeRESULT = SafetyObjectType.FunctionBlock;
                    levelRESULT = SafetyCodeLevel.External;
                    break;
                // Any other enum value is refused here, so every public query fails fast on it.
                default:
                    throw new ArgumentException("invalid enumeration value",
                                                "codeClass");
            }
        }

        private static void
        MyTranslateScopeThrowIfInvalid(string stScope,
                                       out ScopeBase bcRESULT,
                                       out ScopeModifier modRESULT)
        {
            // Base and modifier are parsed from the whole string independently; both must succeed,
            // or ArgumentException is thrown.
            bcRESULT = MyGetUserBaseScopeThrowIfInvalid(stScope);
            modRESULT = MyGetModifierThrowIfInvalid(stScope);
        }

        private static ScopeBase
        MyGetUserBaseScopeThrowIfInvalid(string stScope)
        {
            // The base name must equal the whole string or be followed by a space, so "VAR_INPUT"
            // is never taken as "VAR"; e.g. "VAR_GLOBAL CONSTANT" gives VAR_GLOBAL.
            foreach ( ScopeBase bc in Language.ALL_USER_BASESCOPES )
            {
                string stPrefix = bc.ToString();
                bool bHit = stScope == stPrefix
                            || stScope.StartsWith(stPrefix + Language.ST_SCOPESEP);
                if ( bHit )
                {
                    return bc;
                }
            }
            // A string starting with no user base scope, including internal-only scopes missing
            // from the table, is refused.
            throw new ArgumentException("Invalid scope", "stScope");
        }

        private static ScopeModifier
        MyGetModifierThrowIfInvalid(string stScope)
        {
            // A string without a space has no modifier part and stands for NORMAL.
            if ( !stScope.Contains(Language.ST_SCOPESEP) )
            {
                return ( ScopeModifier.NORMAL );
            }
            // Everything after the first space must equal one modifier name exactly; e.g.
            // "VAR_GLOBAL CONSTANT" gives "CONSTANT", while a second space makes the match fail.
            string stSuffix = stScope.Substring(1 + stScope.IndexOf(Language.CH_SCOPESEP));
            foreach ( ScopeModifier modRESULT in Language.ALL_SCOPEMODS )
            {
                string stIt = modRESULT.ToString();
                if ( stSuffix == stIt )
                {
                    return modRESULT;
                }
            }
            throw new ArgumentException("Invalid scope", "stScope");
        }

        private static bool
        MyIsUserScope(ScopeBase bs,
                      ScopeModifier mod,
                      SafetyObjectType otypeContext,
                      SafetyCodeLevel levelContext)
        {
            string stReason;
            Encode reasonCode;
            // All three tests must pass, in this order: the base scope is allowed for the object
            // type and level, the modifier is allowed on that base at that level, and the full
            // scope is not an internal declaration per Is3SInternalDeclaration.
            bool b
                = RestrictScopes.IsBaseScopeAllowed(bs, otypeContext, levelContext, out stReason, out reasonCode)
                  && RestrictModifiers.IsScopeModifierAllowed(bs, mod, levelContext, out stReason, out reasonCode)
                  && !SK1.SCCInternal.Declarations.Rules.Is3SInternalDeclaration(new FullScope(bs, mod));
            return b;
        }

        /// <summary>
        /// The 14 types that user code may name, each plain type paired with its SAFE form.
        /// </summary>
        private static readonly TypeClass[] ALL_USER_PREDEFTYPES
            = new TypeClass[] {
                      TypeClass.BOOL, TypeClass.SAFEBOOL, TypeClass.BYTE,
                      TypeClass.SAFEBYTE, TypeClass.DINT, TypeClass.SAFEDINT,
                      TypeClass.DWORD, TypeClass.SAFEDWORD, TypeClass.INT,
                      TypeClass.SAFEINT, TypeClass.TIME, TypeClass.SAFETIME, 
                      TypeClass.WORD, TypeClass.SAFEWORD
                      };
        /// <summary>
        /// The 7 base scopes offered to users; all scope parsing and enumeration goes through this
        /// table.
        /// </summary>
        private static readonly ScopeBase[] ALL_USER_BASESCOPES
            = new ScopeBase[] {
                      ScopeBase.VAR_STATIC, ScopeBase.VAR_GLOBAL,
                      ScopeBase.VAR_EXTERNAL, ScopeBase.VAR,
                      ScopeBase.VAR_INPUT, ScopeBase.VAR_OUTPUT,
                      ScopeBase.VAR_IN_OUT
                      };
        /// <summary>
        /// The 6 modifiers tried with each base scope; NORMAL is the one meant when a scope string
        /// has no suffix.
        /// </summary>
        private static readonly ScopeModifier[] ALL_SCOPEMODS
            = new ScopeModifier[] {
                      ScopeModifier.CONSTANT, ScopeModifier.IOAPI,
                      ScopeModifier.IOIN, ScopeModifier.IOOUT,
                      ScopeModifier.NORMAL, ScopeModifier.SYSONLY
                      };
        /// <summary>
        /// The separator between base and modifier in a scope string; it must stay equal to
        /// ST_SCOPESEP, since the parser uses both forms.
        /// </summary>
        private const char CH_SCOPESEP = ' ';

        private const string ST_SCOPESEP = " ";

        /// <summary>
        /// Upper bound on identifier length accepted by IsSafetyIdentifier.
        /// </summary>
        private const int STR_MAX_LENGTH = 65535;

        /// <summary>
        /// Operators available at Basic level.
        /// </summary>
        private static readonly string[] BASIC_OPS
            = new string[] { "AND", "OR" };
        /// <summary>
        /// Operators available at Extended and External levels, sorted by name.
        /// </summary>
        private static readonly string[] ALL_OPS
            = new string[] { "ADD", "AND",
                            "DIV",
                            "EQ",
                            "GE", "GT",
                            "LE", "LT",
                            "MUL", "MUX",
                            "NE", "NOT",
                            "OR",
                            "SEL", "SUB",
                            "XOR"
                            };

        #endregion more private stuff
        #region mystuff class
        /// <summary>
        /// Passes a declaration scope and a definition scope to Plcopen.PredeftypeAllowsVarUse;
        /// both are fixed at construction.
        /// </summary>
        private class MyScopeProvider : IScopeProvider
        {
            private FullScope _scDecl;
            private FullScope _scDefn;
            internal MyScopeProvider(ScopeBase bsDecl, ScopeModifier modDecl,
                                     ScopeBase bsDefn, ScopeModifier modDefn)
            {
                this._scDecl = new FullScope(bsDecl, modDecl);
                this._scDefn = new FullScope(bsDefn, modDefn);
            }
            public FullScope PDecl
            {
                get { return _scDecl; }
            }
            public FullScope PDefn
            {
                get { return _scDefn; }
            }
        }
        #endregion mystuff class

        /// <summary>
        /// Fallback result of TypeOfNumber for values beyond the SAFEDINT range.
        /// </summary>
        private const string SAFELINT = "SAFELINT";
    }//Language
}//_3S.ElreVia.SafetyChecker.CodeChecker
