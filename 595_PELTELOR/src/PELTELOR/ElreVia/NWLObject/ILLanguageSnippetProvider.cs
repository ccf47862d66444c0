using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TransitionObject;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Class of the IL language snippet provider.
    /// </summary>
    public class ILLanguageSnippetProvider
    {
        /// <summary>
        /// Sting builder where snippet is stored
        /// </summary>
        private LStringBuilder _sbSnippet;

        /// <summary>
        /// Network with IL implementation
        /// </summary>
        private INetworkWithIL _inwil;

        /// <summary>
        /// Implicit variables generator of the network with IL implementation
        /// </summary>
        private NWLImplicitVariablesGenerator _implVarGen;

        /// <summary>
        /// Implementation object
        /// </summary>
        private INWLImplementationObject _implObj;

        /// <summary>
        /// Name of the action
        /// </summary>
        private string _stActionName;

        /// <summary>
        /// Flag specifying that position pragmas should be generated
        /// </summary>
        private bool _bPositionPragmas = false;

        /// <summary>
        /// Flag specifying that implicit variables should be used
        /// </summary>
        private bool _bImplicitVars = false;

        private LStack<ILStackEntry> _stack = new LStack<ILStackEntry>();

        private LList<string> _warnings = new LList<string>();

        /// <summary>
        /// Zero based line number of a stoping line.
        /// After generation to this line is snippet depleted and is returned.
        /// </summary>
        private int _iLineNum = -1;

        /// <summary>
        /// Konstruktor of ILLanguageSnippetProvider
        /// </summary>
        /// <param name="sb">String Builder</param> 
        /// <param name="inwil">Network with IL implementation</param>
        /// <param name="implObj">Implemenation</param>
        /// <param name="bPositionPragmas">Flag specifying that position pragma should be generated</param>
        /// <param name="bImplicitVars">Flag specifying that implicit variables should be used</param>
        public ILLanguageSnippetProvider(LStringBuilder sb, INetworkWithIL inwil, INWLImplementationObject implObj, bool bPositionPragmas, bool bImplicitVars)
        {
            _sbSnippet = sb;
            _inwil = inwil;
            _implObj = implObj;
            
            // get the action name, explicit vars are defined in the action
            if (_implObj != null && _implObj.OwnerObject != null && typeof(IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
                _stActionName = _implObj.OwnerObject.MetaObject.Name;
            else 
                _stActionName = null; // implicit vars must be defined where is the network implementation or explicit vars must be defined

            _bPositionPragmas = bPositionPragmas;
            _bImplicitVars = bImplicitVars;
        }

        /// <summary>
        /// Snippet depletion will stop at this zero based line and snippet is returned
        /// </summary>
        public int StopLine
        {
            set
            {
                // -1 means no stop line, so the full snippet is generated; a line index makes
                // generation return early with just that line's expression.
                _iLineNum = value;
            }
            get
            {
                return _iLineNum;
            }
        }

        /// <summary>
        /// Generates the network snippet for the ST language.
        /// </summary>        
        public void GenerateSnippet()
        {
            // IL language is similar to LAD language, it is stack based, but there are not parallel paths
            string stLastLdSt = null;
            string stLastCall = null;
            string stLastAssign = null;
            string stTmpAssigment = null;
            string stInFixOperator = null;
            bool bFirstCallPropertyAfterArgument = false;
            
            bool bWasLdOrStn = false;
            bool bConstantAssignForced= false;
            bool bCALCAlreadyCompiled = false;
            string stLastCallPragma = null;

            // create implicit vars generator
            if (_bImplicitVars)
                _implVarGen = new NWLImplicitVariablesGenerator(_inwil, _implObj);

            // created scanner for token processing
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);

            // process all IL lines
            for (int lCurrentLine = 0; lCurrentLine < _inwil.ILLineCount; lCurrentLine++)
            {
                IILStatement iiline = _inwil.GetILLine(lCurrentLine);
                string stOperator = String.Empty;
                string stOperand = String.Empty;
                string stPosPragma = GetPositionPragma(iiline); 
                string stPosOperandPragma = GetPositionPragma(iiline.Operand);
                
                if (iiline.Operator != null)
                    stOperator = iiline.Operator.ToUpperInvariant().Trim();
                if ((iiline.Operand != null) && (iiline.Operand.OperandExpr != null))
                    stOperand = iiline.Operand.OperandExpr.Trim();

                if (Common.BracketsRequired(stOperand))
                    stOperand = "(" + stOperand + ")";

                // The constant-assignment mode applies only right after an STN that produced an
                // assignment, and only for the compiler versions in this check; it changes how the
                // next ST or STN writes its value.
                if (bWasLdOrStn == true && (stLastAssign != null))
                {
                    if (((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0)))
                        bConstantAssignForced = true;
                    else
                        bConstantAssignForced = false;
                }
                else
                    bConstantAssignForced = false;
                

                // ignore empty lines
                if ((!String.IsNullOrEmpty(stOperator) || (!Common.IsEmptyStatement(iiline))))
                {
                    // LD
                    if (stOperator == "LD" || stOperator == "LDN")
                    {
                        bool bLoadingOperator = false;
                        int iNextLine = 1;

                        // Looks ahead over empty lines to find the next real operator; the last
                        // line has no next line, so the loop is skipped for it.
                        while (lCurrentLine < _inwil.ILLineCount - 1)                           // there is no next line for the last line, but there must be parameters in the call
                        {
                            // The look-ahead stops at the end of the list,
                            // since empty lines counted by iNextLine can run past the last line.
                            if (_inwil.ILLineCount <= lCurrentLine+iNextLine)  // it is possible that when operand is in call the is another embedded line
                                break;

                            IILStatement iiNextLine = _inwil.GetILLine(lCurrentLine + iNextLine++);
                            string stOperatorNext = "";
                            if (iiNextLine.Operator != null)
                                stOperatorNext = iiNextLine.Operator.ToUpperInvariant().Trim();

                            if ((!String.IsNullOrEmpty(stOperatorNext) || (!Common.IsEmptyStatement(iiNextLine))))
                            {
                                bLoadingOperator = (stOperatorNext == "LD" || stOperatorNext == "LDN");
                                break;
                            }

                        }

                        if (bLoadingOperator && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20)) // V3 handle empty statement as error, old is ignores it here (but it doesn't make sense in this IL language)
                            _sbSnippet.Append(stPosOperandPragma + "{ warning '" + Strings.NWLWarnStatementEmptyNoEffect + "'}\r\n");
                        else
                        {
                            CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                            // check previous code
                            if ((!(String.IsNullOrEmpty(stLastLdSt))) && (!(bCALCAlreadyCompiled)))
                            {
                                _sbSnippet.Append(stLastLdSt);
                                _sbSnippet.Append(";\r\n");
                            }

                            // save current value for using of implicit vars, non negated (LD is after OP, there is other negation handle what is actually needed here) 
                            stLastAssign = null; // don't support POU as left value of assignment
                            stLastLdSt = stPosOperandPragma + stOperand;
                            if (stOperator == "LDN")
                                stLastLdSt = "NOT(" + stLastLdSt + ")"; // V2 compiler will return SVwarn231 Operand without an effect on DEBUG code

                            stTmpAssigment = stLastLdSt;
                        }

                        bCALCAlreadyCompiled = false;
                    }

                    // ST
                    else if (stOperator == "ST")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);
                        // In constant-assignment mode the preceding STN stored the plain value, so
                        // ST writes the negation here to keep the result of the pair the same.
                        if (bConstantAssignForced)
                            stLastLdSt = "NOT(" + stLastLdSt + ")";

                        // V2 compiler will return SVwarn231 Operand without an effect on DEBUG code for variables assignment and there is a constant optimalization
                        // but it is not applicable for FB parameters passing -> symbol must be always there, so the optimalization of constants was implemented in V2.4 SP8 and it is not for function parameter passing (the the statament is hidden when the value isnt used and then is it optimized)
                        // in V3 it's the same, bu the Debug code is same as Release without optimalization, so there is all time same code and it makes sense to warn the user + implicit vars needs this warning
                        stLastAssign = stLastLdSt = stPosOperandPragma + stOperand + " := " + stLastLdSt;
                        // Clears the STN flag, so a following line does not use
                        // constant-assignment mode.
                        bWasLdOrStn = false;

                        bCALCAlreadyCompiled = false;
                    }

                    // STN - assignment negated therfore it is not possible to use implicit variable and value in source from last assignement
                    else if (stOperator == "STN")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);
                        if (bConstantAssignForced)
                            stLastAssign = stLastLdSt = stPosOperandPragma + stOperand + " := " + stLastLdSt;
                        else
                            stLastAssign = stLastLdSt = stPosOperandPragma + stOperand + " := NOT(" + stLastLdSt + ")";

                        // Marks that the last assignment was negated; the next line decides from
                        // this flag whether constant-assignment mode is used.
                        bWasLdOrStn = true;

                        bCALCAlreadyCompiled = false;
                    }

                    // S - assignment, last value is used, so no implicit variable
                    else if (stOperator == "S")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);
                        stLastAssign = stLastLdSt = stPosOperandPragma + stOperand + " S= " + stLastLdSt;

                        bCALCAlreadyCompiled = false;
                    }

                    // R - assignment, last value is used, so no implicit variable
                    else if (stOperator == "R")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);
                        stLastAssign = stLastLdSt = stPosOperandPragma + stOperand + " R= " + stLastLdSt;

                        bCALCAlreadyCompiled = false;
                    }

                    // JMP (<=>JMPCN) and RET (<=>RETCN)
                    else if (stOperator == "JMP" || stOperator == "RET")
                    {                     
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        // check previous code                        
                        // V3.4.1.0, V3.5.0.0 - Compile error: Operand must be accu operator or have value TRUE with Debug settings
                        if (stLastLdSt != stLastAssign)
                        {
                            // V3.4.1.0
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, iiline.Id, 0))
                                _sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, iiline.Id, 0) + " := " + stLastLdSt + ";\r\n");

                            _sbSnippet.Append(GetPositionPragma(_inwil) + "{ warning '" + Strings.NWLILWarnNoEffect + "'}\r\n");
                        }

                        // A pending assignment is flushed before the jump or return, because code
                        // after it in the snippet would not run.
                        if (stLastAssign != null)
                        {
                            _sbSnippet.Append(stLastAssign);
                            _sbSnippet.Append(";\r\n");
                        }
                        stLastAssign = null;
                        stLastLdSt = null;

                        // write command
                        if (stOperator == "RET")
                            _sbSnippet.Append(GetPositionPragma(iiline) + "RETURN;\r\n");
                        else
                        {
                            // V3 new rule: operand can't use brackets
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && String.IsNullOrEmpty(stOperand))
                                _sbSnippet.Append( stPosOperandPragma + "{ error '" + Strings.NWLErrJumpTargetNotSpecified + "'}\r\n");
                            else
                                _sbSnippet.Append(GetPositionPragma(iiline) + "JMP " + stPosOperandPragma + stOperand + ";\r\n");
                        
                        }

                        // JMP, no condition
                        stTmpAssigment = null;
                        bCALCAlreadyCompiled = false;
                    }

                    // JMPC and RETC
                    else if (stOperator == "JMPC")
                    {
                        
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);

                        // V3.2.0.20, V3.4.1.0 - jump is made with allocated Acc, not with condition on the stack (that is special for IL language)
                        // V3 new rule: operand can't use brackets
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && String.IsNullOrEmpty(stOperand))
                            _sbSnippet.Append(stPosOperandPragma + "{ error '" + Strings.NWLErrJumpTargetNotSpecified + "'}\r\n");
                        else
                            _sbSnippet.Append(GetPositionPragma(iiline) + "JMP(" + stLastLdSt + ") " + stPosOperandPragma + stOperand + ";\r\n");

                        // JMP, no condition
                        stLastAssign = null;

                        // JMPC - next line must be executed only if precondition is FALSE and there for it is neccesarry continue from other conditions also for non optimal code or next JMP would be broken (following other code could modify it) 
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                        {
                            stLastLdSt = "FALSE";
                            stTmpAssigment = "FALSE";
                            bCALCAlreadyCompiled = true;
                        }
                        else
                        {
                            stLastLdSt = null;
                            stTmpAssigment = null;
                            bCALCAlreadyCompiled = false;
                        }                        
                    }

                    // JMPCN
                    else if (stOperator == "JMPCN")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);

                        // V3.2.0.20, V3.4.1.0 - jump is made with allocated Acc, not with condition on the stack (that is special for IL language)                     
                        // V3 new rule: operand can't use brackets
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && String.IsNullOrEmpty(stOperand))
                            _sbSnippet.Append(stPosOperandPragma + "{ error '" + Strings.NWLErrJumpTargetNotSpecified + "'}\r\n");
                        else
                            _sbSnippet.Append(GetPositionPragma(iiline) + "JMP(NOT(" + stLastLdSt + ")) " + stPosOperandPragma + stOperand + ";\r\n");

                        // JMP, no condition                        
                        stLastAssign = null;

                        // JMPCN - next line must be executed only if precondition is TRUE and there for it is neccesarry continue from other conditions also for non optimal code or next JMP would be broken (following other code could modify it) 
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                        {
                            stLastLdSt = "TRUE";
                            stTmpAssigment = "TRUE";
                            bCALCAlreadyCompiled = true;
                        }
                        else
                        {
                            stLastLdSt = null;
                            stTmpAssigment = null;
                            bCALCAlreadyCompiled = false;
                        }
                    }
                    // RETC
                    else if (stOperator == "RETC")
                    {
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);
                                                
                        _sbSnippet.Append(GetPositionPragma(iiline) + "RETURN(" + stLastLdSt + ");\r\n");
                        stLastAssign = null;

                        // RETC - next line must be executed only if precondition is FALSE and there for it is neccesarry continue from other conditions also or next RET would be missed (following other code could modify it) 
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                        {
                            stLastLdSt = "FALSE";
                            stTmpAssigment = "FALSE";
                            bCALCAlreadyCompiled = true;
                        }
                        else
                        {                            
                            stLastLdSt = null;
                            stTmpAssigment = null;
                            bCALCAlreadyCompiled = false;
                        }                        
                    }

                    // RETCN
                    else if (stOperator == "RETCN")
                    {     
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastLdSt = CheckPreConditionPresent(_sbSnippet, stLastLdSt, iiline);

                        _sbSnippet.Append(GetPositionPragma(iiline) + "RETURN(NOT(" + stLastLdSt + "));\r\n");
                        stLastAssign = null;

                       // RET - next line must be executed only if precondition is TRUE and there for it is neccesarry continue from other conditions also for non optimal code or next RET would be missed (following other code could modify it) 
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                        {
                            stLastLdSt = "TRUE";
                            stTmpAssigment = "TRUE";
                            bCALCAlreadyCompiled = true;
                        }
                        else
                        {
                            stLastLdSt = null;
                            stTmpAssigment = null;
                            bCALCAlreadyCompiled = false;
                        }
                    }

                    // CAL, CALC and CALCN
                    else if ((stOperator == "CAL") || (stOperator == "CALC") || (stOperator == "CALCN"))
                    {        
                        CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

                        stLastCallPragma = GetPositionPragma(iiline);

                        if (stOperator == "CALC")
                        {
                            // A conditional call with an empty accumulator uses TRUE as its
                            // condition, so the call is always made.
                            if (stLastLdSt == null)
                                stLastLdSt = "TRUE";                           

                            stLastCall = stLastCallPragma + "CALC(" + stLastLdSt + ", " + stPosOperandPragma + stOperand + "(";
                        }
                        else if (stOperator == "CALCN")
                        {
                            if (stLastLdSt == null)
                                stLastLdSt = "TRUE"; 

                            stLastCall = stLastCallPragma + "CALC(NOT(" + stLastLdSt + "), " + stPosOperandPragma + stOperand + "(";
                        }
                        else
                        {
                            // Compile warrning, if not used
                            if (stLastLdSt != stLastAssign)
                            {
                                // V3.4.1.0
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, iiline.Id, 0))
                                    _sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, iiline.Id, 0) + " := " + stLastLdSt + ";\r\n");

                                _sbSnippet.Append("{ warning '" + Strings.NWLILWarnNoEffect + "'}\r\n");
                            }

                            if (stLastAssign != null)
                            {
                                _sbSnippet.Append(stLastAssign);
                                _sbSnippet.Append(";\r\n");
                                stLastAssign = null;
                                stLastLdSt = null;

                            }

                            stLastCall = stPosOperandPragma + stOperand + "(";
                        }

                        // if there isn't another operator
                        if ((iiline.PostFix == ")") || (iiline.PostFix == "()") || (iiline.PostFix == "") || (iiline.PostFix == null))
                        {
                            // if there is some op2rator, CALC receives "))" but if it is end of row only ")" is present
                            if (stOperator == "CALC" || stOperator == "CALCN")                            
                                _sbSnippet.Append(stLastCall + "));\r\n"); 
                            else                            
                                _sbSnippet.Append(stLastCall + ");\r\n");  

                            stLastCall = null;
                            stLastCallPragma = null;
                            stLastAssign = null;
                            stLastLdSt = null;
                        }
                        else
                        {
                            // if its argument has another operator, add ",". check 685918 for more examples
                            bFirstCallPropertyAfterArgument = true;
                        }

                        // clear, some expresion was used
                        stTmpAssigment = null;
                        bCALCAlreadyCompiled = false;
                    }

                    // AND_THEN and OR_ELSE
                    else if (stOperator == "AND_THEN" || stOperator == "OR_ELSE")
                    {
                        // Short-circuit operators are reported as errors on newer compilers, but
                        // the expression is still built so the lines after it keep a valid
                        // accumulator.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                        {
                            _sbSnippet.Append(stPosPragma + "{ error '" + Strings.NWLShortCircuitingOperatorNotSupported + "'}\r\n");
                        }

                        bool bDummy = false;
                        stInFixOperator = GetInFixOperator(stOperator, ref bDummy);

                        stLastLdSt = stPosPragma + "(" + stLastLdSt + " " + stInFixOperator + " " + stPosOperandPragma + stOperand + ")";
                        stTmpAssigment = stLastLdSt;
                    }

                    // Pragma :=
                    else  if (iiline.PreFix == ":=" || iiline.PreFix == "=>")
                    {
                        if (stLastCall == null)
                        {
                            _sbSnippet.Append(GetPositionPragma(iiline) + "{ error '" + Strings.NWLILErrParamsOnlyInCall + "'}\r\n");
                        }
                        else
                        {
                            if (bFirstCallPropertyAfterArgument)
                            {
                                // The first parameter after the call's argument is added without a
                                // leading comma, because the text already ends in the opening "("
                                // of the call; every later parameter is joined with ",".
                                stLastCall = stLastCall + stPosPragma + stOperator + iiline.PreFix + stPosOperandPragma + stOperand;  // between this and what follows is "," or "), ", so in case of ")," it is legal to call "stLastCall.Substring(0, stLastCall.Length - 1)stUsedCode"
                                bFirstCallPropertyAfterArgument = false;
                            }
                            else
                                stLastCall = stLastCall + "," + stPosPragma + stOperator + iiline.PreFix + stPosOperandPragma + stOperand;
                        }

                        // clear, no assignement
                        stTmpAssigment = null;
                        bCALCAlreadyCompiled = false;
                    }

                    // PreFix ")"
                    else if (iiline.PreFix == ")")
                    {
                        // A closing bracket with no open bracket on the stack is ignored.
                        if (_stack.Count > 0)
                        {
                            string stUsedCode = stLastLdSt;
                            ILStackEntry entry = _stack.Pop();
                            stLastLdSt = entry.CurrentLine;
                            stInFixOperator = entry.LastInFixOperator;
                            stPosPragma = entry.LastOperatorPosition;
                            stLastAssign = entry.LastAssign;

                            // check if a negation has been performed
                            string stNegation = entry.Negation ? "NOT(" + stUsedCode + ")" : stUsedCode; 

                            if (stInFixOperator != null)
                            {
                                stLastLdSt = "(" + stLastLdSt + ") " + stInFixOperator + " (" +  stNegation  + ")";
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && Common.BracketsRequired(stLastLdSt))
                                    stLastLdSt = "(" + stLastLdSt + ")";
                                stLastLdSt = stPosPragma  + stLastLdSt;
                            }
                            else
                                // transform last part (stNegation) of call arguments
                                stLastLdSt = stLastLdSt.Substring(0, stLastLdSt.Length - 1) + ", " + stNegation + ")";
                             
                        }
                        bCALCAlreadyCompiled = false;
                    }

                    // empty operator - only operand on the line
                    else if (stOperator == "")
                    {
                        if (iiline.PreFix == "(")
                        {
                            // A bracket opened without an operator keeps the accumulator wrapped
                            // in plain parentheses, because stOperator is empty here.
                            if (stInFixOperator == null)
                                stLastLdSt = stOperator + "(" + stLastLdSt + ")";

                            ILStackEntry stackEntry = new ILStackEntry(stLastLdSt, stInFixOperator, stPosPragma, stLastAssign, false);                            
                            _stack.Push(stackEntry);

                            stInFixOperator = null;
                            stLastLdSt = stOperand;
                            stLastAssign = null;
                        }
                        else
                        {
                            if (stLastLdSt != null)
                            {
                                if (stInFixOperator != null)
                                    stLastLdSt =  stLastLdSt + " " + stInFixOperator + " " + stOperand;
                                else
                                    // transform last part (stOperand) of call arguments
                                    stLastLdSt = stLastLdSt.Substring(0, stLastLdSt.Length - 1) + ", " + stOperand  + ")";     
                            }
                            else
                                stLastLdSt = stOperand;
                        }

                        // usefull for variables things which are at the end of ST program like player lights and buttons
                        if (_iLineNum > -1) {
                            // Only when a stop line is set is the accumulator kept as the result
                            // for that line; a plain operand line otherwise does not change it.
                            stTmpAssigment = stLastLdSt;
                        }

                        bCALCAlreadyCompiled = false;
                    }
                    // operators with prefixes
                    else if (stOperator.Length > 0)
                    {
                        // special operator which doesn't need aux operator like EQ - it is enclosed in brace
                        // additional questionmark helped Compiller to take it only one line implementation "A?EQ(1,X?Y):Q?EQ(1,X?Y):R?EQ(0,X):B?EQ(1,X?Y)";
                        if (iiline.PreFix == "(")
                        {
                            bool bNegationDummy = false;
                            stInFixOperator = GetInFixOperator(stOperator, ref bNegationDummy);
                            // An operator that has no infix form, such as a function name, becomes
                            // a call on the current accumulator, and the bracket body is added
                            // later as its next argument.
                            if (stInFixOperator == null)
                                stLastLdSt = stOperator + "(" + stLastLdSt + ")";

                            ILStackEntry stackEntry = new ILStackEntry(stLastLdSt, stInFixOperator, stPosPragma, stLastAssign, bNegationDummy);                            
                            _stack.Push(stackEntry);

                            stInFixOperator = null;
                            // The bracket body starts from the operand of this line, or from
                            // nothing when the line has no operand.
                            stLastLdSt = (String.IsNullOrEmpty(stOperand)? String.Empty : stPosOperandPragma + stOperand);
                            stLastAssign = null;
                            if (String.IsNullOrEmpty(stLastLdSt))
                                stLastLdSt = null;
                        }
                        else
                        {                                             
                            // at least one argument is missing
                            if (string.IsNullOrEmpty(stOperand))
                                stLastLdSt = stPosPragma + stOperator + "(" + stLastLdSt + ")";
                            else
                            {
                                bool bNegation = false;
                                stInFixOperator = GetInFixOperator(stOperator, ref bNegation);
                                if (stInFixOperator == null)
                                {
                                    stLastLdSt = GetPositionPragma(iiline) + stOperator + "(" + stLastLdSt + ", " + stPosOperandPragma + stOperand + ")";
                                }
                                else if (stLastAssign != null)
                                {
                                    if (bNegation)
                                        stLastLdSt = "(" + stLastLdSt + ") " + stInFixOperator + " NOT(" + stPosOperandPragma + stOperand + ")";
                                    else
                                        stLastLdSt = "(" + stLastLdSt + ") " + stInFixOperator + " " + stPosOperandPragma + stOperand;

                                }
                                else
                                {
                                    if (bNegation)
                                        stLastLdSt = stPosPragma + "(" + stLastLdSt + " " + stInFixOperator + " NOT(" + stPosOperandPragma + stOperand + "))"; // if there is no assigment the statement is useless, if there was no condition, it wouldn't have been able to compile
                                    else
                                        stLastLdSt = stPosPragma + "(" + stLastLdSt + " " + stInFixOperator + " " + stPosOperandPragma + stOperand + ")"; // if there is no assigment the statement is useless, if there was no condition, it wouldn't have been able to compile
                                }
                            }

                            // for variable don't change last value
                            scanner.Initialize(stOperator);
                            IToken token;
                            if (scanner.GetNext(out token) == TokenType.Identifier)
                                stLastAssign = stLastLdSt;
                            
                            // for variables and all complex expressions are whole left sides of implicit vars at the right position
                            stTmpAssigment = stLastLdSt;
                        }

                        bCALCAlreadyCompiled = false;
                    }

                    // when pragma is closed, modified accumulator can't be used, there is unknown position where to add it, accumulator will be used as condition for operator after pragma closing
                    if (iiline.PostFix == ")")
                    {
                        if (stLastCall == null)                        
                           _sbSnippet.Append(GetPositionPragma(iiline.Operand) + "{ error '" + Strings.NWLILErrClosingBracketOnlyAfterCall + "'}\r\n");                        
                        else
                        {
                            int iPragmaSymbol = 0;
                            if (stLastCall.StartsWith("{p"))
                            {
                                iPragmaSymbol = stLastCall.IndexOf("}");
                                // A call text that starts with "{p" but has no closing "}" after
                                // it cannot be parsed, so generation stops with an exception
                                // instead of writing broken code.
                                if (iPragmaSymbol <= 0)
                                    throw new ApplicationException("IL: Position pragma exception");

                                iPragmaSymbol++;
                            }

                            // A CALC text holds an extra open bracket, "CALC(cond, fb(", so it
                            // needs "))" to close; any other call needs only ")".
                            if (stLastCall.Substring(iPragmaSymbol).Trim().StartsWith("CAL(") || stLastCall.Substring(iPragmaSymbol).Trim().StartsWith("CALC("))
                                _sbSnippet.Append(stLastCall + "));\r\n");
                            else
                                _sbSnippet.Append(stLastCall + ");\r\n");

                            stLastCall = null;
                            stLastCallPragma = null;
                            stLastAssign = null;
                            stLastLdSt = null;
                            stTmpAssigment = null;
                        }

                        bCALCAlreadyCompiled = false;
                    }

                    // When the stop line is reached, everything generated so far is thrown away
                    // and the snippet holds only the expression for that line, which may be null.
                    if (lCurrentLine == _iLineNum)
                    {
                        _sbSnippet.Remove(0, _sbSnippet.Length);
                        _sbSnippet.Append(stTmpAssigment);
                        
                        return;
                    }
                }
            }

            // nematched resources are translated as errors
            if (stLastLdSt != null)
            {
                int nestedLevel = NetworkHelper.GetMaxNestedLevel(stLastLdSt);
                if (nestedLevel > Common.MaximalNestingLevel)
                {
                    _sbSnippet.Append(GetPositionPragma(_inwil) + "{ error '" + String.Format(Strings.NWLErrTooComplexExpression, nestedLevel, Common.MaximalNestingLevel) + "'}\r\n");
                    return;
                }                
            }

            CheckCallCorrect(_sbSnippet, stLastCall, ref stLastCallPragma);

            // For a transition the final accumulator is the result, so it is written as an
            // expression statement. Other owners get it stored in an implicit variable or a
            // warning.
            if (_implObj != null && _implObj.OwnerObject != null && typeof(ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
            {
                _sbSnippet.Append(stLastLdSt);
                _sbSnippet.Append(";\r\n");
            }
            else
            {
                // set accumulator value to implicit variable 
                // V3.4.0.0, not for transitions
                if (stLastLdSt != stLastAssign)
                {
                    // V3.4.1.0
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && _bImplicitVars && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, _inwil.Id, 0))
                        _sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, _inwil.Id, 0) + " := " + stLastLdSt + ";\r\n");

                    _sbSnippet.Append(GetPositionPragma(_inwil) + "{ warning '" + Strings.NWLILWarnNoEffect + "'}\r\n");
                }

                // write resulting instrtuction - V2 and V3 could generate some code without change, but it seems to be useless
                if (stLastAssign != null)
                {
                    _sbSnippet.Append(stLastAssign);
                    _sbSnippet.Append(";\r\n");
                }
            }


            // warnings for empty lines
            foreach (string stWarning in _warnings)
                _sbSnippet.Append(stWarning + ";\r\n");
        }

        /// <summary>
        /// Checks if there is some value in the accumulator
        /// </summary>
        /// <param name="iiline">current IL line</param>     
        /// <param name="stCurrent">value od the accumulator in the prorgam flow, seems to be not usefull, because it is always used with stLastLdSt</param>  
        /// <returns>value of the accumulator, error code or 0 as fallback</returns>  
        private string CheckPreConditionPresent(LStringBuilder stringBuilder, string stCurrent, IILStatement iiline)
        {
            if (stCurrent == null)
            {
                stringBuilder.Append(GetPositionPragma(iiline) + "{ error '" + Strings.NWLILErrAccuMustBeLoaded + "'}\r\n");
                return "0";
            }

            return stCurrent;
        }

        /// <summary>
        /// Checks if a call is runned and if there has not been added a position pragma after (begining of the) call). If so, an error is generated by the compiler port.
        /// </summary>
        /// <param name="stringBuilder">string builder of the snippet</param>     
        /// <param name="stCall">call being built</param>  
        /// <param name="stLastCallPragma">position pragma of the call, reset when the error is generated</param>  
        /// <returns>false if the call was not terminated, otherwise true</returns>  
        private bool CheckCallCorrect(LStringBuilder stringBuilder, string stCall, ref string stLastCallPragma)
        {
            // V3.5.3.80: runned call statement has been terminated by adding a position pragma behind call, for phce it is also correct testing of stLastCallPragma != null
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 80) && stCall != null && stLastCallPragma != null)
            {
                _sbSnippet.Append(stLastCallPragma + "{ error '" + Strings.NWLILErrClosingBraceMissing + "'}\r\n");
                stLastCallPragma = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets pure 'in fix operator'.
        /// </summary>
        /// <param name="stOperator">operator of the current IL line</param>
        /// <returns>'In fix operator' text or null</returns>
        private string GetInFixOperator(string stOperator, ref bool bNegation)
        {
            // The N forms map to the base operator, and bNegation tells the caller to negate the
            // operand. Any operator not in this list returns null and is treated as a function
            // call.
            bNegation = false;
            if (stOperator == "AND" || stOperator == "OR" || stOperator == "AND_THEN" || stOperator == "OR_ELSE" || stOperator == "XOR" || stOperator == "MOD")
                return stOperator;
            else if (stOperator == "ANDN")
            {
                bNegation = true;
                return "AND";
            }
            else if (stOperator == "ORN")
            {
                bNegation = true;
                return "OR";
            }
            else if (stOperator == "XORN")
            {
                bNegation = true;
                return "XOR";
            }
            else if (stOperator == "ADD")
                return "+";
            else if (stOperator == "SUB")
                return "-";
            else if (stOperator == "MUL")
                return "*";
            else if (stOperator == "DIV")
                return "/";
            else if (stOperator == "EQ")
                return "=";
            else if (stOperator == "NE")
                return "<>";
            else if (stOperator == "LT")
                return "<";
            else if (stOperator == "LE")
                return "<=";
            else if (stOperator == "GT")
                return ">";
            else if (stOperator == "GE")
                return ">=";

            return null;
        }

        /// <summary>
        /// Gets position pragma text for a specific object id if specified.
        /// </summary>
        /// <param name="item">Network representation</param>
        /// <returns>The snippet position pragma string otherwise an empty string</returns>
        private string GetPositionPragma(INWLItem item)
        {
            if (item != null && _bPositionPragmas)
                return "{p " + item.Id.ToString() + "}";

            return String.Empty;
        }
    }
}
