/*
 * Builds guard conditions for trace recording from IEC expression text. GetRecordGuards starts
 * with the user condition and then adds "<> 0" checks for pointers the trace variables
 * dereference, chosen by compiler version. With newer compilers every dereferenced base is found
 * by parsing each expression and walking it with DerefVisitor. With older ones only the single
 * dereference reported by the type helper is used. Conjunction then joins all guards into one AND
 * expression.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    internal static class TOU
    {
        #region Pointer Dereferencing

        /// <summary>
        /// Collects every dereference node reachable through expression children; statement and
        /// leaf visits do nothing, so only expression trees are searched.
        /// </summary>
        private class DerefVisitor : IExprVisitor
        {
            public DerefVisitor()
            {
                m_derefs = new List<IDeRefAccessExpression>();
            }

            public IList<IDeRefAccessExpression> DeRefs { get { return m_derefs; } }

            #region IExprVisitor Member

            public void visit(IAssignmentExpression assign)
            {
                assign.LValue.AcceptVisitor(this);
                assign.RValue.AcceptVisitor(this);
            }
            public void visit(IExpressionStatement expstat)
            {
                expstat.Expr.AcceptVisitor(this);
            }
            public void visit(IOperatorExpression op)
            {
                System.Diagnostics.Debug.Assert(op.Code != EOperationCode.Undefined);

                foreach (IExpression expr in op.Operands)
                    expr.AcceptVisitor(this);
            }
            public void visit(IConversionExpression conv)
            {
                conv.Exp.AcceptVisitor(this);
            }
            public void visit(IIndexAccessExpression indexaccess)
            {
                // The bracketed index expressions are walked as well, so for a[p^] the dereference
                // of p is found along with any in the array base.
                indexaccess.Var.AcceptVisitor(this);

                foreach (IExpression expr in indexaccess.Accesses)
                    expr.AcceptVisitor(this);
            }
            public void visit(ICompoAccessExpression compo)
            {
                compo.Left.AcceptVisitor(this);
                compo.Right.AcceptVisitor(this);
            }
            public void visit(ICallExpression call)
            {
                // Input and output assignments are walked too, so dereferences inside call
                // arguments are collected.
                call.Callee.AcceptVisitor(this);

                foreach (IAssignmentExpression assign in call.InputAssigns)
                    assign.AcceptVisitor(this);

                foreach (IAssignmentExpression assign in call.OutputAssigns)
                    assign.AcceptVisitor(this);
            }
            public void visit(IGlobalScopeExpression globexp)
            {
                globexp.Base.AcceptVisitor(this);
            }
            public void visit(IDeRefAccessExpression deref)
            {
                // The base is visited before this node is added, so for p^^ the inner dereference
                // is listed before the outer one, and its pointer's guard comes first.
                deref.Base.AcceptVisitor(this);

                m_derefs.Add(deref);
            }
            /// <summary>
            /// Statements are never expected here because ParseExpression yields an expression, so
            /// these visits are left empty.
            /// </summary>
            public void visit(IWhileStatement whilst)
            {
            }
            public void visit(IRepeatStatement repeat)
            {
            }
            public void visit(IForStatement forloop)
            {
            }
            public void visit(IExitStatement exit)
            {
            }
            public void visit(IContinueStatement cont)
            {
            }
            public void visit(ISequenceStatement seq)
            {
            }
            public void visit(IIfStatement ifst)
            {
            }
            public void visit(IReturnStatement returnst)
            {
            }
            public void visit(IJumpStatement gotost)
            {
            }
            public void visit(ILabelStatement label)
            {
            }
            public void visit(ICommentStatement comment)
            {
            }
            public void visit(IPragmaStatement pragma)
            {
            }
            public void visit(IThisExpression thisexp)
            {
            }
            public void visit(IBaseExpression baseexp)
            {
            }
            public void visit(ILiteralExpression literal)
            {
            }
            public void visit(IAddressExpression address)
            {
            }
            /// <summary>
            /// Variables, literals and address expressions contain no dereference, so the descent
            /// ends at them.
            /// </summary>
            public void visit(IVariableExpression variable)
            {
            }
            public void visit(IEmptyStatement empty)
            {
            }
            public void visit(ICaseRangeExpression caserange)
            {
            }
            public void visit(ICaseLabelStatement caselabel)
            {
            }
            public void visit(ICaseStatement casest)
            {
            }
            public void visit(IBreakPointStatement bpstate)
            {
            }
            public void visit(IDefineReference defref)
            {
            }
            public void visit(IVariableReference varref)
            {
            }
            public void visit(ITypeReference typeref)
            {
            }
            public void visit(IPouReference pouref)
            {
            }
            public void visit(IDefinedExpression defexp)
            {
            }
            public void visit(IPragmaOperatorExpression popexp)
            {
            }
            public void visit(IPragmaIfStatement pifst)
            {
            }
            public void visit(IDefineStatement defstate)
            {
            }
            public void visit(IHasTypeExpression hastype)
            {
            }
            public void visit(IHasAttributeExpression hasattribute)
            {
            }
            public void visit(IHasValueExpression hasvalue)
            {
            }
            public void visit(IPragmaAssertion assertion)
            {
            }

            #endregion

            private readonly List<IDeRefAccessExpression> m_derefs;
        }

        public static IEnumerable<string> GetPointerDerefs(string stExp)
        {
            // This is only a debug check. In release builds a blank expression reaches the parser,
            // and a null parse result gives an empty list.
            System.Diagnostics.Debug.Assert(stExp.Trim() != string.Empty);

            DerefVisitor derefVisitor = new DerefVisitor();

            IExpression exp = ParseExpression(stExp);

            if (exp == null)
                return new List<string>();

            exp.AcceptVisitor(derefVisitor);

            // Each collected dereference is mapped to the string form of its base, which is the
            // pointer expression being dereferenced.
            Fun1<IDeRefAccessExpression, string> pickBase = _ => _.Base.ToString();
            return Fun.Map(pickBase, "", derefVisitor.DeRefs);
        }
        #endregion

        public static List<string> GetRecordGuards(string stCondition, ITraceVariableList vars, Version compilerVersion)
        {
            List<string> guards = new List<string>();
            // A blank condition is dropped, so with no condition and no pointers the list is empty
            // and Conjunction returns TRUE.
            if (stCondition.Trim() != string.Empty)
                guards.Add(stCondition);

            if (compilerVersion >= K_PointerDerefCompilerVersion ||
                (compilerVersion >= K_PointerDerefCompilerVersion2 && compilerVersion < new Version(3,5,0,0)))
                {
                    // Duplicate pointers across variables are not merged, so the same guard may
                    // appear twice.
                    guards.AddRange(Fun.Map(_ => _ + " <> 0", GetDererferencedPointers(vars)));
                }
            else if (compilerVersion >= K_PointerCompilerVersion)
            {
                guards.AddRange(GetPointerGuards(vars));
            }

            return guards;
        }

        public static string Conjunction(ICollection<string> guards)
        {
            if (guards.Count == 0) // avoid Foldl1 Exception
                return "TRUE";

            // Each pair is combined as (A) AND (B), so guards a, b, c fold to ((a) AND (b)) AND
            // (c).
            Fun2<string, string, string> and = (stA, stB) => String.Format("({0}) AND ({1})", stA, stB);
            return Fun.Foldl1(guards, and);
        }

        /// <summary>
        /// From this version on, a top-level pointer dereference in a trace variable gets a guard.
        /// </summary>
        internal static readonly Version K_PointerCompilerVersion = new Version(3, 4, 2, 0);

        internal static readonly Version K_PointerDerefCompilerVersion = new Version(3, 5, 1, 0);
        /// <summary>
        /// The lower threshold for the full scan; it applies only below 3.5.0.0.
        /// </summary>
        internal static readonly Version K_PointerDerefCompilerVersion2 = new Version(3, 4, 4, 50);


        private static List<string> GetPointerGuards(ITraceVariableList varList)
        {
            List<string> guards = new List<string>();
            foreach (ITraceVariable tVar in varList)
            {
                string stBeforeDeref;
                // Blank names are skipped; IsPointerDeref supplies the text before the
                // dereference, which becomes "text <> 0".
                if (
                    tVar.stVariableName.Trim() != "" &&
					APEnvironment.TypeHelper.IsPointerDeref(tVar.stVariableName, out stBeforeDeref))
                    guards.Add(stBeforeDeref + " <> 0");
            }

            return guards;
        }
        private static List<string> GetDererferencedPointers(ITraceVariableList varList)
        {
            List<string> guards = new List<string>();
            foreach (ITraceVariable tVar in varList)
            {
                // Blank names are skipped because GetPointerDerefs asserts non-empty input.
                if (tVar.stVariableName.Trim() != "")
                    guards.AddRange(GetPointerDerefs(tVar.stVariableName));
            }
            return guards;
        }

        #region ExpressionParse
        public static IExpression ParseExpression(string stExp)
        {
            // A fresh scanner and parser are created for each call, so no parse state carries over
            // between expressions.
            IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(stExp, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(sc) as IParser2;
            return parser.ParseExpression();
        }
        #endregion
    }
}
